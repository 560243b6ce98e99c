/*
 * Flashes the crosshair hit marker for each hit in an enemy-hit broadcast that the local player
 * dealt. Kills colour it red, head hits yellow and other hits white. Each shown hit punches the
 * marker's scale and, after a delay, fades it to transparent white.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HitIndicatorComponent : MonoBehaviour, ISetAction
{
    public GameObject HitIndicator;

	private Image _hitIndicatorImage;
    private IBattleModel _battleModel;

	private Color redIndicatorColor = new Color(1f, 0f, 0f, 1f);
	private Color yellowIndicatorColor = new Color(1f, 1f, 0f, 1f);
	private Color whiteIndicatorColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Fade target: white with zero alpha, so the marker disappears between hits.
	/// </summary>
	private Color whiteAlphaIndicatorColor = new Color(1f, 1f, 1f, 0f);

    private void Start()
    {
        _battleModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
        _hitIndicatorImage = HitIndicator.GetComponent<Image>();

        RegisterActions();
    }

    public void RegisterActions()
    {
        _battleModel.ActionHitEnemyBroadcast += HitEnemy;
    }
		
		public void UnregisterActions()
		{
			if (MonoBehaviourSingleton<GameEnvironment>.HasInstance && _battleModel != null)
			{
				_battleModel.ActionHitEnemyBroadcast -= HitEnemy;
			}
		}
		
    public void OnDestroy()
    {
        UnregisterActions();
    }

    private void HitEnemy(List<HitData> dataList)
    {
      	foreach (var h in dataList)
      	{
          	// Head hits are judged by bodyType here, not by the isHeadShot flag.
          	bool isHeadShot = h.bodyType == HitBodyType.head;
          	ShowHitIndicator(h, isHeadShot, h.isTargetDead);
      	}
    }

    private void ShowHitIndicator(HitData h, bool headShot, bool killShot)
    {
        // Reference comparison, so only hits whose source is the local player model are shown.
        if ((object)h.sourceModel != (object)_battleModel.PlayerModel)
            return;
						
				// A kill takes precedence over a headshot.
				if (killShot)
					_hitIndicatorImage.color = redIndicatorColor;
				else if (headShot)
					_hitIndicatorImage.color = yellowIndicatorColor;
				else
					_hitIndicatorImage.color = whiteIndicatorColor;
		
				// A 0.3 s punch, after which the scale is set back to one.
				HitIndicator.transform
					.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 2, 0f)
					.OnComplete(() =>
					{
                        HitIndicator.transform.localScale = Vector3.one;
					});

				// After a 0.4 s delay, fades the marker to transparent over 0.2 s.
				_hitIndicatorImage.DOColor(whiteAlphaIndicatorColor, 0.2f).SetDelay(0.4f);
    }
}
