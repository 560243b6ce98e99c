/*
 * Fades this object's Image from fully transparent up to 0.95 alpha over 0.1 s whenever it is
 * enabled; disabling kills any running fade and makes the Image transparent again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class AnimationBackWindowModale : MonoBehaviour
{
    private Image image;
    private Tween tween;

    private void Awake()
    {
        image = this.GetComponent<Image>();
        image.color = new Color(1,1,1,0);
    }

    private void OnEnable()
    {
        tween = image.DOFade(0.95f, 0.1f);
    }

    private void OnDisable()
    {
        if (tween != null && tween.IsActive() == true)
            tween.Kill();

        image.color = new Color(1, 1, 1, 0);
    }
}
