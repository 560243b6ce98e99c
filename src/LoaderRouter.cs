/*
 * Performs a plain HTTP GET and returns the response body as text through a callback. On failure
 * it passes the URL and error to the error callback instead. The request runs as a tracked
 * coroutine on the loading manager, and the loader unregisters itself at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LoaderRouter : Loader
{
    public LoaderRouter()
    {
    }

    public void GetRouterData(string path, Action<string> succes, Action<string, string> errorAction)
    {
        string fullPath = GetStartURL() + path;

        IEnumerator routine = LoadingRouter(fullPath, succes, errorAction);
        _loadRoutinesList.Add(routine);
        LoadingManagerCore.Instance.StartCoroutine(routine);
    }

    private IEnumerator LoadingRouter(string fullPath, Action<string> succes, Action<string, string> errorAction)
    {
        Debug.Log("LoadingRouter. fullPath = " + fullPath);

        using (_www = UnityWebRequest.Get(fullPath))
        {
            yield return _www.SendWebRequest();

            if (_www.isNetworkError || _www.isHttpError)
            {
                if (errorAction != null)
                {
                    // The error callback receives the full URL and the request's error text before
                    // Abort cleans up.
                    errorAction(fullPath, _www.error);
                }

                Abort();
            }
            else
            {
                if (succes != null)
                {
                    succes(_www.downloadHandler.text);
                }
            }
        }
        
        RemoveLoader();
    }

    private string GetStartURL()
    {
        string url = "http://";
        return url;
    }
}
