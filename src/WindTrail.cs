/*
 * Holds a trail as time-stamped points and draws a moving slice of it with a LineRenderer.
 * PointInTime orders points by time, and BaseTrail sorts them, records the earliest and latest
 * times, and returns the polyline between two fractions of that span, interpolating its ends.
 * WindTrail builds a default trail from curves in Awake or takes one from outside. Go starts a
 * timer over mLengthInSeconds, and each frame the tail and tip curves turn the elapsed fraction
 * into slice bounds. Without a LineRenderer the component destroys itself.
 */
using System.Collections;
using UnityEngine;
using System;

public class PointInTime : IComparable
{
	public Vector3 localPos;
	public float time;
	
	public int CompareTo(object obj) 
	{
		if (obj is PointInTime)
		{
			PointInTime other = (PointInTime)obj;
			return this.time.CompareTo(other.time);
		}
		else 
		{
			throw new ArgumentException("object is not a PointInTime");
		}
	}
}

public class BaseTrail
{
	private PointInTime[] mPoints;
	private float mEarliest;
	private float mLatest;
	
	public void SetPoints(PointInTime[] points)
	{
		this.mPoints = points;
		
		// Sorts the caller's array in place; FindFirst and FindLast scan in order and rely on it.
		Array.Sort(this.mPoints);
		
		// The sentinels start outside the 0–1 range the generators produce; with no points they
		// stay at 2 and −1.
		this.mEarliest = 2.0f;
		this.mLatest = -1.0f;
		for(int i = 0; i < this.mPoints.Length; i++)
		{
			if (this.mPoints[i].time < this.mEarliest)
				this.mEarliest = this.mPoints[i].time;
			if (this.mPoints[i].time > this.mLatest)
				this.mLatest = this.mPoints[i].time;
		}
	}
	
	public Vector3[] GetSlice(float start, float end)
	{
		if (this.mPoints == null || this.mPoints.Length <= 0)
			return new Vector3[0];

		// Maps fractions onto real times; for example, points spanning 0 to 0.9 with start 0.5
		// give 0.45.
		start = this.mEarliest + (this.mLatest - this.mEarliest) * (Mathf.Clamp01(start));
		end = this.mEarliest + (this.mLatest - this.mEarliest) * (Mathf.Clamp01(end));
		
		if (start > end)
		{
			float temp = end;
			end = start;
			start = temp;
		}

		ArrayList list = new ArrayList();
		// The slice is the interpolated start, the points strictly between, and the interpolated
		// end, so it always has at least two vertices.
		list.Add(this.FindFirst(start));
		for(int i = 0; i < this.mPoints.Length; i++)
		{
			if (this.mPoints[i].time > start && this.mPoints[i].time < end)
				list.Add(this.mPoints[i].localPos);
		}
		list.Add(this.FindLast(end));
		return list.ToArray(typeof(Vector3)) as Vector3[];
	}
	
	private Vector3 FindFirst(float start)
	{
		for (int i = 0; i < this.mPoints.Length; i++)
		{
			if (this.mPoints[i].time >= start)
			{
				if (this.mPoints[i].time == start)
					return this.mPoints[i].localPos;
				
				// start is never below the earliest time, so a first match at index 0 equals it
				// and returns above; any other match has a predecessor to interpolate from.
				float t = (start - this.mPoints[i - 1].time) / (this.mPoints[i].time - this.mPoints[i - 1].time);
				return Vector3.Lerp(this.mPoints[i - 1].localPos, this.mPoints[i].localPos, t);
			}
		}

		return Vector3.zero;
	}
	
	private Vector3 FindLast(float end)
	{
		for (int i = 0; i < this.mPoints.Length; i++)
		{
			if (this.mPoints[i].time >= end)
			{
				if (this.mPoints[i].time == end)
					return this.mPoints[i].localPos;
				float t = (end - this.mPoints[i - 1].time) / (this.mPoints[i].time - this.mPoints[i - 1].time);
				return Vector3.Lerp(this.mPoints[i - 1].localPos, this.mPoints[i].localPos, t);
			}
		}

		// An end past the last time falls back to the last point.
		return this.mPoints[this.mPoints.Length - 1].localPos;
	}
}

