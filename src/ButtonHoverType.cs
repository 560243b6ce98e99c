/// <summary>
/// Serializable hover styles 0 to 4; the combined styles follow the single ones.
/// </summary>
[System.Serializable]
public enum ButtonHoverType {
    COLORED = 0,
    TEXT = 1,
    ICON = 2,
    COLORED_AND_ICON = 3,
    COLORED_AND_TEXT = 4,
}
