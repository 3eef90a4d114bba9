/*
 * Registers this object's camera, or the one assigned, with the UI manager 0.2 seconds after start
 * and after each level load. It skips the camera when the manager is missing or already lists it.
 */
using UnityEngine;

public class AddCameraToUIManager : MonoBehaviour {

	public Camera mCam;
	public LayerMask mInputMask;
	public int index = 0;
	public float depth = float.PositiveInfinity;

	void Start() {
		Invoke ("AddCamera", 0.2f);
	}

	void OnLevelWasLoaded(int level)
	{
		Invoke ("AddCamera", 0.2f);
	}

	public void AddCamera() {
		if (mCam == null) {
			mCam = camera;
		}
		if (UIManager.instance == null) {
			return;
		}
		bool exists = false;
		for(int i=0;i<UIManager.instance.uiCameras.Length;i++)
		{
			if(UIManager.instance.uiCameras[i].camera == mCam)
			{
				exists = true;
			}
		}
		if (mCam != null && !exists && UIManager.instance != null) {
			
			UIManager.instance.AddCamera(mCam, mInputMask, depth, index);
		}
	}
}
