/*
 * Holds one bound row of battle result statistics: a title, a value string and a scale for the
 * row, each stored through a Property<T> field.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ItemBattleResultStatisticData : Context
{
	private readonly Property<string> textTitleProperty = new Property<string>();

	public string TextTitle
	{
		get
		{
			return this.textTitleProperty.Value;
		}
		set
		{
			this.textTitleProperty.Value = value;
		}
	}

	private readonly Property<string> textValueProperty = new Property<string>();

	public string TextValue
	{
		get
		{
			return this.textValueProperty.Value;
		}
		set
		{
			this.textValueProperty.Value = value;
		}
	}

	/// <summary>
	/// The scale is stored as a Vector3 and applied unchanged, so a zero vector hides the row
	/// without clearing its texts.
	/// </summary>
	private readonly Property<Vector3> itemScaleProperty = new Property<Vector3>();

	public Vector3 ItemScale
	{
		get
		{
			return this.itemScaleProperty.Value;
		}
		set
		{
			this.itemScaleProperty.Value = value;
		}
	}
}
