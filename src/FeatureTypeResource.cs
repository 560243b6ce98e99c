/// <summary>
/// Feature resources: tickets 0, frags 1.
/// </summary>
public enum FeatureTypeResource{
    tickets,
    frags
}
