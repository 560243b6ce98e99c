/*
 * Shows a modal window announcing a league change: the static Open packs titles, icons, callbacks
 * and star counts into a MsgNewLeagueData and passes it to the shared ModaleWindowsController
 * through AddWindow. OnEnable reads that data back from the controller's LastModaleWindow and
 * fills the UI. For a sub-league it builds a row of stars and animates the stars whose state
 * changes between the old and new counts. Otherwise it plays a DOTween sequence that swaps the
 * current rank icon for the new one. Button_Close runs the caller's callback, kills that sequence
 * by its id and closes the window.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MsgNewLeague : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	public Image ImageRankIcon;
	public CanvasGroup RankIconMaskCanvas;
	public Image ImageNewRankIcon;
	public CanvasGroup NewRankIconMaskCanvas;
	public Transform PanelStarsMicroLeague;
	public Sprite StarGold;
	public Sprite StarEmpty;
	public GameObject Star;
	private Action closeAction;
	/// <summary>
	/// Static and shared by every instance; Open sets it, and OnEnable fetches it only if it is
	/// still null.
	/// </summary>
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		if (_modaleWindowsController == null)
			_modaleWindowsController = ModaleWindowsController.Instance;

		// The cast assumes the top window's data came from this class's Open; data of another type
		// would throw here.
		MsgNewLeagueData inputData = (MsgNewLeagueData)_modaleWindowsController.LastModaleWindow.window;
		if (inputData != null)
		{
			closeAction = inputData.closeAction;
			TitleText.text = inputData.TitleText;
			InfoText.text = inputData.InfoText;
			ImageRankIcon.sprite = inputData.ImageCurrentLeague;
			ImageNewRankIcon.sprite = inputData.ImageNewLeague;

			if (ButtonContinueText != null)
			{
				ButtonContinueText.text = inputData.ButtonContinueText;
			}

			Debug.LogFormat("Stars subleague: old = {0}, new = {1}", inputData.countOldSub, inputData.countNewSub);

			if (inputData.IsSubLeague)
			{
				// The new rank icon stays fully transparent in the sub-league branch, because only
				// the stars change.
				ImageNewRankIcon.color = new Color(1, 1, 1, 0);
				// Each copy of the Star template is activated, so the template can stay inactive.
				for (int i = 0; i < inputData.countSubLeague; i++)
				{
					Instantiate(Star, PanelStarsMicroLeague).SetActive(true);
				}

				// childCount counts every child of the panel, including any that were there before
				// this loop.
				int countStars = PanelStarsMicroLeague.childCount;
				List<Transform> changingStarsList = new List<Transform>();
				for (int i = 0; i < countStars; i++)
				{
					Transform star = PanelStarsMicroLeague.GetChild(i);
					// Stars below countNewSub are set to gold at once; the animated stars below
					// then show the move from the old count.
					if (i < inputData.countNewSub)
					{
						Image image = star.GetComponent<Image>();
						image.color = Color.white;
						image.sprite = StarGold;
					}

					// Picks the stars whose state differs between the counts. With old = 1 and new
					// = 3, indices 1 and 2 are gained; with old = 3 and new = 1, indices 1 and 2
					// are lost.
					if (inputData.countNewSub > inputData.countOldSub)
					{
						if (i > inputData.countOldSub - 1 && i <= inputData.countNewSub - 1)
						{
							changingStarsList.Add(star);
						}
					}
					else
					{
						if (i <= inputData.countOldSub - 1 && i > inputData.countNewSub - 1)
						{
							changingStarsList.Add(star);
						}
					}
				}

				// When no star changes, the method returns with no animation, leaving the stars as
				// set above.
				if (changingStarsList == null || changingStarsList.Count == 0)
					return;

				if (inputData.countNewSub == inputData.countOldSub)
					return;

				if (inputData.countNewSub > inputData.countOldSub)
				{
					foreach (Transform star in changingStarsList)
					{
						// Gained stars run the forward stage order and end on the gold sprite.
						star.GetComponent<ColorSwitch>().StartSwitch(new List<StageSwitch> {StageSwitch.StartMiddle, StageSwitch.MiddleEnd});
						star.GetComponent<ScaleBlinkSwitch>().StartSwitch(new List<StageSwitch> {StageSwitch.StartMiddle, StageSwitch.MiddleEnd});
						star.GetComponent<Image>().sprite = StarGold;
					}
				}
				else
				{
					foreach (Transform star in changingStarsList)
					{
						// Lost stars run the stages in reverse, with an extra StartEnd scale
						// stage, and end on the empty sprite.
						star.GetComponent<ColorSwitch>().StartSwitch(new List<StageSwitch> {StageSwitch.EndMiddle, StageSwitch.MiddleStart});
						star.GetComponent<ScaleBlinkSwitch>().StartSwitch(new List<StageSwitch> {StageSwitch.EndMiddle, StageSwitch.MiddleStart, StageSwitch.StartEnd});
						star.GetComponent<Image>().sprite = StarEmpty;
					}
				}
			}
			else
			{
				for (int i = 0; i < inputData.countSubLeague; i++)
				{
					Instantiate(Star, PanelStarsMicroLeague).SetActive(true);
				}

				int countStars = PanelStarsMicroLeague.childCount;
				for (int i = 0; i < countStars; i++)
				{
					Transform star = PanelStarsMicroLeague.GetChild(i);
					// Outside a sub-league, only the old count is shown as gold.
					if (i < inputData.countOldSub)
					{
						Image image = star.GetComponent<Image>();
						image.color = Color.white;
						image.sprite = StarGold;
					}

				}

				Sequence seq = DOTween.Sequence();

				ImageNewRankIcon.color = new Color(1, 1, 1, 0);
				Color currentIconColor = ImageRankIcon.color;
				currentIconColor.a = 1;
				ImageRankIcon.color = currentIconColor;

				// The new icon starts 15 times larger and transparent, then shrinks to normal size
				// while fading in.
				ImageNewRankIcon.transform.localScale = new Vector3(15, 15, 1);
				RankIconMaskCanvas.alpha = 0;
				NewRankIconMaskCanvas.alpha = 0;

				// Timeline after a 1 s start delay: the fade and scale run from 0 to 0.3 s. Both
				// mask canvases flash in at 1.3 s. After a 0.07 s gap, the current icon and the
				// new mask fade out from 1.4 to 1.5 s. SetId(this) lets Button_Close kill the
				// sequence if it closes early.
				seq.SetDelay(1f)
					.Append(
						ImageNewRankIcon
							.DOFade(1, 0.3f)
							.SetEase(Ease.InExpo))
					.Join(
						ImageNewRankIcon.transform
							.DOScale(1, 0.3f)
							.SetEase(Ease.Linear))
					.Insert(1.3f, NewRankIconMaskCanvas.DOFade(1, 0.03f))
					.Join(RankIconMaskCanvas.DOFade(1, 0.03f))
					.AppendInterval(0.07f)
					.Append(ImageRankIcon.DOFade(0, 0.1f))
					.Join(NewRankIconMaskCanvas.DOFade(0, 0.1f))
					.SetId(this);

				seq.Play();
			}
		}
	}

	/// <summary> Open MsgNewLeague. </summary>
	/// <param name="isSubLeague"> true - subleague, false - tournament league. </param>
	/// <param name="countSubLeague">Numbers sub-league. </param>
	/// <param name="countOldSub">Old sub-league player's rank. </param>
	/// <param name="countNewSub">New sub-league player's rank. </param>
	public static void Open(bool isSubLeague, string titleText, string infoText, Sprite iconRankCurrentLeague, Sprite iconRankNewLeague, Action closeAction, int countSubLeague = 0, int countOldSub = 0, int countNewSub = 0)
	{
		// Caches the controller before AddWindow, so OnEnable can read the data.
		_modaleWindowsController = ModaleWindowsController.Instance;

		MsgNewLeagueData _modaleWindowsData = new MsgNewLeagueData();
		_modaleWindowsData.TitleText = titleText;
		_modaleWindowsData.InfoText = infoText;
		_modaleWindowsData.IsSubLeague = isSubLeague;
		_modaleWindowsData.ImageCurrentLeague = iconRankCurrentLeague;
		_modaleWindowsData.ImageNewLeague = iconRankNewLeague;
		// Uses the localized continue label in upper case when the key exists, otherwise the
		// literal CONTINUE.
		_modaleWindowsData.ButtonContinueText = $"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}";
		_modaleWindowsData.closeAction = closeAction;

		_modaleWindowsData.countSubLeague = countSubLeague;
		_modaleWindowsData.countOldSub = countOldSub;
		_modaleWindowsData.countNewSub = countNewSub;

		_modaleWindowsController.AddWindow(_modaleWindowsData, TypeModaleWindow.NewLeague);
	}

	public void Button_Close()
	{
		closeAction?.Invoke();
		// Kills any tween still running for this window before the controller closes it.
		DOTween.Kill(this);
		_modaleWindowsController.Close();
	}
}
