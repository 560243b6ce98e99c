/*
 * Binds one row of a squad search result list: number, ID, name, member count and emblem.
 * ViewSquad passes the stored FoundSquadID to LobbySceneManager, so that ID must be set before the
 * row's button is used.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class PanelFoundSquadData : Context
{
    private readonly Property<string> numberProperty = new Property<string>();
    private readonly Property<string> foundSquadIDProperty = new Property<string>();
    private readonly Property<string> squadNameProperty = new Property<string>();
    private readonly Property<string> membersProperty = new Property<string>();

    private readonly Property<Sprite> emblemIconProperty = new Property<Sprite>();

    public string Number // Get the number in the list
    {
        get { return numberProperty.Value; }
        set { numberProperty.Value = value; }
    }

    /// <summary>
    /// The value ViewSquad sends; it is a string and is not checked before use.
    /// </summary>
    public string FoundSquadID // Get the id of the squad
    {
        get { return foundSquadIDProperty.Value; }
        set { foundSquadIDProperty.Value = value; }
    }

    public string FoundSquadName // Get the name of the squad
    {
        get { return squadNameProperty.Value; }
        set { squadNameProperty.Value = value; }
    }

    /// <summary>
    /// Held as display text, not a number, so whoever fills the row does any formatting.
    /// </summary>
    public string Members // Get member count
    {
        get { return membersProperty.Value; }
        set { membersProperty.Value = value; }
    }

    public Sprite EmblemIcon // Get the squad emblem
    {
        get { return emblemIconProperty.Value; }
        set { emblemIconProperty.Value = value; }
    }

    public void ViewSquad()
    {
        LobbySceneManager.Instance.ViewFoundSquad(FoundSquadID);
    }
}
