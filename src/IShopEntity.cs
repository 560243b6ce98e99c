/*
 * Shop contract for applying purchased packs and VIPs, buying avatars and ticket packs, and
 * reading upgrade timers, with events for added equipment and purchases.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public interface IShopEntity : System.IDisposable
{
    //закончилась установка оружия
    event System.Action ActionAddedEquipment;

    event System.Action<InappsBalanceData> ActionPurchaseInapp;
    event System.Action<VipsBalanceData> ActionPurchaseVip;

    //метод возвращает таймер улучшения оружия
    bool WeaponIsUpgrade(ref long leftTimeSeconds);

    /// <summary>
    /// Armor counterpart of WeaponIsUpgrade, with the timer in the ref argument.
    /// </summary>
    bool ArmorIsUpgrade(ref long timeLeftUpgrade);

    void ApplyPurchasePack(string packId);
    void ApplyPurchaseVip(VipsBalanceData vipBalanceData);
    void BuyAvatar(string uavatar);
    /// <summary>
    /// Reports success through the succes callback, not a return value.
    /// </summary>
    void BuyTicketsPack(bool buyInLobby, int amount, System.Action succes);
}
