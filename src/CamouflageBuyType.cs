/// <summary>
/// Camouflage purchase targets: weapon 0 or equipment 1.
/// </summary>
public enum CamouflageBuyType {
    weapon,
    equipment
}
