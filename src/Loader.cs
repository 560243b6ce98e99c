/*
 * Base for the download helpers. It holds the active web request and the coroutines it started on
 * the shared loading manager, so Abort can stop both and unregister the loader from the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public abstract class Loader
{
    protected UnityWebRequest _www;
    /// <summary>
    /// Each coroutine a subclass starts on the manager has to be added here, or Abort cannot stop
    /// it.
    /// </summary>
    protected List<IEnumerator> _loadRoutinesList = new List<IEnumerator>();

    public virtual void Abort()
    {
        // Дополнительный слой остановки корутинов, т.к. LoadingManager.Instance.StopAllCoroutines(); не срабатывает
        // Возможно это связанно с неуничтожением объекта после перезагрузки сцены.
        if (_loadRoutinesList != null)
        {
            for (int i = 0; i < _loadRoutinesList.Count; i++)
            {
                LoadingManagerCore.Instance.StopCoroutine(_loadRoutinesList[i]);
            }
            _loadRoutinesList.Clear();
        }

        if (_www != null)
        {
            _www.Abort();
            _www.Dispose();
            _www = null;
        }

        RemoveLoader();
    }

    public void RemoveLoader()
    {
        LoadingManagerCore.Instance.RemoveLoader(this);
    }

    /// <summary>
    /// Always returns "Android", which becomes the platform folder in bundle and manifest URLs.
    /// </summary>
    protected string GetPlatform()
    {
        string platform = "Android"; 
        platform = "Android";

        return platform;
    }
}
