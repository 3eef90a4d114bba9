using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///   This class handles the logic of showing
///   the won challenges, and their contents
/// </summary>
public class WonChallengesManager : MonoBehaviour
{
    [SerializeField]
    private GameObject mWonChallengesList = null;
    [SerializeField]
    private GameObject mHighScoreList = null;
    [SerializeField]
    private GameObject mOpenPopupButton = null;
    [SerializeField]
    private ChallengeDataFields mChallengeDataFields;

    /// <summary>
    ///   This is used by the won challenges manager
    ///   to populate the fields of its labels with the specified values.
    /// </summary>
    [System.Serializable]
    private class ChallengeDataFields
    {
        public GameObject mDateRoot;
        public GameObject mNameRoot;
        public GameObject mPrizeRoot;
        public GameObject mScoreRoot;

        // Actual references to the fields
        private Text[] mNameTexts;
        private SpriteText[] mDateTexts;
        private SpriteText[] mPrizeTexts;
        private SpriteText[] mScoreTexts;


        /** Initializes the fields, must be called at start! */
        public void Init()
        {
            // Without all four roots nothing is cached, and every later ClearValues or SetValues
            // call logs and does nothing.
            if(!AssertRoots())
            {
                return;
            }

            // Each array is filled only once; a second Init call keeps the cached labels even if
            // children changed.
            if(mDateTexts == null)
            {
                // Passing true includes inactive children, so labels under a hidden list are found
                // too.
                mDateTexts = mDateRoot.GetComponentsInChildren<SpriteText>(true);
            }
            if(mNameTexts == null)
            {
                mNameTexts = mNameRoot.GetComponentsInChildren<Text>(true);
            }
            if(mPrizeTexts == null)
            {
                mPrizeTexts = mPrizeRoot.GetComponentsInChildren<SpriteText>(true);
            }
            if(mScoreTexts == null)
            {
                mScoreTexts = mScoreRoot.GetComponentsInChildren<SpriteText>(true);
            }
        }

        /** Removes all the values (resets them) */
        public void ClearValues()
        {
            if(!AssertFields())
            {
                return;
            }

            foreach(var field in mDateTexts)
            {
                field.Text = string.Empty;
            }
            foreach(var field in mNameTexts)
            {
                field.text = string.Empty;
            }
            foreach(var field in mPrizeTexts)
            {
                field.Text = string.Empty;
            }
            foreach(var field in mScoreTexts)
            {
                field.Text = string.Empty;
            }
        }

        /** Sets the values of the fields, the lengths must match */
        public void SetValues(string[] dates, string[] names, string[] prizes, string[] scores)
        {
            if(!AssertFields())
            {
                return;
            }

            // Clearing first means labels past the new row count end up empty instead of keeping
            // the previous values.
            ClearValues();
            // A length mismatch is only logged, not rejected; the loop below still indexes dates,
            // prizes and scores by the names count.
            if(dates.Length != names.Length
                || dates.Length != prizes.Length
                || dates.Length != scores.Length)
            {
                Debug.LogError("The length of the fields differ");
            }

            // Rows are driven by the name count and capped by the number of name labels, so extra
            // challenges beyond the available labels are silently dropped; with 3 labels and 5
            // challenges only the first 3 show.
            for(int i = 0; i < names.Length && i < mNameTexts.Length; i++)
            {
                mDateTexts[i].Text = dates[i];
                mNameTexts[i].text = names[i];
                mPrizeTexts[i].Text = prizes[i];
                mScoreTexts[i].Text = scores[i];
            }
        }

        /** Do the necessary checks for the root fields, not null */
        private bool AssertRoots()
        {
            if(mDateRoot == null)
            {
                Debug.LogError("mDateRoot is not assigned");
                return false;
            }
            if(mNameRoot == null)
            {
                Debug.LogError("mNameRoot is not assigned");
                return false;
            }
            if(mPrizeRoot == null)
            {
                Debug.LogError("mPrizeRoot is not assigned");
                return false;
            }
            if(mScoreRoot == null)
            {
                Debug.LogError("mScoreRoot is not assigned");
                return false;
            }
            return true;
        }

