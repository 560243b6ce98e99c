/// <summary>
/// Bundle kinds, from Scene 0 through Camouflages 3.
/// </summary>
public enum BundleType{
    
    Scene,
    Gun,
    Armor,
    Camouflages
}
