using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Engine
{
    // Tests that drive EngineLoop share its static state: keep them in this one collection so they run one at a time.
    [Collection("Engine")]
    public class FrameLoopTests
    {
        [Fact]
        public void FpsCounterCoroutineReportsTheLoopFrameRate()
        {
            EngineLoop.Reset();
            EngineLoop.DeltaTime = 1f / 30f;
            Text label = null;
            EngineLoop.RegisterScene("FpsScene", () =>
            {
                var go = new GameObject("Fps");
                label = go.AddComponent<Text>();
                go.AddComponent<FPSCounter>();
            });
            SceneManager.LoadScene("FpsScene");

            Assert.True(EngineLoop.RunUntil(() => label != null && label.text.Length > 0, 60));
            Assert.Equal("30 fps", label.text);

            Object.Destroy(label.gameObject);
            EngineLoop.Step();
            Assert.True(label == null);
            EngineLoop.Reset();
        }
    }
}
