/// <summary>
/// Serializable button sound kinds; NORMAL aliases USUAL, both value 1.
/// </summary>
[System.Serializable]
public enum ButtonSoundType {
    BIG,
    USUAL,
    INACTIVE,
    NORMAL = USUAL
}
