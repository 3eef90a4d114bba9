// Stand-in for the EZ GUI plug-in, written from the callers in src/. Nothing is drawn: SpriteText
// holds its text; a tap on a control (Tap, as the host's `tap` command does) reaches its input
// delegates with a POINTER_INFO naming the event and the control, then
// scriptWithMethodToInvoke.methodToInvoke; UIScrollList keeps its items in order, scrolls and
// snaps to an index and calls its snap delegates; UIStateToggleBtn keeps states by name;
// UISlider and UIProgressBar keep values; UIPanel brings in and dismisses with transition delegates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	bool controlIsEnabled { get; set; }
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }
	public INPUT_EVENT evt;
	public IUIObject targetObj;
	public Vector3 devicePos;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

public class EZTransition { }

public class SpriteManager : MonoBehaviour { }

public class SpriteRoot : MonoBehaviour
{
	bool mHidden;
	public Color color = Color.white;
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public virtual void Hide(bool hide) { mHidden = hide; }
	public bool IsHidden() { return mHidden; }
	public bool Managed;
	public SpriteManager manager;
	public void Unclip() { }
	/// <summary>
	/// SetSize does nothing in this stub, unlike EZ GUI, where it resizes the sprite.
	/// </summary>
	public void SetSize(float width, float height) { }
}

public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	EZInputDelegate mInputDelegates;
	EZValueChangedDelegate mChangeDelegates;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	public bool m_controlIsEnabled = true;
	public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }
	public SpriteText spriteText { get { return GetComponentInChildren<SpriteText>(true); } }
	public string Text
	{
		get { return spriteText != null ? spriteText.Text : ""; }
		set { if (spriteText != null) { spriteText.Text = value; } }
	}

	public void AddInputDelegate(EZInputDelegate del) { mInputDelegates += del; }
	public void RemoveInputDelegate(EZInputDelegate del) { mInputDelegates -= del; }
	public void SetInputDelegate(EZInputDelegate del) { mInputDelegates = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { mChangeDelegates += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { mChangeDelegates -= del; }

	/// <summary>A touch on the control: press, release and tap, as a finger gives them. False when the control takes no input.</summary>
	public bool Tap()
	{
		if (!controlIsEnabled || !gameObject.activeInHierarchy || gameObject.layer == LayerMask.NameToLayer("DontTakeInput")) { return false; }
		foreach (var evt in new[] { POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.RELEASE, POINTER_INFO.INPUT_EVENT.TAP })
		{
			var ptr = new POINTER_INFO { evt = evt, targetObj = this, devicePos = transform.position };
			OnInput(ref ptr);
			try { mInputDelegates?.Invoke(ref ptr); }
			catch (Exception e) { Debug.LogException(e); }
			if (evt == whenToInvoke && scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			{
				scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
			}
		}
		return true;
	}
	protected virtual void OnInput(ref POINTER_INFO ptr) { }
	protected void ValueChanged() { mChangeDelegates?.Invoke(this); }
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
	public CONTROL_STATE controlState;
	public void SetControlState(CONTROL_STATE s) { controlState = s; }
	public void SetDrawLayer(int layer) { }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] stateNames = { "On", "Off" };
	int mState;
	public int StateNum { get { return mState; } }
	public string StateName { get { return mState < stateNames.Length ? stateNames[mState] : ""; } }
	public int GetStateIndex(string name) { return Array.IndexOf(stateNames, name); }
	public void SetState(int index) { if (index >= 0 && index < stateNames.Length) { mState = index; } }
	public void ToggleState() { mState = stateNames.Length == 0 ? 0 : (mState + 1) % stateNames.Length; ValueChanged(); }
	protected override void OnInput(ref POINTER_INFO ptr) { if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) { ToggleState(); } }
}

public class UISlider : AutoSpriteControlBase
{
	float mValue;
	public float defaultValue;
	public float Value { get { return mValue; } set { mValue = Mathf.Clamp01(value); ValueChanged(); } }
}

