/*
 * Sends M16KILL achievement events through CustomEventDelegate.OnEvent to a client run that has
 * reached the lobby. It then checks the counted progress, the update and complete callbacks and
 * the claimable flag. The IAchievement fetched before the events is read again afterwards, so that
 * same object must show later progress.
 */
using System.Collections.Generic;
using Game.Tests.Start;
using Xunit;

namespace Game.Tests.Achievements
{
    // Achievement progress is counted on the client from CEAchievements; the reward becomes
    // claimable once the count reaches the row's eventCount.
    [Collection("Engine")]
    public class AchievementProgressTests
    {
        [Fact]
        public void CountsFromCEAchievementsMakeTheRewardClaimableOnceAtTheRowsEventCount()
        {
            using var run = new ClientRun().InLobby();
            IAchievementManager achievements = ClientRun.Env.AchievementManager;
            var updated = new List<IAchievement>();
            var completed = new List<IAchievement>();
            achievements.ActionUpdateAchievement += updated.Add;
            achievements.ActionCompleteAchievement += completed.Add;
            IAchievement m16 = achievements.GetAchievement("M16KILL");
            Assert.Equal(0, m16.GetCurrentProgress());
            Assert.Equal(10, m16.GetNextLevelProgress());

            // 4 of the 10 needed: progress moves, the reward is not yet claimable, and exactly one
            // update is reported.
            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL, Count = 4 });
            Assert.Equal(4, m16.GetCurrentProgress());
            Assert.False(m16.IsTakeReward());
            Assert.Equal("M16KILL", Assert.Single(updated).GetEventId());

            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL, Count = 6 });
            // 4 + 6 already reaches 10 before this event, which leaves Count at its default.
            // Completion must still be reported only once.
            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL });
            Assert.True(m16.IsTakeReward());
            // Reaching the threshold is expected to leave the level at 0.
            Assert.Equal(0, m16.GetLevel());
            Assert.Equal("ach_1", Assert.Single(completed).GetId());
        }
    }
}
