/*
 * Binds one squad member row and carries two member actions. Fields are Property-backed for data
 * binding. ExcludeSquadMember asks for confirmation before sending a kick for UID, while
 * ClickButtonShowPlayer opens statistics using IdPlayer. The two IDs are separate values, so
 * whoever fills the row must set each one for its matching action to reach the right player.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class PanelSquadMemberInfoData : Context
{
    /// <summary>
    /// Identifier used only to open the player's statistics; it is separate from UID, which drives
    /// the kick.
    /// </summary>
    private readonly Property<string> idPlayerProperty = new Property<string>();
    private readonly Property<string> numberProperty = new Property<string>();
    private readonly Property<string> playerNameProperty = new Property<string>();
    private readonly Property<string> playerAliasProperty = new Property<string>();
    private readonly Property<string> weeklyRankProperty = new Property<string>();
    private readonly Property<string> summaryRankProperty = new Property<string>();
    private readonly Property<string> playerRankProperty = new Property<string>();
    private readonly Property<bool> isOnlineProperty = new Property<bool>();
    /// <summary>
    /// Bindable flag for whether the expel control is offered; ExcludeSquadMember itself does not
    /// check it.
    /// </summary>
    private readonly Property<bool> canBeExcludedProperty = new Property<bool>();
    /// <summary>
    /// Unlike the plain UID field in JoinSquadRequestContextLobby, this one is Property-backed and
    /// bindable.
    /// </summary>
    private readonly Property<string> uidProperty = new Property<string>();

    private readonly Property<Sprite> playerAvatarIconProperty = new Property<Sprite>();
    private readonly Property<Sprite> playerRankIconProperty = new Property<Sprite>();

    public string IdPlayer
    {
        get { return idPlayerProperty.Value; }
        set { idPlayerProperty.Value = value; }
    }

    public string Number // Get the number in the list
    {
        get { return numberProperty.Value; }
        set { numberProperty.Value = value; }
    }

    public string PlayerName // Get the name of the player
    {
        get { return playerNameProperty.Value; }
        set { playerNameProperty.Value = value; }
    }

    public string PlayerAlias // Get the player alias
    {
        get { return playerAliasProperty.Value; }
        set { playerAliasProperty.Value = value; }
    }

    public string WeeklyRank
    {
        get { return weeklyRankProperty.Value; }
        set { weeklyRankProperty.Value = value; }
    }

    public string SummaryRank
    {
        get { return summaryRankProperty.Value; }
        set { summaryRankProperty.Value = value; }
    }

    public string PlayerRank // Player rank
    {
        get { return playerRankProperty.Value; }
        set { playerRankProperty.Value = value; }
    }

    public bool IsOnline
    {
        get { return isOnlineProperty.Value; }
        set {isOnlineProperty.Value = value; }
    }

    public bool CanBeExcluded
    {
        get { return canBeExcludedProperty.Value; }
        set { canBeExcludedProperty.Value = value; }
    }

    public string UID
    {
        get { return uidProperty.Value;}
        set { uidProperty.Value = value;}
    }

    public Sprite PlayerAvatarIcon // Icons for the player
    {
        get { return playerAvatarIconProperty.Value; }
        set { playerAvatarIconProperty.Value = value; }
    }

    public Sprite PlayerRankIcon
    {
        get { return playerRankIconProperty.Value; }
        set { playerRankIconProperty.Value = value; }
    }

    /// <summary>
    /// Opens a MsgInfo dialog and wraps the kick in a callback, so nothing is sent unless MsgInfo
    /// invokes that callback. The description joins the localized expel text and PlayerName, for
    /// example "&lt;text&gt; Rook?".
    /// </summary>
    public void ExcludeSquadMember()
    {
        MsgInfo.Open(Localization.CheckKey("TK_QUESTION_EXPEL_TITLE"), string.Format("{0} {1}?",Localization.CheckKey("TK_QUESTION_EXPEL_DESC"), PlayerName ), () =>
        {
            // UID is read when the callback runs, not when the dialog opens, so a change to UID in
            // between changes which member is kicked.
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.KickPlayerSquad(UID);
        }, null, string.Empty);
    }

    public void ClickButtonShowPlayer()
    {
        LobbySceneManager.Instance.OpenStatitsticAnotherPlayer(IdPlayer);
    }
}
