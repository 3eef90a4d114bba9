/*
 * Shows the current player's portrait reacting to play. A reaction swaps the face texture, tints
 * the frame and background buttons, and crossfades a matching animation, then a coroutine returns
 * everything to normal after the given time. In practice mode the object deactivates itself in
 * Awake, and SetState and SetNormal return at once. Awake must have loaded the player asset and
 * the material before either of them runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerPortrait : MonoBehaviour 
{	
	public const string STATE_NORMAL = "normal";
	public const string STATE_HAPPY = "happy";
	public const string STATE_HAPPY_INVERT = "happy_invert";
	public const string STATE_SAD = "sad";
	public const string STATE_SAD_INVERT = "sad_invert";
	public const string STATE_DISABLED = "disabled";
	
	/// <summary>
	/// xx is replaced by the state name; for example, happy with mUseInvert set gives
	/// anim_playerPortrait_happy_invert.
	/// </summary>
	public const string ANIM_PREFIX = "anim_playerPortrait_xx";
	public const string PREFAB_PREFIX = "portrait_xx";
	
	public bool mUseInvert;
	public Renderer mMesh;
	public Animation mAnimation;
	public string mLogicalIdentifier;
	public PlayerAssets mPlayerAsset { get; private set; }
	
	public UIButton mPortraitFrame;
	public UIButton mPortraitBackground;
	public Color mPortraitColorNormal;
	public Color mPortraitColorGood;
	public Color mPortraitColorBad;
	
	private Material mMaterial;
	private Coroutine mPortraitRoutine;

	private void Awake() 
	{
		if (GameController.IsPractice)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		// Uses the shared material, so the texture swap shows on every renderer that shares it.
		this.mMaterial = this.mMesh.sharedMaterial;
		
		this.mPlayerAsset = AssetBundleManager.GetPlayerAsset(ICPlayerManager.GetCurrentUsedPlayer().LogicalIndex);
	}

	public void SetState(PortraitState state, float time)
	{
		if (GameController.IsPractice)
			return;
		
		// Stopping the running reaction before restarting means a new reaction replaces a pending
		// one instead of letting the old one reset to normal early.
		if (this.mPortraitRoutine != null)
			this.StopCoroutine(this.mPortraitRoutine);
		this.mPortraitRoutine = this.StartCoroutine(PortraitRoutine(state, time));
	}
	
	public void SetNormal()
	{
		if (GameController.IsPractice)
			return;
		
		if (this.mPortraitRoutine != null)
			this.StopCoroutine(this.mPortraitRoutine);
		this.mMaterial.SetTexture("_MainTex", this.mPlayerAsset.Tex_Normal);
		this.ChangePortraitColor(this.mPortraitColorNormal);
        // The return to normal uses a fixed 0.2 s crossfade and never adds the invert suffix.
        this.mAnimation.CrossFade(ANIM_PREFIX.Replace("xx", Toolbox.GetCurrentEnumState(PortraitState.normal)), 0.2f);
	}
	
	/// <summary>
	/// The time value is both the crossfade length and how long the reaction is held before
	/// SetNormal. A state with no case below keeps the current texture and colors but still plays
	/// its animation.
	/// </summary>
	private IEnumerator PortraitRoutine(PortraitState state, float time)
	{
		switch(state)
		{
			case PortraitState.normal:
				this.mMaterial.SetTexture("_MainTex", this.mPlayerAsset.Tex_Normal);
				ChangePortraitColor(mPortraitColorNormal);
				break;
			case PortraitState.happy:
				this.mMaterial.SetTexture("_MainTex", this.mPlayerAsset.Tex_Happy);
				ChangePortraitColor(mPortraitColorGood);
				break;
			case PortraitState.sad:
				this.mMaterial.SetTexture("_MainTex", this.mPlayerAsset.Tex_Sad);
				ChangePortraitColor(mPortraitColorBad);
				break;
		}

		string animationName = Toolbox.GetCurrentEnumState(state);
		if(this.mUseInvert)
			animationName += "_invert";
        this.mAnimation.CrossFade(ANIM_PREFIX.Replace("xx", animationName), time);
		yield return new WaitForSeconds(time);
		this.SetNormal();
	}
	
	public void ChangePortraitColor(Color col)
	{
		mPortraitFrame.SetColor(col);
		mPortraitBackground.SetColor(col);
	}
}
