/*
 * Scales ball-speed effects every frame from BallMovement.VelocityRatio. Grass particles run only
 * while the ratio is above zero, and each listed effect object is shown once the ratio reaches its
 * start point.
 */
using UnityEngine;

[System.Serializable]
public class VisualizationObject
{
    public GameObject mObject;
    public float mStartPoint;
}

public class PlayerVisualization : MonoBehaviour 
{
    public static bool ShootGrass = false;

    public ParticleSystem mGrassParticles;
    public VisualizationObject[] mEffects;

    float mVelocityRatioCache;
    GameObject mGrassParticleGOCache;

    void Awake()
    {
        mVelocityRatioCache = BallMovement.VelocityRatio;
        mGrassParticleGOCache = mGrassParticles.gameObject;

        EffectUpdate();
    }

    void Update()
    {
        EffectUpdate();
    }

    void EffectUpdate()
    {
        mVelocityRatioCache = BallMovement.VelocityRatio;

        ShootGrass = mVelocityRatioCache > 0;

        mGrassParticleGOCache.SetActive(ShootGrass);
        if (ShootGrass)
        {
            // Mathf.Lerp clamps its factor to 0–1; at ratio 0.5 this gives emission 27.5 and start
            // speed 9.
            mGrassParticles.emissionRate = Mathf.Lerp(5, 50, mVelocityRatioCache);
            mGrassParticles.startSpeed = Mathf.Lerp(3, 15, mVelocityRatioCache);
        }

        for (int i = 0; i < mEffects.Length; i++)
        {
            // Calls SetActive only when the wanted state differs from the current one.
            if (mEffects[i].mObject.activeSelf != mVelocityRatioCache >= mEffects[i].mStartPoint)
            {
                mEffects[i].mObject.SetActive(mVelocityRatioCache >= mEffects[i].mStartPoint);
            }
        }
    }
}
