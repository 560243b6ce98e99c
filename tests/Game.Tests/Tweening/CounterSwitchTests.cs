using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tweening
{
    /// <summary>CounterSwitch, the battle result's counting text, run by the engine's frames.</summary>
    [Collection("Engine")]
    public class CounterSwitchTests : IDisposable
    {
        public CounterSwitchTests() => EngineLoop.Reset();
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void ACountRestartedWhileTheLastRunsCountsUpFromItsOwnStart()
        {
            var counter = new GameObject("money", typeof(Text)).AddComponent<CounterSwitch>();
            counter.SetCountAndRestart(0, 100);
            counter.SetCountAndRestart(100, 50);     // as a result row adds its money to the base
            var shown = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 90; i++)
            {
                EngineLoop.Step();
                shown.Add(int.Parse(counter.GetComponent<Text>().text));
            }
            Assert.Contains(shown, n => n > 100 && n < 150);   // counted through, not shown at its end at once
            Assert.Equal("150", counter.GetComponent<Text>().text);
        }
    }
}
