/// <summary>
/// Bottom panel buttons, from MY_PROFILE 0 through IN_BATTLE 4.
/// </summary>
public enum DownPanelButtonType {
    MY_PROFILE, WEAPON, EQUIPMENT, SQUAD, IN_BATTLE
}
