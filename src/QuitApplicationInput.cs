/*
 * Quits when Escape is pressed twice within half a second; a single press only starts the timer.
 */
using UnityEngine;

public class QuitApplicationInput : MonoBehaviour {

	private float mTimer;

	private void Update() {

		if (mTimer > 0.0f) {
			mTimer -= Time.deltaTime;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (mTimer > 0.0f) {
				Application.Quit();
			}

			mTimer = 0.5f;
		}
	}
}
