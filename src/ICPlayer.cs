using System.Collections.Generic;

/// <summary>
/// A playable player, made from one of the shop's "player" items.
/// </summary>
public class ICPlayer
{
	/// <summary>
	/// Position among the player items sorted by logical identifier, the order of the bundles in
	/// AssetBundleManager.
	/// </summary>
	public int LogicalIndex { get; private set; }
	public ShopItem ShopItem { get; private set; }

	public ICPlayer(ShopItem item, int logicalIndex)
	{
		ShopItem = item;
		LogicalIndex = logicalIndex;
	}

	/// <summary>
	/// The player's own value of an effect; 0 when the player has none.
	/// </summary>
	public float GetEffectValueByName(string effectName)
	{
		string value;
		if (ShopItem.ItemEffects == null || !ShopItem.ItemEffects.TryGetValue(effectName, out value))
		{
			return 0f;
		}
		return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
