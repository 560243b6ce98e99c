/*
 * Shows a loader's progress as an image fill: StartIndicator shows the image and stores the
 * loader, a timer running every 0.5 s while enabled copies the progress, and StopIndicator hides
 * the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressIndicator : MonoBehaviour
{
    public GameObject objectImage;
    public Image ImageFilled;
    private LoaderBundles _loader;

    void OnEnable()
    {
        InvokeRepeating("SetValuesProgress", 0.5f, 0.5f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    public void StartIndicator(LoaderBundles loader)
    {
        if(!loader.IsComplete())
        {
            objectImage.SetActive(true);
            ImageFilled.fillAmount = 0f;
        }
        // Stored even when the load is already complete, and polling then skips it.
        _loader = loader; 
    }

    public void SetValuesProgress()
    {
        if (_loader != null && !_loader.IsComplete())
        {
            ImageFilled.fillAmount = _loader.Progress();
        }
    }

    public void StopIndicator()
    {
        objectImage.SetActive(false);
    }
}
