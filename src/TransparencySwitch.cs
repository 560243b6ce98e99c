/*
 * Fades the Graphic on the same GameObject from clear to ColorEnd each time the object is enabled,
 * and clears it again when disabled. Awake builds a single tween with auto-kill off, so it
 * survives completion and OnEnable can Restart it. Skip finishes the fade at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TransparencySwitch : MonoBehaviour
{
    public Color ColorEnd;

    Tween transparencyTween;
    Graphic thisGrafphic;

    /// <summary>
    /// Fade length in seconds, fixed at 0.5 because it is private.
    /// </summary>
    float time = 0.5f;

    void Awake()
    {
        thisGrafphic = GetComponent<Graphic>();
        if (thisGrafphic == null)
        {
            Debug.LogErrorFormat("This [{0}] object does not contain grafic component", name);
            return;
        }

        if (transparencyTween == null)
        {
            thisGrafphic.color = Color.clear;
            transparencyTween = thisGrafphic.DOColor(ColorEnd, time)
                .SetAutoKill(false);
        }
    }

    public void Skip()
    {
        if (transparencyTween != null)
            transparencyTween.Complete();

        if (thisGrafphic == null)
            return;

        thisGrafphic.color = ColorEnd;
    }

    void OnEnable()
    {
        if (thisGrafphic == null)
            return;

        thisGrafphic.color = Color.clear;

        if (transparencyTween == null)
            transparencyTween.Play();
        else
            transparencyTween.Restart();
    }

    void OnDisable()
    {
        thisGrafphic.color = Color.clear;
    }

    private void OnDestroy()
    {
        transparencyTween.Kill();
    }
}
