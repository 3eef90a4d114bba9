/*
 * Holds inspector-set tuning values for one stage. They cover its length and width, how many
 * targets there are and how far apart, obstacle spread, speed and reaction distance, goalie
 * acceleration and top speed, pickup chunks, and side steering and speed limits. The class has no
 * behaviour of its own.
 */
using UnityEngine;

public class StageTemplate : MonoBehaviour {
	
	public int[] mStreaks;
	
	public float mVelocityDecay;
	
	public float mStageLength = 75;
	public float mStageWidth = 10;
	
	public int mTargets = 10;
	public float mTargetMinSpread = 2;
	public float mTargetMaxSpread = 5;
	
	public float mObstacleRandomizedPosition = 0.5f;
	public float mObstacleMinSpread = 2;
	public float mObstacleMaxSpread = 5;
	
	public float mObstacleMinSpeed = 0.8f;
	public float mObstacleMaxSpeed = 1.2f;
	
	public float mObstacleMinReactionDistance = 5f;
	public float mObstacleMaxReactionDistance = 25f;
	
	public float mGoalieAcceleration = 50f;
	public float mGoalieMaxVelocity = 12f;
	public float mGoalieSmashRequirement = 0.9f;
	
	public int mSupporterPointChunks = 7;
	public int mPickupsPerChunk = 7;
	
	public float mSideAcceleration = 6;
	public float mStraighteningCoefficient = 0.5f;
	
	public float mMinVelocity = 8;
	public float mMaxVelocity = 25;
	public float mSideVelocityMultiplier = 0.75f;
}
