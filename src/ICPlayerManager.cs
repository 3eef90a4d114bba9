using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the players once the shop items and their bundles are in; the current one follows
/// PlayerManager.LastUsedPlayer.
/// </summary>
public static class ICPlayerManager
{
	public static string mCurrentUsedPlayer = string.Empty;

	private static ICPlayer[] mPlayers = new ICPlayer[0];

	/// <summary>
	/// A return to the menu finds the items already in and builds the players at once; otherwise
	/// ShopItemHandler calls Initialize when the bundles are loaded.
	/// </summary>
	public static void WakeUp()
	{
		if (ShopItemHandler.Status == WebserviceStatus.UP)
		{
			Initialize();
		}
	}

	public static void Initialize()
	{
		ShopItem[] items = ShopItemHandler.GetItemsByCategory("player");
		if (items == null)
		{
			mPlayers = new ICPlayer[0];
			return;
		}
		mPlayers = items.OrderBy(o => o.ItemLogicalIdentifier).Select((item, index) => new ICPlayer(item, index)).ToArray();
		GetCurrentUsedPlayer();
	}

	/// <summary>
	/// Null until the players are built.
	/// </summary>
	public static ICPlayer GetCurrentUsedPlayer()
	{
		if (mPlayers.Length == 0)
		{
			return null;
		}
		ICPlayer player = mPlayers[Mathf.Clamp(PlayerManager.LastUsedPlayer, 0, mPlayers.Length - 1)];
		mCurrentUsedPlayer = player.ShopItem.ItemGUID;
		return player;
	}
}
