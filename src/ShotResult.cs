/*
 * Plain data for a shot's outcome: whether it scored, per-category scores, the boosts used, and
 * precision and spin values for each result.
 */
using System.Collections.Generic;

public class ScoreResult
{
	public double Precision{get;set;}

	public double Spin{get;set;}
	
	public bool Intercept {get;set;}
}

public class ShotResult
{
	public bool mGoal;
	public int mPickupScore;
	
	public string[] mBoosts;
	
	public double mLaunchPower;
	
	public double mScore;
	public double mPowerScore;
	public double mPrecisionScore;
	public double mSpinnScore;
	public double mBarScore;
	public double mFormScore;
	
	public ScoreResult[] mScoreResults;
	
	public List<string> CreateBoostList()
	{
		var list = new List<string>();
		// mBoosts must be set before this is called, or reading Length throws a
		// NullReferenceException.
		for (int i = 0; i < mBoosts.Length; i++)
			list.Add(mBoosts[i]);
		return list;
	}
}
