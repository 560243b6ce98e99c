using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Network
{
    // Every networked branch (BattleModel's room subscriptions, BattleSceneManager, WeaponModel ...)
    // is gated on NetController.Instance: it must exist from the Start scene on and be absent in a
    // scene opened on its own.
    [Collection("Engine")]
    public class NetControllerTests
    {
        [Fact]
        public void OnlyARunThroughTheStartSceneHasANetControllerAndItOutlivesSceneLoads()
        {
            EngineLoop.Reset();
            EngineLoop.RegisterScene("Lobby", () => new GameObject("LobbyRoot"));
            EngineLoop.RegisterScene("Start", () => new GameObject("Net").AddComponent<NetController>());

            SceneManager.LoadScene("Lobby");
            EngineLoop.Step();
            Assert.True(NetController.Instance == null);

            SceneManager.LoadScene("Start");
            EngineLoop.Step();
            NetController net = NetController.Instance;
            Assert.True(net != null);

            SceneManager.LoadScene("Lobby");
            EngineLoop.Step();
            Assert.Same(net, NetController.Instance);

            // The Start scene again (back to the start screen): its new copy removes itself.
            SceneManager.LoadScene("Start");
            EngineLoop.Step(2);
            Assert.Same(net, NetController.Instance);
            Assert.Single(Object.FindObjectsOfType<NetController>());

            Object.Destroy(net.gameObject);
            EngineLoop.Step();
            Assert.True(NetController.Instance == null);
            EngineLoop.Reset();
        }
    }
}
