using UnityEngine;

/// <summary>
/// Base of the menu buttons. Registers InputAction as the input delegate of the EZ GUI control on
/// the same object, so a tap of the configured event on its own button reaches the override.
/// </summary>
public class ButtonAction : MonoBehaviour
{
	public POINTER_INFO.INPUT_EVENT mEvent = POINTER_INFO.INPUT_EVENT.TAP;
	[HideInInspector]
	public AutoSpriteControlBase mButton;

	/// <summary>
	/// Start rather than Awake, since subclasses declare their own Awake and OnEnable.
	/// </summary>
	private void Start()
	{
		mButton = GetComponent<AutoSpriteControlBase>();
		if (mButton != null)
		{
			mButton.AddInputDelegate(InputAction);
		}
	}

	public virtual void InputAction(ref POINTER_INFO ptr)
	{
	}
}
