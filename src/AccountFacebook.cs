/*
 * Delivers a Facebook access token to callers on Android and iOS through the Prime31 plugin, and
 * on any other platform hands null to every queued callback. Callbacks queue on a static event.
 * AcquireToken returns the token at once when the session is valid and holds every required
 * permission. Otherwise it starts a read-permission login, whose FacebookManager success event
 * hands the token to the queue and whose failure event empties the queue and reports an error. A
 * second handler pair asks only for the permissions HasPermissions found missing, and it takes the
 * place of the login handlers while it runs.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class AccountFacebook
{
    /// <summary>
    /// HasPermissions checks the session against this list, and LogIn requests all of it.
    /// </summary>
    private static readonly string[] REQUIRED_READ_PERMISSIONS = new string[] { "email" };

    /// <summary>
    /// Written by HasPermissions with the required permissions the session lacks; Reauthorize
    /// requests only these.
    /// </summary>
    private static string[] mMissingPermissions;

    private static event Action<string> OnGetAccessToken;

    /// <summary>
    /// Every callback collects into one event and is cleared after the single token is delivered,
    /// or when the login fails.
    /// </summary>
    public static void AcquireToken(Action<string> onGetAccessToken)
    {
        // Subscribing before the checks lets a call made during a pending login receive the token
        // from that same login.
        OnGetAccessToken += onGetAccessToken;
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // FB.login not supported on this platform
            if (OnGetAccessToken != null)
            {
                OnGetAccessToken(null);
            }
            OnGetAccessToken = null;
            return;
        }
        // check if IsLoggedIn before calling login
        if (!IsLoggedIn())
        {
            LogIn();
            return;
        }

        // check if authorized before calling login
        if (!HasPermissions())
        {
            LogIn();
            return;
        }

        SendAccessToken();
    }

    private static void SendAccessToken()
    {
        string accessToken = FacebookAndroid.getAccessToken();

        // Invoking and then clearing gives each queued callback one token, and the next
        // AcquireToken starts with an empty queue.
        if (OnGetAccessToken != null)
        {
            OnGetAccessToken(accessToken);
        }
        OnGetAccessToken = null;
    }

    private static bool IsLoggedIn()
    {
        return FacebookCombo.isSessionValid();
    }

    private static bool HasPermissions()
    {
        var missingList = new List<string>();

        var grantedList = FacebookCombo.getSessionPermissions();
        for (int i = 0; i < REQUIRED_READ_PERMISSIONS.Length; ++i)
        {
            string permission = REQUIRED_READ_PERMISSIONS[i];
            // Example: granted ["public_profile"] leaves ["email"] missing and returns false; a
            // list containing "email" leaves it empty and returns true.
            if (!grantedList.Contains(permission))
            {
                missingList.Add(permission);
            }
        }
        mMissingPermissions = missingList.ToArray();
        return (mMissingPermissions.Length == 0);
    }

    private static void LogIn()
    {
        UnityEngine.Debug.Log("LogIn()");
        FacebookManager.sessionOpenedEvent += OnLogin;
        FacebookManager.loginFailedEvent += OnLoginFail;
        FacebookCombo.loginWithReadPermissions(REQUIRED_READ_PERMISSIONS);
    }

    private static void OnLogin()
    {
        // Removing both handlers makes each login report only one outcome.
        FacebookManager.sessionOpenedEvent -= OnLogin;
        FacebookManager.loginFailedEvent -= OnLoginFail;

        SendAccessToken();
    }

    private static void OnLoginFail(P31Error error)
    {
        FacebookManager.sessionOpenedEvent -= OnLogin;
        FacebookManager.loginFailedEvent -= OnLoginFail;
        OnGetAccessToken = null;
        AccountHandler.HandleError("FBLoginFailed");
        return;
    }

    private static void Reauthorize()
    {
        FacebookManager.sessionOpenedEvent += ReAuthDone;
        FacebookManager.sessionOpenedEvent -= OnLogin;
        FacebookManager.loginFailedEvent += ReAuthFailed;
        FacebookManager.loginFailedEvent -= OnLoginFail;
        FacebookCombo.loginWithReadPermissions(mMissingPermissions);
    }

    private static void ReAuthDone()
    {
        ReAuthUnregister();
        SendAccessToken();
    }

    private static void ReAuthFailed(P31Error error)
    {
        ReAuthUnregister();
        OnGetAccessToken = null;
        AccountHandler.HandleError("FBNoAuthorization");
    }

    private static void ReAuthUnregister()
    {
        FacebookManager.sessionOpenedEvent -= ReAuthDone;
        FacebookManager.sessionOpenedEvent += OnLogin;
        FacebookManager.loginFailedEvent -= ReAuthFailed;
        FacebookManager.loginFailedEvent += OnLoginFail;
    }
}
