/// <summary>
/// Scene kinds; All is 0, ahead of Start, Lobby, Loading and Battle.
/// </summary>
public enum ESceneType {
    All,
    Start,
    Lobby,
    Loading,
    Battle
}
