/*
 * Exposes tutorial state to Slash Data Bind. It holds a visibility flag for each tutorial dialog,
 * toggles for the final button, the health bar and a battle-stats button, an input flag, and a
 * mob's name, health values, percent text and defence ratio. Every public property reads and
 * writes the Value of a private readonly Property<T> field and holds no other logic. Each field is
 * created once with the object and never replaced, so anything holding a reference to one keeps
 * seeing the current value.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class TutorialUIContext : Slash.Unity.DataBind.Core.Data.Context
{
    /// <summary>
    /// None of the dialog flags checks or clears another, so if only one tutorial dialog should
    /// show at a time, the code that sets them has to turn the previous one off.
    /// </summary>
    public bool Dialog_1_Show
    {
        // Getters return the backing Value directly and setters assign it, so all state lives in
        // the Property objects and this class adds no validation or side effects.
        get { return this.dialog_1_ShowProperty.Value; }
        set { this.dialog_1_ShowProperty.Value = value; }
    }

    /// <summary>
    /// Each backing field is named after its property with a lowercase first letter and a Property
    /// suffix; keep that pairing and the readonly modifier when adding or renaming members.
    /// </summary>
    private readonly Property<bool> dialog_1_ShowProperty = new Property<bool>();

    public bool Dialog_MoveCam_Show
    {
        get { return this.dialog_MoveCam_ShowProperty.Value; }
        set { this.dialog_MoveCam_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_MoveCam_ShowProperty = new Property<bool>();

    public bool Dialog_2_Show
    {
        get { return this.dialog_2_ShowProperty.Value; }
        set { this.dialog_2_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_2_ShowProperty = new Property<bool>();

    public bool Dialog_3_Show
    {
        get { return this.dialog_3_ShowProperty.Value; }
        set { this.dialog_3_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_3_ShowProperty = new Property<bool>();

    public bool Dialog_4_Show
    {
        get { return this.dialog_4_ShowProperty.Value; }
        set { this.dialog_4_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_4_ShowProperty = new Property<bool>();

    public bool Dialog_5_Show
    {
        get { return this.dialog_5_ShowProperty.Value; }
        set { this.dialog_5_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_5_ShowProperty = new Property<bool>();

    public bool Dialog_6_Show
    {
        get { return this.dialog_6_ShowProperty.Value; }
        set { this.dialog_6_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_6_ShowProperty = new Property<bool>();

    /// <summary>
    /// Dialog_6a_Show and Dialog_6b_Show are stored apart from Dialog_6_Show, so setting
    /// Dialog_6_Show leaves both of them as they were.
    /// </summary>
    public bool Dialog_6a_Show
    {
        get { return this.dialog_6a_ShowProperty.Value; }
        set { this.dialog_6a_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_6a_ShowProperty = new Property<bool>();

    public bool Dialog_6b_Show
    {
        get { return this.dialog_6b_ShowProperty.Value; }
        set { this.dialog_6b_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_6b_ShowProperty = new Property<bool>();

    public bool Dialog_7_Show
    {
        get { return this.dialog_7_ShowProperty.Value; }
        set { this.dialog_7_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_7_ShowProperty = new Property<bool>();

    public bool Dialog_8_Show
    {
        get { return this.dialog_8_ShowProperty.Value; }
        set { this.dialog_8_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_8_ShowProperty = new Property<bool>();

    public bool Dialog_ZoomShot_Show
    {
        get { return this.dialog_ZoomShot_ShowProperty.Value; }
        set { this.dialog_ZoomShot_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_ZoomShot_ShowProperty = new Property<bool>();

    public bool Dialog_9_Show
    {
        get { return this.dialog_9_ShowProperty.Value; }
        set { this.dialog_9_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_9_ShowProperty = new Property<bool>();

    public bool Dialog_10_Show
    {
        get { return this.dialog_10_ShowProperty.Value; }
        set { this.dialog_10_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_10_ShowProperty = new Property<bool>();

    public bool Dialog_11_Show
    {
        get { return this.dialog_11_ShowProperty.Value; }
        set { this.dialog_11_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_11_ShowProperty = new Property<bool>();

    public bool Dialog_12_Show
    {
        get { return this.dialog_12_ShowProperty.Value; }
        set { this.dialog_12_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_12_ShowProperty = new Property<bool>();

    public bool Dialog_13_Show
    {
        get { return this.dialog_13_ShowProperty.Value; }
        set { this.dialog_13_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_13_ShowProperty = new Property<bool>();

    public bool Dialog_14_Show
    {
        get { return this.dialog_14_ShowProperty.Value; }
        set { this.dialog_14_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_14_ShowProperty = new Property<bool>();

    public bool Dialog_ArmorStart_Show
    {
        get { return this.dialog_ArmorStart_ShowProperty.Value; }
        set { this.dialog_ArmorStart_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_ArmorStart_ShowProperty = new Property<bool>();

    public bool Dialog_Mastery_Show
    {
        get { return this.dialog_Mastery_ShowProperty.Value; }
        set { this.dialog_Mastery_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_Mastery_ShowProperty = new Property<bool>();

    public bool Dialog_NewMap_Show
    {
        get { return this.dialog_NewMap_ShowProperty.Value; }
        set { this.dialog_NewMap_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_NewMap_ShowProperty = new Property<bool>();

    public bool Dialog_AfterThirdBattle_Show
    {
        get { return this.dialog_AfterThirdBattle_ShowProperty.Value; }
        set { this.dialog_AfterThirdBattle_ShowProperty.Value = value; }
    }

    private readonly Property<bool> dialog_AfterThirdBattle_ShowProperty = new Property<bool>();

    /// <summary>
    /// IsStandartInput is a free-standing flag; nothing in this class derives it or reacts when it
    /// changes.
    /// </summary>
    public bool IsStandartInput
    {
        get { return this.isStandartInputProperty.Value; }
        set { this.isStandartInputProperty.Value = value; }
    }

    private readonly Property<bool> isStandartInputProperty = new Property<bool>();

    /// <summary>
    /// ShowFinalButton, ShowHeathBar and ShowButtonStatBattle are independent of the dialog flags,
    /// so hiding a dialog does not hide these elements.
    /// </summary>
    public bool ShowFinalButton
    {
        get { return this.showFinalButtonProperty.Value; }
        set { this.showFinalButtonProperty.Value = value; }
    }

    private readonly Property<bool> showFinalButtonProperty = new Property<bool>();

    public bool ShowHeathBar
    {
        get { return this.showHeathBarProperty.Value; }
        set { this.showHeathBarProperty.Value = value; }
    }

    private readonly Property<bool> showHeathBarProperty = new Property<bool>();

    /// <summary>
    /// HealthMob and HealthLineMob are stored as given, with no clamping and no link between them;
    /// any range a bound health display needs must be kept by the caller.
    /// </summary>
    public float HealthMob
    {
        get { return this.healthMobProperty.Value; }
        set { this.healthMobProperty.Value = value; }
    }

    private readonly Property<float> healthMobProperty = new Property<float>();

    public float HealthLineMob
    {
        get { return this.healthLineMobProperty.Value; }
        set { this.healthLineMobProperty.Value = value; }
    }

    private readonly Property<float> healthLineMobProperty = new Property<float>();

    /// <summary>
    /// NameMob is a plain string with no formatting applied here; whatever the caller writes is
    /// what bindings receive.
    /// </summary>
    public string NameMob
    {
        get { return this.nameMobProperty.Value; }
        set { this.nameMobProperty.Value = value; }
    }

    private readonly Property<string> nameMobProperty = new Property<string>();

    /// <summary>
    /// PersentHeathMob is text kept apart from HealthMob and is not computed from it, so a caller
    /// that changes the health must also write this string to keep the two in step.
    /// </summary>
    public string PersentHeathMob
    {
        get { return this.persentHeathMobProperty.Value; }
        set { this.persentHeathMobProperty.Value = value; }
    }

    private readonly Property<string> persentHeathMobProperty = new Property<string>();

    /// <summary>
    /// EquipmentDefenceMobRatio is stored unchecked; zero, negative or large values pass through
    /// unchanged.
    /// </summary>
    public float EquipmentDefenceMobRatio
    {
        get { return this.equipmentDefenceMobRatioProperty.Value; }
        set { this.equipmentDefenceMobRatioProperty.Value = value; }
    }

    private readonly Property<float> equipmentDefenceMobRatioProperty = new Property<float>();

    public bool ShowButtonStatBattle
    {
        get { return this.showButtonStatBattleProperty.Value; }
        set { this.showButtonStatBattleProperty.Value = value; }
    }

    private readonly Property<bool> showButtonStatBattleProperty = new Property<bool>();
}
