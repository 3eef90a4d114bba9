/*
 * Carries the state of one web request. It is created pending and then settled by Complete, Failed
 * or TimeOut, each of which sets IsDone and invokes OnCompleteEvent with itself. For API calls,
 * Complete reads the response's Result field to decide success and signs the user out on token
 * errors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MiniJSON;

public class WebResult
{
    #region Getters

    public bool IsDone { get; private set; }

    public bool Success { get; private set; }

    public string Error { get; private set; }

    public Dictionary<string, object> Data { get; private set; }

    #endregion

    #region Getters

    public string RawData { get; private set; }

    #endregion

    public Action<WebResult> OnCompleteEvent;

    bool mIsAPI;

    public WebResult(bool isAPI = true)
    {
        IsDone = false;
        Success = false;
        Error = null;
        Data = new Dictionary<string, object>();
        mIsAPI = isAPI;
    }

    /// <summary>
    /// Builds a result that has already failed, with no data and without invoking OnCompleteEvent.
    /// </summary>
    public WebResult(string error)
    {
        IsDone = true;
        Success = false;
        Error = error;
        Data = null;
    }

    public void Complete(string answer)
    {
        RawData = answer;
        // The response must be a JSON object, because the cast throws for any other top-level JSON
        // value.
        Dictionary<string, object> tData = (Dictionary<string, object>)Json.Deserialize(RawData);
        IsDone = true;
        Data = tData;

        // Non-API responses count as successful whenever the request finished, whatever the body
        // holds.
        if (!mIsAPI)
        {
            Success = true;
        }
        else
        {
            if (Data == null || !Data.ContainsKey("Result"))
            {
                Success = false;
                Error = "No result in response.";
            }
            else
            {
                string result = (string)Data["Result"];

                Success = (result == "Success");
                if (!Success)
                {
                    Error = result;

                    // Token errors show a popup and sign out only when a user is logged in, while
                    // DisableSpinningFootball runs in every case.
                    if (result == "InvalidTokenId" || result == "InvalidFbAccessToken")
                    {
                        if(AccountHandler.IsLoggedIn)
                        {
                            TextScrollPopups.LaunchSmallPopup("An error has occurred. Please log in again.", true);
                            AccountHandler.SignOut();
                        }

                        SpinningFootballManager.DisableSpinningFootball();
                    }
                }
            }
        }

        if (OnCompleteEvent != null)
        {
            OnCompleteEvent(this);
        }
    }

    public void TimeOut()
    {
        Failed("POPUP_NO_SERVER_CONNECTION_DESC");
    }

    public void Failed(string error)
    {
        IsDone = true;

        Success = false;
        Error = error;

        if (OnCompleteEvent != null)
        {
            OnCompleteEvent(this);
        }
    }
}
