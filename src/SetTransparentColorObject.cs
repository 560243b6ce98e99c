/*
 * Each time the object is enabled, fades an assigned CanvasGroup from transparent to opaque over
 * 1.5 seconds and logs the alpha before and after. Without a CanvasGroup it only logs.
 */
using DG.Tweening;
using UnityEngine;

public class SetTransparentColorObject : MonoBehaviour
{
    public CanvasGroup canvasGroupe;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {

    }
    
    private void OnEnable()
    {
        Debug.Log("SetTransparentColorObject OnEnabled");
        if (canvasGroupe != null)
        {
            canvasGroupe.alpha = 0;
            Debug.Log("canvasGroupe.alpha = " + canvasGroupe.alpha);
            canvasGroupe.DOFade(1, 1.5f).OnComplete(()=>
            {
                Debug.Log("canvasGroupe.DOFade = " + canvasGroupe.alpha);
            });
        }
    }

    private void OnDisable()
    {
        Debug.Log("SetTransparentColorObject OnDisable");
    }
}
