/// <summary>
/// Element colors; AUTO is explicitly 0 and the rest follow, up to COLORED_WHITE 10.
/// </summary>
public enum ElementColorType {
    AUTO = 0,
    COLORED_GOLD,
    COLORED_GREEN,
    COLORED_BLUE,
    COLORED_BLUE_ALPHA,
    COLORED_GRAY,
    COLORED_RED,
    TEXT_WHITE,
    TEXT_RED,
    ICON,
    COLORED_WHITE
}
