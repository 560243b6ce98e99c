/// <summary>
/// Server message levels: ERROR 0, WARNING 1, LOG 2.
/// </summary>
public enum ErrorServerType {
    ERROR,
    WARNING,
    LOG
}
