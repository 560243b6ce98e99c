// Stand-in for the "bl_" UGUI damage indicator asset: bl_DamageInfo (one hit taken), bl_DamageDelegate (the hit event the HUD listens to) and bl_IndicatorUtils (the direction markers).
using System.Collections.Generic;
using UnityEngine;

public class bl_DamageInfo
{
    public float Damage;
    public bool IsTargetDead;

    /// <summary>The object that dealt the damage; the indicator points at it.</summary>
    public GameObject Sender;

    public bl_DamageInfo(float damage, bool isTargetDead)
    {
        Damage = damage;
        IsTargetDead = isTargetDead;
    }
}

public static class bl_DamageDelegate
{
    public delegate void OnDamage(bl_DamageInfo info);

    /// <summary>The damage HUD subscribes here; it starts as a no-op so a hit with no HUD in the scene is harmless.</summary>
    public static OnDamage OnDamageEvent = info => { };
}

public static class bl_IndicatorUtils
{
    private static readonly Dictionary<int, GameObject> Indicators = new Dictionary<int, GameObject>();

    public static void SetIndicator(GameObject sender, int id)
    {
        if (!sender) return;
        Indicators[id] = sender;
    }
}
