/// <summary>
/// Two admin panel states; LOGIN is 0, the default.
/// </summary>
public enum AdminPanelState {
    LOGIN,
    ACCOUNT_MANAGMENT
}
