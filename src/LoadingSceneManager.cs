/*
 * Drives the Loading scene. It optionally fades a loading screen in, frees memory, and then loads
 * the scene requested through LoadingScene's static fields, showing the loader's progress bar.
 * Control runs Start, then the fade when IsShowFade is set, then StartLoadingNewScene and the
 * ProcessGarbageCollection coroutine. Next come StartLoading, the LoadingSceneResorces callback, a
 * Single-mode async scene load, and finally LoadingComplete, which runs the stored success
 * callback. A flag stops the cleanup and load from running twice if the fade's completion and kill
 * handlers both try to start it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingSceneManager : MonoBehaviour
{
    public CanvasGroup LoadingScreenCanvasGroup;

    public GameObject LoadingSceneCamera;

    /// <summary>
    /// Set by the first ProcessGarbageCollection run; any later run stops before loading.
    /// </summary>
    private bool _isStartGCFlag = false;
    private string _sceneToLoad;
    private Tween _fadeTween;

    private void Awake()
    {
        Debug.Log("LoadingScene awake");       
    }
    
    void Start()
    {
        Debug.LogFormat("LoadingScene started. IsShowFade: {0}", LoadingScene.IsShowFade);
        
        if (!LoadingScene.IsShowFade)
        {
            StartLoadingNewScene();
        }
        else
        {
            if (LoadingScreenCanvasGroup == null)
            {
                LoadingScreenCanvasGroup = GameObject.Find("LoadingScreen").GetComponent<CanvasGroup>();
            }

            LoadingScreenCanvasGroup.alpha = 0.0f;

            // Fades alpha from 0 to 1 over one second before loading begins.
            _fadeTween = DOVirtual.Float(0.0f, 1.0f, 1.0f, (val)=>
            {
                LoadingScreenCanvasGroup.alpha = val;                
            })
            .OnComplete(()=>
            {
                // Clearing the tween first tells the OnKill handler that the fade finished
                // normally, so loading is not started a second time.
                _fadeTween = null;
                StartLoadingNewScene();
            })
            .OnKill(()=>
            {
                // A non-null tween here means it was killed before completing, so loading still
                // starts.
                if (_fadeTween != null)
                {
                    StartLoadingNewScene();
                    Debug.LogErrorFormat("Fade was killed");
                }
            });
        }
    }    
    
    private void StartLoadingNewScene()
    {
        Debug.Log("StartLoading new scene");
        StartCoroutine(ProcessGarbageCollection());
    }
    
    IEnumerator ProcessGarbageCollection()
    {
        Debug.Log("ProcessGarbageCollection start");

        if (!_isStartGCFlag)
        {
            _isStartGCFlag = true;
        }
        else
        {
            Debug.LogError("Trying to start GC twice!");
            yield break;
        }
        
        // Waits for unused assets to unload before forcing a collection, so the new scene loads
        // after memory has been freed.
        AsyncOperation async = Resources.UnloadUnusedAssets();
        yield return async;

        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        
        Debug.Log("ProcessGarbageCollection finish");
        StartLoading();
    }    

    private void StartLoading()
    {
        // Reads the request that LoadingScene.LoadScene stored just before opening this scene.
        _sceneToLoad = LoadingScene.NewLoadedScene;
        bool isBundleScene = LoadingScene.IsBundleScene;
        Debug.Log("StartLoading " + _sceneToLoad +"; isBundleScene = "+ isBundleScene);
        var loader = LoadingManagerCore.Instance.CreateLoader<LoaderScene>();
        
        loader.LoadAsset(_sceneToLoad, GameEnvironment.Instance.GetUrlBundles(), GameEnvironment.Instance.GetManifestData(), isBundleScene, LoadingSceneResorces);
        ModaleWindowsController.Instance.ProgressBar.Open(loader);       
    }

    private void LoadingSceneResorces(LoaderBundles loader)
    {
        LoaderScene loaderScene = (LoaderScene)loader;

        Debug.Log("LoadingSceneResorces " + loaderScene.GetPrefabName());

        CheckClearAdvice();
        
        // Single mode replaces every loaded scene, including this Loading scene and any scene it
        // was added over.
        loaderScene.LoadSceneAsync(LoadingComplete, LoadSceneMode.Single);
    }
    
    private void LoadingComplete()
    {
        Debug.Log("LoadingComplete");

        if (LoadingScene.SuccesAction != null)
        {
            LoadingScene.SuccesAction();                     
        }           
    }
    
    private void CheckClearAdvice()
    {
        // Resets the chosen tip unless the target is "Start", so the next loading screen picks a
        // new random tip.
        if (_sceneToLoad != "Start")
            Utils.InitedStartAdvice = -1;
    }
}
