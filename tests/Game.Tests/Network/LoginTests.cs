using System.Collections.Generic;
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
        [Fact]
        public void AWrongZoneReachesActionOnLoginError()
        {
            using (GameServer server = GameServer.Start(0, 0))
            {
                EngineLoop.Reset();
                EngineLoop.FrameSleepMs = 2;
                LoadingScene.NewLoadedScene = null;
                BaseEvent loginError = null;
                // Subscribed before Init, so it runs ahead of ErrorsEntity's dialog (which needs the UI prefabs).
                SFSX2Manager.Instance.ActionOnLoginError += e => loginError = e;
                GameEnvironment env = GameEnvironment.Instance;
                env.Init(new List<LanguageFlagTemplate>());
                env.NetProvider.SetZoneName("NoSuchZone");
                env.NetProvider.StartConnectToServer("127.0.0.1", server.SfsPort);

                Assert.True(EngineLoop.RunUntil(() => loginError != null, 3000));
                Assert.Equal((short)1, (short)loginError.Params["errorCode"]);
                Assert.Null(LoadingScene.NewLoadedScene);
                EngineLoop.Reset();
            }
        }
    }
}
