/*
 * Fills a slider with a loader's progress and hides itself when loading finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MsgProgressIndicator : MonoBehaviour
{
    public Slider Slider;
    private IEnumerator _loadingProgressCoroutine;

    private void Awake()
    {
        // Starts hidden, so it only appears once Open is called.
        gameObject.SetActive(false);
    }

    public void Open(LoaderBundles loader)
    {
        Slider.value = 0;
        gameObject.SetActive(true);

        // Stops the previous polling, so only one loader drives the slider at a time.
        if (_loadingProgressCoroutine != null)
        {
            StopCoroutine(_loadingProgressCoroutine);
        }

        _loadingProgressCoroutine = ShowLoadingProgressCoroutine(loader);
        StartCoroutine(_loadingProgressCoroutine);
    }

    private IEnumerator ShowLoadingProgressCoroutine(LoaderBundles loader)
    {
        // Reads the loader's progress once per frame until it reports complete. A null loader
        // skips the loop and closes at once.
        while (!ReferenceEquals(loader, null) && !loader.IsComplete())
        {
            Slider.value = loader.Progress();
            yield return null;
        }

        _loadingProgressCoroutine = null;
        Slider.value = 1;
        Close();
        Debug.Log(("END ShowLoadingProgressCoroutine " + loader.GetPrefabName()));
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
