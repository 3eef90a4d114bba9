/*
 * Sends JSON POST requests through a single persistent MonoBehaviour and returns a WebResult at
 * once, which is filled in later. The static Send overloads forward to the surviving instance.
 * LSend builds the body and URL and starts PerformRequest, which races against TimeOutRequest, and
 * whichever finishes first settles the result.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

public class WebRequester : MonoBehaviour
{
    private static WebRequester Instance;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys the GameObject of any later
    /// duplicate, so one instance must have woken before Send is called.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    #region Public Static Functions

    public static WebResult Send(string request, Dictionary<string, object> data, bool isAPI = true)
    {
        return Instance.LSend(request, data, -1, isAPI);
    }

    public static WebResult Send(string request, Dictionary<string, object> data, float timeOut, bool isAPI = true)
    {
        return Instance.LSend(request, data, timeOut, isAPI);
    }

    #endregion

    public WebResult LSend(string request, Dictionary<string, object> data, float timeOut, bool isAPI)
    {
        UTF8Encoding encoding = new UTF8Encoding();

        string serializedString = Json.Serialize(data);
        byte[] encodedData = encoding.GetBytes(serializedString);

        string path = request;
        // Paths that don't contain "http" are treated as relative and prefixed with the API base
        // URL.
        if (!path.Contains("http")) path = WebServiceParameters.URL + path;

        WebResult result = new WebResult(isAPI);
        // A negative timeout, which the first Send overload passes, selects the default from
        // WebServiceParameters.
        StartCoroutine(PerformRequest(path, encodedData, result, (timeOut < 0) ? WebServiceParameters.TimeOut : timeOut));

        return result;
    }

    IEnumerator PerformRequest(string path, byte[] data, WebResult result, float timeOut)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        // Create the actual REST request
        WWW www = new WWW(path, data, headers);

        StartCoroutine(TimeOutRequest(result, www, timeOut));

        yield return www;

        // Stops here when the timeout has already settled the result, so the result is never
        // completed twice.
        if (result.IsDone) yield break;

        if (www.error != null)
        {
            string error = www.error;
            www.Dispose();
            result.Failed(error);
            yield break;
        }

        string answer = www.text;
        www.Dispose();

        result.Complete(answer);
    }

    IEnumerator TimeOutRequest(WebResult result, WWW requestRoutine, float timeOut)
    {
        yield return new WaitForSeconds(timeOut);

        if (!result.IsDone)
        {
            requestRoutine.Dispose();
            result.TimeOut();
        }
    }
}
