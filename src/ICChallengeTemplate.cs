/*
 * Shows one challenge as a scroll-list card. SetData stores the record and starts a coroutine
 * that, at the end of the frame, fills the title and dates, assigns round buttons to rounds and
 * marks the active round. UpdateData later swaps the record and redraws only the round view.
 * UpdateCurrentRound turns the selected round and the current UTC time into at most one of five
 * panels, and round buttons reach it through RoundButtonSelect. The prize image is downloaded
 * lazily, once per card, when the owning list asks for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (UIListItemContainer))]
public class ICChallengeTemplate : MonoBehaviour
{
  public UnityEngine.UI.Text mChallengeTitle;
  public UnityEngine.UI.Text mChallengeDuration;
  public UnityEngine.UI.Text mCurrentRoundName;
  public UnityEngine.UI.Text mRoundTitle;
  public CurrentRound mCurrentRound;
  public FinishedRound mFinishedRound;
  public LockedChallenge mLockedChallenge;
  public LockedRound mLockedRound;
  public UnengagedRound mUnengagedRound;
  public RoundButton[] mRoundButtons;
  public GameObject mSTAMPCurrentlyQualified;
  public GameObject mSTAMPCurrentTopScore;
  public GameObject mSTAMPQualified;
  public GameObject mSTAMPWinner;
  public GameObject mPrizeImage;
  public GameObject mLoadingIndicator;
  public SoundEffect mSFXGeneral;
  private int mCurrentRoundIndex = -1;
  /// <summary>
  /// Round buttons in use, ordered so that slot n - 1 - i holds the button for round i.
  /// </summary>
  private RoundButton[] mRoundButtonsArranged;
  private bool mHasSetPrizeImage;
  private bool mIsGettingPrizeImage;
  private Material mMaterial;
  private Texture PrizeTexture;

  /// <summary>
  /// All four stamps are hidden first, so at most one is shown at a time.
  /// </summary>
  private void UpdateStamps(Stamp s)
  {
    this.mSTAMPCurrentlyQualified.SetActive(false);
    this.mSTAMPCurrentTopScore.SetActive(false);
    this.mSTAMPQualified.SetActive(false);
    this.mSTAMPWinner.SetActive(false);
    switch (s)
    {
      case Stamp.CURRENTLY_QUALIFIED:
        this.mSTAMPCurrentlyQualified.SetActive(true);
        break;
      case Stamp.CURRENTLY_TOP_SCORE:
        this.mSTAMPCurrentTopScore.SetActive(true);
        break;
      case Stamp.QUALIFIED:
        this.mSTAMPQualified.SetActive(true);
        break;
      case Stamp.WINNER:
        this.mSTAMPWinner.SetActive(true);
        break;
    }
  }

  public ChallengeData Data { get; private set; }

  public ChallengeAvailability Availability { get; private set; }

  public void SetData(ChallengeData cData)
  {
    this.Data = cData;
    this.StartCoroutine(this.Initialize());
  }

  public void UpdateData(ChallengeData cData)
  {
    this.Data = cData;
    this.UpdateCurrentRound();
  }

  private IEnumerator Initialize()
  {
    yield return new WaitForEndOfFrame();
    this.Availability = this.Data.mAvailability;
    this.UpdateStamps(Stamp.NONE);
    this.HideAllRounds();
    // The prize renderer's material is captured once, and the prize object stays hidden until a
    // downloaded texture arrives.
    if (this.mMaterial == null)
    {
      this.mMaterial = this.mPrizeImage.renderer.material;
      this.mPrizeImage.SetActive(false);
    }
    this.mChallengeTitle.text = this.Data.mName;
    this.mChallengeDuration.text = this.FormatChallengeTime(this.Data.mStartDate, this.Data.mEndDate);
    int index = 0;
    while (index < this.mRoundButtons.Length)
    {
      this.mRoundButtons[index].SetState(RoundButton.RoundButtonState.OFF);
      ++index;
    }
    // The last n buttons of mRoundButtons serve n rounds in reverse: slot s takes button Length -
    // s - 1 and round n - s - 1. With 5 buttons and 3 rounds, slots 2, 1 and 0 take buttons 2, 3
    // and 4 for rounds 0, 1 and 2, and the earlier loop has left buttons 0 and 1 off.
    this.mRoundButtonsArranged = new RoundButton[this.Data.mRounds.Length];
    int slot = this.mRoundButtonsArranged.Length - 1;
    while (slot >= 0)
    {
      this.mRoundButtonsArranged[slot] = this.mRoundButtons[this.mRoundButtons.Length - slot - 1];
      this.mRoundButtonsArranged[slot].Index = this.mRoundButtonsArranged.Length - slot - 1;
      this.mRoundButtonsArranged[slot].SetActive(true);
      this.mRoundButtonsArranged[slot].SetState(RoundButton.RoundButtonState.NORMAL);
      // A round whose end date has passed is flagged as over on its button.
      this.mRoundButtonsArranged[slot].SetRoundOver(this.Data.mRounds[this.mRoundButtonsArranged[slot].Index].mEndDate < DateTime.UtcNow);
      --slot;
    }
    this.mCurrentRoundIndex = this.Data.mCurrentActiveRoundIndex;
    // Round r sits in slot n - r - 1, so with 3 rounds an active round of 1 marks slot 1.
    this.mRoundButtonsArranged[this.mRoundButtonsArranged.Length - this.mCurrentRoundIndex - 1].SetState(RoundButton.RoundButtonState.ACTIVE);
    this.UpdateCurrentRound();
  }

  public void RoundButtonSelect(RoundButton button)
  {
    // Selecting the round already shown re-applies the button's own state, with no sound and no
    // redraw.
    if (this.mCurrentRoundIndex == button.Index)
    {
      button.SetState(button.State);
    }
    else
    {
      this.mSFXGeneral.Play();
      // Resets the buttons of the challenge's rounds, leaving unused ones off, before marking the new one.
      for (int index = 0; index < this.mRoundButtonsArranged.Length; ++index)
        this.mRoundButtonsArranged[index].SetState(RoundButton.RoundButtonState.NORMAL);
      this.mCurrentRoundIndex = button.Index;
      button.SetState(RoundButton.RoundButtonState.ACTIVE);
      this.UpdateCurrentRound();
    }
  }

  public void UpdateCurrentRound()
  {
    // Panels are hidden first and the duration text is reset to the challenge's dates, which the
    // current and unengaged views then overwrite with round timing.
    this.HideAllRounds();
    DateTime utcNow = DateTime.UtcNow;
    this.mCurrentRoundName.text = this.Data.mRounds[this.mCurrentRoundIndex].mName;
    this.mChallengeDuration.text = this.FormatChallengeTime(this.Data.mStartDate, this.Data.mEndDate);
    // Checks run in order. CAN_UNLOCK shows the locked challenge whatever the dates. A running
    // round shows the score view when its division has a qualifying score, otherwise the unengaged
    // view. A future round shows its start. An ended round shows results only when its division
    // exists and is initiated; otherwise every panel stays hidden.
    if (this.Data.mAvailability == ChallengeAvailability.CAN_UNLOCK)
      this.ShowLockedChallenge();
    else if (this.Data.mRounds[this.mCurrentRoundIndex].mStartDate < utcNow && this.Data.mRounds[this.mCurrentRoundIndex].mEndDate > utcNow)
    {
      if (this.Data.mRounds[this.mCurrentRoundIndex].Division != null && this.Data.mRounds[this.mCurrentRoundIndex].Division.mQualifyingScore != null)
        this.ShowCurrentRound(this.mCurrentRoundIndex);
      else
        this.ShowCurrentUnengagedRound(this.mCurrentRoundIndex);
    }
    else if (this.Data.mRounds[this.mCurrentRoundIndex].mStartDate > utcNow)
      this.ShowLockedRound(this.mCurrentRoundIndex);
    else if (this.Data.mRounds[this.mCurrentRoundIndex].mEndDate < utcNow && this.Data.mRounds[this.mCurrentRoundIndex].Division != null && this.Data.mRounds[this.mCurrentRoundIndex].Division.mInitiaited)
      this.ShowFinishedRound(this.mCurrentRoundIndex);
  }

  private void ShowCurrentUnengagedRound(int round)
  {
    TimeSpan timeSpan = this.Data.mRounds[round].mEndDate - DateTime.UtcNow;
    // More than 48 hours left picks the ENDS label key, otherwise ENDS_IN. The time part comes
    // from FormatRoundTime showing only the end.
    this.mChallengeDuration.text = (timeSpan.TotalHours > 48.0 ? NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_ENDS") : NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_ENDS_IN")) + " " + this.FormatRoundTime(this.Data.mRounds[round].mStartDate, this.Data.mRounds[round].mEndDate, true);
    this.mUnengagedRound.SetActive(true);
  }

  private void ShowCurrentRound(int round)
  {
    TimeSpan timeSpan = this.Data.mRounds[round].mEndDate - DateTime.UtcNow;
    this.mChallengeDuration.text = (timeSpan.TotalHours > 48.0 ? NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_ENDS") : NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_ENDS_IN")) + " " + this.FormatRoundTime(this.Data.mRounds[round].mStartDate, this.Data.mRounds[round].mEndDate, true);
    int qualifyingScore = this.Data.mRounds[round].Division.mQualifyingScore != null ? Mathf.RoundToInt((float) this.Data.mRounds[round].Division.mQualifyingScore.Score) : 0;
    int ownScore = Mathf.RoundToInt((float) this.Data.mRounds[round].Division.mOwnScore);
    // Progress is own score over qualifying score. For example, 750 of 1000 gives 0.75 and shows
    // 75%. 1200 of 1000 gives 1.2, the text caps it at 100%, and the slider is hidden because the
    // score has reached the mark.
    float progress = (float) this.Data.mRounds[round].Division.mOwnScore / (float) this.Data.mRounds[round].Division.mQualifyingScore.Score;
    this.mCurrentRound.SetActive(true);
    this.mCurrentRound.mQualifyingScore_Score.Text = qualifyingScore.ToString();
    this.mCurrentRound.mUserScore_Score.Text = ownScore.ToString();
    this.mCurrentRound.mScoreSlider_Slider.Value = progress;
    this.mCurrentRound.mScoreSlider_Percentage.Text = Math.Min(Math.Round(progress * 100f, 1), 100.0).ToString() + "%";
    this.mCurrentRound.mScoreSlider_Slider.gameObject.SetActive(this.Data.mRounds[round].Division.mOwnScore < this.Data.mRounds[round].Division.mQualifyingScore.Score);
    // Matching the division's highest score takes the top-score stamp before the qualified check
    // is made. Below the qualifying score, no stamp is turned on here.
    if (this.Data.mRounds[round].Division.mHighestScore == this.Data.mRounds[round].Division.mOwnScore)
      this.UpdateStamps(Stamp.CURRENTLY_TOP_SCORE);
    else
    {
      if (this.Data.mRounds[round].Division.mOwnScore < this.Data.mRounds[round].Division.mQualifyingScore.Score)
        return;
      this.UpdateStamps(Stamp.CURRENTLY_QUALIFIED);
    }
  }

  private void ShowFinishedRound(int round)
  {
    this.mFinishedRound.mTopScore_Score.Text = ((int) this.Data.mRounds[round].Division.mHighestScore).ToString();
    this.mFinishedRound.mUserScore_Score.Text = ((int) this.Data.mRounds[round].Division.mOwnScore).ToString();
    this.mFinishedRound.SetActive(true);
  }

  private void ShowLockedRound(int round)
  {
    TimeSpan timeSpan = this.Data.mRounds[round].mStartDate - DateTime.UtcNow;
    // More than 48 hours before the start picks the STARTS label key, otherwise STARTS_IN. The
    // duration comes from FormatRoundTime with the full range allowed.
    this.mLockedRound.mDuration_Title.text = timeSpan.TotalHours > 48.0 ? NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_STARTS") : NeoLanguageManager.Get("SELECT_CHALLENGE_ROUND_STARTS_IN");
    this.mLockedRound.mDuration_Duration.text = this.FormatRoundTime(this.Data.mRounds[round].mStartDate, this.Data.mRounds[round].mEndDate, false);
    this.mLockedRound.SetActive(true);
  }

  private void ShowLockedChallenge()
  {
    this.mLockedChallenge.SetActive(true);
  }

  private void HideAllRounds()
  {
    this.mCurrentRound.SetActive(false);
    this.mFinishedRound.SetActive(false);
    this.mLockedChallenge.SetActive(false);
    this.mLockedRound.SetActive(false);
    this.mUnengagedRound.SetActive(false);
  }

  private string FormatRoundTime(DateTime start, DateTime end, bool onlyShowEnd)
  {
    DateTime utcNow = DateTime.UtcNow;
    // Unity's Mathf.Sign gives 1 for zero, so each term is -1 or 1. The sum is -2 before the
    // start, 0 from the start until just before the end, and 2 from the end on.
    int phase = (int) (Mathf.Sign(utcNow.CompareTo(start)) + Mathf.Sign(utcNow.CompareTo(end)));
    if (phase == 0)
    {
      TimeSpan timeSpan = end - utcNow;
      // While running, under an hour left gives whole minutes (30.5 minutes shows 30m). Under 48
      // hours gives whole hours (90 minutes shows 1h). Anything longer shows the end as month and
      // day.
      if (timeSpan.TotalMinutes < 60.0)
        return Mathf.Floor((float) timeSpan.TotalMinutes).ToString() + "m";
      if (timeSpan.TotalHours < 48.0)
        return Mathf.Floor((float) timeSpan.TotalHours).ToString() + "h";
      return this.GetMonth(end.Month) + " " + end.Day.ToString();
    }
    // Before the start, the full start-to-end range is shown unless only the end was asked for.
    // All other cases show the end date.
    if (phase < 0 && !onlyShowEnd)
      return this.GetMonth(start.Month) + " " + start.Day + " - " + this.GetMonth(end.Month) + " " + end.Day;
    return this.GetMonth(end.Month) + " " + end.Day.ToString();
  }

  private string FormatChallengeTime(DateTime start, DateTime end)
  {
    return this.GetMonth(start.Month) + " " + start.Day + " - " + this.GetMonth(end.Month) + " " + end.Day;
  }

  private string GetMonth(int month)
  {
    switch (month)
    {
      case 1:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_JANUARY");
      case 2:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_FEBRUARY");
      case 3:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_MARCH");
      case 4:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_APRIL");
      case 5:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_MAY");
      case 6:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_JUNE");
      case 7:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_JULY");
      case 8:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_AUGUST");
      case 9:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_SEPTEMBER");
      case 10:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_OCTOBER");
      case 11:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_NOVEMBER");
      case 12:
        return NeoLanguageManager.Get("SELECT_CHALLENGE_MONTH_DECEMBER");
      default:
        return string.Empty;
    }
  }

  public void GetPrizeImage()
  {
    // The two flags make each card download its prize at most once, even when it is snapped
    // repeatedly or a request is still in flight.
    if (this.mHasSetPrizeImage || this.mIsGettingPrizeImage)
      return;
    this.mIsGettingPrizeImage = true;
    this.mLoadingIndicator.SetActive(true);
    // Only the first detailed prize's image URL is used, and SetPrizeImage receives the texture.
    TextureDownloader.GetTexture(this.Data.mDetailedPrizes[0].ImageURL, this.SetPrizeImage);
  }

  private void SetPrizeImage(Texture tex)
  {
    this.mIsGettingPrizeImage = false;
    this.mHasSetPrizeImage = true;
    if (this.mPrizeImage != null)
      this.mPrizeImage.SetActive(true);
    if (this.mMaterial == null)
      this.mMaterial = this.mPrizeImage.renderer.material;
    // _MainTex is the main texture slot of the material captured in Initialize, or captured just
    // above if the download finished first.
    this.mMaterial.SetTexture("_MainTex", tex);
    if (this.mLoadingIndicator == null)
      return;
    this.mLoadingIndicator.SetActive(false);
  }

  public void ViewPrize()
  {
    this.mSFXGeneral.Play();
    string title = this.Data.mAvailability == ChallengeAvailability.HALL_OF_FAME ? NeoLanguageManager.Get("POPUP_VIEW_PRIZE_TITLE_A") : NeoLanguageManager.Get("POPUP_VIEW_PRIZE_TITLE_B");
    string text = string.Empty;
    // With two or more prize strings the second is shown, with one the first, and with none the
    // popup text stays empty.
    if (this.Data.mPrizes.Length >= 2)
      text = this.Data.mPrizes[1];
    else if (this.Data.mPrizes.Length == 1)
      text = this.Data.mPrizes[0];
    TextScrollPopups.LaunchSmallPopup(text, false, title);
  }

  public void ViewRules()
  {
    this.mSFXGeneral.Play();
    // The sound plays before the check, so a tap gives feedback even when no rules popup opens.
    if (this.Data == null || this.Data.mRules == null)
      return;
    TextScrollPopups.RequestPopup(new TextScrollPopups.ScrollTextPopupRequest()
    {
      ReturnButtonText = NeoLanguageManager.Get("BUTTON_OK"),
      Title = NeoLanguageManager.Get("POPUP_VIEW_RULES_TITLE"),
      Text = this.Data.mRules
    });
  }

  /// <summary>
  /// Each panel is switched on or off as a whole through its master object. The subclasses only add
  /// the text and slider references that the Show methods fill.
  /// </summary>
  [Serializable]
  public class RoundObject
  {
    public GameObject mMasterObject;

    public void SetActive(bool state)
    {
      this.mMasterObject.SetActive(state);
    }
  }

  [Serializable]
  public class CurrentRound : RoundObject
  {
    public SpriteText mQualifyingScore_Title;
    public SpriteText mQualifyingScore_Score;
    public SpriteText mUserScore_Title;
    public SpriteText mUserScore_Score;
    public UISlider mScoreSlider_Slider;
    public SpriteText mScoreSlider_Percentage;
  }

  [Serializable]
  public class FinishedRound : RoundObject
  {
    public SpriteText mTopScore_Title;
    public SpriteText mTopScore_Score;
    public SpriteText mUserScore_Title;
    public SpriteText mUserScore_Score;
  }

  [Serializable]
  public class LockedChallenge : RoundObject
  {
  }

  [Serializable]
  public class LockedRound : RoundObject
  {
    public UnityEngine.UI.Text mDuration_Title;
    public UnityEngine.UI.Text mDuration_Duration;
  }

  [Serializable]
  public class UnengagedRound : RoundObject
  {
  }

  private enum Stamp
  {
    NONE,
    CURRENTLY_QUALIFIED,
    CURRENTLY_TOP_SCORE,
    QUALIFIED,
    WINNER,
  }
}
