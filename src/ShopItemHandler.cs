/*
 * Holds the shop catalogue in static state and drives a start-up chain. Initialize requests items
 * when an account is logged in. HandleResult then parses the response and passes the asset bundles
 * of the "player" category items to AssetBundleManager. Finally, HandleBundleLoaded marks the
 * service UP and starts ICPlayerManager. Status goes from WAITING to DOWN when the request fails,
 * or to UP once the bundles load. The lookups read the shared ShopItems array and return null
 * until it holds at least one item.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public static class ShopItemHandler
{
    public static event System.Action OnInitializationFailed;

    #region Getters

    public static ShopItem[] ShopItems { get; private set; }

    public static WebserviceStatus Status { get; private set; }

    #endregion

    /// <summary>
    /// Does nothing, and leaves Status unchanged, when no account is logged in.
    /// </summary>
    public static void Initialize()
    {
        if (AccountHandler.IsLoggedIn)
        {
            WebResult tResult = WebServices.GetItems();

            tResult.OnCompleteEvent += HandleResult;

            Status = WebserviceStatus.WAITING;
        }
    }

    public static ShopItem GetItemByGUID(string GUID)
    {
        if (!AssertStatus()) return null;

        // Linear search that returns the first match, so duplicate GUIDs resolve to the earliest
        // one in the array.
        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (ShopItems[i].ItemGUID == GUID)
            {
                return ShopItems[i];
            }
        }

        Debug.LogWarning("Could not find ShopItem with GUID: " + GUID + ", returning null instead.");
        return null;
    }

    public static ShopItem GetItemByName(string itemName)
    {
        if (!AssertStatus()) return null;

        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (ShopItems[i].ItemName == itemName)
            {
                return ShopItems[i];
            }
        }

        Debug.LogWarning("Could not find ShopItem with name: " + itemName + ", returning null instead.");
        return null;
    }

    public static ShopItem GetItemByLogicalIdentifier(string logicalID)
    {
        if (!AssertStatus()) return null;

        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (ShopItems[i].ItemLogicalIdentifier == logicalID)
            {
                return ShopItems[i];
            }
        }

        Debug.LogWarning("Could not find ShopItem with LogicalIdentifier: " + logicalID + ", returning null instead.");
        return null;
    }

    /// <summary>
    /// Returns null rather than an empty array when nothing matches, so callers must check for
    /// null.
    /// </summary>
    public static ShopItem[] GetItemsByType(string itemType)
    {
        if (!AssertStatus()) return null;

        List<ShopItem> tTypeItems = new List<ShopItem>();
        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (ShopItems[i].ItemType == itemType)
            {
                tTypeItems.Add(ShopItems[i]);
            }
        }

        if (tTypeItems.Count > 0)
        {
            return tTypeItems.ToArray();
        }

        Debug.LogWarning("Could not find ShopItems of type: " + itemType + ", returning null instead.");
        return null;
    }

    public static ShopItem[] GetItemsByCategory(string category)
    {
        if (!AssertStatus()) return null;

        List<ShopItem> tCategoryItems = new List<ShopItem>();
        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (ShopItems[i].ItemCategory == category)
            {
                tCategoryItems.Add(ShopItems[i]);
            }
        }

        if (tCategoryItems.Count > 0)
        {
            return tCategoryItems.ToArray();
        }

        Debug.LogWarning("Could not find ShopItems of category: " + category + ", returning null instead.");
        return null;
    }

    private static void HandleResult(WebResult result)
    {
        if (!result.Success)
        {
            Status = WebserviceStatus.DOWN;
            if(OnInitializationFailed != null)
                OnInitializationFailed();
        }
        else
        {
            // Without an Items key, ShopItems keeps its previous value, which may be null; the
            // category lookup below then returns null and the bundle list ends up empty.
            if (result.Data.ContainsKey("Items"))
            {
                ShopItems = ShopItemParser.Parse(result.Data["Items"]).ToArray();
            }

            ShopItem[] playerItems = GetItemsByCategory("player");

            List<ShopItem> items = (playerItems != null) ? new List<ShopItem>(playerItems) : new List<ShopItem>();
            // Sorting by LogicalIdentifier fixes the bundle order regardless of the order the
            // server sent.
            items = items.OrderBy(o => o.ItemLogicalIdentifier).ToList();

            BundleData[] bundleDatas = new BundleData[items.Count];
            for (int i = 0; i < bundleDatas.Length; i++)
            {
                bundleDatas[i] = new BundleData(items[i].AssetBundleURL, items[i].AssetBundleVersion);
            }

            // Subscribing before Initialize means a completion raised inside Initialize is still
            // caught; Status becomes UP only in that handler.
            AssetBundleManager.OnInitializationDone += HandleBundleLoaded;
            AssetBundleManager.Initialize(bundleDatas);
        }
    }

    private static void HandleBundleLoaded()
    {
        Status = WebserviceStatus.UP;
        ICPlayerManager.Initialize();
    }

    private static bool AssertStatus()
    {
        if (ShopItems == null || ShopItems.Length <= 0) return false;

        return true;
    }
}
