using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

/// <summary>
/// Contexto para generar el panel de mejoras pre batalla
/// </summary>
public class UpgradeContext : Context
{
	/// <summary>
    /// Propiedades del costo de mejora por Fuerza
    /// </summary>
    private readonly Property<int> costForceProperty = new Property<int>();
    /// <summary>
    /// Propiedades del costo de mejora por Inicio
    /// </summary>
    private readonly Property<int> costStartProperty = new Property<int>();
    /// <summary>
    /// Propiedades del ID de la mejora que se esta mostrando
    /// </summary>
    private readonly Property<string> idCurrentUpgradeProperty = new Property<string>();
    /// <summary>
    /// Propiedades del ID de la siguiente mejora
    /// </summary>
    private readonly Property<string> idCurrentNextProperty = new Property<string>();
    /// <summary>
    /// Propiedades del ID del objetivo
    /// </summary>
    private readonly Property<string> idTargetProperty = new Property<string>();
    /// <summary>
    /// Propiedades del valor actual
    /// </summary>
    private readonly Property<float> currentValueProperty = new Property<float>();
    /// <summary>
    /// Propiedades del valor siguiente
    /// </summary>
    private readonly Property<float> nextValueProperty = new Property<float>();
    /// <summary>
    /// Propiedades del valor máximo
    /// </summary>
    private readonly Property<string> maxValueProperty = new Property<string>();
    /// <summary>
    /// Propiedades del color del boton
    /// </summary>
    private readonly Property<Color> colorButtonProperty = new Property<Color>();
    /// <summary>
    /// Propiedades del color del texto
    /// </summary>
    private readonly Property<Color> colorTextProperty = new Property<Color>();
    /// <summary>
    /// Propiedades de la posición de la línea
    /// </summary>
    private readonly Property<Vector3> linePositionProperty = new Property<Vector3>();
    /// <summary>
    /// Propiedades del anclaje de la línea
    /// </summary>
    private readonly Property<Vector2> linePivotProperty = new Property<Vector2>();
    /// <summary>
    /// Propiedades de rotación de la línea
    /// </summary>
    private readonly Property<Vector3> lineRotateProperty = new Property<Vector3>();
    /// <summary>
    /// Propiedades del tamaño de la línea
    /// </summary>
    private readonly Property<Vector2> lineSizeProperty = new Property<Vector2>();
    /// <summary>
    /// Propiedades de la posición de la punta de la línea
    /// </summary>
    private readonly Property<Vector3> tipPositionProperty = new Property<Vector3>();
    /// <summary>
    /// Propiedades de la posición de inicio de la línea
    /// </summary>
    private readonly Property<Vector3> basePositionProperty = new Property<Vector3>();
    /// <summary>
    /// Propiedades del estado de la mejora
    /// </summary>
    private readonly Property<TypeStateUpgrades> stateUpgradeProperty = new Property<TypeStateUpgrades>();
    /// <summary>
    /// Propiedades del tipo de mejora
    /// </summary>
    private readonly Property<UpgradeTypes> typeCharacterProperty = new Property<UpgradeTypes>();
    /// <summary>
    /// Propiedades del valor del slider
    /// </summary>
    private readonly Property<float> valueSliderProperty = new Property<float>();
    /// <summary>
    /// Propiedades del título de la mejora
    /// </summary>
    private readonly Property<string> titleUpgradeProperty = new Property<string>();
    /// <summary>
    /// Propiedades del timer de la mejora
    /// </summary>
    private readonly Property<string> timerUpgradeProperty = new Property<string>();
    /// <summary>
    /// Propiedades del ícono de la mejora
    /// </summary>
    private readonly Property<Sprite> upgradeIconSpriteProperty = new Property<Sprite>();
    /// <summary>
    /// Propiedades del flag para resetear el button controller
    /// </summary>
    private readonly Property<bool> buttonControllerResetFlagProperty = new Property<bool>();
    /// <summary>
    /// Costo de la mejora por Fuerza
    /// </summary>
    public int CostForce
    {
        get
        {
            return this.costForceProperty.Value;
        }
        set
        {
            this.costForceProperty.Value = value;
        }
    }
    /// <summary>
    /// Costo de la mejora por Inicio
    /// </summary>
    public int CostStart
    {
        get
        {
            return this.costStartProperty.Value;
        }
        set
        {
            this.costStartProperty.Value = value;
        }
    }
    /// <summary>
    /// ID de la mejora que se esta mostrando
    /// </summary>
    public string IdCurrentUpgrade
    {
        get
        {
            return this.idCurrentUpgradeProperty.Value;
        }
        set
        {
            this.idCurrentUpgradeProperty.Value = value;
        }
    }
    /// <summary>
    /// ID de la siguiente mejora
    /// </summary>
    public string IdNextUpgrade
    {
        get
        {
            return this.idCurrentNextProperty.Value;
        }
        set
        {
            this.idCurrentNextProperty.Value = value;
        }
    }
    /// <summary>
    /// ID del objetivo
    /// </summary>
    public string IdTarget
    {
        get
        {
            return this.idTargetProperty.Value;
        }
        set
        {
            this.idTargetProperty.Value = value;
        }
    }
    /// <summary>
    /// Valor actual
    /// </summary>
    public float CurrentValue
    {
        get
        {
            return this.currentValueProperty.Value;
        }
        set
        {
            this.currentValueProperty.Value = value;
        }
    }
    /// <summary>
    /// Valor siguiente
    /// </summary>
    public float NextValue
    {
        get
        {
            return this.nextValueProperty.Value;
        }
        set
        {
            this.nextValueProperty.Value = value;
        }
    }
    /// <summary>
    /// Valor máximo
    /// </summary>
    public string MaxValue
    {
        get
        {
            return this.maxValueProperty.Value;
        }
        set
        {
            this.maxValueProperty.Value = value;
        }
    }
    /// <summary>
    /// Color del boton
    /// </summary>
    public Color ColorButton
    {
        get
        {
            return this.colorButtonProperty.Value;
        }
        set
        {
            this.colorButtonProperty.Value = value;
        }
    }
    /// <summary>
    /// Color del Texto
    /// </summary>
    public Color ColorText
    {
        get
        {
            return this.colorTextProperty.Value;
        }
        set
        {
            this.colorTextProperty.Value = value;
        }
    }
    /// <summary>
    /// Posición de la línea
    /// </summary>
    public Vector3 LinePosition
    {
        get
        {
            return this.linePositionProperty.Value;
        }
        set
        {
            this.linePositionProperty.Value = value;
        }
    }
    /// <summary>
    /// Anclaje de la línea
    /// </summary>
    public Vector2 LinePivot
    {
        get
        {
            return this.linePivotProperty.Value;
        }
        set
        {
            this.linePivotProperty.Value = value;
        }
    }
    /// <summary>
    /// Rotación de la línea
    /// </summary>
    public Vector3 LineRotate
    {
        get
        {
            return this.lineRotateProperty.Value;
        }
        set
        {
            this.lineRotateProperty.Value = value;
        }
    }
    /// <summary>
    /// Tamaño de la línea
    /// </summary>
    public Vector2 LineSize
    {
        get
        {
            return this.lineSizeProperty.Value;
        }
        set
        {
            this.lineSizeProperty.Value = value;
        }
    }
    /// <summary>
    /// Posición de la punta de la línea
    /// </summary>
    public Vector3 TipPosition
    {
        get
        {
            return this.tipPositionProperty.Value;
        }
        set
        {
            this.tipPositionProperty.Value = value;
        }
    }
    /// <summary>
    /// Posición de inicio de la línea
    /// </summary>
    public Vector3 BasePosition
    {
        get
        {
            return this.basePositionProperty.Value;
        }
        set
        {
            this.basePositionProperty.Value = value;
        }
    }

