/*
 * Holds the bound layout and text for one resource line on a battle result screen. The icon, the
 * value and the bonus value each carry their own transform values, such as position, size, scale,
 * font size and alpha, so the parts can be moved or faded separately. ResourceType is a plain
 * field that identifies the line and is not bound. Nothing is computed here: every number is
 * stored exactly as set.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ItemBattleResultCountingResource : Context
{
	/// <summary>
	/// This is a plain field, not a Property&lt;T&gt;, so changing it raises no notification. It
	/// identifies the line rather than driving the UI.
	/// </summary>
	public BattleResultResourceType ResourceType;

	private readonly Property<float> itemAlphaProperty = new Property<float>();

	public float ItemAlpha
	{
		get
		{
			return this.itemAlphaProperty.Value;
		}
		set
		{
			this.itemAlphaProperty.Value = value;
		}
	}

	private readonly Property<Sprite> iconSpriteProperty = new Property<Sprite>();

	public Sprite IconSprite
	{
		get
		{
			return this.iconSpriteProperty.Value;
		}
		set
		{
			this.iconSpriteProperty.Value = value;
		}
	}

	/// <summary>
	/// Positions are stored as full Vector3 values, and the setter copies them unchanged, so z must
	/// also be supplied.
	/// </summary>
	private readonly Property<Vector3> iconPositionProperty = new Property<Vector3>();

	public Vector3 IconPosition
	{
		get
		{
			return this.iconPositionProperty.Value;
		}
		set
		{
			this.iconPositionProperty.Value = value;
		}
	}

	/// <summary>
	/// IconSize is a Vector2 (width and height), unlike the Vector3 positions. It is applied as
	/// given with no minimum, so a zero vector collapses the icon.
	/// </summary>
	private readonly Property<Vector2> iconSizeProperty = new Property<Vector2>();

	public Vector2 IconSize
	{
		get
		{
			return this.iconSizeProperty.Value;
		}
		set
		{
			this.iconSizeProperty.Value = value;
		}
	}

	private readonly Property<Vector3> valuePositionProperty = new Property<Vector3>();

	public Vector3 ValuePosition
	{
		get
		{
			return this.valuePositionProperty.Value;
		}
		set
		{
			this.valuePositionProperty.Value = value;
		}
	}

	/// <summary>
	/// The font size is stored as an int, so any fractional size must be rounded by the caller
	/// before assignment.
	/// </summary>
	private readonly Property<int> valueFontSizeProperty = new Property<int>();

	public int ValueFontSize
	{
		get
		{
			return this.valueFontSizeProperty.Value;
		}
		set
		{
			this.valueFontSizeProperty.Value = value;
		}
	}

	private readonly Property<string> valueTextProperty = new Property<string>();

	public string ValueText
	{
		get
		{
			return this.valueTextProperty.Value;
		}
		set
		{
			this.valueTextProperty.Value = value;
		}
	}

	/// <summary>
	/// BonusValueText, BonusValueAlpha and BonusValueScale control the bonus label independently of
	/// the main value, so hiding the bonus means setting its alpha or scale, not clearing
	/// ValueText.
	/// </summary>
	private readonly Property<string> bonusValueTextProperty = new Property<string>();

	public string BonusValueText
	{
		get
		{
			return this.bonusValueTextProperty.Value;
		}
		set
		{
			this.bonusValueTextProperty.Value = value;
		}
	}

	private readonly Property<float> bonusValueAlphaProperty = new Property<float>();

	public float BonusValueAlpha
	{
		get
		{
			return this.bonusValueAlphaProperty.Value;
		}
		set
		{
			this.bonusValueAlphaProperty.Value = value;
		}
	}

	private readonly Property<Vector3> bonusValueScaleProperty = new Property<Vector3>();

	public Vector3 BonusValueScale
	{
		get
		{
			return this.bonusValueScaleProperty.Value;
		}
		set
		{
			this.bonusValueScaleProperty.Value = value;
		}
	}
}
