using UnityEngine;

/// <summary>
/// This class is used as a wrapper for IAP ids so that we can switch between live and beta ids
/// </summary>
public class IAPSettings : MonoBehaviour
{
    private static IAPSettings Instance;

    [SerializeField]
    private string[] mProductIds;

    public static string[] ProductIds
    {
        // This throws if no IAPSettings has run Awake yet.
        get { return Instance.GetProductIds(); }
    }

    private void Awake()
    {
        // Only the first instance is kept. Any later one is logged and otherwise ignored.
        if (Instance != null)
        {
            Debug.LogError("Multiple instances of IAPSettings found");
            return;
        }

        Instance = this;
    }

    private string[] GetProductIds()
    {
        // The ids are returned as they are. Otherwise each id is copied with every "striker"
        // substring removed.
        if (QuaroLiaControl.StrikerPrefixProductIds)
        {
            return mProductIds;
        }

        var ids = new string[mProductIds.Length];
        for (var i = 0; i < ids.Length; i++)
        {
            ids[i] = mProductIds[i].Replace("striker", string.Empty);
        }
        return ids;
    }
}
