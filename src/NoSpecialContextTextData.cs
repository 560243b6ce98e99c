/*
 * Bundles the values one text block shows as bindable properties: an icon, a title, two numbers,
 * an extra info string and three colors. All are plain wrappers over readonly Property<T> fields,
 * with no logic or derived values.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;

public class NoSpecialContextTextData : Context
{
    private readonly Property<Sprite> iconProperty = new Property<Sprite>();
    private readonly Property<Color> colorProperty = new Property<Color>();
    /// <summary>
    /// ColorAdd and ColorAddTitle are set independently of Color, and nothing here ties the three
    /// together.
    /// </summary>
    private readonly Property<Color> colorAddProperty = new Property<Color>();
    private readonly Property<Color> colorAddTitleProperty = new Property<Color>();
    private readonly Property<string> titleProperty = new Property<string>();
    /// <summary>
    /// Typed float, as is AddValueText below, so both numbers arrive unformatted and any rounding
    /// or display format is up to the bound view.
    /// </summary>
    private readonly Property<float> intValueTextProperty = new Property<float>();
    private readonly Property<float> addValueTextProperty = new Property<float>();
    private readonly Property<string> addInfoTextProperty = new Property<string>();

    public Sprite Icon
    {
        get { return this.iconProperty.Value; }
        set { this.iconProperty.Value = value; }
    }

    public Color Color
    {
        get { return this.colorProperty.Value; }
        set { this.colorProperty.Value = value; }
    }

    public Color ColorAdd
    {
        get { return this.colorAddProperty.Value; }
        set { this.colorAddProperty.Value = value; }
    }

    public Color ColorAddTitle
    {
        get { return this.colorAddTitleProperty.Value; }
        set { this.colorAddTitleProperty.Value = value; }
    }

    public string Title
    {
        get { return this.titleProperty.Value; }
        set { this.titleProperty.Value = value; }
    }

    public float IntValueText
    {
        get { return this.intValueTextProperty.Value; }
        set { this.intValueTextProperty.Value = value; }
    }

    public float AddValueText
    {
        get { return this.addValueTextProperty.Value; }
        set { this.addValueTextProperty.Value = value; }
    }

    public string AddInfoText
    {
        get { return this.addInfoTextProperty.Value; }
        set { this.addInfoTextProperty.Value = value; }
    }
}
