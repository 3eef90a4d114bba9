/*
 * Drives a screen that lists challenges as cards in a scroll list, leaving sorting and toast
 * refresh to subclasses. On enable it reuses the shared static cache when that was filled or
 * updated less than five minutes ago. Otherwise it clears the list, chains two web requests (first
 * the challenge IDs, then their details) and refills the cache from the result. The sorted data
 * becomes cards cloned from a Resources template, and a snap delegate keeps the arrows and lazy
 * prize-image loading in step with the snapped card. A language change empties the cache, so the
 * next enable fetches again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ICChallengeManager : MonoBehaviour
{
  public UIScrollList mUIScrollList;
  public GameObject mNoChallengesObject;
  public string mMenuBackID;
  public string mMenuForwardID;
  public GameObject mScrollRightArrow;
  public GameObject mScrollLeftArrow;
  public SoundEffect mSFXForward;
  public SoundEffect mSFXBackward;
  public SoundEffect mSFXScrollLeft;
  public SoundEffect mSFXScrollRight;
  protected string[] mChallengeIDs;
  protected ChallengeData[] mAllChallengeData;
  protected ChallengeData[] mSortedChallengeData;
  protected ICChallengeTemplate[] mChallenges;
  protected bool mHasInitiated;
  /// <summary>
  /// Index of the card snapped last, which OnEnable scrolls back to when the cards already exist.
  /// </summary>
  protected int mLastViewedChallenge;
  protected ICChallengeTemplate mTemplate;

  protected abstract ChallengeData[] SortChallenges(ChallengeData[] data);

  protected abstract void RefreshToasts();

  public int CurrentSnappedChallenge
  {
    get
    {
      return this.mUIScrollList != null ? this.mUIScrollList.SnappedItem.Index : 0;
    }
  }

  protected virtual void OnEnable()
  {
    // Age of the shared cache. For example, a cache filled three minutes ago is reused, while one
    // filled six minutes ago triggers a fresh fetch.
    TimeSpan timeSpan = DateTime.UtcNow - ChallengeCache.LastCacheTime;
    this.mNoChallengesObject.SetActive(false);
    this.mScrollLeftArrow.SetActive(false);
    this.mScrollRightArrow.SetActive(false);
    if (ChallengeCache.HasCache & timeSpan.TotalMinutes < 5)
    {
      Debug.Log("Entering screen: " + this.name + ". Loading Challenges from Cache.");
      // mHasInitiated is set only by the two web callbacks. After a build from the cache alone it
      // stays false, so the next enable rebuilds the cards from the cache again.
      if (!this.mHasInitiated)
      {
        this.ApplyDataFromCache();
        // A non-empty stored ID triggers a single-challenge request, whose callback merges the
        // result into the cache and refreshes the existing cards.
        if (!string.IsNullOrEmpty(ChallengeCache.MiniCache.ID))
          this.RequestSpecificChallengeUpdate(ChallengeCache.MiniCache.ID);
      }
      else
      {
        Debug.Log("Entering screen: " + this.name + ". Challenges already loaded.");
        // OnDisable removed the snap delegate, so it is added back before scrolling to the last
        // viewed card.
        this.mUIScrollList.AddItemSnappedDelegate(this.UpdateNavButtons);
        this.mUIScrollList.ScrollToItem(this.mLastViewedChallenge, 0.25f);
      }
    }
    else
    {
      // The spinner count raised here is lowered exactly once on each path of the request chain: a
      // failed ID request, a missing ID key, or the details callback.
      SpinningFootballManager.IncreaseSpinningFootball();
      this.ClearChallenges();
      WebServices.ListChallengeIDs().OnCompleteEvent = this.OnListChallengeIDsDone;
    }
  }

  protected virtual void OnDisable()
  {
    this.mUIScrollList.RemoveItemSnappedDelegate(this.UpdateNavButtons);
  }

  protected virtual void Awake()
  {
    // Subscribes to a static event, and OnDestroy removes the handler so the event does not keep
    // referencing a destroyed screen.
    NeoLanguageManager.OnChangeLanguage += this.OnLanguageChanged;
  }

  protected virtual void OnDestroy()
  {
    NeoLanguageManager.OnChangeLanguage -= this.OnLanguageChanged;
  }

  protected void ApplyDataFromCache()
  {
    this.ClearChallenges();
    this.mSortedChallengeData = this.SortChallenges(ChallengeCache.LoadFromCache());
    this.RefreshToasts();
    this.InstantiateChallenges(this.mSortedChallengeData);
    this.mUIScrollList.AddItemSnappedDelegate(this.UpdateNavButtons);
    // A stored index past the last card falls back to the first card. With 3 cards and a stored
    // index of 5, 2 < 5, so the list scrolls to 0.
    if (this.mUIScrollList.Count - 1 < ChallengeCache.MiniCache.Index)
      this.mUIScrollList.ScrollToItem(0, 0.1f);
    else
      this.mUIScrollList.ScrollToItem(ChallengeCache.MiniCache.Index, 0.1f);
  }

  protected void UpdateDataFromCache()
  {
    // Refreshes existing cards in place by matching IDs rather than recreating them. Cached
    // challenges that have no card do not get one.
    this.mSortedChallengeData = this.SortChallenges(ChallengeCache.LoadFromCache());
    for (int index = 0; index < this.mSortedChallengeData.Length; ++index)
    {
      foreach (ICChallengeTemplate challenge in this.mChallenges)
      {
        if (challenge.Data.mChallengeID == this.mSortedChallengeData[index].mChallengeID)
          challenge.UpdateData(this.mSortedChallengeData[index]);
      }
    }
    this.UpdateNavButtons();
  }

  protected void OnListChallengeIDsDone(WebResult result)
  {
    if (!result.Success)
    {
      SpinningFootballManager.DecreaseSpinningFootball();
      this.LaunchErrorPopup(NeoLanguageManager.Get(result.Error));
    }
    else if (result.Data.ContainsKey("ChallengeIds"))
    {
      List<object> data = (List<object>) result.Data["ChallengeIds"];
      List<string> challengeIds = new List<string>();
      this.mChallengeIDs = new string[data.Count];
      for (int index = 0; index < this.mChallengeIDs.Length; ++index)
      {
        this.mChallengeIDs[index] = (string) data[index];
        challengeIds.Add(this.mChallengeIDs[index]);
      }
      WebServices.GetChallengeDetails(challengeIds).OnCompleteEvent = this.OnListChallengesDone;
    }
    else
    {
      SpinningFootballManager.DecreaseSpinningFootball();
      Debug.Log("Data did not contain a key named 'ChallengeIds'");
    }
  }

  protected void OnListChallengesDone(WebResult result)
  {
    SpinningFootballManager.DecreaseSpinningFootball();
    // The no-challenges object is shown on failure. On success it is hidden here, and
    // InstantiateChallenges shows it again if no cards result.
    this.mNoChallengesObject.SetActive(!result.Success);
    this.mHasInitiated = true;
    if (!result.Success)
    {
      this.LaunchErrorPopup(NeoLanguageManager.Get(result.Error));
      Debug.Log("ICChallengeManager::Failure to List Challenges!: " + result.Error);
    }
    else
    {
      this.mAllChallengeData = ChallengeList.Parse(result.Data["ChallengeDetails"]);
      // The whole cache is replaced by the fresh details, which also renews its time, so enables
      // within the next five minutes reuse it.
      ChallengeCache.ClearCache();
      ChallengeCache.FillCache(this.mAllChallengeData);
      this.mSortedChallengeData = this.SortChallenges(this.mAllChallengeData);
      this.RefreshToasts();
      this.InstantiateChallenges(this.mSortedChallengeData);
      this.mUIScrollList.AddItemSnappedDelegate(this.UpdateNavButtons);
      this.mUIScrollList.ScrollToItem(ChallengeCache.MiniCache.Index, 0.25f);
    }
  }

  protected void OnSpecificChallengeUpdateDone(WebResult result)
  {
    this.mHasInitiated = true;
    if (!result.Success)
    {
      Debug.Log("ICChallengeManager::Failure to update specific Challenge ID: " + result.Error);
    }
    else
    {
      ChallengeCache.UpdateCache(ChallengeList.Parse(result.Data["ChallengeDetails"]));
      // Clearing the stored pair stops the next enable from repeating this single-challenge
      // request.
      ChallengeCache.MiniCache = new ChallengeCache.ChallengeMiniCache(0, string.Empty);
      this.UpdateDataFromCache();
    }
  }

  protected void RequestSpecificChallengeUpdate(string challengeID)
  {
    List<string> challengeIds = new List<string>();
    challengeIds.Add(challengeID);
    WebServices.GetChallengeDetails(challengeIds).OnCompleteEvent = this.OnSpecificChallengeUpdateDone;
  }

  protected void InstantiateChallenges(ChallengeData[] sortedData)
  {
    if (this.mTemplate == null)
      this.mTemplate = Resources.Load("ICChallengeTemplate", typeof (ICChallengeTemplate)) as ICChallengeTemplate;
    List<ICChallengeTemplate> icChallengeTemplateList = new List<ICChallengeTemplate>();
    for (int index = 0; index < sortedData.Length; ++index)
    {
      ICChallengeTemplate icChallengeTemplate = UnityEngine.Object.Instantiate(this.mTemplate) as ICChallengeTemplate;
      icChallengeTemplate.SetData(sortedData[index]);
      icChallengeTemplate.name = sortedData[index].mName;
      icChallengeTemplateList.Add(icChallengeTemplate);
      // Cards are added in sorted order, so a scroll-list index equals the matching index in
      // mChallenges and mSortedChallengeData.
      this.mUIScrollList.AddItem(icChallengeTemplate.GetComponent<UIListItemContainer>());
    }
    this.mChallenges = icChallengeTemplateList.ToArray();
    if (this.mChallenges.Length != 0)
      return;
    this.mNoChallengesObject.SetActive(true);
  }

  /// <summary>
  /// Hides the left arrow on the first card and the right arrow on the last, records the snapped
  /// card, and asks that card for its prize image, which each card downloads at most once.
  /// </summary>
  protected virtual void UpdateNavButtons()
  {
    this.mScrollLeftArrow.SetActive(this.CurrentSnappedChallenge != 0);
    this.mScrollRightArrow.SetActive(this.CurrentSnappedChallenge != this.mUIScrollList.Count - 1);
    this.mLastViewedChallenge = this.CurrentSnappedChallenge;
    this.mChallenges[this.CurrentSnappedChallenge].GetPrizeImage();
  }

  /// <summary>
  /// Snap-delegate form of the parameterless overload. The item argument is unused, and the snapped
  /// index is read from the list.
  /// </summary>
  protected virtual void UpdateNavButtons(IUIListObject item)
  {
    this.mScrollLeftArrow.SetActive(this.CurrentSnappedChallenge != 0);
    this.mScrollRightArrow.SetActive(this.CurrentSnappedChallenge != this.mUIScrollList.Count - 1);
    this.mLastViewedChallenge = this.CurrentSnappedChallenge;
    this.mChallenges[this.CurrentSnappedChallenge].GetPrizeImage();
  }

  protected void LaunchErrorPopup(string message)
  {
    TextScrollPopups.RequestPopup(new TextScrollPopups.ScrollTextPopupRequest()
    {
      Error = true,
      Small = true,
      Title = string.Empty,
      Text = message
    });
  }

  protected void ClearChallenges()
  {
    // Clears the scroll list, then destroys the cards and drops the sorted data.
    this.mUIScrollList.ClearList(false);
    if (this.mChallenges != null)
    {
      foreach (ICChallengeTemplate challenge in this.mChallenges)
        UnityEngine.Object.Destroy(challenge.gameObject);
    }
    this.mChallenges = null;
    this.mSortedChallengeData = null;
  }

  protected void OnLanguageChanged()
  {
    // With the cache gone, the next OnEnable skips the cache branch and fetches from the web
    // services.
    ChallengeCache.ClearCache();
  }

  public virtual void GoBack()
  {
    this.mSFXBackward.Play();
    MenuManager.GoToMenuScreen(this.mMenuBackID);
  }

  public virtual void GoForward()
  {
    this.mSFXForward.Play();
    MenuManager.GoToMenuScreen(this.mMenuForwardID);
  }

  public void ScrollListRight()
  {
    this.mSFXScrollRight.Play();
    this.mUIScrollList.ScrollToItem(this.CurrentSnappedChallenge + 1, 0.25f);
    this.UpdateNavButtons();
  }

  public void ScrollListLeft()
  {
    this.mSFXScrollLeft.Play();
    this.mUIScrollList.ScrollToItem(this.CurrentSnappedChallenge - 1, 0.25f);
    this.UpdateNavButtons();
  }
}
