/*
 * When a GameEnvironment exists, sets the CanvasGroup fully opaque and waits for
 * ActionCloseLoadingScreen, then fades it out over 0.3 s and destroys the object. Without a
 * CanvasGroup it logs an error and destroys itself; OnDestroy removes the handler.
 */
using DG.Tweening;
using UnityEngine;

public class FadeLoadingScreen : MonoBehaviour 
{
	public CanvasGroup canvas;

	void Awake() 
	{
		canvas = GetComponent<CanvasGroup>();
		if (!canvas) 
		{
			Debug.LogError("CanvasGroup not found");
			Destroy(gameObject);
		}

		if (canvas && GameEnvironment.HasInstance) 
		{
			canvas.alpha = 1;
			GameEnvironment.Instance.ActionCloseLoadingScreen += FadeAndDestroy;
		}
	}

	void FadeAndDestroy() 
	{
		canvas.DOFade(0, 0.3f).OnComplete(() =>
		{
			Destroy(gameObject);
			Debug.Log("FadeAndDestroy complete");
		});
	}

	void OnDestroy() 
	{
		if (canvas && GameEnvironment.HasInstance) 
		{
			canvas.alpha = 1;
			GameEnvironment.Instance.ActionCloseLoadingScreen -= FadeAndDestroy;
		}
	}

}
