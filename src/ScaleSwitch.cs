/*
 * Scales the object from ScaleStart back to the scale it had at Awake, each time it is enabled,
 * over time seconds. Skip finishes this at once.
 */
using UnityEngine;
using DG.Tweening;


public class ScaleSwitch : MonoBehaviour
{
    private Tween scaleTween;
    private Vector3 defaultScale;
    public Vector3 ScaleStart;
    public float time = 0.5f;

    private void Awake()
    {
        defaultScale = transform.localScale;

        if (scaleTween == null)
        {
            scaleTween = transform.DOScale(defaultScale, time).SetAutoKill(false);
        }
    }

    public void Skip()
    {
        if (scaleTween != null)
        {
            scaleTween.Complete();
        }
        // Also set directly, so the default scale is reached even without a tween.
        transform.localScale = defaultScale;
    }

    private void OnEnable()
    {
        transform.localScale = ScaleStart;

        if (scaleTween == null)
        {
            scaleTween.Play();
        }
        else
        {
            scaleTween.Restart();
        }
    }

    private void OnDisable()
    {
        // Leaves the object ready for the next enable, which scales from here.
        transform.localScale = ScaleStart;
    }

    private void OnDestroy()
    {
        scaleTween.Kill(false);
    }
}
