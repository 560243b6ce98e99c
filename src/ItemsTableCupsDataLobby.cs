/*
 * Describes one row in a lobby cups table as bindable values and turns a click on that row into a
 * lobby request keyed by the row's id. Two mode flags decide what the click opens. IsAllStats asks
 * the lobby manager for another player's statistics, IsSquadStats asks it to show a found squad,
 * and both run if both are set. Rows with no id ignore the click.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;

public class ItemsTableCupsDataLobby : Context
{
    /// <summary>
    /// Passed unchanged to both lobby calls, so on squad rows it must hold the id that
    /// ViewFoundSquad accepts.
    /// </summary>
    private readonly Property<string> idPlayerProperty = new Property<string>();
    private readonly Property<string> numberProperty = new Property<string> ();
    private readonly Property<string>namePlayerProperty = new Property<string> ();
    private readonly Property<string>nameSquadProperty = new Property<string> ();
    private readonly Property<Color>itemColorProperty = new Property<Color> ();
    private readonly Property<string>pointsProperty = new Property<string> ();
    private readonly Property<Sprite>rankIconProperty = new Property<Sprite>();
    private readonly Property<Sprite>avatarIconProperty = new Property<Sprite>();
    private readonly Property<Sprite>emblemIconProperty = new Property<Sprite>();
    private readonly Property<bool> isCupPlaceProperty = new Property<bool>();
    private readonly Property<Sprite>cupIconProperty = new Property<Sprite>();
    private readonly Property<bool> isAllStatsProperty = new Property<bool>();
    private readonly Property<bool> isSquadStatsProperty = new Property<bool>();
    /// <summary>
    /// The click handler never reads this flag, so an empty row stays silent only when IdPlayer is
    /// also null or empty.
    /// </summary>
    private readonly Property<bool> isEmptyProperty = new Property<bool>();

    public string IdPlayer
    {
        get { return this.idPlayerProperty.Value; }
        set { this.idPlayerProperty.Value = value; }
    }

    public string Number
    {
        get { return this.numberProperty.Value; }
        set { this.numberProperty.Value = value; }
    }

    public string NamePlayer
    {
        get { return this.namePlayerProperty.Value; }
        set { this.namePlayerProperty.Value = value; }
    }

    public string NameSquad
    {
        get { return this.nameSquadProperty.Value; }
        set { this.nameSquadProperty.Value = value; }
    }

    public Color ItemColor
    {
        get { return this.itemColorProperty.Value; }
        set { this.itemColorProperty.Value = value; }
    }

    public string Points
    {
        get { return this.pointsProperty.Value; }
        set { this.pointsProperty.Value = value; }
    }

    public Sprite RankIcon
    {
        get { return this.rankIconProperty.Value; }
        set { this.rankIconProperty.Value = value; }
    }

    public Sprite AvatarIcon
    {
        get { return this.avatarIconProperty.Value; }
        set { this.avatarIconProperty.Value = value; }
    }

    public Sprite EmblemIcon
    {
        get { return this.emblemIconProperty.Value; }
        set { this.emblemIconProperty.Value = value; }
    }

    public bool IsCupPlace
    {
        get { return this.isCupPlaceProperty.Value; }
        set { this.isCupPlaceProperty.Value = value; }
    }

    public Sprite CupIcon
    {
        get { return this.cupIconProperty.Value; }
        set { this.cupIconProperty.Value = value; }
    }

    public bool IsAllStats
    {
        get { return this.isAllStatsProperty.Value; }
        set { this.isAllStatsProperty.Value = value; }
    }

    public bool IsSquadStats
    {
        get { return this.isSquadStatsProperty.Value; }
        set { this.isSquadStatsProperty.Value = value; }
    }

    public bool IsEmpty
    {
        get { return this.isEmptyProperty.Value; }
        set { this.isEmptyProperty.Value = value; }
    }

    public void ClickButtonShowPlayer()
    {
        // A null or empty id ends the click before either singleton call, so placeholder rows stay
        // inert without touching LobbySceneManager.
        if (string.IsNullOrEmpty(IdPlayer)) return;

        // The two checks are independent ifs, not else-if. With both flags true, the click opens
        // the statistics view and then the squad view.
        if (IsAllStats)
        {
            LobbySceneManager.Instance.OpenStatitsticAnotherPlayer(IdPlayer);
        }

        if (IsSquadStats)
        {
            LobbySceneManager.Instance.ViewFoundSquad(IdPlayer);
        }
    }
}