public class WindTrail : MonoBehaviour 
{
	public float mLength;
	public float mWidth;
	public float mHeight;
	public int mSegments;
	public AnimationCurve mX;
	public AnimationCurve mY;

	public float mLengthInSeconds;
	
	public AnimationCurve mTip;
	public AnimationCurve mTail;
	
	private LineRenderer mLineRenderer;
	private BaseTrail mTrail;
	
	private bool mGoing;
	private float mGoTimer;
	
	public bool Blowing
	{
		get {return this.mGoing;}
	}
	
	private void Awake() 
	{
		this.mLineRenderer = this.GetComponent<LineRenderer>();
		if (this.mLineRenderer == null)
			GameObject.Destroy(this);
		else
			Init();
	}
	
	public void Init()
	{
		if (this.mTrail == null)
			this.mTrail = new BaseTrail();
		GenerateTrail();
		this.mLineRenderer.SetVertexCount(0);
		// Clamped wrap modes make both curves hold their end values outside their key range.
		this.mTip.postWrapMode = WrapMode.ClampForever;
		this.mTail.postWrapMode = WrapMode.ClampForever;
		this.mTip.preWrapMode = WrapMode.ClampForever;
		this.mTail.preWrapMode = WrapMode.ClampForever;
	}
	
	private void GenerateTrail()
	{
		PointInTime[] p = new PointInTime[this.mSegments];
		
		for(int i = 0; i < this.mSegments; i++)
		{
			float pos = (float)i / (float)this.mSegments;
			p[i] = new PointInTime();
			p[i].localPos = Vector3.forward * this.mLength * pos
								+ Vector3.left * this.mWidth * this.mX.Evaluate(pos)
								+ Vector3.up * this.mHeight * this.mY.Evaluate(pos);
			// Times run from 0 to (n−1)/n.
			p[i].time = Mathf.InverseLerp(0f, (float)p.Length, (float)i);
		}
		
		this.mTrail.SetPoints(p);
	}
	
	public void Go()
	{
		// Calls while the trail is already blowing do not restart the timer.
		if (!this.mGoing)
		{
			this.mGoing = true;
			this.mGoTimer = 0.0f;
		}
	}
	
	public void Regenerate()
	{
		GenerateTrail();
		this.mLineRenderer.SetVertexCount(0);
		this.mGoing = false;
	}
	
	public void ExternallyGenerated(PointInTime[] trail)
	{
		this.mTrail.SetPoints(trail);
		this.mLineRenderer.SetVertexCount(0);
		this.mGoing = false;
	}
	
	private void Update()
	{
		if (this.mGoing)
		{
			this.mGoTimer += Time.deltaTime;
			
			if (this.mGoTimer > this.mLengthInSeconds)
			{
				// Clamping makes the last slice use exactly fraction 1; the line is then cleared
				// in the same frame.
				this.mGoTimer = this.mLengthInSeconds;
				this.mGoing = false;
			}
			
			// For example, a 2 s trail after 0.5 s gives 0.25; the tail curve gives the slice
			// start and the tip curve its end.
			float timer = (this.mLengthInSeconds > 0.0f) ? this.mGoTimer / this.mLengthInSeconds : 0.0f;
			float start = this.mTail.Evaluate(timer);
			float end = this.mTip.Evaluate(timer);
			
			Vector3[] t = this.mTrail.GetSlice(start, end);
			this.mLineRenderer.SetVertexCount(t.Length);
			for (int i = 0; i < t.Length; i++)
			{
				this.mLineRenderer.SetPosition(i, t[i]);
			}
			
			if (!this.mGoing)
				this.mLineRenderer.SetVertexCount(0);
		}
		
		// Every instance responds to these debug keys: W plays the trail and R regenerates it.
		if (Input.GetKeyDown(KeyCode.W))
			Go();
		if (Input.GetKeyDown(KeyCode.R))
			Regenerate();
	}
}
