/*
 * Shows queued text popups one at a time, either in a small popup or in a large scrolling popup,
 * and only takes the next request once neither popup is open. For the large popup, Update fills
 * the scroll list with text blocks and, when an image URL is given, asks TextureDownloader for the
 * image. InsertImage then adds the image at the top only if it still belongs to the open popup.
 * When UseTag is set, Title and Text are treated as keys and looked up through NeoLanguageManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextScrollPopups : MonoBehaviour
{
	public Popup mPopup;
	public Text mTitle;
	public Text mText;
	private GameObject[] mTexts = new GameObject[0];
	public GameObject mError;

	public Popup mSmallPopup;
	public Text mSmallTitle;
	public Text mSmallText;
	public GameObject mSmallError;

	public GameObject mScrollTextTemplate;
	public GameObject mScrollImageContainer;
	public Renderer mScrollImage;
	public UIScrollList mScroll;

	public Queue mRequests;

	private static TextScrollPopups Local;
	/// <summary>
	/// Holds the image URL of the popup shown last, so a download for an earlier popup no longer
	/// matches and is ignored.
	/// </summary>
	private static string mExpectedTextureName = string.Empty;

	[System.Serializable]
	public class ScrollTextPopupRequest
	{
		public string Title;
		public string Text;
		public string ReturnButtonText;
		public bool Small;
		public bool UseTag;
		public string ImageURL;
		public bool Error;
	}

	void Awake()
	{
		if (Local == null)
		{
			Local = this;
		}
		// The container is a hidden template, and InsertImage shows clones of it.
		mScrollImageContainer.SetActive(false);
	}

	public static void RequestPopup(ScrollTextPopupRequest request)
	{
		// Requests made while no instance exists are dropped.
		if (Local == null)
		{
			return;
		}

		if (Local.mRequests == null)
		{
			Local.mRequests = new Queue();
		}

		Local.mRequests.Enqueue(request);

	}

	public static void LaunchSmallPopup(string content, bool isError = true, string title = null)
	{
		// UseTag is set here, so content is used as a language key rather than shown as it is.
		RequestPopup(new ScrollTextPopupRequest
		 {
			 Title = string.IsNullOrEmpty(title) ? string.Empty : title,
			 Small = true,
			 UseTag = true,
			 ReturnButtonText = NeoLanguageManager.Get("BUTTON_OK"),
			 Error = isError,
			 Text = content
		 });
	}

	void Update()
	{
		if (mRequests != null && mRequests.Count > 0)
		{
			if (!mPopup.gameObject.activeSelf && !mSmallPopup.gameObject.activeSelf)
			{
				ScrollTextPopupRequest r = mRequests.Dequeue() as ScrollTextPopupRequest;
				if (r != null)
				{
					if (!r.Small)
					{
						PopupManager.PolitePopup(mPopup, 20);
						mError.SetActive(r.Error);
						mTitle.text = r.UseTag ? NeoLanguageManager.Get(r.Title) : r.Title;


						mScroll.ClearList(true);
						mTexts = new GameObject[0];

						string theText = r.UseTag ? NeoLanguageManager.Get(r.Text) : r.Text;
						// Lines are gathered into blocks, and a block closes once it passes 1000
						// characters or at the last line. Example: five 400-character lines give
						// blocks of 3 and 2 lines, which are 1203 and 802 characters with the
						// added newlines.
						string[] texts = theText.Split('\n');
						string combine = string.Empty;
						for (int i = 0; i < texts.Length; i++)
						{
							combine += texts[i] + "\n";
							if (combine.Length > 1000 || i >= texts.Length - 1)
							{
								GameObject block = Instantiate(mScrollTextTemplate) as GameObject;
								Text blockText = block.GetComponentInChildren<Text>();
								blockText.text = combine;
								mScroll.AddItem(block);
								ArrayHelper.AddObjectToArray<GameObject>(block, mTexts, out mTexts);
								combine = string.Empty;
							}
						}

						mExpectedTextureName = r.ImageURL;
						mScrollImageContainer.SetActive(false);
						if (!string.IsNullOrEmpty(mExpectedTextureName))
						{
							TextureDownloader.GetTexture(r.ImageURL, InsertImage);
						}

						mScroll.ScrollListTo(0);
						Invoke("ScrollToZero", 0.1f);
					}
					else
					{
						PopupManager.PolitePopup(mSmallPopup, 20);
						mSmallError.SetActive(r.Error);
						mSmallTitle.text = r.UseTag ? NeoLanguageManager.Get(r.Title) : r.Title;
						mSmallText.text = r.UseTag ? NeoLanguageManager.Get(r.Text) : r.Text;
					}
				}
			}
		}
	}

	public void InsertImage(Texture texture)
	{
		// The texture's name must equal the expected URL, and the large popup must still be open.
		if (!string.IsNullOrEmpty(mExpectedTextureName) && texture.name == mExpectedTextureName && mPopup.gameObject.activeSelf)
		{
			mScrollImage.material.mainTexture = texture;
			GameObject image = Instantiate(mScrollImageContainer) as GameObject;
			image.SetActive(true);
			mScroll.InsertItem(image.GetComponent(typeof(IUIListObject)) as IUIListObject, 0, false);
			mScroll.ScrollListTo(0);
		}
	}

	public void ScrollToZero()
	{
		mScroll.ScrollListTo(0);
	}




}
