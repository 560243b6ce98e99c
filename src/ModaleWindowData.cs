/*
 * Groups a modal window's object, GameObject, type and id with flags for lobby, high priority and
 * showing the forward battle result.
 */
using UnityEngine;

public class ModaleWindowData{

    public object window;
    public GameObject objectWindow;
    public TypeModaleWindow type;
    public bool isLobby;
    public int id;
    public bool isHighPriority;

    public bool isShowForwardBattleResult;
}
