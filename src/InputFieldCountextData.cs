/*
 * Exposes one bound string, TextOutput, stored through a Property<T> field so bound text elements
 * are notified when it changes.
 */
using Slash.Unity.DataBind.Core.Data;

public class InputFieldCountextData : Context
{
	private readonly Property<string> textOutputProperty = new Property<string>();

	public string TextOutput
	{
		get
		{
			return this.textOutputProperty.Value;
		}
		set
		{
			this.textOutputProperty.Value = value;
		}
	}
}
