/*
 * Switches a character between sets of sprite objects, one set per named body state, and gives
 * each character its own draw-layer block. On Awake, AtlasCharacter indexes its bodies by ID,
 * registers their buttons with a SpriteManager when managed, and takes the next number from a
 * static counter as its layer. On Start it applies that layer to every body and then raises
 * DrawLayerAssigned. SetBodyActive hides every body before showing the requested one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AtlasBody
{
	public string ID;
	public GameObject[] mGameObjects;
	/// <summary>
	/// Shared by all characters; each AtlasCharacter.Awake takes the current value and increments
	/// it, so layers follow Awake order.
	/// </summary>
	public static int mNextLayer = 0;
	
	public void SetAllActive(bool state)
	{
		for (int i = 0; i < mGameObjects.Length; i++)
		{
			mGameObjects[i].SetActive(state);
		}
	}
	
	public void AddToManager()
	{
		for (int i = 0; i < mGameObjects.Length; i++) 
		{
			UIButton spriteButton = mGameObjects[i].GetComponent<UIButton>();
			if (spriteButton != null)
			{
				spriteButton.Managed = true;
				spriteButton.manager = Object.FindObjectOfType<SpriteManager>();
			}
		}
	}
	
	public void SetDrawLayer(int layer)
	{
		for (int i = 0; i < mGameObjects.Length; i++)
		{
			if (mGameObjects[i] == null) {
				continue;
			}
			
			UIButton spriteButton = mGameObjects[i].GetComponent<UIButton>();
			if (spriteButton != null)
			{
				// Each character owns a block of three slots, offset by array index: layer 2,
				// index 1 gives 7.
				spriteButton.SetDrawLayer(layer * 3 + i);
			}
		}
	}
}

public class AtlasCharacter : MonoBehaviour 
{
	public Transform mTrans { get; private set; }
	public bool mIsManaged = false;
	public AtlasBody[] mAtlasBodies;
	Dictionary<string, AtlasBody> mAtlasDict;
	public string mCurrentState { get; private set;}
	public event System.Action DrawLayerAssigned;
	
	int mLayer;
	
	// Use this for initialization
	void Awake () 
	{
		if (mAtlasBodies == null) {
			mAtlasBodies = new AtlasBody[0];
		}

		mTrans = transform;

		mAtlasDict = new Dictionary<string, AtlasBody>();
		for (int i = 0; i < mAtlasBodies.Length; i++) 
		{
			if (mAtlasBodies[i] == null) {
				continue;
			}
			// Dictionary.Add throws if two bodies share an ID.
			mAtlasDict.Add(mAtlasBodies[i].ID, mAtlasBodies[i]);

			if (mIsManaged) {
				mAtlasBodies[i].AddToManager();
			}
		}

		mLayer = AtlasBody.mNextLayer;
		AtlasBody.mNextLayer++;
	}

	void Start()
	{
		for (int i = 0; i < mAtlasBodies.Length; i++) 
		{
			if (mAtlasBodies[i] == null) {
				continue;
			}
			if (mIsManaged) {
				// Runs in Start rather than Awake so buttons registered with the manager in Awake
				// exist before their layer is set.
				mAtlasBodies[i].SetDrawLayer(mLayer);
			}
		}

		if (DrawLayerAssigned != null) {
			DrawLayerAssigned();
		}
	}
	
	public void SetBodyActive(string ID)
	{
		if (mCurrentState == ID)
		{
			return;
		}
		
		for (int i = 0; i < mAtlasBodies.Length; i++) 
		{
			if (mAtlasBodies[i] == null) {
				continue;
			}
			mAtlasBodies[i].SetAllActive(false);
		}

		// An unknown ID throws here, after every body has already been hidden.
		mAtlasDict[ID].SetAllActive(true);
		mCurrentState = ID;
	}

	public void SetScale(Vector3 scale)
	{
		mTrans.localScale = scale;
	}
}
