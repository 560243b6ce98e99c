/*
 * Downloads a text file by URL and delivers its contents through a callback. LoadText starts the
 * tracked routine, which waits for the cache system and sends a GET. On success it passes the body
 * text to the data callback. On failure it raises an error event and calls the optional error
 * callback before aborting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Responsible to download scripts (text asset)
/// </summary>
public class LoaderText : Loader
{
    public LoaderText() : base()
    {
    }

    public void LoadText(string url, Action<string> data, Action<string> error = null)
    {
        Debug.LogFormat("LoadText. url: {0}", url);
        IEnumerator routine = LoadTextRoutine(url, data, error);
        _loadRoutinesList.Add(routine);
        LoadingManagerCore.Instance.StartCoroutine(routine);
    }

    private IEnumerator LoadTextRoutine(string url, Action<string> data, Action<string> error = null)
    {
        while (!Caching.ready)
        {
            yield return null;
        }

        using (_www = UnityWebRequest.Get(url))
        {
            yield return _www.SendWebRequest();

            if (_www.isNetworkError || _www.isHttpError)
            {
                Debug.LogError("LoadTextRoutine Error " + _www.error);
                // Failures are reported twice: as a custom error event flagged to show a window,
                // and through the error callback, when one is given, with the request's error
                // text. Abort then drops the request.
                CustomEventDelegate.ActionCustomEvent(new CEError()
                {
                    Type = TypeErrors.ErrorErrors,
                    Title = "LoadTextRoutine",
                    Desc = "loading failed " + _www.error + " url: " + url,
                    isShowWindow = true
                });

                if (error != null)
                {
                    error(_www.error);
                }

                Abort();
            }
            else
            {
                if (data != null)
                {
                    data(_www.downloadHandler.text);
                }
            }
        }
        
        // Reached on both paths; after a failure Abort has already unregistered the loader, and
        // removing it again only logs the count.
        RemoveLoader();
    }
}
