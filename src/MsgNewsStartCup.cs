/*
 * Shows a modal window announcing that a tournament cup is starting, with the awards for the top
 * three places. Open resolves the cup sprite and stores the texts, tournament id and two callbacks
 * with the ModaleWindowsController. OnEnable reads the data back, converts every award in the
 * static data, and keeps the three awards that match the tournament type. It sorts them and fills
 * the first-, second- and third-place panels in order. ButtonContinue and Button_Close each run
 * their own callback and then close the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgNewsStartCupData
{
	public string TitleText;
	public string InfoText;
	public string ButtonContinueText;
	public TournamentId TournamentId;
	public Sprite ImageCup;
	public Action actionContinue;
	public Action actionClose;
}

public class MsgNewsStartCup : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	public Image ImageCup;
	public RectTransform FirstPlaceAwardPanel;
	public RectTransform SecondPlaceAwardPanel;
	public RectTransform ThirdPlaceAwardPanel;

	private Action _actionContinue;
	private Action _actionClose;
	/// <summary>
	/// Only Open assigns this; OnEnable uses it as is.
	/// </summary>
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgNewsStartCupData inputData = (MsgNewsStartCupData)_modaleWindowsController.LastModaleWindow.window;
		_actionClose = inputData.actionClose;
		_actionContinue = inputData.actionContinue;
		TitleText.text = inputData.TitleText;
		InfoText.text = inputData.InfoText;
		var cup = inputData.TournamentId;
		ImageCup.sprite = inputData.ImageCup;

		//Init Awards
		var awardsList = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAwardsList();
		List<AwardCupData> cupAwardsList = new List<AwardCupData>();
		List<AwardCupData> awardsTableCup = new List<AwardCupData>();
		
		// Converts every award entry. ParseEnum is given award_month_players_top1 as its second
		// argument. Gold, money and tickets are copied over.
		foreach (var award in awardsList)
		{
			cupAwardsList.Add(new AwardCupData
				{
					id = award.id.ParseEnum(AwardId.award_month_players_top1),
					valueGold = award.gold,
					valueMoney = award.money,
					valueTickects = award.tickets
				});
		}

		// Each tournament id keeps its three matching top1 to top3 awards. Any other id leaves the
		// table empty, so no panel is filled.
		switch (cup)
		{
			case TournamentId.PLAYER_DAY_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_day_players_top1 || cupA.id == AwardId.award_day_players_top2 || cupA.id == AwardId.award_day_players_top3));
				break;
			case TournamentId.PLAYER_MONTH_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_month_players_top1 || cupA.id == AwardId.award_month_players_top2 || cupA.id == AwardId.award_month_players_top3));
				break;
			case TournamentId.PLAYER_WEEK_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_week_players_top1 || cupA.id == AwardId.award_week_players_top2 || cupA.id == AwardId.award_week_players_top3));
				break;
			case TournamentId.SQUAD_DAY_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_day_squads_top1 || cupA.id == AwardId.award_day_squads_top2 || cupA.id == AwardId.award_day_squads_top3));
				break;
			case TournamentId.SQUAD_MONTH_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_month_squads_top1 || cupA.id == AwardId.award_month_squads_top2 || cupA.id == AwardId.award_month_squads_top3));
				break;
			case TournamentId.SQUAD_WEEK_TOURNAMENT:
				awardsTableCup.AddRange(cupAwardsList.FindAll(cupA => cupA.id == AwardId.award_week_squads_top1 || cupA.id == AwardId.award_week_squads_top2 || cupA.id == AwardId.award_week_squads_top3));
				break;
		}

		// Sorts by the AwardId values; the panel loop below then assigns entries by position.
		awardsTableCup.Sort((c1, c2) => c1.id.CompareTo(c2.id));

		// Only indices 0 to 2 map to panels. With fewer than three awards, the remaining panels
		// keep whatever they already show.
		for (int i = 0; i < awardsTableCup.Count; i++)
		{
			var awardData = awardsTableCup[i];
			if (i == 0)
			{
				InitAwardPanel(FirstPlaceAwardPanel, awardData);
			}
			else if (i == 1)
			{
				InitAwardPanel(SecondPlaceAwardPanel, awardData);
			}
			else if (i == 2)
			{
				InitAwardPanel(ThirdPlaceAwardPanel, awardData);
			}
		}

		if (ButtonContinueText != null)
		{
			ButtonContinueText.text = inputData.ButtonContinueText;
		}
	}

	public static void Open(string _titleText, string _infoText, TournamentId tournamentId, Action actionContinue, Action actionClose)
	{
		_modaleWindowsController = ModaleWindowsController.Instance;

		MsgNewsStartCupData _modaleWindowsData = new MsgNewsStartCupData();
		_modaleWindowsData.TitleText = _titleText;
		_modaleWindowsData.InfoText = _infoText;
		_modaleWindowsData.TournamentId = tournamentId;
		// Outside the lobby scene there is no sprite container, so the cup sprite is null.
		// Otherwise the container picks the sprite from the tournament id and the league id the
		// tournaments model returns for it.
		_modaleWindowsData.ImageCup = LobbySceneManager.HasInstance ? LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId
				, MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId(null, MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.IsPlayerTournament(tournamentId)))
			: null;
		_modaleWindowsData.ButtonContinueText = $"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}";
		_modaleWindowsData.actionClose = actionClose;
		_modaleWindowsData.actionContinue = actionContinue;

		_modaleWindowsController.AddWindow(_modaleWindowsData, TypeModaleWindow.NewsStartCup);
	}

	/// <summary>
	/// Fills one place panel by matching each Text, inactive ones included, to a reward type by its
	/// parent's name.
	/// </summary>
	private void InitAwardPanel(RectTransform awardPanel, AwardCupData awardData)
	{
		foreach (var text in awardPanel.GetComponentsInChildren<Text>(true))
		{
			// A value of zero or less hides the whole parent object instead of showing a zero. For
			// example, an award with 100 money and 0 gold shows the Money entry and hides the Gold
			// one.
			if (text.transform.parent.name.Contains("Money"))
			{
				if (awardData.valueMoney > 0)
				{
					text.text = $"{awardData.valueMoney}";
				}
				else
				{
					text.transform.parent.gameObject.SetActive(false);
				}
			}
			else if (text.transform.parent.name.Contains("Gold"))
			{
				if (awardData.valueGold > 0)
				{
					text.text = $"{awardData.valueGold}";
				}
				else
				{
					text.transform.parent.gameObject.SetActive(false);
				}
			}
			else if (text.transform.parent.name.Contains("Tickets"))
			{
				if (awardData.valueTickects > 0)
				{
					text.text = $"{awardData.valueTickects}";
				}
				else
				{
					text.transform.parent.gameObject.SetActive(false);
				}
			}
		}

		// Runs the layout rebuild as a coroutine so the panel rearranges after entries are hidden.
		this.StartCoroutine(awardPanel.RebuildLayoutGroups(true));
	}

	public void ButtonContinue()
	{
		_actionContinue?.Invoke();
		_modaleWindowsController.Close();
	}

	public void Button_Close()
	{
		_actionClose?.Invoke();
		_modaleWindowsController.Close();
	}
}
