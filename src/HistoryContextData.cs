/*
 * Holds one bound history line: its message text and the color used to draw it, each stored
 * through a Property<T> field.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class HistoryContextData : Context
{
	private readonly Property<string> textMessageProperty = new Property<string>();

	public string TextMessage
	{
		get
		{
			return this.textMessageProperty.Value;
		}
		set
		{
			this.textMessageProperty.Value = value;
		}
	}

	/// <summary>
	/// The color is set independently of the text, so a caller changing the message must also set
	/// this color if it should differ.
	/// </summary>
	private readonly Property<Color> colorTextProperty = new Property<Color>();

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
}
