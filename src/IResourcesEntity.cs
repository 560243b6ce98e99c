/*
 * Player resources contract: energy with restore and time-based calculation, and money, real
 * currency, tickets and experience with credit and debit calls.
 */
using System;

public interface IResourcesEntity : IDisposable
{
    void RestoreEnergy();
    void RestoreEnergySocial();
    void CreditEnergy(int value);
    /// <summary>
    /// Debits return bool, so callers can tell whether the spend went through.
    /// </summary>
    bool DebitEnergy(int value);
    /// <summary>
    /// leftTimeSeconds is passed by ref, so the callee can update the caller's variable as it
    /// returns the energy amount.
    /// </summary>
    int GetCulculateEnergy(ref long leftTimeSeconds);
    int GetCulculateEnergyByCount(int countEnergy);
    int GetEnergy();
    long GetEnergyTime();
    int GetCurrencyMoney();
    int GetCurrencyReal();
    int GetTickets();
    /// <summary>
    /// update defaults to false on every money, real and ticket call; CreditExp has no such flag.
    /// </summary>
    bool DebitMoney(int value, bool update = false);
    bool CreditMoney(int value, bool update = false);
    bool CreditMoneyBonus(int value, bool update = false);
    bool DebitReal(int value, bool update = false);
    bool CreditReal(int value, bool update = false);
    bool CreditRealBonus(int value, bool update = false);
    bool CreditExp(int value);
    bool DebitTickets(int value, bool update = false);
    bool CreditTickets(int value, bool update = false);
}
