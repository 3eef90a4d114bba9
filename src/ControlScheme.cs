/*
 * Seven input control schemes, numbered zero to six in declaration order.
 */
using UnityEngine;

public enum ControlScheme
{
	Keyboard,
	Gyro,
	AnalogStick,
	LeftRight,
	DirectionLR,
	AnalogLR,
	SmoothLR
}
