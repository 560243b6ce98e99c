/*
 * Holds the bindable values for one player-account row in an admin list and sends a click on its
 * player id to the admin scene manager, choosing the handler by the id's form.
 */
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using System;
using UnityEngine;

public class AdminItemAccountData : Context
{
    readonly private Property<String> playerIdNameProperty = new Property<String>();
    readonly private Property<String> playerIdProperty = new Property<String>();
    readonly private Property<String> textPlayerInfoProperty = new Property<String>();
    readonly private Property<bool> isUsualMessageProperty = new Property<bool>();
    /// <summary>
    /// This has no setter, so callers fill this same collection instance rather than replacing it.
    /// </summary>
    readonly private Collection<InputFieldCountextData> inputFieldsItems = new Collection<InputFieldCountextData>();

    public String PlayerIdName
    {
        get { return playerIdNameProperty.Value; }
        set { playerIdNameProperty.Value = value; }
    }

    public String PlayerId
    {
        get { return playerIdProperty.Value; }
        set { playerIdProperty.Value = value; }
    }

    public String TextPlayerInfo
    {
        get { return textPlayerInfoProperty.Value; }
        set { textPlayerInfoProperty.Value = value; }
    }

    public bool IsUsualMessage
    {
        get { return isUsualMessageProperty.Value; }
        set { isUsualMessageProperty.Value = value; }
    }

    public Collection<InputFieldCountextData> InputFieldsItems
    {
        get { return inputFieldsItems; }
    }

    public string FullPlayerUID = string.Empty;

    /// <summary>
    /// An id containing a colon goes to OnClickFullPlayerDEVID, and any other id goes to
    /// OnClickFullPlayerID. For example, "a:1" takes the DEVID handler and "a1" the plain one.
    /// PlayerId must be set before a click, since calling Contains on a null string throws.
    /// </summary>
    public void ClickPlayerId()
    {
        if (!PlayerId.Contains(":")) {
            AdminSceneManager.Instance.OnClickFullPlayerID(PlayerId);
        } else {
          AdminSceneManager.Instance.OnClickFullPlayerDEVID(PlayerId);
        }

    }
}
