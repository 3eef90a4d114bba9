/*
 * Two gameplay quality levels: Low is zero and the default, High is one.
 */
using UnityEngine;

public enum GameplayQualityLevel
{
	Low,
	High
}
