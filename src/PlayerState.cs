/*
 * Three player states: UNLOCKED is zero and the default, CANUNLOCK one, LOCKED two.
 */
using UnityEngine;

public enum PlayerState {
	UNLOCKED,
	CANUNLOCK,
	LOCKED
}
