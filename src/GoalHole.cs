/*
 * Keeps a goal-hole marker hidden until `Place` moves it to the given x and y. `Place` keeps the
 * marker's own z, shows it, and plays the optional net-debris particles.
 */
using UnityEngine;

public class GoalHole : MonoBehaviour
{
    public ParticleSystem mNetDebris;

    private Transform mTrans;
    private Renderer mRenderer;

    public float Z
    {
        get
        {
            return this.mTrans.position.z;
        }
    }

    private void Awake()
    {
        this.mTrans = transform;
        this.mRenderer = renderer;
        this.mRenderer.enabled = false;
    }

    public void Place(Vector3 position)
    {
        // The hole shows where the goalie broke through, in the net's own plane.
        this.mTrans.position = new Vector3(position.x, position.y, this.Z);
        this.mRenderer.enabled = true;
        if (this.mNetDebris != null)
        {
            mNetDebris.Play();
        }
    }
}
