/*
 * Purchase contract: buy a Purchasable, hear of completion through a string event, and Clear.
 */
using System;

public interface IPurchaser : IDisposable
{
    event Action<string> ActionPurchaseComplete;

    void PurchaseProduct(Purchasable purchaseData);
    void Clear();
}
