// Stand-in for the MLSpace ragdoll asset's RagdollManagerHum: no physics, but it keeps the state: animated, hit reaction, ragdoll, blending back to animation over blendTime.
using UnityEngine;

namespace MLSpace
{
    public class RagdollManagerHum : MonoBehaviour
    {
        public enum RagdollState { Animated, HitReaction, Ragdoll, BlendToAnim }

        /// <summary>Seconds the blend from ragdoll back to the animator takes.</summary>
        public float blendTime = 0.4f;

        /// <summary>Seconds a hit reaction lasts before the character is animated again.</summary>
        public float hitReactionTime = 0.3f;

        public RagdollState state { get; private set; } = RagdollState.Animated;
        public int[] lastHitParts { get; private set; }
        public Vector3 lastHitForce { get; private set; }

        private float _stateTime;

        public void StartHitReaction(int[] hitParts, Vector3 hitForce)
        {
            if (state == RagdollState.Ragdoll) return;
            Enter(RagdollState.HitReaction, hitParts, hitForce);
        }

        public void StartRagdoll(int[] hitParts, Vector3 hitForce)
        {
            Enter(RagdollState.Ragdoll, hitParts, hitForce);
        }

        public void BlendToMecanim()
        {
            if (state != RagdollState.Ragdoll) return;
            state = RagdollState.BlendToAnim;
            _stateTime = 0f;
        }

        private void Enter(RagdollState newState, int[] hitParts, Vector3 hitForce)
        {
            state = newState;
            lastHitParts = hitParts;
            lastHitForce = hitForce;
            _stateTime = 0f;
        }

        private void Update()
        {
            _stateTime += Time.deltaTime;
            if ((state == RagdollState.BlendToAnim && _stateTime >= blendTime) ||
                (state == RagdollState.HitReaction && _stateTime >= hitReactionTime))
                state = RagdollState.Animated;
        }
    }
}
