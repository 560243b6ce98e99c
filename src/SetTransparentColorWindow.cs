/*
 * On every enable, fades an assigned CanvasGroup from zero to full alpha over 0.3 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class SetTransparentColorWindow : MonoBehaviour
{
    public CanvasGroup canvasGroupe;

    void OnEnable()
    {
        if (canvasGroupe != null)
        {
            canvasGroupe.alpha = 0;
            canvasGroupe.DOFade(1, 0.3f);
        }
    }
}
