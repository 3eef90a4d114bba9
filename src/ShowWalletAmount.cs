/*
 * Shows Wallet.Credits in a SpriteText, falling back to one on the same object, and starts at -1
 * so the text is written at first and then only when the amount changes.
 */
using UnityEngine;

public class ShowWalletAmount : MonoBehaviour
{
	public SpriteText mText;
	private int mAmountOfTokens = -1;
	private void Start()
	{
		if (mText == null)
		{
			mText = GetComponent<SpriteText>();
		}
	}

	private void Update()
	{
		if (mText != null)
		{
			if (mAmountOfTokens != Wallet.Credits)
			{
				mAmountOfTokens = Wallet.Credits;
				mText.Text = mAmountOfTokens.ToString();
			}
		}
	}
}
