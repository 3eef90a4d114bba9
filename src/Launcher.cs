/*
 * Runs the launch power meter for each round. `Begin` enables the component and eases its graphic
 * up from 50 units below its placed position. When the ease-in completes, the launch text plays
 * its entry animation, and the end event of each animation plays the pulsate animation again. The
 * meter timer ping-pongs between 0 and 1, is mapped through `mCurve` to `mForce`, and is shown on
 * the bar. A fresh press fixes `LaunchForce`, switches the game to Playing, and triggers feedback
 * and sounds. It then reverses the ease so the graphic slides out, after which the component
 * disables itself until the next `Begin`.
 */
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public GameObject mGFXObject;
    public AnimatedObject mLaunchText;
    public AnimationCurve mGFXEaseIn;
    public static string LAUNCHTEXT_ENTER = "anim_launchtext";
    public static string LAUNCHTEXT_PULSATE = "anim_launchtext_pulsate";

    public UIProgressBar mBar;
    public AnimationCurve mCurve;
    public float mShakeRatio;
    public float mShakeForce;
    public float mShakeTime;

    public SoundEffect mSFXHitNormal;
    public SoundEffect mSFXHitStrong;
    public SoundEffect mSFXCrowdCheer;
    public static float LaunchForce { get; private set; }
    public static float MaxLaunchVelocity { get; private set; }

    public float mEaseInSpeed = 3f;
    private Transform mGFXTrans;
    private Vector3 mTargetPos;
    private Vector3 mStartPos;
    private float mEaseInTimer;

    public float mSpeed = 3f;
    private float mTimer;
    private float mForce;
    private bool mPrevInput;
    private bool mLaunched;

    public float mMaxStartVelocity = 0.9f;



    private void Awake()
    {
        this.enabled = false;
        this.mGFXTrans = mGFXObject.transform;
        this.mTargetPos = this.mGFXTrans.position;
        this.mStartPos = this.mTargetPos + Vector3.down * 50f;
        this.mGFXObject.SetActive(false);
        this.mLaunchText.OnEndEvent += Pulsate;
    }

    private void Update ()
	{
        // The ease runs while the timer is still inside 0..1 in the direction of its speed. The
        // early return keeps the meter frozen during the slide.
        if ((this.mEaseInTimer < 1f && this.mEaseInSpeed > 0f) || (mEaseInTimer > 0f && mEaseInSpeed < 0f))
        {
            this.mEaseInTimer += Time.deltaTime * this.mEaseInSpeed;
            this.mGFXTrans.position = Vector3.Lerp(this.mStartPos, this.mTargetPos, this.mGFXEaseIn.Evaluate(this.mEaseInTimer));
           
            // Fires on the frame the timer reaches 1; the next frame fails the outer condition, so
            // the entry animation starts once.
            if (mEaseInTimer >= 1f && mEaseInSpeed > 0f)
            {
                mLaunchText.PlayAnimation(LAUNCHTEXT_ENTER);
            }


            if (mEaseInTimer <= 0f && mEaseInSpeed < 0f)
            {
                this.enabled = false;
                this.mGFXObject.SetActive(false);
                this.mEaseInTimer = 0f;
                // Restores a positive speed so the next `Begin` eases in again.
                this.mEaseInSpeed = Mathf.Abs(this.mEaseInSpeed);
            }
            return;
        }
        if (!this.mLaunched)
        {
            // Example: at a speed of 3, the meter sweeps from 0 to 1 in a third of a second and
            // then back down.
            this.mTimer += this.mSpeed * Time.deltaTime;
            if (this.mTimer >= 1f)
            {
                this.mTimer = 1f;
                this.mSpeed = -Mathf.Abs(this.mSpeed);
            }
            else if (this.mTimer <= 0f)
            {
                this.mTimer = 0f;
                this.mSpeed = Mathf.Abs(this.mSpeed);
            }
            this.mForce = this.mCurve.Evaluate(this.mTimer);
            this.mBar.Value = this.mForce;
        }

		// Only a press that was not held on the previous frame launches; `Begin` sets `mPrevInput`
		// to true, so an earlier held press cannot fire at once.
		if( ! this.mPrevInput && this.Check())
        {
            this.mLaunched = true;
            // Example: a force of 0.5 with a max of 0.9 gives a launch force of 0.45.
            Launcher.LaunchForce = this.mForce * this.mMaxStartVelocity;
            Launcher.MaxLaunchVelocity = this.mMaxStartVelocity;
            GameController.SetState(GameState.Playing);
            this.mEaseInTimer = 1f;
            this.mEaseInSpeed = -Mathf.Abs(this.mEaseInSpeed);
            FeedbackHandler.GiveFeedback(ScoreHandler.GetFeedbackIndex(this.mForce));

            // The shake threshold is compared with the raw curve value, not with the scaled launch
            // force.
            if (this.mForce > this.mShakeRatio)
            {
                CameraController.Shake(this.mShakeForce, this.mShakeTime);
                this.mSFXHitStrong.Play();
                this.mSFXCrowdCheer.Play(0.6f);
                FeedbackHandler.ChangePortrait(PortraitState.happy);
            }
            else
            {
                this.mSFXHitNormal.Play();
                this.mSFXCrowdCheer.Play(0.25f);
            }

            this.mLaunchText.SetActive(false);

            // Stops the pulsate loop once the launch has happened.
            mLaunchText.OnEndEvent -= Pulsate;
        }

        this.mPrevInput = this.Check();
	}

    public void Begin()
    {
        this.enabled = true;
        this.mLaunched = false;
        this.mTimer = 0f;
        this.mForce = 0f;
        this.mPrevInput = true;
        this.mGFXObject.SetActive(true);
        this.mBar.Value = 0f;
        this.mEaseInTimer = 0f;
        this.mGFXTrans.position = mStartPos;
        this.mLaunchText.SetActive(false);
        // Launching removed the pulsate loop; each round gets it once again.
        this.mLaunchText.OnEndEvent -= Pulsate;
        this.mLaunchText.OnEndEvent += Pulsate;
    }

    private void Pulsate()
    {
        this.mLaunchText.PlayAnimation(Launcher.LAUNCHTEXT_PULSATE);
    }

    private bool Check()
    {
        return Input.touchCount > 0 || Input.GetKey(KeyCode.Space);
    }
}
