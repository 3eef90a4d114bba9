/*
 * Generates a wind trail like its base generator but adds X and Y offsets from two curves, sampled
 * at each point's fraction along the trail.
 */
using UnityEngine;

public class WTGAlongCurve : WindTrailGenerator 
{
	public AnimationCurve mXdeviance;
	public AnimationCurve mYdeviance;
	
	public override PointInTime[] Generate()
	{
		int segs = this.mSegmentLength > 0 ? (int)(this.mLength / this.mSegmentLength) : 16;
		PointInTime[] p = new PointInTime[segs];

		Vector2 deltaPos = UnityEngine.Random.insideUnitCircle;
		deltaPos.x *= this.mWidth / 2.0f;
		deltaPos.y *= this.mHeight / 2.0f;

		Vector2 deltaChange = UnityEngine.Random.insideUnitCircle;
		deltaChange.x *= this.mConeX / 2.0f;
		deltaChange.y *= this.mConeY / 2.0f;
		deltaChange = Vector2.ClampMagnitude(deltaChange, this.mConeMax);

		float g = this.mGravity;
		
		for(int i = 0; i < segs; i++)
		{
			float pos = (float)i / (float)segs;
			p[i] = new PointInTime();
			// The curves are sampled at i/segs, so the last point samples (segs−1)/segs rather
			// than 1.
			p[i].localPos = Vector3.forward * mLength * pos + (Vector3)deltaPos
				+ Vector3.right * this.mXdeviance.Evaluate(pos) + Vector3.up * this.mYdeviance.Evaluate(pos);
			
			p[i].time = Mathf.InverseLerp(0f, (float)p.Length, (float)i);
			
			deltaPos += deltaChange;
			deltaChange += -deltaPos.normalized * g;
			g *= this.mGravityCoeff;
		}

		return p;
	}
}
