/*
 * Converts a deserialized list into ShopItem objects in order; a null or non-list input throws.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ShopItemParser
{
	public static List<ShopItem> Parse(object data)
	{
		List<ShopItem> gameItems = new List<ShopItem>();
		List<object> rawData = (List<object>)data;
		
		for (int i = 0; i < rawData.Count; ++i)
		{
			gameItems.Add(new ShopItem(rawData[i]));
		}
		
		return gameItems;
	}
}
