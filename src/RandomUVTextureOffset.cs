/*
 * Each frame, moves this renderer's material texture offset by a random step scaled by mVelocity
 * and frame time.
 */
using UnityEngine;

public class RandomUVTextureOffset : MonoBehaviour
{	
	private Material mMaterial = null;
	
	public float mVelocity = 1.0f;
	
	private void Start()
	{
		mMaterial = renderer.material;
	}
	
	private void Update()
	{
		mMaterial.mainTextureOffset += Random.insideUnitCircle * mVelocity * Time.deltaTime;
	}
}
