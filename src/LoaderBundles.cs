/*
 * Downloads one prefab from a versioned asset bundle and keeps it for instancing. LoadAsset
 * records the prefab name and callback, then starts LoadingAsset on the loading manager. That
 * coroutine builds the bundle URL and downloads it against the manifest hash, then chains
 * LodingComplete. LodingComplete loads the prefab, releases the bundle, flags completion and
 * invokes the callback. Callers can poll Progress and IsComplete meanwhile, and subclasses supply
 * folders and a bundle type or override LodingComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public abstract class LoaderBundles : Loader
{
    // - Result
    protected object _loadedResources;

    // - Active download data
    protected float _progress = 1f;
    protected string _prefabName;
    protected bool _isComplete;

    protected LoaderBundles()
    {
    }

    public virtual void LoadAsset(string prefabName, string urlBundles, AssetBundleManifest manifest, Action<LoaderBundles> onLoadAsset)
    {
        _onLoadAsset = onLoadAsset;
        _prefabName = prefabName;

        bool useBundle = true;
        _isComplete = false;
        Debug.Log($"Loader LoadAsset {prefabName}; useBundle = {useBundle}");

        // A request that is still held means an earlier load is running. Abort stops its
        // coroutines and request, and also unregisters this loader from the manager before the new
        // load starts.
        if (_www != null)
        {
            Debug.LogError("запущен LoadAsset без остановки или окончания предыдущей загрузки");
            CancelLoading();
        }

        // Try load from resources
        if (!useBundle)
        {
            string prefabPath = GetResourcesPath() + _prefabName;
            Debug.Log($"Loader start LoadAsset {prefabPath}");
            _loadedResources = Resources.Load(prefabPath);
            _isComplete = true;
            onLoadAsset(this);
            RemoveLoader();
        }
        else
        {
            IEnumerator routine = LoadingAsset(urlBundles, manifest);
            _loadRoutinesList.Add(routine);
            LoadingManagerCore.Instance.StartCoroutine(routine);
        }
    }

    // - Loading Routine
    private IEnumerator LoadingAsset(string urlBundles, AssetBundleManifest manifest)
    {
        _progress = 0f;
        _www = null;

        // Waits until Unity's bundle cache is ready, because the request below is a
        // hash-versioned, cacheable download.
        while (!Caching.ready)
        {
            yield return null;
        }

        // The bundle version must contain a dot, because its second segment becomes the file
        // suffix. For example, version "X.Y" with prefab "helmet" gives "helmet_Y.unity3d".
        // Without a dot, index 1 throws.
        string versionSHA = Prefs.GetBundlesVersion().Split('.')[1];
        string fullAssetName = string.Format("{0}_{1}.unity3d", _prefabName, versionSHA);
        string urlServer = urlBundles + GetPlatform() + "/" + GetBundlePath() + fullAssetName;

        Debug.Log("LoadingAsset from bundle urlServer = " + urlServer);

        // The manifest names bundles by folder plus file name, for example
        // "armor/helmet_Y.unity3d". Its hash decides whether a cached copy is reused, and a CRC of
        // 0 skips the checksum check.
        string hash = GetBundlePath() + fullAssetName;

        using (_www = UnityWebRequestAssetBundle.GetAssetBundle(urlServer, manifest.GetAssetBundleHash(hash), 0u))
        {
            UnityWebRequestAsyncOperation process = _www.SendWebRequest();

            // Polls the request instead of yielding it, so Progress reports the download fraction
            // every frame.
            while (!_www.isDone)
            {
                _progress = process.progress;
                yield return null;
            }

            // On failure an error window is shown, using fallback texts when the localization keys
            // are missing. Abort then drops the request and unregisters the loader, and the
            // callback is not invoked.
            if (_www.isNetworkError || _www.isHttpError)
            {
                Debug.LogError(_www.error);
                string titleBundle = Localization.IsKeyExist("TK_ERROR_LOADBUNDLE_TITLE") ? Localization.CheckKey("TK_ERROR_LOADBUNDLE_TITLE") : "Error on loading data";
                string descBundle = Localization.IsKeyExist("TK_ERROR_LOADBUNDLE_DESC") ? Localization.CheckKey("TK_ERROR_LOADBUNDLE_DESC") : "Details about loading error ";

                MsgError.Open(titleBundle, string.Format("{0}: {1}", descBundle, _www.error), () => { });

                Abort();
            }
            else
            {
                _progress = 1f;

                IEnumerator assetRoutine = LodingComplete();
                _loadRoutinesList.Add(assetRoutine);
                LoadingManagerCore.Instance.StartCoroutine(assetRoutine);
            }
        }
    }

    protected virtual IEnumerator LodingComplete()
    {
        Debug.Log("LodingComplete succes");
        AssetBundleRequest resource = DownloadHandlerAssetBundle.GetContent(_www).LoadAssetAsync(_prefabName);

        while (!resource.isDone)
        {
            yield return null;
        }

        // The cast requires the asset to be a GameObject; a missing asset stays null.
        _loadedResources = (GameObject)resource.asset;

        if (_loadedResources != null)
        {
            // Unloading with false frees the bundle but keeps the loaded prefab usable. Clearing
            // _www lets a later LoadAsset see that no load is active.
            DownloadHandlerAssetBundle.GetContent(_www).Unload(false);

            _www.Dispose();
            _www = null;

            _isComplete = true;

            RemoveLoader();
            if (_onLoadAsset != null)
            {
                _onLoadAsset(this);
            }
        }
        else
        {
            // Here completion is never flagged, the callback never runs and the loader stays
            // registered.
            Debug.LogError("error: www : fail");
        }
    }

    // - Get Data
    public virtual GameObject Instaniate()
    {
        Debug.LogFormat("Loader. Start Instaniate. isLoadedResource: {0}", _loadedResources != null);
        GameObject retVal = null;

        try
        {
            // Clones at the origin with no rotation. With nothing loaded, an empty GameObject is
            // returned instead, and any exception is logged and null returned.
            retVal = _loadedResources != null ? GameObject.Instantiate(_loadedResources as GameObject, Vector3.zero, Quaternion.identity) : new GameObject();
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("LoaderCamouflage. Error: {0}", ex.StackTrace);
        }

        return retVal;
    }

    public virtual float Progress()
    {
        return _progress;
    }

    public virtual void SetProgress(float progress)
    {
        _progress = progress;
    }

    public virtual string GetPrefabName()
    {
        return _prefabName;
    }

    public virtual bool IsComplete()
    {
        return _isComplete;
    }

    public abstract string GetBundlePath();
    public abstract BundleType GetBundleType();
    public abstract string GetResourcesPath();

    public void CancelLoading()
    {
        Abort();
    }

    private string _bundlesVersion;
    protected Action<LoaderBundles> _onLoadAsset;
}
