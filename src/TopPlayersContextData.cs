/*
 * Backs one row of a top players list for bound views: player id, list position as text, name,
 * alias text, text color, and sprites for rank, avatar and flag. Clicking the row passes the
 * stored player id to OpenStatitsticAnotherPlayer on the lobby scene manager.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class TopPlayersContextData : Context
{

    private readonly Property<string> idPlayerProperty = new Property<string>(); //ID игрока
    private readonly Property<string> numberProperty = new Property<string>(); //Номер в списке топа	
    private readonly Property<string> namePlayerProperty = new Property<string>(); //Имя игрока
    private readonly Property<string> aliasProperty = new Property<string>(); //Уровень	
    private readonly Property<Color> colorTextProperty = new Property<Color>(); //Цвет текста
    private readonly Property<Sprite> rankProperty = new Property<Sprite>(); //Ранг игрока
    private readonly Property<Sprite> avatarProperty = new Property<Sprite>(); //Аватар игрока
    /// <summary>
    /// The flag is held as a sprite, as are rank and avatar; apart from the color, the other values
    /// are strings.
    /// </summary>
    private readonly Property<Sprite> FlagProperty = new Property<Sprite>();

    public string IdPlayer
    {
        get { return this.idPlayerProperty.Value; }
        set { this.idPlayerProperty.Value = value; }
    }

    /// <summary>
    /// Number is text rather than an int, so whoever fills the row is responsible for formatting
    /// the position.
    /// </summary>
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

    public string Alias
    {
        get { return this.aliasProperty.Value; }
        set { this.aliasProperty.Value = value; }
    }

    public Color ColorText
    {
        get { return this.colorTextProperty.Value; }
        set { this.colorTextProperty.Value = value; }
    }

    public Sprite Rank
    {
        get { return this.rankProperty.Value; }
        set { this.rankProperty.Value = value; }
    }

    public Sprite Avatar
    {
        get { return this.avatarProperty.Value; }
        set { this.avatarProperty.Value = value; }
    }

    public Sprite Flag
    {
        get { return this.FlagProperty.Value; }
        set { this.FlagProperty.Value = value; }
    }

    public void ClickButtonShowPlayer()
    {
        // IdPlayer is the only value sent, so it must be set before the row is clicked.
        LobbySceneManager.Instance.OpenStatitsticAnotherPlayer(IdPlayer); // В IdPlayer содержится ID игрока	
    }
}
