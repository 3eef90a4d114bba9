/*
 * Moves a goalie sideways to track the ball, changes its face as the ball speeds up, and decides
 * at the goal line whether the round is lost or the goalie is smashed away. Start sets the smash
 * threshold from the stage and the power bonus, and subscribes FacialExpression to the ball's
 * velocity event; OnDestroy removes it. Check is called with the ball; once the ball reaches the
 * goalie's Z and lines up with its bounds in X and Y, a speed below the threshold calls Lose and
 * any other speed calls Smash. After Smash, Update stops following the ball and places the hole
 * once the flying goalie passes it.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// One face in the goalie's atlas, with the band of ball velocity ratio (low to high, inclusive) in
/// which it is picked.
/// </summary>
[Serializable]
public class GoalieExpression
{
	public string mAtlasBodyID;
	public float mBallSpeedLow;
	public float mBallSpeedHigh;
}

public class Goalie : StageObject 
{
	public static StageTemplate mCurrentStage;
	public static float SmashRequirement { get; private set; }
	
	/// <summary>
	/// Hysteresis margin: the current face is kept while the ratio stays inside its band widened by
	/// this much on each side, so a ratio sitting on a border does not flicker between faces.
	/// </summary>
	private const float EXPRESSION_SWITCH_RANGE = 0.05f;
	private const string STATE_CONFIDENT = "confident";
	private const string STATE_NORMAL = "normal";
	private const string STATE_SCARED = "scared";
	private const string STATE_LAUGHING = "laughing";
	private const string STATE_FLYING = "flying";
	
	public Collider[] mGoalPosts;
	public SoundEffect mSFXGoalieHit;
	public SoundEffect mSFXGoalieLaugh;
	public GoalHole mHole;
	
	public float mStopDistance = 0.15f;
	public float mDefenseArea = 5.0f;
	
	public GoalieExpression[] mExpressions;
	public GoalieHand[] mHands;
	
	public GameObject mDropShadow;
	
	/// <summary>
	/// -1 means no band has been chosen yet, so the first velocity event searches the whole table.
	/// </summary>
	private int mCurrentExpression = -1;
	
	private bool mAppliedHole;
	private float mVelocity;
	private bool mGoalieSmash;
	private Rigidbody mBody;
	private AtlasCharacter mAtlasCharacter;

	private void Start () 
	{
		this.mTrans = this.transform;
		// Reparents the goalie to its grandparent, lifting it one level out of the hierarchy it
		// was placed under.
		this.mTrans.parent = this.mTrans.parent.parent;
		this.mBody = this.rigidbody;
		
		this.mAtlasCharacter = this.GetComponent<AtlasCharacter>();
		
		// For example, a stage requirement of 0.8 and a power bonus of 0.25 give 0.8 × 0.75 = 0.6.
		SmashRequirement = mCurrentStage.mGoalieSmashRequirement * (1.0f - (float)BonusData.PowerBonus);
		BallMovement.VelocityChangedEvent += FacialExpression;
		GoalRenderHandling.SetState(false);
		
		this.StartCoroutine(InitiateExpression());
	}
	
	private IEnumerator InitiateExpression()
	{
		// Waits one frame so the confident face is set after Start has returned.
		yield return null;
		this.ChangeExpression(STATE_CONFIDENT);
	}
	
	private void Update() 
	{
		if (this.mGoalieSmash)
		{
			if(!mAppliedHole)
			{
				// The hole is placed once, at the goalie's position on the first frame its Z
				// reaches the hole's Z.
				if(mTrans.position.z >= mHole.Z)
				{
					Vector3 pos = mTrans.position;
					mHole.Place(pos);
					mAppliedHole = true;
				}
			}
		}
		else
		{
			FollowBall();
		}
	}
	
	/// <summary>
	/// The target X is the ball's X clamped to ±mDefenseArea, so with an area of 5 a ball at X 7 is
	/// tracked at 5. Velocity eases toward ± the maximum at twice the stage acceleration, and
	/// within mStopDistance of the target it brakes toward zero instead.
	/// </summary>
	private void FollowBall()
	{
		float ourPos = this.mTrans.position.x;
		float ballPos = Mathf.Clamp(BallMovement.XPos, -this.mDefenseArea, this.mDefenseArea);
		if (Mathf.Abs(ballPos - ourPos) < this.mStopDistance)
		{
			this.mVelocity = Mathf.MoveTowards(this.mVelocity, 0.0f, mCurrentStage.mGoalieAcceleration * 2.0f *  Time.deltaTime);
		}
		else
		{
			this.mVelocity = Mathf.MoveTowards(this.mVelocity, (ballPos > ourPos) ? mCurrentStage.mGoalieMaxVelocity : -mCurrentStage.mGoalieMaxVelocity, mCurrentStage.mGoalieAcceleration * 2.0f * Time.deltaTime);
		}
		// Braking starts only inside mStopDistance, so a fast goalie can pass the target before it
		// comes to rest.
		ourPos += this.mVelocity * Time.deltaTime;

		this.mTrans.position = new Vector3(ourPos,
			this.mTrans.position.y,
			this.mTrans.position.z);
	}
	
	/// <summary>
	/// The scared face takes priority once the ratio reaches the smash threshold before a smash. It
	/// returns only when it actually switches to scared; if the face is already scared, the band
	/// logic below still runs.
	/// </summary>
	private void FacialExpression()
	{
		if (this.mExpressions.Length == 0)
			return;
		
		if (BallMovement.VelocityRatio >= SmashRequirement && !this.mGoalieSmash)
		{
			if (this.mAtlasCharacter.mCurrentState != STATE_SCARED)
			{
				ChangeExpression(STATE_SCARED);
				return;
			}
		}
		
		// Keeps the current face while the ratio is inside its widened band; for example, a band
		// of 0.3–0.6 holds for ratios from 0.25 to 0.65.
		if (this.mCurrentExpression >= 0 && mCurrentExpression < this.mExpressions.Length)
		{
			if (BallMovement.VelocityRatio >= this.mExpressions[mCurrentExpression].mBallSpeedLow - EXPRESSION_SWITCH_RANGE
				&& BallMovement.VelocityRatio <= this.mExpressions[mCurrentExpression].mBallSpeedHigh + EXPRESSION_SWITCH_RANGE)
				return;
		}
		
		// Picks a band that contains the ratio and skips the current one. The loop does not break,
		// so when bands overlap the last match wins.
		for (int i = 0; i < this.mExpressions.Length; i++)
		{
			if (i == mCurrentExpression)
				continue;
			
			if (BallMovement.VelocityRatio >= this.mExpressions[i].mBallSpeedLow
				&& BallMovement.VelocityRatio <= this.mExpressions[i].mBallSpeedHigh)
			{
				this.mCurrentExpression = i;
				this.ChangeExpression(this.mExpressions[i].mAtlasBodyID);
			}
		}
	}
	
	public void ChangeExpression(string id)
	{
		this.mAtlasCharacter.SetBodyActive(id);
	}
	
	/// <summary>
	/// Returns false while the ball is still short of the goalie's Z, and true once it has reached
	/// it, hit or not. With Z dropped, a distance under 0.01 to the closest point on the bounds
	/// means the ball touches the goalie in X and Y.
	/// </summary>
	public override bool Check(BallMovement ball)
	{
		if (ball.Position.z < Z)
			return false;

		Vector3 ballPoint = this.collider.ClosestPointOnBounds(ball.Position) - ball.Position;
		ballPoint.z = 0;
		if(Vector3.Magnitude(ballPoint) < 0.01f)
		{
			if (BallMovement.Velocity < SmashRequirement)
			{
				// Puts the ball one unit in front of the goalie (negative Z) before the loss is
				// declared.
				ball.transform.position = (this.transform.position + (Vector3.forward * -1));
				Lose();
			}
			else
				Smash();
		}
		return true;
	}
	
	private void Lose()
	{
		GameController.SetState(GameState.Lost);
		BallMovement.Drop(-1.0f);
		if (this.mSFXGoalieLaugh != null)
			this.mSFXGoalieLaugh.Play();
		ChangeExpression(STATE_LAUGHING);
	}
	
	/// <summary>
	/// Turning off isKinematic hands the goalie to physics. It is thrown with a random velocity of
	/// X −20..20, Y 5..15 and Z 50..75, and a Z spin of 540–1080 in a random direction.
	/// </summary>
	private void Smash()
	{
		this.mDropShadow.SetActive(false);
		this.mGoalieSmash = true;
		this.mBody.isKinematic = false;
		this.ChangeExpression(STATE_FLYING);
		this.mBody.velocity = new Vector3(UnityEngine.Random.Range(-20.0f, 20.0f), UnityEngine.Random.Range(5.0f, 15.0f), UnityEngine.Random.Range(50.0f, 75.0f));
		this.mBody.angularVelocity = Vector3.forward * UnityEngine.Random.Range(540.0f, 1080.0f) * (UnityEngine.Random.value < 0.5f ? -1.0f : 1.0f);
		this.GetComponent<BoxCollider>().size += Vector3.right * 1.25f;
		if (this.mSFXGoalieHit != null)
			this.mSFXGoalieHit.Play();
		// Hand 0 is thrown left and the others right; each direction has an X of 0.5–1.5, an
		// upward Y of 0–1, and is normalized to length 1.
		for (int i = 0; i < this.mHands.Length; i++)
		{
			this.mHands[i].Launch(
				new Vector3((UnityEngine.Random.value + 0.5f) * (i == 0 ? -1.0f : 1.0f), UnityEngine.Random.value, 0.0f).normalized);
		}
		GoalRenderHandling.SetState(true);
	}
	
	private void OnDestroy()
	{
		// The event is static, so it would keep calling into the destroyed goalie without this.
		BallMovement.VelocityChangedEvent -= FacialExpression;
	}
}
