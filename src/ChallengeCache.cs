/*
 * Holds one list of challenge data in static fields, so every screen that reads it shares it,
 * along with the time it was last filled or updated and a small index-and-ID pair. FillCache
 * replaces the list and UpdateCache merges records into it by ID. The other list operations need
 * the list to exist first.
 */
using System;
using System.Collections.Generic;

public static class ChallengeCache
{
  private static List<ChallengeData> mChallengeCache;
  private static DateTime mLastCacheTime = DateTime.UtcNow;
  private static ChallengeMiniCache mLastPlayedChallenge = new ChallengeMiniCache(0, string.Empty);

  public static bool HasCache
  {
    get
    {
      return mChallengeCache != null;
    }
  }

  public static int CacheCount
  {
    get
    {
      // Returns -1 when no list exists, so a missing cache can be told apart from an empty one,
      // which reports 0.
      if (mChallengeCache == null)
        return -1;
      return mChallengeCache.Count;
    }
  }

  public static DateTime LastCacheTime
  {
    get
    {
      return mLastCacheTime;
    }
    set
    {
      mLastCacheTime = value;
    }
  }

  public static ChallengeMiniCache MiniCache
  {
    get
    {
      return mLastPlayedChallenge;
    }
    set
    {
      mLastPlayedChallenge = value;
    }
  }

  public static void ClearCache()
  {
    if (mChallengeCache == null)
      return;
    mChallengeCache.Clear();
    mChallengeCache = null;
  }

  public static void FillCache(ChallengeData[] dataArray)
  {
    mLastCacheTime = DateTime.UtcNow;
    mChallengeCache = new List<ChallengeData>();
    for (int index = 0; index < dataArray.Length; ++index)
      mChallengeCache.Add(dataArray[index]);
  }

  /// <summary>
  /// Needs FillCache to have run first. The timestamp is renewed even when data is empty.
  /// </summary>
  public static void UpdateCache(ChallengeData[] data)
  {
    mLastCacheTime = DateTime.UtcNow;
    for (int index = 0; index < data.Length; ++index)
    {
      // A challenge already cached, found by its ID, is replaced.
      if (mChallengeCache.Exists(x => x.mChallengeID == data[index].mChallengeID))
        mChallengeCache[mChallengeCache.FindIndex(x => x.mChallengeID == data[index].mChallengeID)] = data[index];
      else
        mChallengeCache.Add(data[index]);
    }
  }

  public static void RemoveFromCache(ChallengeData data)
  {
    mChallengeCache.Remove(data);
  }

  public static ChallengeData[] LoadFromCache()
  {
    return mChallengeCache.ToArray();
  }

  /// <summary>
  /// True only when the counts match and each incoming ID is found in the cache. Order is not
  /// compared, so cached IDs a, b, c against incoming c, a, b give true.
  /// </summary>
  public static bool CacheIsIntact(ChallengeData[] dataArray)
  {
    if (dataArray.Length != mChallengeCache.Count)
      return false;
    bool intact = true;
    for (int index = 0; index < dataArray.Length; ++index)
    {
      if (mChallengeCache.Exists(x => x.mChallengeID == dataArray[index].mChallengeID))
      {
        intact = true;
      }
      else
      {
        intact = false;
        break;
      }
    }
    return intact;
  }

  public struct ChallengeMiniCache
  {
    public int Index;
    public string ID;

    public ChallengeMiniCache(int index, string id)
    {
      this.Index = index;
      this.ID = id;
    }
  }
}
