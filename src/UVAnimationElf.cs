/*
 * Scrolls the main texture and the lightmap of this object's material every frame, each at its own
 * velocity in UV units per second, and skips any property the shader lacks.
 */
using UnityEngine;

public class UVAnimationElf : MonoBehaviour {
    
    private Material mMaterial;
    public Vector2 mMainTextureVelocity = Vector2.right;
    public Vector2 mLightmapVelocity = Vector2.right;

    void Awake()
    {
        mMaterial = renderer.material;
    }

    void Update()
    {
        if (mMaterial.HasProperty("_MainTex"))
        {
            UpdateAnimation("_MainTex", mMainTextureVelocity);
        }
        if (mMaterial.HasProperty("_LightMap"))
        {
            UpdateAnimation("_LightMap", mLightmapVelocity);
        }

    }

    void UpdateAnimation(string textureName, Vector2 speed)
    {
        // Example: a velocity of (1, 0) at 0.02 s per frame adds 0.02 to x.
        mMaterial.SetTextureOffset(textureName, mMaterial.GetTextureOffset(textureName) + speed * Time.deltaTime);
    }

}
