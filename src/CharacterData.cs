/*
 * Holds the data-bound state for one character or upgrade row. Each public property reads and
 * writes a private Property<T> field, so every assignment goes through that field, which is how
 * the binding library notifies bound UI elements of a change. There is no logic here and no value
 * is derived from another, so callers may set the properties in any order. A property that is
 * never set keeps its type's default: null for strings, zero for floats, false for flags and
 * transparent black for colors.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class CharacterData : Context
{
	/// <summary>
	/// Stores the enum value itself and never turns it into text, so a binding that displays it
	/// receives the raw enum.
	/// </summary>
	private readonly Property<UpgradeTypes> typeCharacterProperty = new Property<UpgradeTypes>();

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
	/// The sprite and its tint (IconColor below) are stored separately, so setting IconColor
	/// updates only the tint binding and leaves Icon unchanged.
	/// </summary>
	private readonly Property<Sprite> iconProperty = new Property<Sprite>();

	public Sprite Icon
	{
		get
		{
			return this.iconProperty.Value;
		}
		set
		{
			this.iconProperty.Value = value;
		}
	}

	private readonly Property<Color> iconColorProperty = new Property<Color>();

	public Color IconColor
	{
		get
		{
			return this.iconColorProperty.Value;
		}
		set
		{
			this.iconColorProperty.Value = value;
		}
	}

	private readonly Property<Color> countColorProperty = new Property<Color>();

	public Color CountColor
	{
		get
		{
			return this.countColorProperty.Value;
		}
		set
		{
			this.countColorProperty.Value = value;
		}
	}

	private readonly Property<string> nameCharacterProperty = new Property<string>();

	public string NameCharacter
	{
		get
		{
			return this.nameCharacterProperty.Value;
		}
		set
		{
			this.nameCharacterProperty.Value = value;
		}
	}

	/// <summary>
	/// The setter stores the float exactly as given, with no clamping, so the caller must keep
	/// whatever range the bound slider expects.
	/// </summary>
	private readonly Property<float> currentValueSliderProperty = new Property<float>();

	public float CurrentValueSlider
	{
		get
		{
			return this.currentValueSliderProperty.Value;
		}
		set
		{
			this.currentValueSliderProperty.Value = value;
		}
	}

	private readonly Property<float> dopValueSliderProperty = new Property<float>();

	public float DopValueSlider
	{
		get
		{
			return this.dopValueSliderProperty.Value;
		}
		set
		{
			this.dopValueSliderProperty.Value = value;
		}
	}

	/// <summary>
	/// Nothing ties this color to DopValueSlider or DopValue, so changing one of those values does
	/// not recolor anything.
	/// </summary>
	private readonly Property<Color> dopColorProperty = new Property<Color>();

	public Color DopColor
	{
		get
		{
			return this.dopColorProperty.Value;
		}
		set
		{
			this.dopColorProperty.Value = value;
		}
	}

	private readonly Property<Color> currentColorProperty = new Property<Color>();

	public Color CurrentColor
	{
		get
		{
			return this.currentColorProperty.Value;
		}
		set
		{
			this.currentColorProperty.Value = value;
		}
	}

	/// <summary>
	/// This display string is kept apart from the float CurrentValueSlider, and nothing keeps the
	/// two in step, so a caller must set both when the value changes.
	/// </summary>
	private readonly Property<string> currentValueProperty = new Property<string>();

	public string CurrentValue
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

	private readonly Property<string> dopValueProperty = new Property<string>();

	public string DopValue
	{
		get
		{
			return this.dopValueProperty.Value;
		}
		set
		{
			this.dopValueProperty.Value = value;
		}
	}

	/// <summary>
	/// The flags are independent: setting IsSlider does not clear IsCamouflage or reset any of the
	/// texts.
	/// </summary>
	private readonly Property<bool> isSliderProperty = new Property<bool>();

	public bool IsSlider
	{
		get
		{
			return this.isSliderProperty.Value;
		}
		set
		{
			this.isSliderProperty.Value = value;
		}
	}

	private readonly Property<bool> isCamouflageProperty = new Property<bool>();

	public bool IsCamouflage
	{
		get
		{
			return this.isCamouflageProperty.Value;
		}
		set
		{
			this.isCamouflageProperty.Value = value;
		}
	}

	/// <summary>
	/// The six camouflage texts below are stored as finished strings with no number behind them, so
	/// any rounding, units or formatting must be applied before assignment, and an unset text stays
	/// null.
	/// </summary>
	private readonly Property<string> camouflagePointsFactorTextProperty = new Property<string>();

	public string CamouflagePointsFactorText
	{
		get
		{
			return this.camouflagePointsFactorTextProperty.Value;
		}
		set
		{
			this.camouflagePointsFactorTextProperty.Value = value;
		}
	}

	private readonly Property<string> camouflageMoneyFactorTextProperty = new Property<string>();

	public string CamouflageMoneyFactorText
	{
		get
		{
			return this.camouflageMoneyFactorTextProperty.Value;
		}
		set
		{
			this.camouflageMoneyFactorTextProperty.Value = value;
		}
	}

	private readonly Property<string> camouflageDamageFactorTextProperty = new Property<string>();

	public string CamouflageDamageFactorText
	{
		get
		{
			return this.camouflageDamageFactorTextProperty.Value;
		}
		set
		{
			this.camouflageDamageFactorTextProperty.Value = value;
		}
	}

	private readonly Property<string> camouflageHealthFactorTextProperty = new Property<string>();

	public string CamouflageHealthFactorText
	{
		get
		{
			return this.camouflageHealthFactorTextProperty.Value;
		}
		set
		{
			this.camouflageHealthFactorTextProperty.Value = value;
		}
	}

	private readonly Property<string> camouflageLocatorTimeTextProperty = new Property<string>();

	public string CamouflageLocatorTimeText
	{
		get
		{
			return this.camouflageLocatorTimeTextProperty.Value;
		}
		set
		{
			this.camouflageLocatorTimeTextProperty.Value = value;
		}
	}

	private readonly Property<string> camouflageInvisibleTimeTextProperty = new Property<string>();

	public string CamouflageInvisibleTimeText
	{
		get
		{
			return this.camouflageInvisibleTimeTextProperty.Value;
		}
		set
		{
			this.camouflageInvisibleTimeTextProperty.Value = value;
		}
	}
}
