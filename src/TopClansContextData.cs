/*
 * Backs one row of a top clans list for bound views: clan id, list position as text, clan name,
 * text color and avatar. A click handler passes the clan id to the lobby scene manager.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class TopClansContextData : Context
{
    
    private readonly Property<string> idClanProperty = new Property<string>(); //ID Клана
    private readonly Property<string> numberProperty = new Property<string>(); //Номер в списке топа	
    private readonly Property<string> namePlayerProperty = new Property<string>();
    private readonly Property<Color> colorTextProperty = new Property<Color>(); //Цвет текста
    private readonly Property<Sprite> avatarProperty = new Property<Sprite>();

    public string IdClan
    {
        get { return this.idClanProperty.Value; }
        set { this.idClanProperty.Value = value; }
    }
    
    public string Number
    {
        get { return this.numberProperty.Value; }
        set { this.numberProperty.Value = value; }
    }

    /// <summary>
    /// NameClan reads and writes namePlayerProperty, the only name field in this class.
    /// </summary>
    public string NameClan
    {
        get { return this.namePlayerProperty.Value; }
        set { this.namePlayerProperty.Value = value; }
    }

    public Color ColorText
    {
        get { return this.colorTextProperty.Value; }
        set { this.colorTextProperty.Value = value; }
    }

    public Sprite Avatar
    {
        get { return this.avatarProperty.Value; }
        set { this.avatarProperty.Value = value; }
    }


    public void ClickButtonShowPlayer()
    {
        // IdClan is passed to ViewFoundSquad, so it must be set before the row is clicked.
        LobbySceneManager.Instance.ViewFoundSquad(IdClan);
    }
}
