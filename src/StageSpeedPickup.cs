/*
 * Pickup holding a velocity gain value, 0.1 by default.
 */
using UnityEngine;

public class StageSpeedPickup : StagePickup
{
	public float mVelocityGain = 0.1f;
}
