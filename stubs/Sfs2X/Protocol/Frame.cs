// Stand-in plumbing for the Sfs2X client (no public SDK type): the framing the client and the server stand-in
// share over TCP: a 4-byte big-endian length, then that many bytes of UTF-8 JSON (one message object).
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sfs2X.Protocol
{
    internal static class Frame
    {
        public const int MaxLength = 16 * 1024 * 1024;

        public static void Write(Stream s, JObject message)
        {
            byte[] body = Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
            var buf = new byte[4 + body.Length];
            buf[0] = (byte)(body.Length >> 24); buf[1] = (byte)(body.Length >> 16);
            buf[2] = (byte)(body.Length >> 8); buf[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, buf, 4, body.Length);
            s.Write(buf, 0, buf.Length);
            s.Flush();
        }

        /// <summary>The next message, or null when the other side closed the stream.</summary>
        public static JObject Read(Stream s)
        {
            var head = new byte[4];
            if (!Fill(s, head)) return null;
            int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (len < 0 || len > MaxLength) throw new InvalidDataException("bad frame length " + len);
            var body = new byte[len];
            if (!Fill(s, body)) return null;
            return JObject.Parse(Encoding.UTF8.GetString(body));
        }

        private static bool Fill(Stream s, byte[] buf)
        {
            int got = 0;
            while (got < buf.Length)
            {
                int n = s.Read(buf, got, buf.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }
    }
}
