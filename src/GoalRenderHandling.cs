/*
 * Swaps the goal's renderer material between the one it started with and a post-smash material;
 * the static SetState does nothing until an instance has run Awake.
 */
using UnityEngine;

public class GoalRenderHandling : MonoBehaviour 
{
	public Material mPostSmashMaterial;
	
	private Renderer mRenderer;
	private Material mNormalMaterial;
	
	private static GoalRenderHandling Instance;
	
	private void Awake()
	{
		Instance = this;
		this.mRenderer = this.renderer;
		this.mNormalMaterial = this.mRenderer.material;
	}
	
	public static void SetState(bool smashed)
	{
		if (Instance != null)
			Instance.LSetState(smashed);
	}
	
	public void LSetState(bool smashed)
	{
		if (smashed)
			this.mRenderer.material = this.mPostSmashMaterial;
		else
			this.mRenderer.material = this.mNormalMaterial;
	}
}
