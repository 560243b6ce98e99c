using UnityEngine;

/// <summary>
/// Bundles one upgrade's id, level, target, state, balance entries for the current and next level,
/// and its value and pointer data.
/// </summary>
public class WeaponUpgradeModelData
{
    public string idUpgrade;
    public int levelUpgrade;
    public string target;
    public WeaponUpgradesBalanceData currentData;
    public WeaponUpgradesBalanceData nextData;
    public UpgradeTypes type;
    public TypeStateUpgrades state;
    public UpgradePointerData pointer;
    public UpgradeValueData values;
    
}

public class UpgradeValueData
{
    public int costStart;
    public int costForce;
    public float currentValue;
    public float nextValue;
    public float maxValue;
    public long time;
    public long timeleft;
    public string typeTarget;
}

/// <summary>
/// The Transform fields hold references to live scene objects, unlike the plain numeric fields
/// beside them.
/// </summary>
public class UpgradePointerData
{
    public float rotateZ;
    public Vector2 pivotLine;
    public float localSizeLine;

    public Transform line;
    public Transform tip;
    public Transform baseLine;
}
