/*
 * Holds the state of one star for bound views: whether it was earned and the size its image should
 * take. Each value is exposed through a property that writes a bindable Property.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class StarItemContextData : Context
{
    private readonly Property<bool> isActiveStarProperty = new Property<bool>(); //Получена ли звезда	
    private readonly Property<Vector2> starImageSizeProperty = new Property<Vector2>(); //Ресайз звезды

    public bool IsActiveStar
    {
        get { return this.isActiveStarProperty.Value; }
        set { this.isActiveStarProperty.Value = value; }
    }

    public Vector2 StarImageSize
    {
        get { return this.starImageSizeProperty.Value; }
        set { this.starImageSizeProperty.Value = value; }
    }
}
