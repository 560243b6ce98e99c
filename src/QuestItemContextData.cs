/*
 * Backs one quest row with bindable text, progress and button flags for the view, plus plain
 * reward counts, ids and a star collection. TakeReward swaps the take button for the wait state
 * and tweens each positive reward text from its count down to zero over one second. After the same
 * delay it reports the quest to the quests manager. FillStars rebuilds the star collection from a
 * current and a maximum level.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;
using DG.Tweening;

public class QuestItemContextData : Context
{
    /// <summary>
    /// These are plain fields, not Properties, so changing them raises no binding update.
    /// TakeReward uses the counts as tween start values and QuestId for the award call.
    /// </summary>
    public string QuestId;
    public string QuestEventId;
    public int MoneyCount;
    public int GoldCount;
    public int TicketsCount;
    public int ExpCount;

    //Properties
    private readonly Property<string> descAchievProperty = new Property<string>();
    private readonly Property<string> titleProgressAchievProperty = new Property<string>();
    private readonly Property<float> myProgressAchievProperty = new Property<float>();

    private readonly Property<bool> isShowTakeButtonProperty = new Property<bool>();
    private readonly Property<bool> isShowWaitButtonProperty = new Property<bool>();
    private readonly Property<bool> isDoneProperty = new Property<bool>();

    private readonly Property<string> textMoneyCountProperty = new Property<string>();
    private readonly Property<string> textGoldCountProperty = new Property<string>();
    private readonly Property<string> textTicketsCountProperty = new Property<string>();
    private readonly Property<string> textExpCountProperty = new Property<string>();

    /// <summary>
    /// The data-bind Collection notifies on add and clear, so a bound list sees FillStars' rebuild.
    /// </summary>
    private readonly Collection<StarItemContextData> starsItems = new Collection<StarItemContextData>();

    public string DescAchiev
    {
        get { return this.descAchievProperty.Value; }
        set { this.descAchievProperty.Value = value; }
    }

    public string TitleProgressAchiev
    {
        get { return this.titleProgressAchievProperty.Value; }
        set { this.titleProgressAchievProperty.Value = value; }
    }

    public float MyProgressAchiev
    {
        get { return this.myProgressAchievProperty.Value; }
        set { this.myProgressAchievProperty.Value = value; }
    }

    public bool IsShowTakeButton
    {
        get { return this.isShowTakeButtonProperty.Value; }
        set { this.isShowTakeButtonProperty.Value = value; }
    }

    public bool IsShowWaitButton
    {
        get { return this.isShowWaitButtonProperty.Value; }
        set { this.isShowWaitButtonProperty.Value = value; }
    }

    public bool IsDone
    {
        get { return this.isDoneProperty.Value; }
        set { this.isDoneProperty.Value = value; }
    }

    public string TextMoneyCount
    {
        get { return this.textMoneyCountProperty.Value; }
        set { this.textMoneyCountProperty.Value = value; }
    }

    public string TextGoldCount
    {
        get { return this.textGoldCountProperty.Value; }
        set { this.textGoldCountProperty.Value = value; }
    }

    public string TextTicketsCount
    {
        get { return this.textTicketsCountProperty.Value; }
        set { this.textTicketsCountProperty.Value = value; }
    }

    public string TextExpCount
    {
        get { return this.textExpCountProperty.Value; }
        set { this.textExpCountProperty.Value = value; }
    }

    public Collection<StarItemContextData> StarsItems { get { return this.starsItems; } }

    public void TakeReward()
    {
        //открываем награды
        float timeWait = 1;

        // The flags flip before any tween starts, so the take button is hidden for the whole
        // countdown.
        IsShowWaitButton = true;
        IsShowTakeButton = false;

        // A zero or negative count skips its tween and leaves its text unchanged. For example,
        // MoneyCount 500 animates the money text from 500 down to 0 through Utils.SweetMoney.
        if (MoneyCount > 0)
        {
            DOTween.To(() => MoneyCount, (val) =>
            {
                TextMoneyCount = string.Format("{0}", Utils.SweetMoney(val));
            }, 0, timeWait);
        }

        if (GoldCount > 0)
        {
            DOTween.To(() => GoldCount, (val) =>
            {
                TextGoldCount = string.Format("{0}", Utils.SweetMoney(val));
            }, 0, timeWait);
        }

        if (TicketsCount > 0)
        {
            DOTween.To(() => TicketsCount, (val) =>
            {
                TextTicketsCount = string.Format("{0}", Utils.SweetMoney(val));
            }, 0, timeWait);
        }

        if (ExpCount > 0)
        {
            DOTween.To(() => ExpCount, (val) =>
            {
                TextExpCount = string.Format("{0}", Utils.SweetMoney(val));
            }, 0, timeWait);
        }

        // The delayed call has no callback of its own. The award runs in OnKill, which fires when
        // the tween completes or is killed.
        DOVirtual.DelayedCall(timeWait, null).OnKill(() =>
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.QuestsManager.AwardQuest(QuestId);
        });
    }

    public void FillStars(int currentLevel, int maxLevel)
    {
        StarsItems.Clear();

        // Stars are added from maxLevel down to 1. For example, currentLevel 2 and maxLevel 3 give
        // inactive, active, active. A maxLevel of 0 or less leaves the collection empty.
        for (int i = maxLevel; i >= 1; i--)
        {
            StarsItems.Add(new StarItemContextData
            {
                IsActiveStar = currentLevel >= i,
                StarImageSize = new Vector2(18, 18)
            });
        }
    }
}
