/*
 * Binds one incoming squad join request row to the UI. The Property fields feed bound views, and
 * the three action methods pass the public UID to the squad lobby model or to LobbySceneManager.
 * UID must be assigned before any button action runs, because each action reads it at call time.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class JoinSquadRequestContextLobby : Context
{
    /// <summary>
    /// Plain field, not a Property, so changing it does not refresh bound views; only the action
    /// methods below read it.
    /// </summary>
    public string UID;

    private readonly Property<string> numberProperty = new Property<string>();
    private readonly Property<string> playerNameProperty = new Property<string>();

    private readonly Property<Sprite> playerAvatarIconProperty = new Property<Sprite>();
    private readonly Property<Sprite> playerRankIconProperty = new Property<Sprite>();
    /// <summary>
    /// Setting Value through the public properties below notifies the views bound to them.
    /// </summary>
    private readonly Property<bool> isShowButtonsProperty = new Property<bool>();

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

    public Sprite PlayerAvatarIcon // Get icons for the player
    {
        get { return playerAvatarIconProperty.Value; }
        set { playerAvatarIconProperty.Value = value; }
    }

    public Sprite PlayerRankIcon // Rank icon for the player
    {
        get { return playerRankIconProperty.Value; }
        set { playerRankIconProperty.Value = value; }
    }

    /// <summary>
    /// Bindable switch for showing the accept and reject buttons; nothing in this class sets or
    /// reads it.
    /// </summary>
    public bool IsShowButtons
    {
        get { return isShowButtonsProperty.Value;}
        set { isShowButtonsProperty.Value = value;}
    }

    /// <summary>
    /// Accepting and rejecting both send the same UID, so a wrong or empty UID reaches the squad
    /// model unchanged.
    /// </summary>
    public void AcceptRequest()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.AcceptJoinRequest(UID);
    }
    public void RejectRequest()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.DeclineJoinRequest(UID);
    }

    /// <summary>
    /// Opens another player's statistics for this request's UID through the scene manager.
    /// </summary>
    public void ClickButtonShowPlayer()
    {
        LobbySceneManager.Instance.OpenStatitsticAnotherPlayer(UID);
    }

}
