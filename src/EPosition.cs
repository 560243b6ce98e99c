/// <summary>
/// Side positions: Left is 0 and the default, Right is 1.
/// </summary>
public enum EPosition {
    Left,
    Right
};
