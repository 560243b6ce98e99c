/*
 * Loads a map scene in two steps. LoadAsset either finishes at once, for a non-bundle scene or a
 * map already loaded, or downloads the scene bundle through the base class. It then hands that
 * bundle to GameEnvironment instead of extracting a prefab. LoadSceneAsync then opens the scene
 * named by the prefab name, reports its progress and calls its own completion action.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LoaderScene : LoaderBundles
{
    private Action _onLoadScene;
    /// <summary>
    /// Stays true unless the five-argument LoadAsset overload changes it, and the value persists
    /// for later loads on this instance.
    /// </summary>
    private bool _useBundle = true;

    public LoaderScene() : base()
    {
    }

    public override string GetResourcesPath()
    {
        return string.Empty;
    }

    public override void LoadAsset(string prefabName, string urlBundles, AssetBundleManifest manifest, Action<LoaderBundles> onLoadAsset)
    {
        _onLoadAsset = onLoadAsset;
        _prefabName = prefabName;

        _isComplete = false;
        Debug.Log("LoaderScene LoadAsset useBundle = " + _useBundle);

        // Without a bundle, the scene has to be in the build, so the load reports completion
        // immediately.
        if (!_useBundle)
        {
            _isComplete = true;
            onLoadAsset(this);
            RemoveLoader();
        }
        else
        {
            // A map that GameEnvironment already reports as loaded completes immediately without
            // downloading.
            if (GameEnvironment.Instance.IsMapLoaded(prefabName))
            {
                _isComplete = true;
                onLoadAsset(this);
                RemoveLoader();
                return;
            }

            // The previously held map bundle is unloaded, keeping its loaded objects, before the
            // new one is fetched.
            if (GameEnvironment.Instance.GetMapBundle() != null)
            {
                GameEnvironment.Instance.GetMapBundle().Unload(false);
            }

            base.LoadAsset(prefabName, urlBundles, manifest, onLoadAsset);
        }
    }

    protected override IEnumerator LodingComplete()
    {
        Debug.Log("Map Loaded " + _prefabName);

        // Unlike the base class, this keeps the bundle and stores it in GameEnvironment, so its
        // scene can later be loaded by name. The callback runs before the loader is unregistered.
        GameEnvironment.Instance.SetMapBundle(_prefabName, DownloadHandlerAssetBundle.GetContent(_www));

        _www.Dispose();
        _www = null;

        _isComplete = true;

        if (_onLoadAsset != null)
        {
            _onLoadAsset(this);
        }

        RemoveLoader();

        yield return null;
    }

    private void LodingSceneComplete()
    {
        Debug.Log("LodingSceneComplete " + _prefabName);
        _isComplete = true;

        if (_onLoadScene != null)
        {
            _onLoadScene();
        }
    }

    public void LoadAsset(string prefabName, string urlBundles, AssetBundleManifest manifest, bool useBundle, Action<LoaderBundles> onLoadAsset)
    {
        _useBundle = useBundle;
        LoadAsset(prefabName, urlBundles, manifest, onLoadAsset);
    }

    /// <summary>
    /// Call this only after LoadAsset has completed, because it loads the scene named by
    /// _prefabName. Completion arrives through succes, not through the LoadAsset callback.
    /// </summary>
    public void LoadSceneAsync(Action succes, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
    {
        _onLoadScene = succes;
        _isComplete = false;

        IEnumerator routine = LoadingSceneAsync(loadSceneMode);
        _loadRoutinesList.Add(routine);
        LoadingManagerCore.Instance.StartCoroutine(routine);
    }

    public override string GetBundlePath()
    {
        string bundlePath = "scenes/";
        return bundlePath;
    }

    public override BundleType GetBundleType()
    {
        BundleType type = BundleType.Scene;
        return type;
    }

    private IEnumerator LoadingSceneAsync(LoadSceneMode loadSceneMode)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(_prefabName, loadSceneMode);
        Debug.Log("Start loading scene async " + _prefabName);

        while (!async.isDone)
        {
            _progress = async.progress;
            yield return null;
        }

        LodingSceneComplete();
    }
}
