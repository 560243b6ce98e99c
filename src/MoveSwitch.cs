/*
 * Slides the object to its original local position each time it is enabled. It starts from that
 * position offset by addPositionStart and moves over a fixed half second.
 */
using UnityEngine;
using DG.Tweening;


public class MoveSwitch : MonoBehaviour
{
    public Vector3 addPositionStart;
    private float time = 0.5f;

    private Tween scaleTween;
    private Vector3 defaultPosition;

    private void Awake()
    {
        defaultPosition = transform.localPosition;

        if (scaleTween == null)
        {
            // Kept alive (autokill off) so OnEnable can replay it.
            scaleTween = transform.DOLocalMove(defaultPosition, time).SetAutoKill(false);
        }
    }

    public void Skip()
    {
        if (scaleTween != null)
        {
            scaleTween.Complete();
        }
        transform.localPosition = defaultPosition;
    }

    private void OnEnable()
    {
        transform.localPosition = defaultPosition + addPositionStart;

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
        // Resetting to the offset keeps the object ready for its next entrance.
        transform.localPosition = defaultPosition + addPositionStart;
    }

    private void OnDestroy()
    {
        scaleTween.Kill(false);
    }
}
