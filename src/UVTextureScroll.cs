/*
 * Scrolls this object's main texture offset by mVelocity UV units per second, every frame.
 */
using UnityEngine;

public class UVTextureScroll : MonoBehaviour {
    
    private Material mMaterial;
    public Vector2 mVelocity = Vector2.up;

    void Start()
    {
        mMaterial = renderer.material;
    }

    void Update()
    {
        mMaterial.mainTextureOffset += mVelocity * Time.deltaTime;
    }

}
