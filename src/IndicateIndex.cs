/*
 * Activates only the object at the clamped index and deactivates the rest, reapplying the last
 * index through a deferred call after each enable.
 */
using System;
using UnityEngine;

public class IndicateIndex : MonoBehaviour {
    public GameObject[] mObjects;
    private int mIndicate;
	void WhenEnabled() {
		Indicate(mIndicate);
	}
	void OnEnable() {
		Invoke ("WhenEnabled", 0.00001f);
	}
    public void Indicate(int index) {
		Int32 clamped = Mathf.Clamp(index, 0, mObjects.Length - 1);
		for (Int32 i = 0; i < mObjects.Length; ++i) {
			mObjects[i].SetActive(i == clamped);
		}
		mIndicate = clamped;
    }
}
