using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Network
{
    // Logs the client in to the server stand-in through GameEnvironment, NetEntity and SFSX2Manager.
    [Collection("Engine")]
    public class LoginTests
    {
        private static GameEnvironment StartClient(System.Action<BaseEvent> onLoginError = null)
        {
            EngineLoop.Reset();
            EngineLoop.FrameSleepMs = 2;
            LoadingScene.NewLoadedScene = null;
            // Subscribed before Init, so it runs ahead of ErrorsEntity's dialog (which needs the UI prefabs).
            if (onLoginError != null) SFSX2Manager.Instance.ActionOnLoginError += onLoginError;
            GameEnvironment env = GameEnvironment.Instance;
            env.Init(new List<LanguageFlagTemplate>());
            return env;
        }

        [Fact]
        public void LoginLoadsTheBalanceAndThePlayerFromTheServersData()
        {
            using (GameServer server = GameServer.Start(0, 0))
            {
                GameEnvironment env = StartClient();
                env.NetProvider.StartConnectToServer("127.0.0.1", server.SfsPort);

                // Both pushes arrived, so SFSX2Manager ran LoadingDataComplete, which asks for the next scene.
                Assert.True(EngineLoop.RunUntil(() => LoadingScene.NewLoadedScene != null, 3000));
                JObject player = JObject.Parse(File.ReadAllText(Path.Combine(server.DataDir, server.PlayerFile)));
                JObject balance = JObject.Parse(File.ReadAllText(Path.Combine(server.DataDir, "staticBalance.json")));
                JToken weapon = balance["weapon"].First(w => (int)w["moneyPrice"] > 0);

                Assert.Equal((string)player["name"], env.Player.GetData().name);
                Assert.Equal((int)player["resource_money"], env.Player.GetData().resource_money);
                Assert.Equal((int)weapon["moneyPrice"], env.StaticData.GetWeaponDataFromID((string)weapon["id"]).moneyPrice);
                Assert.Equal("Lobby", LoadingScene.NewLoadedScene);
                Assert.True(SFSX2Manager.Instance.IsLobbyRoomActive());

                // Back from a battle room to the lobby, the data is complete already: the lobby loads again.
                LoadingScene.NewLoadedScene = null;
                env.NetProvider.CreateBattleRoom("level_1");
                Assert.True(EngineLoop.RunUntil(() => SFSX2Manager.Instance.IsInBattleRoom(), 3000));
                env.NetProvider.LeaveEvent();
                Assert.True(EngineLoop.RunUntil(() => LoadingScene.NewLoadedScene == "Lobby", 3000));
                EngineLoop.Reset();
            }
        }

        [Theory]
        [InlineData("Wrong zone")]
        [InlineData("Refused user")]
        public void AWrongZoneOrARefusedLoginReachesActionOnLoginError(string refusal)
        {
            using (GameServer server = GameServer.Start(0, 0))
            {
                BaseEvent loginError = null;
                GameEnvironment env = StartClient(e => loginError = e);
                if (refusal == "Wrong zone")
                    env.NetProvider.SetZoneName("NoSuchZone");
                else
                    server.BannedUsers.Add(SystemInfo.deviceUniqueIdentifier);
                env.NetProvider.StartConnectToServer("127.0.0.1", server.SfsPort);

                Assert.True(EngineLoop.RunUntil(() => loginError != null, 3000));
                Assert.Equal(refusal == "Wrong zone" ? (short)1 : (short)4, (short)loginError.Params["errorCode"]);
                Assert.Null(LoadingScene.NewLoadedScene);
                EngineLoop.Reset();
            }
        }
    }
}
