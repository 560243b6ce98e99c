/*
 * Backs one achievement row in the UI with bindable values and two click actions. Plain public
 * fields hold the event id and the reward counts, while the bound Text* properties hold what the
 * row shows. TakeReward switches the row to its waiting state, counts each positive reward text
 * down to zero over one second, and then asks the game's achievement manager to award the event
 * id. FillStars rebuilds the star collection from a current and a maximum level, and
 * AchievementUnlockItemData gives each unlocked item a click action that hands its id to the lobby
 * manager.
 */
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using System;
using UnityEngine;

public class AchievementItemContextData : Context
{
    readonly private Property<Sprite> achievementIconProperty = new Property<Sprite>();
    readonly private Property<String> nameAchievProperty = new Property<String>();
    readonly private Property<String> descAchievProperty = new Property<String>();
    readonly private Property<String> titleProgressAchievProperty = new Property<String>();
    readonly private Property<float> myProgressAchievProperty = new Property<float>();
    readonly private Property<bool> isShowTakeButtonProperty = new Property<bool>();
    readonly private Property<bool> isShowWaitButtonProperty = new Property<bool>();
    readonly private Property<bool> isDoneProperty = new Property<bool>();
    readonly private Property<String> textMoneyCountProperty = new Property<String>();
    readonly private Property<String> textGoldCountProperty = new Property<String>();
    readonly private Property<String> textTicketsCountProperty = new Property<String>();
    readonly private Property<String> textExpCountProperty = new Property<String>();
    readonly private Collection<StarItemContextData> starsItems = new Collection<StarItemContextData>();
    readonly private Collection<AchievementUnlockItemData> achievementUnlockItems = new Collection<AchievementUnlockItemData>();
    /// <summary>
    /// These are plain fields, not bound properties, so a view does not see changes to them. The
    /// counts are only the starting values for the countdown in TakeReward, which never writes them
    /// back.
    /// </summary>
    public string AchievementEventId;
    public int MoneyCount;
    public int GoldCount;
    public int TicketsCount;
    public int ExpCount;

    public Sprite AchievementIcon
    {
        get { return achievementIconProperty.Value; }
        set { achievementIconProperty.Value = value; }
    }
    public String NameAchiev
    {
        get { return nameAchievProperty.Value; }
        set { nameAchievProperty.Value = value; }
    }

    public String DescAchiev
    {
        get { return descAchievProperty.Value; }
        set { descAchievProperty.Value = value; }
    }

    public String TitleProgressAchiev
    {
        get { return titleProgressAchievProperty.Value; }
        set { titleProgressAchievProperty.Value = value; }
    }

    public float MyProgressAchiev
    {
        get { return myProgressAchievProperty.Value; }
        set { myProgressAchievProperty.Value = value; }
    }

    public bool IsShowTakeButton
    {
        get { return isShowTakeButtonProperty.Value; }
        set { isShowTakeButtonProperty.Value = value; }
    }

    public bool IsShowWaitButton
    {
        get { return isShowWaitButtonProperty.Value; }
        set { isShowWaitButtonProperty.Value = value; }
    }

    public bool IsDone
    {
        get { return isDoneProperty.Value; }
        set { isDoneProperty.Value = value; }
    }

    public String TextMoneyCount
    {
        get { return textMoneyCountProperty.Value; }
        set { textMoneyCountProperty.Value = value; }
    }

    public String TextGoldCount
    {
        get { return textGoldCountProperty.Value; }
        set { textGoldCountProperty.Value = value; }
    }

    public String TextTicketsCount
    {
        get { return textTicketsCountProperty.Value; }
        set { textTicketsCountProperty.Value = value; }
    }

    public String TextExpCount
    {
        get { return textExpCountProperty.Value; }
        set { textExpCountProperty.Value = value; }
    }

    public Collection<StarItemContextData> StarsItems
    {
        get { return starsItems; }
    }

    public Collection<AchievementUnlockItemData> AchievementUnlockItems
    {
        get { return achievementUnlockItems; }
    }

    /// <summary>
    /// Wait is shown and Take hidden before any tween starts, so the row changes state at once even
    /// when every count is zero.
    /// </summary>
    public void TakeReward()
    {
        float animationTime = 1f;
        IsShowWaitButton = true;
        IsShowTakeButton = false;
        // Each tween reads the count once and drives an int from it to 0 over animationTime,
        // rewriting only the text. With MoneyCount 500, the text runs from 500 down to 0 in one
        // second while MoneyCount stays 500. A count of 0 or less starts no tween and leaves its
        // text unchanged.
        if (MoneyCount > 0)
            DOTween.To(() => MoneyCount, (val) => { TextMoneyCount = $"{Utils.SweetMoney(val)}"; }, 0, animationTime);
        if (GoldCount > 0)
            DOTween.To(() => GoldCount, (val) => { TextGoldCount = $"{Utils.SweetMoney(val)}"; }, 0, animationTime);
        if (TicketsCount > 0)
            DOTween.To(() => TicketsCount, (val) => { TextTicketsCount = $"{Utils.SweetMoney(val)}"; }, 0, animationTime);
        if (ExpCount > 0)
            DOTween.To(() => ExpCount, (val) => { TextExpCount = $"{Utils.SweetMoney(val)}"; }, 0, animationTime);
        // The delayed call has no callback of its own. The award hangs on OnKill, which DOTween
        // runs when the tween is killed, including the automatic kill after it completes, so the
        // award follows the one-second countdown.
        DOVirtual.DelayedCall(animationTime, null).OnKill(() => {
            MonoBehaviourSingleton<GameEnvironment>.Instance.AchievementManager.AwardAchievement(AchievementEventId);
        });
    }

    /// <summary>
    /// Stars are added from maxLevel down to 1, and a star is lit when currentLevel is at least its
    /// index. With currentLevel 2 and maxLevel 4 the order is off, off, on, on. A maxLevel of 0 or
    /// less leaves the collection empty.
    /// </summary>
    public void FillStars(int currentLevel, int maxLevel)
    {
        // Clearing first keeps a repeated call from appending a second set of stars.
        StarsItems.Clear();
        for (int i = maxLevel; i >= 1; i--)
        {
            StarsItems.Add(new StarItemContextData
            {
                IsActiveStar = currentLevel >= i,
                StarImageSize = new Vector2(10, 10),
            });
        }
    }
}

public class AchievementUnlockItemData : Context
{
    readonly private Property<String> textUnlockItemNameProperty = new Property<String>();
    public string ItemId;

    public String TextUnlockItemName
    {
        get { return textUnlockItemNameProperty.Value; }
        set { textUnlockItemNameProperty.Value = value; }
    }

    /// <summary>
    /// Logs the id, then passes the same id to both the weapon display and the equipment display of
    /// the lobby manager, weapon first. The item kind is not checked here.
    /// </summary>
    public void GoToLink()
    {
        Debug.LogFormat("AchievementUnlockItemData->GoToLink. Id: {0}", ItemId);
        LobbySceneManager.Instance.GoToShowWeapon(ItemId);
        LobbySceneManager.Instance.GoToShowEquipment(ItemId);
    }
}