public class UIProgressBar : AutoSpriteControlBase
{
	float mValue;
	public float Value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public float maxWidth;
	public bool multiline = true;
	public bool mIgnoreTruncation;
	public Color color = Color.white;
	public string Text { get { return text; } set { text = value ?? ""; } }
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetCharacterSize(float size) { characterSize = size; }
	public void SetLineSpacing(float spacing) { lineSpacing = spacing; }
	/// <summary>Width of the text at the current size: half the character size a character, longest line.</summary>
	public float GetWidth(string s) { return (s ?? "").Split('\n').Max(l => l.Length) * characterSize * 0.5f; }
	/// <summary>Lines after wrapping at maxWidth.</summary>
	public int GetDisplayLineCount()
	{
		float perLine = maxWidth > 0f ? Mathf.Max(1f, Mathf.Floor(maxWidth / (characterSize * 0.5f))) : float.MaxValue;
		return text.Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length / perLine)));
	}
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }
	public bool controlIsEnabled { get; set; } = true;
	public void ScanChildren() { }
}

public class UIScrollList : MonoBehaviour
{
	public delegate void ItemSnappedDelegate(IUIListObject item);
	readonly List<IUIListObject> mItems = new List<IUIListObject>();
	ItemSnappedDelegate mSnapped;
	public float ScrollPosition;
	public int Count { get { return mItems.Count; } }
	public IUIListObject SnappedItem { get; private set; }
	public IUIListObject GetItem(int index) { return index >= 0 && index < mItems.Count ? mItems[index] : null; }

	public void AddItem(GameObject item) { InsertItem(item.GetComponent(typeof(IUIListObject)) as IUIListObject, mItems.Count, true); }
	public void AddItem(IUIListObject item) { InsertItem(item, mItems.Count, true); }
	public void InsertItem(IUIListObject item, int position, bool doEasing)
	{
		if (item == null) { return; }
		item.transform.SetParent(transform, false);
		mItems.Insert(Mathf.Clamp(position, 0, mItems.Count), item);
		RepositionItems();
	}
	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = mItems[index];
		mItems.RemoveAt(index);
		if (destroy) { Destroy(item.gameObject); }
		RepositionItems();
	}
	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in mItems) { if (destroy) { Destroy(item.gameObject); } else { item.transform.SetParent(null, false); } }
		mItems.Clear();
		SnappedItem = null;
		ScrollPosition = 0f;
	}
	/// <summary>
	/// In this stub, RepositionItems only renumbers each item's Index, unlike EZ GUI, which also
	/// lays the items out along the list.
	/// </summary>
	public void RepositionItems() { for (int i = 0; i < mItems.Count; i++) { mItems[i].Index = i; } }
	public void ScrollListTo(float position) { ScrollPosition = Mathf.Clamp01(position); }
	/// <summary>Scrolls to the item and snaps to it; the snap delegates hear of it.</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		if (mItems.Count == 0) { return; }
		index = Mathf.Clamp(index, 0, mItems.Count - 1);
		ScrollPosition = mItems.Count > 1 ? index / (float)(mItems.Count - 1) : 0f;
		SnappedItem = mItems[index];
		mSnapped?.Invoke(SnappedItem);
	}
	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { mSnapped += del; }
	public void RemoveItemSnappedDelegate(ItemSnappedDelegate del) { mSnapped -= del; }
}

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);
	TransitionCompleteDelegate mTemp;
	public float transitionTime = 0.5f;
	public bool IsShowing { get; private set; }
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { mTemp += del; }
	/// <summary>
	/// In this stub, BringIn finishes at once, so the temporary delegates run during the call,
	/// unlike EZ GUI, which runs them when the panel's transition ends.
	/// </summary>
	public virtual void BringIn() { gameObject.SetActive(true); IsShowing = true; Complete(); }
	public virtual void Dismiss() { IsShowing = false; Invoke("Dismissed", transitionTime); }
	void Dismissed() { gameObject.SetActive(false); Complete(); }
	void Complete()
	{
		TransitionCompleteDelegate d = mTemp;
		mTemp = null;
		d?.Invoke(this, new EZTransition());
	}
}

public class UIPanel : UIPanelBase { }

public class UIManager : MonoBehaviour
{
	public struct EZCameraSettings
	{
		public Camera camera;
		public LayerMask mask;
		public float rayDepth;
	}
	public static UIManager instance { get; private set; }
	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];
	void Awake() { if (instance == null) { instance = this; } }
	void OnDestroy() { if (instance == this) { instance = null; } }
	public void AddCamera(Camera cam, LayerMask mask, float depth, int index)
	{
		var list = uiCameras.ToList();
		list.Insert(Mathf.Clamp(index, 0, list.Count), new EZCameraSettings { camera = cam, mask = mask, rayDepth = depth });
		uiCameras = list.ToArray();
	}
}
