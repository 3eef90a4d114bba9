/*
 * Singleton popup that builds one button per available language and marks the one in use. Awake
 * keeps the first instance, lays out the buttons and initiates them with the settings manager;
 * later instances destroy themselves. ShowLanguageSelect queues the popup with very low
 * importance. If no instance exists yet, it instead sets a flag that OnEnable checks again.
 */
using UnityEngine;

public class LanguageChoicePopup : Popup
{
	public LanguageSettingButton mLanguageButtonPrefab;
	private LanguageSettingButton[] mButtons;
	
	public float mMaxHorizontal;
	public float mVerticalSpacing;
	
	public Transform mPopUpTrans;
	
	public override void Awake()
	{
		base.Awake();
		if(Local == null)
		{
			Local = this;
			Configure();
			string language = NeoLanguageManager.UsedLanguage;
			if (mButtons != null)
			{
				for (int i=0; i<mButtons.Length; i++)
				{
					mButtons[i].Initiate(LanguageSettingsManager.Local, i, mButtons[i].name == language);
				}
			}
        }
		else
		{
			Destroy(gameObject);
        }
	}
	
	private static bool wantsLanguageSelect = false;
	void OnEnable()
	{
		if (wantsLanguageSelect && Local != null)
		{
			wantsLanguageSelect = false;
			LanguageChoicePopup.ShowLanguageSelect();
		}
	}
	
	private static LanguageChoicePopup Local = null;
	public static void Chose()
	{
		string language = NeoLanguageManager.UsedLanguage;
		if (Local.mButtons != null)
		{
			for (int i=0; i<Local.mButtons.Length; i++)
			{
				Local.mButtons[i].Initiate(LanguageSettingsManager.Local, i, Local.mButtons[i].name == language);
			}
		}
	}
	
	public static void ShowLanguageSelect()
	{
		if (Local == null)
		{
			wantsLanguageSelect = true;
			return;
		}
		if(!Local.gameObject.activeInHierarchy)
		{
			PopupManager.PolitePopup(Local, -999999);
		}
	}
	
	private static void Configure()
	{
		if (Local == null) {return;}
		
		string[] languages = QuaroLiaControl.AvailableLanguages;
		
		Local.mButtons = new LanguageSettingButton[languages.Length];

		for(int i=0; i<Local.mButtons.Length; i++)
		{
			// Buttons fill rows of four, centred on the popup. With 6 languages, i=5 sits in row 1
			// with groupOf4 = min(4, 6-4) = 2, so h = (1+0.5)/2-0.5 = 0.25 and v = 1 by integer
			// division.
			float groupOf4 = Mathf.Min(4, Local.mButtons.Length - ((i/4)*4));
			float h = ((((float)i)%4.0f) + 0.5f)*(1.0f/groupOf4) - 0.5f;
			float v = i / 4;
			
			Vector3 pos = Local.transform.position;
			pos.x += Local.mMaxHorizontal*h;
			pos.y -= Local.mVerticalSpacing*v;
			pos.z = -1.1f;
			Local.mButtons[i] = Instantiate(Local.mLanguageButtonPrefab) as LanguageSettingButton;
			// With no parent yet, localPosition is the world position, and assigning the parent
			// afterwards keeps it.
			Local.mButtons[i].transform.localPosition = pos;
			Local.mButtons[i].transform.parent = Local.mPopUpTrans;
			Local.mButtons[i].SetLanguage(languages[i]);
			Local.mButtons[i].UpdateState(Local.mButtons[i].name == NeoLanguageManager.UsedLanguage);
		}
	}
}
