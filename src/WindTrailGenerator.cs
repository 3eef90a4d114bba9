/*
 * Base generator that returns trail points straight along local Z with a random offset that drifts
 * and bends back toward the axis. Subclasses override Generate to shape the points further.
 */
using UnityEngine;

public class WindTrailGenerator : MonoBehaviour 
{
	public float mSpeed;
	public float mLength;
	public float mSegmentLength;
	public float mWidth;
	public float mHeight;
	public float mConeX;
	public float mConeY;
	public float mConeMax;
	public float mGravity;
	public float mGravityCoeff;
	
	public virtual PointInTime[] Generate()
	{
		int segs = this.mSegmentLength > 0 ? (int)(this.mLength / this.mSegmentLength) : 16;
		PointInTime[] p = new PointInTime[segs];

		Vector2 deltaPos = UnityEngine.Random.insideUnitCircle;
		deltaPos.x *= this.mWidth / 2.0f;
		deltaPos.y *= this.mHeight / 2.0f;

		// The first drift is random within an ellipse of half-extents mConeX/2 and mConeY/2, then
		// capped at mConeMax.
		Vector2 deltaChange = UnityEngine.Random.insideUnitCircle;
		deltaChange.x *= this.mConeX / 2.0f;
		deltaChange.y *= this.mConeY / 2.0f;
		deltaChange = Vector2.ClampMagnitude(deltaChange, this.mConeMax);

		float g = this.mGravity;
		
		for(int i = 0; i < segs; i++)
		{
			float pos = (float)i / (float)segs;
			p[i] = new PointInTime();
			p[i].localPos = Vector3.forward * mLength * pos + (Vector3)deltaPos;
			
			p[i].time = Mathf.InverseLerp(0f, (float)p.Length, (float)i);
			
			deltaPos += deltaChange;
			// A zero offset normalizes to zero, so no pull applies on that step.
			deltaChange += -deltaPos.normalized * g;
			g *= this.mGravityCoeff;
		}

		return p;
	}
}
