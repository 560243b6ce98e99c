/*
 * Holds one lobby armor's display state: static balance, 3D object and pool point, applied
 * camouflage id, upgrades, stat rows, and show, ownership and lock flags.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class ArmorLobbyData
{
    public string idArmor;
    public string name;
    public ArmoryBalanceData valuesStatic;
    public GameObject object3D;
    public PoolPoint poolPoint;
    public string idCamouflage;
    public List<string> upgrades;
    public List<CharactersViewData> values;
    public bool isShow;
    public bool isPlayerBuy;
    public bool isLock;
    public bool isRankLock;
}
