/*
 * Holds one purchasable boost slot: MarkLockerItem binds it to a shop item and routes button
 * presses to LockerRoomManager.ToggleItem, and one of the Assign methods then sets the bar and
 * price. The manager reads the public selection flags and fill properties to build its purchase
 * list and total, and moves the bar through AddLockerItemValue as items are toggled.
 */
using UnityEngine;

public class LockerItem : MonoBehaviour {
    public UISlider mBar;
    public UnityEngine.UI.Text mBarText;
    public UnityEngine.UI.Text mBarHint;
    public UIStateToggleBtn mButton;
    public UnityEngine.UI.Text mButtonText;
    public SpriteText mButtonPrice;
    public SpriteText mSaleStamp;
    public SoundEffect mSFXSelect;
    public SoundEffect mSFXDeSelect;

    private const string SALE_STAMP_PREFIX = "[xx% OFF!]";
    private const string BOOST_HINT = "Boost active during next game.";

    public const string STATE_NORMAL = "Normal";
    public const string STATE_ACTIVE = "Active";
    public const string STATE_DISABLED = "Disabled";

    public string GUID { get; private set; }
    public string TargetEffect { get; private set; }

    [HideInInspector]
    public bool mIsSelected;
    [HideInInspector]
    public bool mIsDisabled;

    public bool ItemFillsBar { get; private set; }
    public float ItemFillBarValue { get; private set; }
    public int ItemFillIGCPrice { get; private set; }
    public int ItemFillCount { get; private set; }

	/// <summary>
	/// Clears both selection flags, so a reused slot starts unselected; shouldFillBar decides
	/// whether the manager buys this item in multiples.
	/// </summary>
	public void MarkLockerItem(ShopItem item, bool shouldFillBar) {
        mIsSelected = false;
        mIsDisabled = false;
        this.ItemFillsBar = shouldFillBar;
        GUID = item.ItemGUID;

        // The button calls ButtonToggle by method name, so renaming that method breaks the wiring.
        mButton.scriptWithMethodToInvoke = this;
        mButton.methodToInvoke = "ButtonToggle";

        //Tag management isn't possible atm, so the item effect name is in the bar text
        TargetEffect = mBarText.text;

        if (mBarHint != null) {
            mBarHint.text = BOOST_HINT;
        }

        mButtonPrice.text = item.ItemIGCPrice.ToString();

        mSaleStamp.text = string.Empty;
        if (item.IsOnSale) {
            // A SaleCut of 25 turns the stamp into "[25% OFF!]"; items not on sale keep an empty
            // stamp.
            mSaleStamp.text = SALE_STAMP_PREFIX.Replace("xx", item.SaleCut.ToString());
        }
    }

    /// <summary>
    /// The bar starts at the player's current value for this item's effect plus 0.05, e.g. 0.30
    /// becomes 0.35; a value of 1 or more disables the slot.
    /// </summary>
    public void AssignLockerItemValues(ShopItem item) {
        // Added 5% of value.
        float bonusValue = ICPlayerManager.GetCurrentUsedPlayer().GetEffectValueByName(item.GetActiveEffectName()) + 0.05f;

        mButtonPrice.text = item.ItemIGCPrice.ToString();

        // Assign value to bar and default value to bar.
        mBar.Value = bonusValue;
        mBar.defaultValue = bonusValue;

        if (bonusValue >= 1.0f)
        {
            ButtonDisable(true);
        }
    }
    
    /// <summary>
    /// Prices the slot as the number of items it takes to fill the rest of the bar: barValue 0.4
    /// with an effect value of 0.2 leaves 0.6 missing, giving RoundToInt(3) = 3 items at three
    /// times the unit price; an empty bar uses 1 / effect value.
    /// </summary>
    public void AssignFillItemValues(ShopItem item, float barValue) {
        float effectValue = item.GetActiveEffectValue();
        float missingBarValue = 1.0f - (barValue);

        // Check if playerbar is at 100%.
        if(Mathf.Approximately(missingBarValue, 1.0f))
        {
            ItemFillCount = Mathf.RoundToInt(1.0f / effectValue);
        }
        else
        {
            // Calculate needed amount of SoulBoosters to fill the bar.
            ItemFillCount = Mathf.RoundToInt(missingBarValue / effectValue);
        }

        // Calculated the total price for the full amount of SoulBoosters.
        ItemFillIGCPrice = item.ItemIGCPrice * ItemFillCount;
        ItemFillBarValue = missingBarValue;
        mButtonPrice.text = ItemFillIGCPrice.ToString();

        // Assign value to bar and default value to bar.
        mBar.Value = barValue;
        mBar.defaultValue = barValue;

        // Check if bar is full.
        if (barValue >= 1f)
        {
            // Turn it off.    
            ButtonDisable(true);
        }
    }

    /// <summary>
    /// Only the upper end is clamped, e.g. 0.8 plus 0.3 sets the bar to 1; negative values are
    /// applied without a clamp.
    /// </summary>
    public void AddLockerItemValue(float value) {
        if (mBar.Value + value >= 1.0f) {
            mBar.Value = 1.0f;
            return;
        }
        mBar.Value += value;
    }

    public void UpdateHintText(bool state) {
        if (mBarHint != null) {
            mBarHint.gameObject.SetActive(state);
        }
    }

    public void ButtonToggle() {
        LockerRoomManager.ToggleItem(this);
    }

    /// <summary>
    /// mIsSelected is set to the opposite of disable, so re-enabling a slot marks it selected; a
    /// disabled button is also moved to the DontTakeInput layer.
    /// </summary>
    public void ButtonDisable(bool disable) {
        mIsDisabled = disable;
        mIsSelected = !disable;
        mButton.gameObject.layer = disable ? LayerMask.NameToLayer("DontTakeInput") : LayerMask.NameToLayer("Default");
        mButton.SetState(disable ? mButton.GetStateIndex(STATE_DISABLED) : mButton.GetStateIndex(STATE_NORMAL));
    }
}
