using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Game.Tests.Start
{
    /// <summary>Another player: a plain SmartFox client logged in to the same server, pumped on the test's thread.</summary>
    public sealed class Peer : IDisposable
    {
        private readonly SmartFox _sfs = new SmartFox();
        private bool _in;

        public readonly List<(string cmd, ISFSObject data)> Got = new List<(string, ISFSObject)>();

        public Peer(ClientRun run, string name)
        {
            Id = name;
            _sfs.AddEventListener(SFSEvent.CONNECTION, e => _sfs.Send(new LoginRequest(name, string.Empty, "Staya", new SFSObject())));
            _sfs.AddEventListener(SFSEvent.LOGIN, e => _in = true);
            _sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => Got.Add(((string)e.Params["cmd"], (ISFSObject)e.Params["params"])));
            _sfs.Connect(new ConfigData { Host = "127.0.0.1", Port = run.Server.SfsPort, Zone = "Staya" });
            // Needing the customPlayer push as well as the login means the server has finished
            // setting up this player before any command is sent.
            Wait(() => _in && Got.Any(g => g.cmd == "customPlayer"));
        }

        public string Id { get; }

        /// <summary>The last push or reply of that command, or null.</summary>
        public ISFSObject Last(string cmd)
        {
            _sfs.ProcessEvents();
            // With no match, LastOrDefault gives a default tuple, so data is null.
            return Got.LastOrDefault(g => g.cmd == cmd).data;
        }

        /// <summary>Sends a command and waits for its reply.</summary>
        public ISFSObject Ask(string cmd, params (string key, string value)[] args)
        {
            var p = new SFSObject();
            foreach (var (key, value) in args) p.PutUtfString(key, value);
            // The count before sending makes sure that an earlier reply to the same command is
            // never returned.
            int seen = Got.Count;
            _sfs.Send(new ExtensionRequest(cmd, p));
            Wait(() => Got.Skip(seen).Any(g => g.cmd == cmd));
            return Got.Skip(seen).First(g => g.cmd == cmd).data;
        }

        private void Wait(Func<bool> condition)
        {
            // 1000 polls with 5 ms sleeps gives roughly five seconds before the TimeoutException.
            for (int i = 0; i < 1000; i++)
            {
                _sfs.ProcessEvents();
                if (condition()) return;
                Thread.Sleep(5);
            }
            throw new TimeoutException("peer " + Id);
        }

        public void Dispose() => _sfs.Disconnect();
    }
}
