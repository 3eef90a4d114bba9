/*
 * Deactivates a popup when Escape is pressed, using the Popup on the same object if none is
 * assigned.
 */
using UnityEngine;

public class BackDismissPopup : MonoBehaviour
{
	public Popup mPopup;
	
	public BackDismissPopup ()
	{
	
	}
	
	private void Start()
	{
		if (mPopup == null)
		{
			mPopup = GetComponent<Popup>();
		}
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (mPopup != null)
			{
				mPopup.Deactivate();
			}
		}
	}
}
