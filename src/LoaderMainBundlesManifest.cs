/*
 * Fetches the platform's main asset bundle and extracts its AssetBundleManifest, which the bundle
 * loaders need in order to look up each bundle's hash. GetMainManifest starts the routine on the
 * loading manager and tracks it, so Abort can stop it. On failure it shows an error window and
 * aborts. On success it hands the manifest to the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LoaderMainBundlesManifest : Loader
{
    public LoaderMainBundlesManifest()
    {
    }

    public void GetMainManifest(string url, Action<AssetBundleManifest> manifestSuccess)
    {
        IEnumerator routine = GetMainManifestRoutine(url, manifestSuccess);
        _loadRoutinesList.Add(routine);
        LoadingManagerCore.Instance.StartCoroutine(routine);
    }

    public IEnumerator GetMainManifestRoutine(string url, Action<AssetBundleManifest> manifestSuccess)
    {
        string platform = GetPlatform();
        // The platform name serves as both folder and file name, so url + "Android/Android" is
        // requested; url must end with a separator.
        string manifestUrl = url + platform + "/" + platform;
        
        Debug.Log("GetMainManifest manifestUrl = " + manifestUrl);

        using (_www = UnityWebRequestAssetBundle.GetAssetBundle(manifestUrl))
        {
            yield return _www.SendWebRequest();

            if (_www.isNetworkError || _www.isHttpError)
            {
                Debug.LogError("Error loading bundles manifest: " + _www.error);

                string titleBundle = Localization.IsKeyExist("TK_ERROR_LOADBUNDLE_TITLE") ? Localization.CheckKey("TK_ERROR_LOADBUNDLE_TITLE") : "Error on loading data";
                string descBundle = Localization.IsKeyExist("TK_ERROR_LOADBUNDLE_DESC") ? Localization.CheckKey("TK_ERROR_LOADBUNDLE_DESC") : "Details about loading error ";

                MsgError.Open(titleBundle, string.Format("{0}: {1}", descBundle, _www.error), () => {});

                Abort();
            }
            else
            {
                // Loading manifest
                AssetBundleManifest manifestAsset = (AssetBundleManifest)DownloadHandlerAssetBundle.GetContent(_www).LoadAsset("AssetBundleManifest");

                yield return null;

                // Unloading with false releases the bundle while the manifest object stays valid
                // for the callback that follows.
                DownloadHandlerAssetBundle.GetContent(_www).Unload(false);

                if (manifestSuccess != null)
                {
                    manifestSuccess(manifestAsset);
                }
            }
        }

        // Runs on both paths. After an error, Abort has already unregistered the loader, and the
        // manager ignores a loader it no longer holds.
        RemoveLoader();
    }
}
