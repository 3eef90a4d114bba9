/*
 * Builds a wind trail of points running forward from this object along a stage curve and hands
 * them to a WindTrail. The trail plays on Go or when a Player-tagged collider enters the trigger.
 * The start offset is random within an ellipse but at least mMinDistFromCenter from the axis. The
 * drift starts perpendicular to that offset and bends back toward the axis under a gravity that
 * decays each step.
 */
using UnityEngine;

public class TargetWindTrail : MonoBehaviour 
{
	public WindTrail mWindTrail;
	
	public float mSpeed;
	public float mSegmentLength;
	public float mWidth;
	public float mHeight;
	public float mMinDistFromCenter;
	public float mConeX;
	public float mConeY;
	public float mConeMax;
	public float mGravity;
	public float mGravityCoeff;
	public LayerMask mTriggerLayers;

	public void Generate(AnimationCurve generateAlongStageCurve, float length)
	{
		// For example, a length of 40 and a segment length of 2.5 give 16 points; a segment length
		// of zero or less falls back to 16.
		int segs = this.mSegmentLength > 0 ? (int)(length / this.mSegmentLength) : 16;
		PointInTime[] p = new PointInTime[segs];

		Vector2 deltaPos = UnityEngine.Random.insideUnitCircle;
		deltaPos.x *= this.mWidth / 2.0f;
		deltaPos.y *= this.mHeight / 2.0f;
		// Offsets inside the minimum radius are pushed out onto it.
		deltaPos = deltaPos.sqrMagnitude < this.mMinDistFromCenter * this.mMinDistFromCenter ? deltaPos.normalized * this.mMinDistFromCenter : deltaPos;

		// The random value is replaced in both branches, so the drift is always the unit offset
		// direction turned 90° one way or the other.
		Vector2 deltaChange = UnityEngine.Random.insideUnitCircle;
		if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
		{
			// A 2D rotation by +90°: the unit (x, y) becomes (−y, x).
			float sin = Mathf.Sin(90.0f * Mathf.Deg2Rad);
			float cos = Mathf.Cos(90.0f * Mathf.Deg2Rad);
			float tx = deltaPos.normalized.x;
			float ty = deltaPos.normalized.y;
			deltaChange.x = (cos * tx) - (sin * ty);
			deltaChange.y = (cos * ty) + (sin * tx);
		}
		else
		{
			float sin = Mathf.Sin(-90.0f * Mathf.Deg2Rad);
			float cos = Mathf.Cos(-90.0f * Mathf.Deg2Rad);
			float tx = deltaPos.normalized.x;
			float ty = deltaPos.normalized.y;
			deltaChange.x = (cos * tx) - (sin * ty);
			deltaChange.y = (cos * ty) + (sin * tx);
		}
		// The drift has length 1 here, so mConeMax caps it only when it is below 1.
		deltaChange = Vector2.ClampMagnitude(deltaChange, mConeMax);

		float g = this.mGravity;
		
		for(int i = 0; i < segs; i++)
		{
			float pos = (float)i / (float)segs;
			p[i] = new PointInTime();
			// X also follows the stage curve, sampled at each point's world Z.
			p[i].localPos = Vector3.forward * length * pos + (Vector3)deltaPos
				+ Vector3.right * generateAlongStageCurve.Evaluate(this.transform.position.z + (pos * length))
				;
			
			// Times run from 0 to (segs−1)/segs, and BaseTrail rescales slices to that span.
			p[i].time = Mathf.InverseLerp(0f, (float)p.Length, (float)i);
			
			deltaPos += deltaChange;
			// Each step the drift bends toward the axis by g, and g shrinks; for example, gravity
			// 0.1 with a coefficient of 0.9 pulls by 0.1, 0.09 and then 0.081.
			deltaChange += -deltaPos.normalized * g;
			g *= this.mGravityCoeff;
		}
		
		this.mWindTrail.ExternallyGenerated(p);
		// The play time is length divided by speed, or 1 s when the speed is not positive.
		this.mWindTrail.mLengthInSeconds = (this.mSpeed > 0.0f) ? (length / this.mSpeed) : 1.0f;
	}
	
	public void Go()
	{
		this.mWindTrail.Go();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			this.mWindTrail.Go();
		}
	}
}
