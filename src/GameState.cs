/*
 * Seven game states; Waiting is zero and thus the enum's default.
 */
using UnityEngine;

public enum GameState
{
	Waiting,
	Playing,
	Won,
	Lost,
	Done,
	Tutorial,
	Intro
}
