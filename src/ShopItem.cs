/*
 * Builds a read-only shop entry from one already-deserialized JSON object, a string-keyed
 * dictionary of boxed values. The constructor copies each known key into a typed property and
 * skips keys that are absent, so missing fields keep their defaults: null for strings, arrays and
 * the effects map, and zero for numbers. The computed properties derive pricing facts from the two
 * in-game-currency prices. The effect lookups scan the parsed effects for the first one with a
 * positive value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopItem
{
    /// <summary>
    /// Key names as they appear in the incoming dictionary; AssertParameter checks each one before
    /// it is read.
    /// </summary>
    private const string PARAM_GUID = "Id";
    private const string PARAM_NAME = "Name";
    private const string PARAM_DESCRIPTION = "Description";
    private const string PARAM_TYPE = "Type";
    private const string PARAM_IGCPRICE = "Price";
    private const string PARAM_IGCCURRENTPRICE = "CurrentPrice";
    private const string PARAM_POINTSPRICE = "PointsPrice";
    private const string PARAM_REQUIREMENTS = "Requirements";
    private const string PARAM_EFFECTS = "Effects";
    private const string PARAM_PICTURELINK = "PictureLink";
    private const string PARAM_CATEGORY = "Category";
    private const string PARAM_LOGICALIDENTIFIER = "LogicalIdentifier";
    private const string PARAM_ASSETURL = "AssetBundleURL";
    private const string PARAM_ASSETVERSION = "AssetBundleVersion";

    Dictionary<string, object> mParsedData = null;

    public ShopItem(object data)
    {
        if (data == null)
        {
            Debug.LogWarning("MarketItemParser: object data is null");
            return;
        }

        // The direct cast throws InvalidCastException when data is not a Dictionary<string,
        // object>.
        mParsedData = (Dictionary<string, object>)data;

        if (mParsedData == null)
        {
            Debug.LogWarning("MarketItemParser: parsedData is null");
            return;
        }

        if (AssertParameter(PARAM_GUID))
        {
            ItemGUID = (string)mParsedData[PARAM_GUID];
        }

        if (AssertParameter(PARAM_NAME))
        {
            ItemName = (string)mParsedData[PARAM_NAME];
        }

        if (AssertParameter(PARAM_DESCRIPTION))
        {
            ItemDescription = (string)mParsedData[PARAM_DESCRIPTION];
        }

        if (AssertParameter(PARAM_TYPE))
        {
            ItemType = (string)mParsedData[PARAM_TYPE];
        }

        if (AssertParameter(PARAM_IGCPRICE))
        {
            // Numbers arrive as boxed values of whatever numeric type the deserializer chose, so
            // they go through ToString and int.Parse: a boxed 150 becomes "150" and then 150,
            // while text that isn't an integer makes int.Parse throw.
            ItemIGCPrice = int.Parse(mParsedData[PARAM_IGCPRICE].ToString());
        }

        if (AssertParameter(PARAM_IGCCURRENTPRICE))
        {
            ItemIGCCurrentPrice = int.Parse(mParsedData[PARAM_IGCCURRENTPRICE].ToString());
        }

        if (AssertParameter(PARAM_POINTSPRICE))
        {
            ItemPointsPrice = int.Parse(mParsedData[PARAM_POINTSPRICE].ToString());
        }

        if (AssertParameter(PARAM_REQUIREMENTS))
        {
            // The JSON array arrives as List<object>, and each element is cast to string, so a
            // non-string element throws.
            List<object> tObjectList = (List<object>)mParsedData[PARAM_REQUIREMENTS];
            List<string> tTempList = new List<string>();
            foreach (object tObject in tObjectList)
            {
                tTempList.Add((string)tObject);
            }
            ItemRequirements = tTempList.ToArray();
        }

        if (AssertParameter(PARAM_EFFECTS))
        {
            // Each effect value is kept as a string by cast, and its number is only recovered
            // later by the two effect lookups.
            ItemEffects = new Dictionary<string, string>();
            Dictionary<string, object> tDictionary = (Dictionary<string, object>)mParsedData[PARAM_EFFECTS];
            foreach (KeyValuePair<string, object> tKeyValuePair in tDictionary)
            {
                ItemEffects.Add(tKeyValuePair.Key, (string)tKeyValuePair.Value);
            }
        }

        if (AssertParameter(PARAM_PICTURELINK))
        {
            ItemPictureLink = (string)mParsedData[PARAM_PICTURELINK];
        }

        if (AssertParameter(PARAM_CATEGORY))
        {
            ItemCategory = (string)mParsedData[PARAM_CATEGORY];
        }

        if (AssertParameter(PARAM_LOGICALIDENTIFIER))
        {
            ItemLogicalIdentifier = (string)mParsedData[PARAM_LOGICALIDENTIFIER];
        }

        if (AssertParameter(PARAM_ASSETURL))
        {
            // Uses ToString rather than a cast, so a non-string value still yields text.
            AssetBundleURL = mParsedData[PARAM_ASSETURL].ToString();
        }
        if (AssertParameter(PARAM_ASSETVERSION))
        {
            AssetBundleVersion = int.Parse(mParsedData[PARAM_ASSETVERSION].ToString());
        }
    }

    #region Getters

    public string ItemGUID { get; private set; }

    public string ItemName { get; private set; }

    public string ItemDescription { get; private set; }

    public string ItemType { get; private set; }

    public int ItemIGCPrice { get; private set; }

    public int ItemIGCCurrentPrice { get; private set; }

    public int ItemPointsPrice { get; private set; }

    public string[] ItemRequirements { get; private set; }

    public Dictionary<string, string> ItemEffects { get; private set; }

    public string ItemPictureLink { get; private set; }

    public string ItemCategory { get; private set; }

    public string ItemLogicalIdentifier { get; private set; }

    public string AssetBundleURL { get; private set; }

    public int AssetBundleVersion { get; private set; }

    public bool IsPremium
    {
        get { return ItemIGCPrice > 0; }
    }

    public bool HasRequirements
    {
        get { return ItemRequirements.Length > 0; }
    }

    public bool IsOnSale
    {
        // If CurrentPrice was absent it stays 0, so any nonzero Price counts as on sale.
        get { return ItemIGCPrice != ItemIGCCurrentPrice; }
    }

    public int SaleCut
    {
        get
        {
            // Percentage off the base price, rounded. With a price of 200 and a current price of
            // 150: (200 - 150) / 200 = 0.25, times 100 gives 25.
            float tSaleCut = ((float)ItemIGCPrice - (float)ItemIGCCurrentPrice) / ItemIGCPrice;
            tSaleCut *= 100;

            return Mathf.RoundToInt(tSaleCut);
        }
    }

    #endregion

    /// <summary>
    /// Returns the key of the first effect, in dictionary enumeration order, whose value parses
    /// above zero. For example, {"Speed":"0","Power":"1.5"} yields "Power", and an empty string is
    /// returned when no effect is positive.
    /// </summary>
    public string GetActiveEffectName()
    {
        foreach (KeyValuePair<string, string> tKeyValuePair in ItemEffects)
        {
            // Invariant culture reads "1.5" as one and a half on any device locale; a non-numeric
            // value throws FormatException.
            if (float.Parse(tKeyValuePair.Value, System.Globalization.CultureInfo.InvariantCulture) > 0)
            {
                return tKeyValuePair.Key;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same scan as GetActiveEffectName, so the two return a matching pair: the example
    /// above yields 1.5, and 0 is returned when no effect is positive.
    /// </summary>
    public float GetActiveEffectValue()
    {
        foreach (KeyValuePair<string, string> tKeyValuePair in ItemEffects)
        {
            if (float.Parse(tKeyValuePair.Value, System.Globalization.CultureInfo.InvariantCulture) > 0)
            {
                return float.Parse(tKeyValuePair.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return 0;
    }


    private bool AssertParameter(string paramName)
    {
        if (mParsedData.ContainsKey(paramName))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
