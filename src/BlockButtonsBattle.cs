/*
 * Deactivates its own object SecondsWait seconds after each enable; disabling earlier kills the
 * pending tween without completing it.
 */
using DG.Tweening;
using UnityEngine;

public class BlockButtonsBattle : MonoBehaviour
{
    public float SecondsWait;
    private bool _isShow;

    private Tween lockBlockTween;

    private void OnEnable()
    {
        lockBlockTween = DOVirtual.DelayedCall(SecondsWait, () =>
        {
            gameObject.SetActive(false);
        });
    }

    private void OnDisable()
    {
        lockBlockTween.Kill(false);
    }
}
