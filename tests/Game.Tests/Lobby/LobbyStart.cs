using System;
using Game.Tests.Start;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Game.Tests.Lobby
{
    /// <summary>
    /// The client started (host's <see cref="ClientRun"/>: server stand-in in-process, SceneSetup's scenes) up to the
    /// started Lobby, with the player's record on the server at hand.
    /// </summary>
    internal sealed class LobbyStart : IDisposable
    {
        private static ClientRun _run;

        /// <param name="prepare">changes the player's record before the client logs in</param>
        public LobbyStart(Action<SFSObject> prepare = null)
        {
            _run = new ClientRun();
            prepare?.Invoke(Record);
            if (!_run.ToLobby()) throw new InvalidOperationException("the lobby did not start");
        }

        public static GameEnvironment Env => GameEnvironment.Instance;

        public static CustomPlayerDatas Me => Env.Player.GetData();

        /// <summary>The player's record on the server (the client logs in under the device id: no social profile).</summary>
        public SFSObject Record => _run.Server.GetOrCreatePlayer(SystemInfo.deviceUniqueIdentifier).Data;

        /// <summary>Runs frames (the replies come over loopback) until the condition holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600) => _run.RunUntil(condition, maxFrames);

        public void Dispose() => _run.Dispose();
    }
}
