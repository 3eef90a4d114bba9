/*
 * Shows queued two-button prompts one at a time, in either a full-size or a small popup. Callers
 * enqueue a ChoicePopupRequest through the static RequestPopup, which also raises the shared popup
 * background. Update takes the next request only when neither popup object is active, fills the
 * labels from it and keeps its two delegates. ChooseA or ChooseB runs the matching delegate and
 * then closes the popup. Every static call goes through the single instance recorded in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Universal class for handling popups with A/B options
/// </summary> 
public class ChoicePopups : MonoBehaviour
{
	public Popup mPopup;
	public Text mTitle, mText;
	public GameObject mError;
	public Text mA_ButtonText, mB_ButtonText;
	
	/// <summary>
	/// Delegates of the request currently on screen. ClosePopup clears them, so a later press runs
	/// nothing.
	/// </summary>
	private ChoiceDelegate mA_Choice, mB_Choice;
	
	public Popup mSmallPopup;
	public Text mSmallTitle, mSmallText;
	public GameObject mSmallError;
	public Text mA_SmallButtonText, mB_SmallButtonText;
	
	/// <summary>
	/// These are toggled as opposite sets for each request: UseSymbols shows every mSymbols object
	/// and hides every mTexts object, and false does the reverse.
	/// </summary>
	public GameObject[] mSymbols, mTexts;

	/// <summary>
	/// Pending requests in arrival order. RequestPopup creates the queue on first use.
	/// </summary>
	public Queue mRequests;
	
	private static ChoicePopups Local;
	
	void Awake()
	{
		// The first instance to wake keeps the static slot, and the static methods ignore any
		// later instance.
		if(Local == null)
		{
			Local = this;
		}
	}
	
	#region Public Static Functions
	
	public static void RequestPopup(ChoicePopupRequest request)
	{ 
		// A request made before any instance has woken is dropped.
		if(Local == null)
		{
			return;
		}
		if(Local.mRequests == null) 
		{
			Local.mRequests = new Queue();
		}
		Local.mRequests.Enqueue(request);
		PopupManager.BringInBackground();
	}
	
	[System.Serializable]
	public class ChoicePopupRequest
	{
		public string Title;
		public string Text;
		public string A_ButtonText, B_ButtonText;
		public ChoiceDelegate A_Choice, B_Choice;
		[HideInInspector][System.Obsolete()] public bool usePos;
		[System.Obsolete()][HideInInspector] public Vector3 pos;
		public bool Small, UseSymbols, UseTags, Error;
		public ChoicePopupRequest()
		{
			A_ButtonText = string.Empty;
			B_ButtonText = string.Empty;
			Title = string.Empty;
			Text = string.Empty;
		}
	}
	
	#endregion
	
	void Update()
	{
		// Waiting until both popups are inactive keeps only one choice on screen. ClosePopup only
		// starts the deactivate animation, so the next request waits until the popup object itself
		// is switched off, which PopupManager.PopupDisappeared does.
		if(mRequests != null && mRequests.Count > 0 && !mPopup.gameObject.activeSelf && !mSmallPopup.gameObject.activeSelf)
		{
			ChoicePopupRequest cpp = (mRequests.Dequeue() as ChoicePopupRequest);
			// A dequeued item of another type has already left the queue, so it is discarded
			// rather than retried.
			if(cpp == null)
			{
				return;
			}
			if(!cpp.Small)
			{
				PopupManager.PolitePopup(mPopup, 25);
				
				mError.SetActive(cpp.Error);
				// With UseTags set, each string is treated as a language tag and looked up through
				// NeoLanguageManager.Get. Otherwise it is shown exactly as given.
				if(cpp.UseTags)
				{
					mTitle.text = NeoLanguageManager.Get(cpp.Title);
					mText.text = NeoLanguageManager.Get(cpp.Text);
					mA_ButtonText.text = NeoLanguageManager.Get(cpp.A_ButtonText);
					mB_ButtonText.text = NeoLanguageManager.Get(cpp.B_ButtonText);
				}
				else
				{
					mTitle.text = cpp.Title;
					mText.text = cpp.Text;
					mA_ButtonText.text = cpp.A_ButtonText;
					mB_ButtonText.text = cpp.B_ButtonText;
				}
			}
			else
			{
				PopupManager.PolitePopup(mSmallPopup, 25);
				
				mSmallError.SetActive(cpp.Error);
				if(cpp.UseTags)
				{
					mSmallTitle.text = NeoLanguageManager.Get(cpp.Title);
					mSmallText.text = NeoLanguageManager.Get(cpp.Text);
					mA_SmallButtonText.text = NeoLanguageManager.Get(cpp.A_ButtonText);
					mB_SmallButtonText.text = NeoLanguageManager.Get(cpp.B_ButtonText);
				}
				else
				{
					mSmallTitle.text = cpp.Title;
					mSmallText.text = cpp.Text;
					mA_SmallButtonText.text = cpp.A_ButtonText;
					mB_SmallButtonText.text = cpp.B_ButtonText;
				}
			}
			
			mA_Choice = cpp.A_Choice;
			mB_Choice = cpp.B_Choice;

			for(int i = 0; i < mSymbols.Length; i++)
			{
				mSymbols[i].SetActive(cpp.UseSymbols);
			}
			for(int i = 0; i < mTexts.Length; i++)
			{
				mTexts[i].SetActive(!cpp.UseSymbols);
			}
		}
	}
	

	public static void ChooseA()
	{
		if(Local.mA_Choice != null)
		{
			Local.mA_Choice();

		}
		// The close runs after the delegate. A delegate that queues another request therefore has
		// it shown once this popup has gone.
		Local.ClosePopup();
	}
	
	public static void ChooseB()
	{
		if(Local.mB_Choice != null)
		{
			Local.mB_Choice();
		}
		Local.ClosePopup();
		
	}

	private void ClosePopup()
	{
		if(mPopup.gameObject.activeSelf)
		{
			// Deactivate only plays the closing animation; hiding the object is left to
			// PopupManager.PopupDisappeared.
			mPopup.Deactivate();
		}
		if(mSmallPopup.gameObject.activeSelf)
		{
			mSmallPopup.Deactivate();
		}
		mA_Choice = null;
		mB_Choice = null;
		PopupManager.DismissBackground();
	}
	
	public delegate void ChoiceDelegate();
	
	
	/// <summary>
	/// Launches a popup confirming if the player wants to buy an item.
	/// </summary>
	/// <param name="performPurchase">
	/// Perform purchase delegate.
	/// </param>
	/// <param name="itemName">
	/// Item name.
	/// </param>
	public static void LaunchBuyConfirmPopup(ChoiceDelegate performPurchase, string itemName)
	{
		// The text is localised here already, so UseTags stays false and the Title stays empty. B
		// is the confirming "yes" button, and A has no delegate, so "no" just closes. Each
		// "<item>" in the looked-up text is replaced by itemName.
		ChoicePopupRequest request = new ChoicePopupRequest();
		request.Small = true; 
		request.Text = NeoLanguageManager.Get("POPUP_CONFIRM_UNLOCK").Replace("<item>",itemName );
		request.B_ButtonText = NeoLanguageManager.Get("BUTTON_YES");
		request.B_Choice = performPurchase;
		request.A_ButtonText = NeoLanguageManager.Get("BUTTON_NO"); 
		ChoicePopups.RequestPopup(request);
	}
}
