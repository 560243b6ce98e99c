/// <summary>
/// Resource kinds for abilities; None is 0, the default value.
/// </summary>
public enum AbilityResourceType {
    None,
    Frag,
    Ticket
}
