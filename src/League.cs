/*
 * Four league stages in order, Qualifying as zero through Final as three.
 */
using UnityEngine;

public enum League
{
	Qualifying,
	QuarterFinal,
	SemiFinal,
	Final,
}
