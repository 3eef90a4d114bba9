/*
 * Each frame, while GameController.Playing is true, turns player input into a horizontal steering
 * vector using the selected control scheme and passes it to the ball's Control. A Space press or a
 * newly begun first touch also calls the ball's Tap. Launch and Reset just forward to the ball.
 */
using UnityEngine;

public class BallControl : MonoBehaviour {

	public BallMovement mBall;
	public ControlScheme mControlScheme = ControlScheme.Gyro;
	public float mTiltSensitivity = 3.5f;
	public float mStickSensitivity = 5.0f;
	public float mDirectionSensitivity = 4.0f;
	public float mSmoothLRSensitivity = 2.0f;
	public AnimationCurve mSmoothLRCurve;

	private float mStartX = 0.0f, mGUIDisplay;
	private float mDirection, mSmoothLRCurrent;

	void Awake() {
	}

	void Update () {

		if (mGUIDisplay > 0.0f)
			mGUIDisplay -= Time.deltaTime;

		if (!GameController.Playing)
			return;

		Vector3 vec = Vector3.zero;

		switch (mControlScheme) {
		case ControlScheme.Keyboard:
			vec.x = (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) ? 1 : 0) + (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) ? -1 : 0);
			break;
		case ControlScheme.Gyro:
			vec.x = Mathf.Clamp(Input.acceleration.x * mTiltSensitivity, -1, 1);
			break;
		case ControlScheme.AnalogStick:
			if (Input.touches.Length > 0) {
				if (Input.touches[0].phase == TouchPhase.Began)
					mStartX = Input.touches[0].position.x;
				// The offset is measured from where the first touch began, so dragging a tenth of
				// the screen width with sensitivity 5 gives 0.5.
				vec.x = Mathf.Clamp((Input.touches[0].position.x - mStartX) / Screen.width * mStickSensitivity, -1, 1);
			}
			break;
		case ControlScheme.LeftRight:
			for (int i = 0, length = Input.touches.Length; i < length; i ++)
				vec.x += Input.touches[i].position.x < Screen.width / 2f ? -1 : 1;
			vec.x = Mathf.Clamp(vec.x, -1, 1);
			break;
		case ControlScheme.DirectionLR:
			for (int i = 0, length = Input.touches.Length; i < length; i ++)
				vec.x += Input.touches[i].position.x < Screen.width / 2f ? -1 : 1;
			// This integrates the votes instead of using them directly: holding right for 0.25 s
			// at sensitivity 4 moves 0 to 1, and the value is kept after release.
			mDirection = Mathf.Clamp(mDirection + vec.x * Time.deltaTime * mDirectionSensitivity, -1, 1);
			vec.x = mDirection;
			break;
		case ControlScheme.AnalogLR:
			for (int i = 0, length = Input.touches.Length; i < length; i ++)
				vec.x += (Input.touches[i].position.x / Screen.width * 2) - 1;
			vec.x = Mathf.Clamp(vec.x, -1, 1);
			break;
		case ControlScheme.SmoothLR:
			for (int i = 0, length = Input.touches.Length; i < length; i ++)
				vec.x += Input.touches[i].position.x < Screen.width / 2f ? -1 : 1;
			vec.x = Mathf.Clamp(vec.x, -1, 1) * Time.deltaTime;
			// Releasing resets the accumulated hold time, so the next press starts again from the
			// curve's low end.
			if (Mathf.Approximately(vec.x, 0))
				mSmoothLRCurrent = 0;
			else
				mSmoothLRCurrent += vec.x;
			mSmoothLRCurrent = Mathf.Clamp(mSmoothLRCurrent, -1, 1);
			// The curve shapes only the magnitude and the sign is applied afterwards.
			vec.x = mSmoothLRCurve.Evaluate(Mathf.Abs(mSmoothLRCurrent)) * (mSmoothLRCurrent < 0 ? -1 : 1);
			break;
		}
	
		mBall.Control(vec);

		if (Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
			mBall.Tap();
	}

	public void Launch(float power, StageTemplate template) {
		mBall.Launch(power, template);
	}

	public void Reset(float xPos) {
		mBall.Reset(xPos);
	}
}
