/*
 * Builds a stage under a fresh root object from a StageTemplate: a goal at the far end, targets
 * along a zigzag path, obstacles between targets, supporter point pickups and optional wind
 * trails. The path is kept as an AnimationCurve from Z to X, and obstacles, pickups and trails
 * read their X from it, so CreateBase must fill it first. Create returns the curve's X at Z 0 as
 * the spawn offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGenerator : MonoBehaviour
{
	const float HEIGHT = -1f - 0.09f; // Half of the height of the obstacles and most game objects
	
	public Transform mObstaclePrefab, mTargetPrefab, mGoalPrefab, mPointPrefab;
	public bool mCreateWindTrails;
	public TargetWindTrail mWindPrefab;
	public float mWindLengthMult = 1f;
	
	/// <summary>
	/// Static, so each Create destroys the root left by the previous call from any StageGenerator.
	/// </summary>
	static Transform mStageRoot;
	StageTemplate mTemplate;
	AnimationCurve mPerfectCurve;
	
	// Generates a stage from specified template. Length/width always stay the same. Returns spawn offset.
	public float Create( StageTemplate template )
	{
		if( mStageRoot != null )
			Destroy( mStageRoot.gameObject );
		
		mStageRoot = new GameObject( "StageRoot" ).transform;
		mStageRoot.parent = transform;
		
		mTemplate = template;
		
		float spawnOffset = CreateBase();
		CreateSupporterPoints();
		
		if( mCreateWindTrails )
			CreateWindTrails();
		
		Goalie.mCurrentStage = template;
		
		return spawnOffset;
	}
	
	float CreateBase()
	{
		AtlasBody.mNextLayer = 0;
		mPerfectCurve = new AnimationCurve();
		// The path ends at X 0 under the goal.
		mPerfectCurve.AddKey( new Keyframe( mTemplate.mStageLength, 0f ) );
		
		// Create initial goal
		var goal = Instantiate( mGoalPrefab, new Vector3( 0f, 0f, mTemplate.mStageLength ), Quaternion.identity ) as Transform;
		goal.parent = mStageRoot;
		
		float xPos = 0f;
		// Targets sit at (i + 2) * spacing. With length 100 and 3 targets, spacing is 20 and
		// targets land at 40, 60 and 80, leaving the stretch nearest the spawn empty.
		float spacing = mTemplate.mStageLength / ( mTemplate.mTargets + 2 ); // Dist between targets along Z
		
		bool changeSide = false;
		List<int> streaks = new List<int>();
		streaks.AddRange( mTemplate.mStreaks );
		int randomDirectionsLeft = -1;
		
		// Create targets
		for( int i = mTemplate.mTargets - 1; i >= 0; i-- )
		{
			// Create random streaks
			if( randomDirectionsLeft <= 0 )
			{
				// Each streak length is used once and flips the side, so X moves one way for that
				// many targets before turning. For example, streaks 2 and 1 give two steps one way
				// and one step the other, in random order.
				if( streaks.Count > 0 )
				{
					var randomIndex = Random.Range( 0, streaks.Count );
					randomDirectionsLeft = streaks[randomIndex];
					streaks.RemoveAt( randomIndex );
					changeSide = !changeSide;
				}
				else
				{
					Debug.Log( "Insufficient streaks defined." );
					// Once the streaks run out, every later target picks a side at random.
					changeSide = Random.value < 0.5f;
				}
			}
			randomDirectionsLeft--;
			
			// X accumulates from target to target, so the spread values are step sizes, not
			// offsets from the centre.
			xPos += ( changeSide ? 1 : - 1 ) * Random.Range( mTemplate.mTargetMinSpread, mTemplate.mTargetMaxSpread );
			var targetZ = ( i + 2 ) * spacing;
			mPerfectCurve.AddKey( new Keyframe( targetZ, xPos ) );
			
			var target = Instantiate( mTargetPrefab, new Vector3( xPos, HEIGHT, targetZ ), Quaternion.identity ) as Transform;
			target.parent = mStageRoot;
		}
		// Adds a key at Z 0 one random step to either side of the curve's value there; the return
		// below reads it back as the spawn offset.
		mPerfectCurve.AddKey( new Keyframe( 0, mPerfectCurve.Evaluate( 0 ) + ( Random.value < 0.5f ? - 1f : 1f ) * Random.Range( mTemplate.mTargetMinSpread, mTemplate.mTargetMaxSpread ) ) );
		
		// Create obstacles
		for( int i = mTemplate.mTargets - 1; i >= 0; i-- )
		{
			float zPos = ( i + 2 ) * spacing;
			// Each obstacle sits 30% to 70% of a spacing nearer than its target slot. Spacing 20
			// and a slot at 60 give a Z between 46 and 54.
			AddObstacle( zPos - spacing * Random.Range( 0.3f, 0.7f ), spacing );
		}
		
		return mPerfectCurve.Evaluate( 0 );
	}
	
	void AddObstacle( float zPos, float targetDistance )
	{
		float xPos = mPerfectCurve.Evaluate( zPos );
		var obstacle = Instantiate( mObstaclePrefab, new Vector3( xPos, 0, zPos ), Quaternion.identity ) as Transform;
		obstacle.parent = mStageRoot;
		// True when the path's X here is below its X one spacing nearer. The track then lies on
		// the positive side of the path, otherwise on the negative side. Speed is scaled by 1
		// minus the bonus, so a bonus of 0.2 gives 80%.
		bool lerpFlip = mPerfectCurve.Evaluate( zPos ) < mPerfectCurve.Evaluate( zPos - targetDistance );
		obstacle.GetComponent<StageObstacle>().Initiate( mTemplate.mObstacleRandomizedPosition, xPos + ( lerpFlip ? mTemplate.mObstacleMinSpread : - mTemplate.mObstacleMinSpread ), xPos + ( lerpFlip ? mTemplate.mObstacleMaxSpread : - mTemplate.mObstacleMaxSpread ), Random.Range( mTemplate.mObstacleMinSpeed, mTemplate.mObstacleMaxSpeed ) * ( 1f - (float)BonusData.ReflexesBonus ), Random.Range( mTemplate.mObstacleMinReactionDistance, mTemplate.mObstacleMaxReactionDistance ) );
	}
		
	void CreateSupporterPoints()
	{
		// Chunks use the same kind of spacing as targets but start at the first slot, with up to a
		// quarter chunk of jitter.
		float chunkLength = mTemplate.mStageLength / ( mTemplate.mSupporterPointChunks + 2 );
		float chunkRand = chunkLength / 4f;
		// Pickups step half a chunk divided by their count. A chunk of 20 with 5 pickups gives
		// steps of 2, from z to z + 8.
		float spawnSeparate = chunkLength / ( mTemplate.mPickupsPerChunk * 2f );
		
		for( int i = 0; i < mTemplate.mSupporterPointChunks; i++ )
		{
			float zPos = ( i + 1 ) * chunkLength + Random.Range( - chunkRand, chunkRand );

			for( int j = mTemplate.mPickupsPerChunk; j-- > 0; )
			{
                // Read per pickup, so the pickups follow the path's curve.
                float xPos = mPerfectCurve.Evaluate(zPos);
				var targetGO = Instantiate( mPointPrefab, new Vector3( xPos, HEIGHT, zPos ), Quaternion.identity ) as Transform;
				targetGO.parent = mStageRoot;		
				zPos += spawnSeparate;
			}
		}
	}

	void CreateWindTrails()
	{
		// Same spacing and slots as CreateBase, so each trail lines up with a target's Z.
		float targetSpacing = mTemplate.mStageLength / (mTemplate.mTargets + 2);
		for (int i = 0; i < mTemplate.mTargets; ++i)
		{
			var targetZ = (i + 2) * targetSpacing;
			var trail = Instantiate(mWindPrefab, new Vector3(0f, 0f, targetZ), Quaternion.identity) as TargetWindTrail;
			trail.Generate(mPerfectCurve, targetSpacing * mWindLengthMult);
			trail.transform.parent = mStageRoot;
			var collider = trail.GetComponent<BoxCollider>();
			if (collider != null)
			{
				// Moves only the collider centre's X onto the path at that target.
				var center = collider.center;
				center.x = mPerfectCurve.Evaluate(targetZ);
				collider.center = center;
			}
		}	
	}
	
	// Generates X value for spawning obstacles randomly
	float RandomOnStage( float targetPoint, float minDistance, float maxDistance )
	{
		// Max function to ensure above min bounds
		// Min function to ensure below max bounds
		return RandomExcluding( Mathf.Max( targetPoint - maxDistance, - mTemplate.mStageWidth / 2f ), Mathf.Min( targetPoint + maxDistance, mTemplate.mStageWidth / 2f ), targetPoint - minDistance, targetPoint + minDistance );
	}
	
	// Generates a value between min and max (exclusive) with a hole cut out of it (Random.Range has weird behaviour when the limits are too close - no random events on second value)
	float RandomExcluding( float min, float max, float limitMin, float limitMax )
	{
		// No limits, we're safe
		if( limitMin > max || limitMax < min || limitMin > limitMax )
			return Random.Range( min, max );
		
		// Limits left us out of options
		if( limitMin < min )
			return Random.Range( limitMax, max );
		
		// The hole runs past the top, so only the lower part is left.
		if( limitMax > max )
			return Random.Range( min, limitMin );
		
		// Otherwise, calculate sizes
		float firstChance = limitMin - min;
		float secondChance = max - limitMax;
		// Each side is chosen in proportion to its length. For range 0 to 10 with a hole from 3 to
		// 5, the sides are 3 and 5, so the lower side wins 3 times in 8.
		float totalChance = firstChance + secondChance;
		
		// Then roll for output half
		bool firstHalf = Random.Range( 0f, totalChance ) <= firstChance;
		
		if( firstHalf ) // 0 --- (x) IIIIIIIIII ---- 10
			return Random.Range( min, limitMin ); 
		else // 0 ---- (x) IIIIIIIIII --- (10)
			return Random.Range( limitMax, max );
	}
}
