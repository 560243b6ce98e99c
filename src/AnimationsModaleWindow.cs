using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Each enable scales the window from zero to full size over 0.3 s, and disabling or destroying
/// kills that tween and resets the scale to zero for the next opening.
/// </summary>
public class AnimationsModaleWindow : MonoBehaviour
{
    private Tween tween;

    private void Awake()
    {
        this.transform.localScale = Vector3.zero;
    }

    private void OnEnable()
    {
        tween = transform.DOScale(1f, 0.3f);
    }

    private void OnDisable()
    {
        if (tween != null && tween.IsActive() == true) tween.Kill();
        transform.localScale = Vector3.zero;
    }

    private void OnDestroy()
    {
        if (tween != null && tween.IsActive() == true) tween.Kill();
        transform.localScale = Vector3.zero;
    }
}
