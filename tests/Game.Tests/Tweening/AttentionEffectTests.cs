/*
 * Drives UIAttentionEffectComponent's arrow loop frame by frame and checks its positions. After 15
 * frames the left arrow reaches -10 on x and the top arrow +10 on y. After 30 frames the left
 * arrow is back at 0, and partway through the next loop it is between 0 and -10. Turning the
 * effect off must leave no tween on it and freeze the arrows where they are.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tweening
{
    /// <summary>UIAttentionEffectComponent's arrow Sequence (Join + Append, endless loops, id) run by the engine's frames.</summary>
    [Collection("Engine")]
    public class AttentionEffectTests : IDisposable
    {
        /// <summary>
        /// Resetting in both the constructor and Dispose gives each test a fresh loop and leaves a
        /// fresh one behind.
        /// </summary>
        public AttentionEffectTests() => EngineLoop.Reset();
        public void Dispose() => EngineLoop.Reset();

        static RectTransform Arrow(string name) => (RectTransform)new GameObject(name, typeof(Image)).transform;

        [Fact]
        public void ArrowMovesOutThenBackEachSecondUntilTheEffectIsTurnedOff()
        {
            var host = new GameObject("effect");
            // The host stays inactive until every arrow and the particle system are assigned, so
            // the component's activation code never sees unset fields.
            host.SetActive(false);
            var effect = host.AddComponent<UIAttentionEffectComponent>();
            effect.LeftArrow = Arrow("left");
            effect.TopArrow = Arrow("top");
            effect.RightArrow = Arrow("right");
            effect.BottomArrow = Arrow("bottom");
            effect.Particles = new GameObject("particles").AddComponent<ParticleSystem>();
            host.SetActive(true);

            effect.SetEffectActive(true); // offset 10, 0.5 s out, 0.5 s back
            EngineLoop.Step(15);          // 0.5 s at 30 frames a second
            Assert.Equal(-10f, effect.LeftArrow.anchoredPosition.x, 2);
            Assert.Equal(10f, effect.TopArrow.anchoredPosition.y, 2);
            EngineLoop.Step(15);
            Assert.Equal(0f, effect.LeftArrow.anchoredPosition.x, 2);
            EngineLoop.Step(8);           // second loop, on its way out again
            // Eight frames into the second loop the arrow must be strictly between 0 and -10,
            // neither reset nor stuck.
            Assert.InRange(effect.LeftArrow.anchoredPosition.x, -9.9f, -0.1f);

            effect.SetEffectActive(false);
            // DOTween.IsTweening(effect) looks up tweens by the effect as id, so false means all
            // of its tweens were killed.
            Assert.False(DOTween.IsTweening(effect));
            float stoppedAt = effect.LeftArrow.anchoredPosition.x;
            EngineLoop.Step(10);
            // The arrow stays where it stopped rather than snapping back to 0.
            Assert.Equal(stoppedAt, effect.LeftArrow.anchoredPosition.x);
        }
    }
}
