/*
 * Blinks every child Image three times on request and otherwise keeps them shown. The image list
 * is cached once in Awake, so images added later are not affected. Enabling shows them all, and
 * disabling mid-blink stops the coroutine and hides them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlickEffect : MonoBehaviour
{
    IEnumerator blickCoroutines;

    private List<Image> ImagesSaveList = new List<Image>();

    private void Awake()
    {
        ImagesSaveList = GetComponentsInChildren<Image>().ToList();
    }

    private void OnEnable()
    {
        ShowAllImages();
    }

    private void OnDisable()
    {
        if (blickCoroutines != null)
        {
            StopAllCoroutines();
            HideAllImages();
        }
    }

    private void HideAllImages()
    {
        foreach (Image image in ImagesSaveList)
        {
            image.enabled = false;
        }
    }

    private void ShowAllImages()
    {
        foreach (Image image in ImagesSaveList)
        {
            image.enabled = true;
        }
    }

    public void Blick(float blickSpeed, float disableBlickTime)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        blickCoroutines = Blick3Coroutine(blickSpeed, disableBlickTime);
        StartCoroutine(blickCoroutines);
    }

    private IEnumerator Blick3Coroutine(float blickSpeed, float disableBlickTime)
    {
        // Each cycle is on for blickSpeed and then off for disableBlickTime. Values of 0.1 and 0.2
        // give 0.9 s in total, after which the images end up shown.
        for (int i = 0; i < 3; i++)
        {
            ShowAllImages();
            yield return new WaitForSeconds(blickSpeed);
            HideAllImages();
            yield return new WaitForSeconds(disableBlickTime);
        }

        ShowAllImages();
        blickCoroutines = null;
    }
}
