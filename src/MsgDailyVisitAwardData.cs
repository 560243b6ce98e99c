/*
 * Plain data for a daily visit award window: texts, reward counts, day numbers, bonus slots and a
 * close callback.
 */
using System.Collections.Generic;

public class MsgDailyVisitAwardData
{
    public string titleText;
    public string infoText;
    public int daysNextAnniversary;
    public int moneyCount;
    public int goldCount;
    public int ticketsCount;
    public int currentDayNumber;
    public List<DailyBonusSlotData> dailyBonusSlotsList;

    public System.Action closeAction;
}
