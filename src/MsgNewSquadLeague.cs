/*
 * Shows a modal window for a squad's league change. Open packs the texts, both cup sprites, the
 * squad emblem and name, and the close callback into a MsgNewSquadLeagueData for the
 * ModaleWindowsController. OnEnable reads the data back from LastModaleWindow and fills the UI. It
 * then plays a DOTween sequence in which the new cup icon replaces the current one. The sequence
 * runs even when the data is null. Button_Close runs the callback, kills the sequence through its
 * id and closes the window.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MsgNewSquadLeagueData
{
	public string TitleText;
	public string InfoText;
	public string ButtonContinueText;
	public Sprite ImageCurrentCupLeague;
	public Sprite ImageNewCupLeague;
	public Sprite ImageSquadEmblem;
	public string SquadName;
	public Action closeAction;
}

public class MsgNewSquadLeague : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	public Image ImageCurrentCup;
	public CanvasGroup RankIconMaskCanvas;
	public Image ImageNewCupIcon;
	public CanvasGroup NewRankIconMaskCanvas;
	public Image ImageSquadEmblem;
	public Text SquadNameText;
	private Action closeAction;
	/// <summary>
	/// Static and shared by every instance; Open sets it, and OnEnable fetches it only if it is
	/// missing.
	/// </summary>
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		if (_modaleWindowsController == null)
			_modaleWindowsController = ModaleWindowsController.Instance;

		MsgNewSquadLeagueData inputData = (MsgNewSquadLeagueData)_modaleWindowsController.LastModaleWindow.window;
		if (inputData != null)
		{
			closeAction = inputData.closeAction;
			TitleText.text = inputData.TitleText;
			InfoText.text = inputData.InfoText;
			ImageCurrentCup.sprite = inputData.ImageCurrentCupLeague;
			ImageNewCupIcon.sprite = inputData.ImageNewCupLeague;
			ImageSquadEmblem.sprite = inputData.ImageSquadEmblem;
			SquadNameText.text = inputData.SquadName;

			if (ButtonContinueText != null)
			{
				ButtonContinueText.text = inputData.ButtonContinueText;
			}
		}

		Sequence seq = DOTween.Sequence();

		// Resets the icons and masks on every enable so the swap starts from a known state: new
		// cup hidden, current cup opaque, both masks clear.
		ImageNewCupIcon.color = new Color(1, 1, 1, 0);
		Color currentCupColor = ImageCurrentCup.color;
		currentCupColor.a = 1;
		ImageCurrentCup.color = currentCupColor;

		// Starts the new cup at 15 times its size; the sequence shrinks it to 1.
		ImageNewCupIcon.transform.localScale = new Vector3(15, 15, 1);
		RankIconMaskCanvas.alpha = 0;
		NewRankIconMaskCanvas.alpha = 0;

		// After a 1 s start delay, the new cup fades in (InExpo) and scales down over 0.3 s. At
		// 1.3 s both masks flash in over 0.03 s. From 1.4 to 1.5 s the current cup and the new
		// mask fade out. The id ties the sequence to this component for DOTween.Kill.
		seq.SetDelay(1f)
			.Append(
				ImageNewCupIcon
					.DOFade(1, 0.3f)
					.SetEase(Ease.InExpo))
			.Join(
				ImageNewCupIcon.transform
					.DOScale(1, 0.3f)
					.SetEase(Ease.Linear))
			.Insert(1.3f, NewRankIconMaskCanvas.DOFade(1, 0.03f))
			.Join(RankIconMaskCanvas.DOFade(1, 0.03f))
			.AppendInterval(0.07f)
			.Append(ImageCurrentCup.DOFade(0, 0.1f))
			.Join(NewRankIconMaskCanvas.DOFade(0, 0.1f))
			.SetId(this);

		seq.Play();

	}

	public static void Open(string titleText, string infoText, Sprite iconRankCurrentLeague, Sprite iconRankNewLeague, Sprite squadEmblem, string squadName, Action closeAction)
	{
		_modaleWindowsController = ModaleWindowsController.Instance;

		MsgNewSquadLeagueData _modaleWindowsData = new MsgNewSquadLeagueData();
		_modaleWindowsData.TitleText = titleText;
		_modaleWindowsData.InfoText = infoText;
		_modaleWindowsData.ImageCurrentCupLeague = iconRankCurrentLeague;
		_modaleWindowsData.ImageNewCupLeague = iconRankNewLeague;
		_modaleWindowsData.ImageSquadEmblem = squadEmblem;
		_modaleWindowsData.SquadName = squadName;
		// The continue label is the upper-cased localized key if it exists, otherwise CONTINUE.
		_modaleWindowsData.ButtonContinueText = $"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}";
		_modaleWindowsData.closeAction = closeAction;

		_modaleWindowsController.AddWindow(_modaleWindowsData, TypeModaleWindow.NewSquadLeague);
	}

	public void Button_Close()
	{
		closeAction?.Invoke();
		DOTween.Kill(this);
		_modaleWindowsController.Close();
	}
}
