/*
 * Fills the bindable fields of a lobby screen that shows one squad's details and its member list.
 * ShowInfoSquad takes the squad record and its members, turns counts, points, slogan, league name
 * and images into display values, sorts the members and passes them to AddItemMember, which
 * rebuilds the member collection row by row. UpdateJoinState is called separately to set the two
 * flags behind the join button and the open-type indicator. Each public property wraps a private
 * data-bind Property, so assigning it updates the bound view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ViewSquadContextLobby : BaseStateContextLobby
{
    private readonly Property<string> squadIDProperty = new Property<string>();
    private readonly Property<string> squadNameProperty = new Property<string>();
    private readonly Property<string> squadTypeProperty = new Property<string>();
    private readonly Property<string> squadCountMembersProperty = new Property<string>();
    private readonly Property<string> squadCountOnlineMembersProperty = new Property<string>();
    private readonly Property<string> squadNumberInWorldRatingProperty = new Property<string>();
    private readonly Property<string> squadSloganProperty = new Property<string>();
    private readonly Property<string> squadPoinsWeekProperty = new Property<string>();
    private readonly Property<string> squadPoinsSummaryProperty = new Property<string>();
    /// <summary>
    /// Within this class these two flags are written only by UpdateJoinState, and always together.
    /// </summary>
    private readonly Property<bool> isShowButtonJoinProperty = new Property<bool>();
    private readonly Property<bool> isOpenedSquadTypeProperty = new Property<bool>();
    private readonly Property<Sprite> squadEmblemIconProperty = new Property<Sprite>();
    private readonly Property<Sprite> imageSquadCupProperty = new Property<Sprite>();
    /// <summary>
    /// The collection instance is never replaced, only cleared and refilled, so anything bound to
    /// ItemMembers stays attached across calls to ShowInfoSquad.
    /// </summary>
    private readonly Collection<PanelSquadMemberInfoData> itemMembers = new Collection<PanelSquadMemberInfoData>();

	public ViewSquadContextLobby ()
		{}

	public override StateTypeLobby State
	{
		get { return StateTypeLobby.ViewSquadContextLobby; }
	}

    public string SquadID
    {
        get { return squadIDProperty.Value; }
        set { squadIDProperty.Value = value; }
    }

    public string SquadName
    {
        get { return squadNameProperty.Value; }
        set { squadNameProperty.Value = value; }
    }

    public string SquadType
    {
        get { return squadTypeProperty.Value; }
        set { squadTypeProperty.Value = value; }
    }

    public string SquadCountMembers
    {
        get { return squadCountMembersProperty.Value; }
        set { squadCountMembersProperty.Value = value; }
    }

    public string SquadCountOnlineMembers
    {
        get { return squadCountOnlineMembersProperty.Value; }
        set { squadCountOnlineMembersProperty.Value = value; }
    }

    public string SquadNumberInWorldRating
    {
        get { return squadNumberInWorldRatingProperty.Value; }
        set { squadNumberInWorldRatingProperty.Value = value; }
    }

    public string SquadSlogan
    {
        get { return squadSloganProperty.Value; }
        set { squadSloganProperty.Value = value; }
    }

    public string SquadPoinsWeek
    {
        get { return squadPoinsWeekProperty.Value; }
        set { squadPoinsWeekProperty.Value = value; }
    }

    public string SquadPoinsSummary
    {
        get { return squadPoinsSummaryProperty.Value; }
        set { squadPoinsSummaryProperty.Value = value; }
    }

    public bool IsShowButtonJoin
    {
        get { return isShowButtonJoinProperty.Value; }
        set { isShowButtonJoinProperty.Value = value; }
    }

    public bool IsOpenedSquadType
    {
        get { return isOpenedSquadTypeProperty.Value; }
        set { isOpenedSquadTypeProperty.Value = value; }
    }

    public Sprite SquadEmblemIcon
    {
        get { return squadEmblemIconProperty.Value; }
        set { squadEmblemIconProperty.Value = value; }
    }

    public Sprite ImageSquadCup
    {
        get { return imageSquadCupProperty.Value; }
        set { imageSquadCupProperty.Value = value; }
    }

    public Collection<PanelSquadMemberInfoData> ItemMembers
    {
        get { return itemMembers; }
    }

    /// <summary>
    /// Available gives open and button shown, NotAvailable open without button, RequestWasSent
    /// neither, SendRequest button without open. Any other value leaves both flags as they were.
    /// </summary>
    public void UpdateJoinState(JoinSquadState state)
    {
        switch (state)
        {
            case JoinSquadState.Available:
            {
                IsOpenedSquadType = true;
                IsShowButtonJoin = true;
            }
                break;
            case JoinSquadState.NotAvailable:
            {
                IsOpenedSquadType = true;
                IsShowButtonJoin = false;
            }
                break;
            case JoinSquadState.RequestWasSent:
            {
                IsOpenedSquadType = false;
                IsShowButtonJoin = false;
            }
                break;
            case JoinSquadState.SendRequest:
            {
                IsOpenedSquadType = false;
                IsShowButtonJoin = true;
            }
                break;
        }
    }

    /// <summary>
    /// squad, squad.type and squadMembers must be non-null, since members are read or called on
    /// each. Only the exact, case-sensitive string "open" counts as open; "Open" or "closed" both
    /// give the closed label.
    /// </summary>
    public void ShowInfoSquad(SquadData squad, List<SquadUserData> squadMembers)
    {
        var isOpenedType = squad.type.Equals("open");
        SquadID = squad.id;
        SquadName = squad.name;
        SquadType = $"{(isOpenedType ? Localization.CheckKey("TK_SQUADTYPE_OPENED_NAME") : Localization.CheckKey("TK_SQUADTYPE_CLOSED_NAME"))}";
        // Both numbers come from the squad record, so members 12 and capacity 20 give "12/20"
        // however many entries squadMembers holds.
        SquadCountMembers = $"{squad.members}/{squad.capacity}";
        // The online count instead comes from the member list, counting only entries whose online
        // field equals exactly 1.
        SquadCountOnlineMembers = $"{squadMembers.FindAll(f => f.online == 1).Count}";
        // A null or empty description falls back to the localized default slogan.
        SquadSlogan = string.IsNullOrEmpty(squad.description)
            ? $"{Localization.CheckKey("TK_SQUADINITSLOGAN_NAME")}"
            : squad.description;
        SquadPoinsWeek = Utils.SweetMoney(squad.weekPoints);
        SquadPoinsSummary = Utils.SweetMoney(squad.totalPoints);
        SquadEmblemIcon = Utils.GetSquadEmblemById(squad.avatar);

        // Weekly points decide the order, highest first, with total points breaking ties; members
        // equal on both keep their input order. ToList builds a new list, so the caller's list is
        // not reordered, and the sort must come before AddItemMember because row numbers follow
        // list position.
        squadMembers =
            (from a in squadMembers orderby a.weekPoints descending, a.totalPoints descending select a).ToList();
        // One league id, derived from the squad's skill rating, drives both the upper-cased
        // localized league name and the cup sprite, so the two match.
        var currentRatingId =
            MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId(squad.skillRating, false);
        SquadNumberInWorldRating =
            $"{Localization.CheckKey(MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetLeagueById(currentRatingId).name).ToUpper()}";
        ImageSquadCup =
            LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(
                TournamentId.SQUAD_WEEK_TOURNAMENT, currentRatingId);
        AddItemMember(squadMembers);
    }

    /// <summary>
    /// Clearing first matters twice: rows from an earlier squad would otherwise remain, and Number
    /// would keep counting from the old row count.
    /// </summary>
    private void AddItemMember(List<SquadUserData> squadMembers)
    {
        ItemMembers.Clear();
        foreach (var member in squadMembers)
        {
            // Only the exact rank "master" gets the commander label; any other value, null
            // included, gets the soldier label.
            var rank = member.rank == "master"
                ? Localization.CheckKey("TK_SQUADRANK_COMMANDER_NAME")
                : Localization.CheckKey("TK_SQUADRANK_SOLDIER_NAME");
            // Number is read before this Add runs, so it is the 1-based position: the first member
            // sees Count 0 and gets "1", the third gets "3". CanBeExcluded is always false here,
            // and PlayerAlias is the same localized text on every row.
            ItemMembers.Add(new PanelSquadMemberInfoData
            {
                IdPlayer = member.uid,
                CanBeExcluded = false,
                IsOnline = member.online == 1,
                UID = member.id,
                Number = $"{ItemMembers.Count + 1}",
                PlayerAlias = $"{Localization.CheckKey("TK_SQUADRANK_PRIVATE_NAME")}",
                PlayerName = member.name,
                PlayerRank = rank,
                SummaryRank = Utils.SweetMoney(member.totalPoints),
                WeeklyRank = Utils.SweetMoney(member.weekPoints),
                PlayerAvatarIcon = Utils.GetPlayerAvatarById(member.avatar),
                PlayerRankIcon = Utils.GetRankIconByLevel(member.level, member.skillRating)
            });
        }
    }
}
