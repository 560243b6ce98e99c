using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tweening
{
    /// <summary>CounterSwitch and SliderCounterSwitch, the battle result's counting text and bar, run by the engine's frames.</summary>
    [Collection("Engine")]
    public class CounterSwitchTests : IDisposable
    {
        public CounterSwitchTests() => EngineLoop.Reset();
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void ACountRestartedWhileTheLastRunsCountsUpFromItsOwnStart()
        {
            var counter = new GameObject("money", typeof(Text)).AddComponent<CounterSwitch>();
            var bar = new GameObject("mastering", typeof(Slider)).AddComponent<SliderCounterSwitch>();
            counter.SetCountAndRestart(0, 100);
            counter.SetCountAndRestart(100, 50);     // as a result row adds its money to the base
            bar.SetCountAndRestart(0, 0.5f);
            bar.SetCountAndRestart(0.5f, 0.25f);
            var shown = new System.Collections.Generic.List<int>();
            var filled = new System.Collections.Generic.List<float>();
            for (int i = 0; i < 90; i++)
            {
                EngineLoop.Step();
                shown.Add(int.Parse(counter.GetComponent<Text>().text));
                filled.Add(bar.GetComponent<Slider>().value);
            }
            // Counted through, not shown at the end at once.
            Assert.Contains(shown, n => n > 100 && n < 150);
            Assert.Contains(filled, v => v > 0.5f && v < 0.75f);
            Assert.Equal(150, shown[^1]);
            Assert.Equal(0.75f, filled[^1], 3);
        }
    }
}