    /// <summary>
    /// Estado de la mejora
    /// </summary>
    public TypeStateUpgrades StateUpgrade
    {
        get
        {
            return this.stateUpgradeProperty.Value;
        }
        set
        {
            this.stateUpgradeProperty.Value = value;
        }
    }
    /// <summary>
    /// Tipo de mejora
    /// </summary>
    public UpgradeTypes TypeCharacter
    {
        get
        {
            return this.typeCharacterProperty.Value;
        }
        set
        {
            this.typeCharacterProperty.Value = value;
        }
    }
    /// <summary>
    /// Valor del slider
    /// </summary>
    public float ValueSlider
    {
        get
        {
            return this.valueSliderProperty.Value;
        }
        set
        {
            this.valueSliderProperty.Value = value;
        }
    }
    /// <summary>
    /// Título de la mejora
    /// </summary>
    public string TitleUpgrade
    {
        get
        {
            return this.titleUpgradeProperty.Value;
        }
        set
        {
            this.titleUpgradeProperty.Value = value;
        }
    }
    /// <summary>
    /// Timer de la mejora
    /// </summary>
    public string TimerUpgrade
    {
        get
        {
            return this.timerUpgradeProperty.Value;
        }
        set
        {
            this.timerUpgradeProperty.Value = value;
        }
    }
    /// <summary>
    /// Ícono de la mejora
    /// </summary>
    public Sprite UpgradeIconSprite
    {
        get
        {
            return this.upgradeIconSpriteProperty.Value;
        }
        set
        {
            this.upgradeIconSpriteProperty.Value = value;
        }
    }
    /// <summary>
    /// Usado para resetear el button controller
    /// </summary>
    public bool ButtonControllerResetFlag
    {
        get
        {
            return this.buttonControllerResetFlagProperty.Value;
        }
        set
        {
            this.buttonControllerResetFlagProperty.Value = value;
        }
    }
    /// <summary>
    /// Setea la data de la mejora
    /// </summary>
    /// <param name="data">Data de la clase WeaponUpgradeModelData</param>
    public void SetUpgrade(WeaponUpgradeModelData data)
    {
        if(data == null)
        {
            Debug.LogError("Data upgrade is null");
            return;
        }
        // Each assignment raises its own change notification, so bound views may briefly see the
        // new state alongside the previous values until the rest of this method has run.
        StateUpgrade = data.state;
        TypeCharacter = data.type;
        // Missing current or next data yields an empty ID rather than null, so bindings always
        // receive a string.
        IdCurrentUpgrade = data.currentData != null ? data.currentData.id : string.Empty;
        IdNextUpgrade = data.nextData != null ? data.nextData.id : string.Empty;
        IdTarget = data.target;
        // The title prefers the next upgrade's name and only falls back to the current one when no
        // next data exists; if both are null this line throws.
        TitleUpgrade = Localization.CheckKey(data.nextData != null ? data.nextData.name : data.currentData.name);
        CurrentValue = data.values.currentValue;
        NextValue = data.values.nextValue;
        // The maximum is stored already formatted as text for the weapon type, unlike the current
        // and next values which stay numeric.
        MaxValue = Utils.GetWeaponUpgradeValue(data.type, data.values.maxValue);
        // Progress is the elapsed fraction of the total time, clamped by the guard to 0 when time
        // is zero or negative to avoid dividing by zero. Example: time 600 and timeleft 150 give
        // (600 - 150) / 600 = 0.75.
        ValueSlider = data.values.time > 0 ? (float)(data.values.time - data.values.timeleft) / data.values.time : 0f;
        CostForce = data.values.costForce;
        CostStart = data.values.costStart;
        // The icon is looked up by the enum name of the type plus the target type, so renaming an
        // UpgradeTypes member changes the lookup key.
        UpgradeIconSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(data.type.ToString(), data.values.typeTarget);
        ColorButton = GetColorButton(data.state);
        // Finish gets black text because its button is drawn in the lighter blue; every other
        // state uses white.
        ColorText = data.state == TypeStateUpgrades.Finish ? Color.black : Color.white;
        // While forcing, the timer shows the remaining time; in any other state it shows the full
        // duration of the upgrade.
        TimerUpgrade = Utils.StringTimeFormat(data.state == TypeStateUpgrades.Force ? data.values.timeleft : data.values.time);
        // The flag is toggled rather than set so that every call changes its value and fires a
        // notification, letting the button controller reset even when the upgrade data is
        // identical.
        ButtonControllerResetFlag = !ButtonControllerResetFlag;
    }
    /// <summary>
    /// Setea la data de la mejora
    /// </summary>
    /// <param name="data">Data de la clase ArmorUpgradeModelData</param>
    public void SetUpgrade(ArmorUpgradeModelData data)
    {
        // Same flow as the weapon overload; keep both in step when either one changes.
        if(data == null)
        {
            Debug.LogError("Data upgrade is null");
            return;
        }
        StateUpgrade = data.state;
        TypeCharacter = data.type;
        IdCurrentUpgrade = data.currentData != null ? data.currentData.id : string.Empty;
        IdNextUpgrade = data.nextData != null ? data.nextData.id : string.Empty;
        IdTarget = data.target;
        TitleUpgrade = Localization.CheckKey(data.nextData != null ? data.nextData.name : data.currentData.name);
        CurrentValue = data.values.currentValue;
        NextValue = data.values.nextValue;
        // Armor uses the equipment formatter for the maximum instead of the weapon one.
        MaxValue = Utils.GetEquipmentUpgradeValue(data.type, data.values.maxValue);
        // Elapsed fraction as in the weapon overload, 0 when time is not positive.
        ValueSlider = data.values.time > 0 ? (float)(data.values.time - data.values.timeleft) / data.values.time : 0f;
        CostForce = data.values.costForce;
        CostStart = data.values.costStart;
        UpgradeIconSprite = LobbySceneManager.Instance.spritesLobbyContainer.GetUpgradeIcon(data.type.ToString(), data.values.typeTarget);
        ColorButton = GetColorButton(data.state);
        ColorText = data.state == TypeStateUpgrades.Finish ? Color.black : Color.white;
        TimerUpgrade = Utils.StringTimeFormat(data.state == TypeStateUpgrades.Force ? data.values.timeleft : data.values.time);
        // Toggled so the button controller reset fires on every call.
        ButtonControllerResetFlag = !ButtonControllerResetFlag;
    }
    /// <summary>
    /// Obtiene el color para los objetos respecto al estado de la mejora
    /// </summary>
    /// <param name="state">Estado de la mejora</param>
    /// <returns>Color deseado</returns>
    private Color GetColorButton(TypeStateUpgrades state) 
    {
        // States not listed below return a fully transparent colour, so the button disappears
        // instead of keeping its last tint.
        Color color = Color.clear;
        switch (state)
        {
            case TypeStateUpgrades.Finish:
                color = Utils.ColorForObject(TypeColors.NORMAL_BLUE);
                break;
            case TypeStateUpgrades.Force:
                color = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
                break;
            case TypeStateUpgrades.Show:
                color = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                break;
        }
        return color;
    }
    /// <summary>
    /// Actualiza la información de la mejora pero en estado "Forzado"
    /// </summary>
    /// <param name="values">Data de la clase UpgradeValueData</param>
    public void UpdateForceInfo(UpgradeValueData values) 
    {
        // Only the cost, timer and slider change while an upgrade is forced, so this lighter
        // update can run repeatedly without touching ID, title, icon or colours.
        CostForce = values.costForce;
        // Remaining time is shown here, matching what SetUpgrade shows in the Force state.
        TimerUpgrade = Utils.StringTimeFormat(values.timeleft);
        // Same elapsed fraction as SetUpgrade; time 0 keeps the slider at 0.
        ValueSlider = values.time > 0 ? (float)(values.time - values.timeleft) / values.time : 0f;
    }
    /// <summary>
    /// Actualiza la información de las líneas
    /// </summary>
    /// <param name="data">Data de la clase UpgradePointerData</param>
    public void SetLine(UpgradePointerData data)
    {
        // Base and line use local positions while the tip uses a world position, so the bound
        // views must interpret them in those same spaces.
        BasePosition = data.baseLine.localPosition;
        TipPosition = data.tip.position;
        // Only the Z rotation is kept; the line rotates within the UI plane.
        LineRotate = Vector3.forward * data.rotateZ;
        LinePivot = data.pivotLine;
        LinePosition = data.line.localPosition;
        // Only the width is set and the height is always 0, so the bound view has to take the
        // height from elsewhere or apply this as a size delta.
        LineSize = Vector2.right * data.localSizeLine;
    }
}
