/*
 * Reveals a list of objects one after another each time this component is enabled. Awake creates
 * one reusable delayed activation per object and hides them all; OnEnable restarts those
 * activations, OnDisable hides the objects and pauses them, and Skip completes them and shows
 * everything at once.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


public class AlternatelySwitch : MonoBehaviour
{
    public float time = 0.5f;
    public List<GameObject> listObjects;
    private List<Tween> listTweens;
    private float currentTime;

    private void Awake()
    {
        listTweens = new List<Tween>();

        listObjects.ForEach(EnabledObject);

        foreach (GameObject obj in listObjects)
        {
            obj.SetActive(false);
        }
    }

    private void OnEnable()
    {
        foreach (Tween tween in listTweens)
        {
            tween.Restart();
        }
    }

    private void EnabledObject(GameObject gameObjectOn)
    {
        // SetAutoKill(false) keeps the call after it fires, so OnEnable can restart it.
        listTweens.Add(DOVirtual.DelayedCall(currentTime, () => { gameObjectOn.SetActive(true); }).SetAutoKill(false));
        // Delays accumulate: with time 0.5 and three objects, the calls fire at 0, 0.5 and 1
        // second.
        currentTime += time;
    }

    public void Skip()
    {
        currentTime = 0;
        if (listTweens != null)
        {
            foreach (Tween tween in listTweens)
            {
                tween.Complete();
            }

            foreach (GameObject activeObject in listObjects)
            {
                activeObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        currentTime = 0;
        foreach (GameObject obj in listObjects)
        {
            obj.SetActive(false);
        }

        foreach (Tween tween in listTweens)
        {
            tween.Pause();
        }
    }

    private void OnDestroy()
    {
        foreach (Tween tween in listTweens)
        {
            tween.Kill(false);
        }
    }
}
