using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests.Achievements
{
    // Job 20: achievement progress is counted on the client from CEAchievements; the reward becomes
    // claimable once the count reaches the row's eventCount.
    [Collection("Engine")]
    public class AchievementProgressTests
    {
        private static string ServerData(string file)
        {
            var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "Server", "data")))
                dir = dir.Parent;
            return File.ReadAllText(Path.Combine(dir.FullName, "stubs", "Server", "data", file));
        }

        // A server data file as the SFSObject the server pushes (whole numbers as longs, others as doubles).
        private static SFSObject ToSfs(JObject json)
        {
            var o = SFSObject.NewInstance();
            foreach (var p in json)
            {
                if (p.Value is JObject jo) o.PutSFSObject(p.Key, ToSfs(jo));
                else if (p.Value is JArray ja) o.PutSFSArray(p.Key, ToSfs(ja));
                else if (p.Value.Type == JTokenType.Integer) o.PutLong(p.Key, (long)p.Value);
                else if (p.Value.Type == JTokenType.Float) o.PutDouble(p.Key, (double)p.Value);
                else if (p.Value.Type == JTokenType.Boolean) o.PutBool(p.Key, (bool)p.Value);
                else if (p.Value.Type == JTokenType.String) o.PutUtfString(p.Key, (string)p.Value);
            }
            return o;
        }

        private static SFSArray ToSfs(JArray json)
        {
            var a = SFSArray.NewInstance();
            foreach (var i in json)
            {
                if (i is JObject jo) a.AddSFSObject(ToSfs(jo));
                else if (i.Type == JTokenType.Integer) a.AddLong((long)i);
                else if (i.Type == JTokenType.Float) a.AddDouble((double)i);
                else a.AddUtfString((string)i);
            }
            return a;
        }

        private static BaseEvent Push(string cmd, string json) =>
            new BaseEvent(SFSEvent.EXTENSION_RESPONSE, new Hashtable { { "cmd", cmd }, { "params", ToSfs(JObject.Parse(json)) } });

        [Fact]
        public void CountsFromCEAchievementsMakeTheRewardClaimableOnceAtTheRowsEventCount()
        {
            EngineLoop.Reset();
            new GameObject("Net").AddComponent<NetController>();
            // The entities achievements need, built as GameEnvironment.Init builds them.
            var timers = new TickableEntity();
            var net = new NetEntity(SFSX2Manager.Instance, timers);
            var staticData = new StaticData(net);
            var player = new PlayerEntity(net, staticData, timers);
            var resources = new ResourcesEntity(net, player, timers, staticData);
            IAchievementManager achievements = new AchievementManager(net, player, staticData, resources);
            net.EventsAgregator.StaticBalanceEvent.HandleResponse(Push("staticBalance", ServerData("staticBalance.json")));
            net.EventsAgregator.CustomPlayerEvent.HandleResponse(Push("customPlayer", ServerData("player.json")));
            achievements.LoadDataComplete();

            var updated = new List<IAchievement>();
            var completed = new List<IAchievement>();
            achievements.ActionUpdateAchievement += updated.Add;
            achievements.ActionCompleteAchievement += completed.Add;
            IAchievement m16 = achievements.GetAchievement("M16KILL");
            Assert.Equal(0, m16.GetCurrentProgress());
            Assert.Equal(10, m16.GetNextLevelProgress());

            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL, Count = 4 });
            Assert.Equal(4, m16.GetCurrentProgress());
            Assert.False(m16.IsTakeReward());
            Assert.Equal("M16KILL", Assert.Single(updated).GetEventId());

            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL, Count = 6 });
            CustomEventDelegate.OnEvent(new CEAchievements { AchievementEventType = AchievementEventType.M16KILL });
            Assert.True(m16.IsTakeReward());
            Assert.Equal(0, m16.GetLevel());
            Assert.Equal("ach_1", Assert.Single(completed).GetId());

            achievements.Dispose();
            resources.Dispose();
            player.Dispose();
            EngineLoop.Reset();
        }
    }
}
