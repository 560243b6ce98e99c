/// <summary>
/// Distance units: Pixels 0, Inches 1, Centimeters 2.
/// </summary>
public enum DistanceUnit {
    Pixels,
    Inches,
    Centimeters
}
