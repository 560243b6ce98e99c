/*
 * Holds a weapon's lobby state: its fixed WeaponBalanceData entry, scene object and pool point,
 * chosen camouflage and upgrade ids, display and lock flags, and a list of CharactersViewData
 * rows, each giving one named stat's value, modifier and range.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponLobbyData
{
   public string idWeapon;
   public string name;
   public WeaponBalanceData valuesStatic;
   public GameObject object3D;
   public PoolPoint poolPoint;
   public string idCamouflage;
   public List<string> upgrades;
   public bool isShow;
   public bool isPlayerBuy;
   
   public bool isLock;
   public bool isRankLock;
   public List<CharactersViewData> values;

   public string type;
}

public class CharactersViewData
{
   public float currentValue;
   public float currentModifier;
   public string name;
   public UpgradeTypes type;
   public float minValueUpgrade;
   public float maxValueUpgrade;
   public float maxValue;
}
