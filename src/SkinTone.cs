/*
 * Three skin tones, Light, Medium and Dark, valued zero to two.
 */
using UnityEngine;

public enum SkinTone {
	Light,
	Medium,
	Dark
}
