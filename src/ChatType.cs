/// <summary>
/// Chat channels: GENERAL_CHAT 0, SQUAD_CHAT 1.
/// </summary>
public enum ChatType {
    GENERAL_CHAT,
    SQUAD_CHAT
}
