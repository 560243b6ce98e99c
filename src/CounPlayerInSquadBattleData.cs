/*
 * Bindable data for one selectable entry: a display label, an IdS value and an IsChoose flag, each
 * stored in a Property so that views bound to it follow changes.
 */
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

using UnityEngine;

public class CounPlayerInSquadBattleData : Context
{
    private readonly Property<string> labelProperty = new Property<string>();
    private readonly Property<string> idSProperty = new Property<string>();
    private readonly Property<bool> isChooseProperty = new Property<bool>();

    public CounPlayerInSquadBattleData()
    {
    }

    public string Label
    {
        get { return labelProperty.Value; }
        set { labelProperty.Value = value; }
    }
    public string IdS
    {
        get { return idSProperty.Value; }
        set { idSProperty.Value = value; }
    }
    /// <summary>
    /// IsChoose is stored per instance; nothing in this class clears it on other entries when one
    /// is chosen.
    /// </summary>
    public bool IsChoose
    {
        get { return isChooseProperty.Value; }
        set { isChooseProperty.Value = value; }
    }
}
