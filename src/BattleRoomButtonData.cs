/*
 * Holds the text and sprites shown on one battle room button as bindable properties, and turns a
 * press of that button into a request to create a battle room. Each public property reads and
 * writes the Value of its private Property field, so a setter updates any view bound to it.
 * Button_StartBattle sends the current NameBandleMap value, so that property has to be set before
 * the button is pressed.
 */
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

using UnityEngine;

public class BattleRoomButtonData : Context
{

    /// <summary>
    /// Backs NameBandleMap; its value is the identifier passed to CreateBattleRoom when the button
    /// is pressed.
    /// </summary>
    private readonly Property<string> nameBaldleMapProperty = new Property<string>();
    private readonly Property<string> nameMapProperty = new Property<string>();
    private readonly Property<string> staminaMapProperty = new Property<string>();
    private readonly Property<string> playersMapProperty = new Property<string>();   
    private readonly Property<string> difficultyMapProperty = new Property<string>();
    private readonly Property<Sprite> iconRoomMapProperty = new Property<Sprite>();
    private readonly Property<Sprite> iconPlayMapProperty = new Property<Sprite>();

    public BattleRoomButtonData()
    {

    }  
    public string NameBandleMap
    {
        get { return nameBaldleMapProperty.Value; }
        set { nameBaldleMapProperty.Value = value; }
    }
    public string NameMap
    {
        get { return nameMapProperty.Value; }
        set { nameMapProperty.Value = value; }
    }
    public string StaminaMap
    {
        get { return staminaMapProperty.Value; }
        set { staminaMapProperty.Value = value; }
    }
    public string PlayersMap
    {
        get { return playersMapProperty.Value; }
        set { playersMapProperty.Value = value; }
    }
    public string DifficultyMap
    {
        get { return difficultyMapProperty.Value; }
        set { difficultyMapProperty.Value = value; }
    }
    public Sprite IconRoomMap
    {
        get { return iconRoomMapProperty.Value; }
        set { iconRoomMapProperty.Value = value; }
    }
    public Sprite IconPlayMap
    {
        get { return iconPlayMapProperty.Value; }
        set { iconPlayMapProperty.Value = value; }
    }
    public void Button_StartBattle()
    {
        Debug.Log("Button_StartBattle pressed = " + NameBandleMap);
        // The room is created only when a NetController instance exists; otherwise the press just
        // logs a message and nothing is sent.
        if (NetController.Instance != null)
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.CreateBattleRoom(NameBandleMap);
        else
            Debug.Log("Start scene not load");
    }
}
