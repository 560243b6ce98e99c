// Stand-in helper for the SDKs' asynchronous answers: store, ads and video deliver their callbacks on the next frame, as the real SDKs answer later, not inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs.Sdk
{
    /// <summary>Runs queued SDK callbacks in the Update of a hidden object that survives scene loads.</summary>
    internal sealed class SdkCallbacks : MonoBehaviour
    {
        private static readonly Queue<Action> Pending = new Queue<Action>();
        private static SdkCallbacks _runner;

        public static void NextFrame(Action callback)
        {
            if (!_runner)
            {
                // No runner (first call, or the engine was reset): callbacks of an earlier run are dropped.
                Pending.Clear();
                var go = new GameObject("SdkCallbacks");
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<SdkCallbacks>();
            }
            Pending.Enqueue(callback);
        }

        private void Update()
        {
            // Only what was queued before this frame runs now; callbacks queued by these run next frame.
            for (int n = Pending.Count; n > 0 && Pending.Count > 0; n--)
                Pending.Dequeue()();
        }
    }
}
