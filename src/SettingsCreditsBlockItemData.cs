/*
 * Holds one credits block, a title and a names text, as two bindable strings with no logic beyond
 * get and set.
 */
using Slash.Unity.DataBind.Core.Data;

public class SettingsCreditsBlockItemData : Context
{
    private readonly Property<string> titleTextProperty = new Property<string>();
    private readonly Property<string> namesTextProperty = new Property<string>();

    public string TitleText
    {
        get { return this.titleTextProperty.Value; }
        set { this.titleTextProperty.Value = value; }
    }

    public string NamesText
    {
        get { return this.namesTextProperty.Value; }
        set { this.namesTextProperty.Value = value; }
    }
}
