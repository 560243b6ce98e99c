/*
 * While enabled, loops a DOTween punch-scale pulse endlessly with this component as the tween id.
 * Disabling kills that tween and restores the scale recorded on enable.
 */
using DG.Tweening;
using UnityEngine;

public class ImpulseScalerComponent : MonoBehaviour
{
	public Vector3 PunchScaleRate = new Vector3(0.1f, 0.1f, 1);
	public float ScaleDuration = 0.5f;

	private Vector3 _initScale;

	void OnEnable()
	{
		_initScale = transform.localScale;

		transform.DOPunchScale(PunchScaleRate, ScaleDuration, 0).SetEase(Ease.Linear)
			.SetLoops(-1).SetId(this);
	}


	void OnDisable()
	{
		if (DOTween.IsTweening(this)) { DOTween.Kill(this); }

		transform.localScale = _initScale;
	}

	private void OnDestroy()
	{
		if (DOTween.IsTweening(this)) { DOTween.Kill(this); }
	}
}
