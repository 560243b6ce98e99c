// Stand-in for one client connection to the SmartFox game server: the logged-in user, the room and the record.
using System;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace StandInServer
{
    public sealed class Session
    {
        private readonly TcpClient _tcp;
        private readonly NetworkStream _stream;
        private readonly object _writeLock = new object();

        internal Session(GameServer server, int id, TcpClient tcp)
        {
            Server = server;
            Id = id;
            _tcp = tcp;
            _stream = tcp.GetStream();
        }

        public GameServer Server { get; }
        public int Id { get; }
        public string UserName { get; internal set; }
        public string Zone { get; internal set; }
        public bool LoggedIn { get; internal set; }
        public ISFSObject LoginParams { get; internal set; }
        public ServerRoom Room { get; internal set; }
        public PlayerRecord Player { get; internal set; }

        internal NetworkStream Stream => _stream;

        /// <summary>Sends an extension response (a reply or a push) to this client.</summary>
        public void Send(string cmd, ISFSObject parameters, ServerRoom room = null) => Write(new JObject
        {
            ["op"] = "ext", ["cmd"] = cmd, ["room"] = (room ?? Room)?.Id ?? -1, ["params"] = SFSCodec.ObjectToTyped(parameters),
        });

        internal void Write(JObject message)
        {
            try
            {
                lock (_writeLock) Frame.Write(_stream, message);
            }
            catch (Exception)
            {
                Close();
            }
        }

        internal void Close()
        {
            try { _tcp.Close(); } catch (Exception) { }
        }

        public override string ToString() => UserName ?? ("session " + Id);
    }
}