        /** Do the necessary checks for the fields, same length and not null */
        private bool AssertFields()
        {
            if(mDateTexts == null)
            {
                Debug.LogError("mDateTexts is not assigned");
                return false;
            }
            if(mNameTexts == null)
            {
                Debug.LogError("mNameTexts is not assigned");
                return false;
            }
            if(mPrizeTexts == null)
            {
                Debug.LogError("mPrizeTexts is not assigned");
                return false;
            }
            if(mScoreTexts == null)
            {
                Debug.LogError("mScoreTexts is not assigned");
                return false;
            }
            // The label arrays are indexed together per row, so all four must have the same count
            // or a row would go out of range.
            if(mDateTexts.Length != mNameTexts.Length
                || mDateTexts.Length != mPrizeTexts.Length
                || mDateTexts.Length != mScoreTexts.Length)
            {
                Debug.LogError("The length of the fields differ: "
                    + "mDateTexts: " + mDateTexts.Length
                    +    ", mNameTexts: " + mNameTexts.Length
                    + ", mPrizeTexts" + mPrizeTexts.Length
                    + ", mScoreTexts: " + mScoreTexts.Length);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Set only by the first Awake; the static Show and Hide calls depend on it being set.
    /// </summary>
    private static WonChallengesManager Instance = null;

    /// <summary>
    ///   Assigns the static instance
    /// </summary>
    void Awake()
    {
        // A second instance keeps Instance pointing at the first and skips its own Init.
        if(Instance != null)
        {
            Debug.LogError("Multiple instances of WonChallengeList found");
            return;
        }
        Instance = this;
        mChallengeDataFields.Init();
    }

    /// <summary>
    ///   Assure hidden on enable
    /// </summary>
    void OnEnable()
    {
        // Every time the object is enabled it goes back to showing the high score list.
        HideWonChallenges();
    }

    /// <summary>
    ///   Shows the won challenges instead of the high score list
    /// </summary>
    public static void ShowWonChallenges()
    {
        Instance.mWonChallengesList.SetActive(true);
        Instance.mHighScoreList.SetActive(false);
        ButtonShowWonChallenges.SetShowingWonChallenges(true);
        // Hidden until the victory query returns at least one challenge.
        Instance.mOpenPopupButton.SetActive(false);


        // Clear the fields
        Instance.mChallengeDataFields.ClearValues();


        // Logged-out players see the cleared list with no request and no busy indicator.
        if(AccountHandler.IsLoggedIn)
        {
            // Busy
            SpinningFootballManager.IncreaseSpinningFootball();

            WebServices.QueryVictories().OnCompleteEvent += OnChallengeIdsRetrieved;
        }
    }

    /// <summary>
    ///   Hides the won challenges GameObject, show the high score list
    /// </summary>
    public static void HideWonChallenges()
    {
        Instance.mWonChallengesList.SetActive(false);
        Instance.mHighScoreList.SetActive(true);
        ButtonShowWonChallenges.SetShowingWonChallenges(false);
    }

    /// <summary>
    ///   Called when we have recieved a list with Challenge Ids we won
    /// </summary>
    private static void OnChallengeIdsRetrieved(WebResult result)
    {
        // Not busy anymore
        SpinningFootballManager.DecreaseSpinningFootball();

        // On failure the popup button stays hidden because it is only shown after a successful
        // non-empty result.
        if(!result.Success)
        {
            Debug.LogError("Query victory IDs error: " + result.Error);
            TextScrollPopups.LaunchSmallPopup(NeoLanguageManager.Get("QUERY_VICTORIES_FAILED"), true);
            return;
        }


        // Expects the key to exist and hold a list of dictionaries each with a string ChallengeId;
        // any other shape throws an exception.
        List<object> wonChallenges = (List<object>) result.Data["WonChallenges"];
        int numChallenges = wonChallenges.Count;

        if(numChallenges > 0)
        {
            List<string> challengeIds = new List<string>();

            for(int i = 0; i < numChallenges; i++)
            {
                var challengeInfo = (Dictionary<string, object>) wonChallenges[i];

                // Add the challenge's IDs
                string challengeId = (string) challengeInfo["ChallengeId"];

                challengeIds.Add(challengeId);
            }

            // Query the details for all the challenges with specific IDs
            WebServices.GetChallengeDetails(challengeIds).OnCompleteEvent += OnChallengeInfoRetrieved;

            // Busy
            SpinningFootballManager.IncreaseSpinningFootball();

            // Activate it
            Instance.mOpenPopupButton.SetActive(true);
        }
        else
        {
            Debug.Log("Haven't won any challenges");
        }
    }

    /// <summary>
    ///   Called when we have info about our won challenges
    /// </summary>
    private static void OnChallengeInfoRetrieved(WebResult result)
    {
        // Not busy anymore
        SpinningFootballManager.DecreaseSpinningFootball();

        if(!result.Success)
        {
            Debug.LogError("Query challenge info error: " + result.Error);
            TextScrollPopups.LaunchSmallPopup(NeoLanguageManager.Get("QUERY_VICTORIES_FAILED"), true);
            return;
        }

        // Passed on as an untyped object; ParseChallengeDetails casts it to a list of
        // dictionaries.
        var detailedChallenges = result.Data["ChallengeDetails"];
        DisplayChallengeDetails(detailedChallenges);
    }

    /// <summary>
    ///   Displays the detailed info for our won challenges!
    /// </summary>
    private static void DisplayChallengeDetails(object detailedChallenges)
    {
        var winnedChallenges = ParseChallengeDetails(detailedChallenges);

        // Now iterate through them and assign the values
        List<string> dates = new List<string>();
        List<string> names = new List<string>();
        List<string> prizes = new List<string>();
        List<string> scores = new List<string>();

        foreach(var winnedChallenge in winnedChallenges)
        {
            // Prizes
            var prizeList = (List<object>) winnedChallenge["Prizes"];
            // Only the first prize is shown; an empty Prizes list throws an exception.
            string prize = (string) prizeList[0];

            // Scores, there may be more than one, only the first is used
            var scoreList = (List<object>) winnedChallenge["WinnerScores"];
            var scoreData = (Dictionary<string, object>) scoreList[0];
            var scoreVal = (double) scoreData["Score"];
            // The # pattern groups digits with spaces and leaves no digit for zero, so 1234567
            // becomes "1 234 567" and 0 becomes an empty string.
            string score = scoreVal.ToString("### ### ###");

            // End Time aka Date
            string endDate = (string) winnedChallenge["EndDate"];
            // Keeps the first ten characters of EndDate; a shorter string throws an exception.
            string date = endDate.Substring(0, 10);

            // Aggregate for the fields
            dates.Add(date);
            names.Add((string) winnedChallenge["Name"]);
            prizes.Add(prize);
            scores.Add(score);
        }

        // Send the values to the fields
        Instance.mChallengeDataFields.SetValues(dates.ToArray(), names.ToArray(), prizes.ToArray(), scores.ToArray());
    }

    /// <summary>
    ///   Parses the challenge details into a list of dictionaries
    /// </summary>
    private static List<Dictionary<string, object>> ParseChallengeDetails(object detailedChallenges)
    {
        var winnedChallenges = new List<Dictionary<string, object>>();

        // Each entry must be a dictionary, otherwise the cast throws an exception.
        var detailedList = (List<object>) detailedChallenges;
        foreach(var val in detailedList)
        {
            var detailedChallenge = (Dictionary<string, object>) val;
            winnedChallenges.Add(detailedChallenge);
        }

        return winnedChallenges;
    }
}
