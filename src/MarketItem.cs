/*
 * Turns a deserialized list of store entries into MarketItem objects. Each field is read only if
 * AssertData finds its key; a missing key is logged and the property keeps its default, so partial
 * data still yields an item. The constructor also sets a one-time notification flag on
 * ButtonShowGetTokens for a special offer.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MarketItemParser
{
	public static List<MarketItem> Parse(object data)
	{
		List<MarketItem> gameItems = new List<MarketItem>();
		List<object> rawData = (List<object>)data;
		
		for (int i = 0; i < rawData.Count; ++i)
		{
			gameItems.Add(new MarketItem(rawData[i]));
		}
		
		return gameItems;
	}
}

public class MarketItem
{
	public string MarketID { get; private set; }
	public string Name { get; private set; }
	public long ICGWorth { get; private set; }
	public bool Disabled { get; private set; }
	public bool SpecialOffer { get; private set; }
	public bool BestValue { get; private set; }
	public bool OnceOnly { get; private set; }
	public float Price { get; private set; }


	public MarketItem(object data)
	{
		if (data == null)
		{
			Debug.Log("MarketItemParser: object data is null");
			return;
		}

		// A non-null input that is not a dictionary throws InvalidCastException on this cast.
		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		if (parsedData == null)
		{
			Debug.Log("MarketItemParser: parsedData is null");
			return;
		}

		if (AssertData(parsedData, "MarketId"))
		{
			// Trimmed as the store query sends it, so the IDs the store returns match.
			MarketID = ((string)parsedData["MarketId"]).Trim();
		}

		if (AssertData(parsedData, "Name"))
		{
			Name = (string)parsedData["Name"];
		}

		if (AssertData(parsedData, "IGCWorth"))
		{
			ICGWorth = (long)parsedData["IGCWorth"];
		}

		if (AssertData(parsedData, "Disabled"))
		{
			Disabled = (bool)parsedData["Disabled"];
		}

		if (AssertData(parsedData, "SpecialOffer"))
		{
			SpecialOffer = (bool)parsedData["SpecialOffer"];
		}

		if (AssertData(parsedData, "BestValue"))
		{
			BestValue = (bool)parsedData["BestValue"];
		}

		if (AssertData(parsedData, "Prices"))
		{
			// Only the first entry of Prices is used.
			List<object> tempPrice = parsedData["Prices"] as List<object>;

			if(tempPrice.Count > 0)
			{
				Dictionary<string, object> tempPriceData = tempPrice[0] as Dictionary<string, object>;
				
				if (AssertData(tempPriceData, "Price"))
				{
					var temp = tempPriceData["Price"];
					// Whole numbers may arrive boxed as long and fractions as double. Each is
					// unboxed to its exact type before converting, because unboxing a long as
					// double throws. For example, 5 gives 5f and 4.99 gives 4.99f.
					if(temp is long)
					{
						this.Price = (long)temp;
					}
					else
					{
						this.Price = (float)((double)temp);
					}
				}
			}
			else
			{
				Debug.LogWarning("No price found for item id " + MarketID + " - is it properly set up in the game manager?");
			}
		}

		// Only the first special-offer item parsed while FirstTimeNotify is true sets
		// ShowNotification. It then clears the flag, so later items skip this step.
		if (SpecialOffer && ButtonShowGetTokens.FirstTimeNotify)
		{
			ButtonShowGetTokens.ShowNotification = true;
			ButtonShowGetTokens.FirstTimeNotify = false;
		}

		if (AssertData(parsedData, "OnceOnly"))
		{
			OnceOnly = (bool)parsedData["OnceOnly"];
		}
	}


	/// <summary>
	/// Reports whether the key exists and logs it when missing. A null dictionary, such as a price
	/// entry that is not a dictionary, throws here.
	/// </summary>
	private bool AssertData(Dictionary<string, object> data, string key)
	{
		if (data.ContainsKey(key))
		{
			return true;
		}
		
		Debug.Log("MarketItemParser: " + key + " did not exist in received data.");
		return false;
	}
}
