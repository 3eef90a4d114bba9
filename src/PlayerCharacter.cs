/*
 * Dresses the pre-launch player figure with a head texture, a body texture picked by skin tone and
 * a name, and shows or hides all three together.
 */
using UnityEngine;

public class PlayerCharacter : MonoBehaviour 
{
	const string PREFIX_BODY_TEXTURE = "playerBody_xx_ready";

	public Renderer mBody;
	public Renderer mHead;
	public SpriteText mName;

	public Transform mTrans;
	
	void Awake()
	{
		mTrans = transform;
	}

	public void SetPlayer(Texture headTexture, SkinTone bodyTone, string playerName)
	{
		// Changes the shared material, so every renderer using it shows the new texture.
		mHead.sharedMaterial.SetTexture("_MainTex", headTexture);
		// Loads the Resources texture whose name has the "xx" in the prefix replaced by the
		// skin-tone name.
		mBody.sharedMaterial.SetTexture("_MainTex", Resources.Load(PREFIX_BODY_TEXTURE.Replace("xx", Toolbox.GetCurrentEnumState(bodyTone))) as Texture);

		mName.Text = playerName;
	}

	public void SetState(bool state)
	{
		mBody.enabled = state;
		mHead.enabled = state;
		mName.renderer.enabled = state;
	}
}
