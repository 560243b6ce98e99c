/// <summary>
/// Zoom steps: None 0, Half 1, Full 2.
/// </summary>
public enum EZoomStep {
    None,
    Half,
    Full
}
