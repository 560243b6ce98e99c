// Stand-in for the game's servers as a program: starts GameServer on 127.0.0.1 and runs until killed.
// Ports: args `<sfsPort> [webPort] [dataDir]` or the variables SFS_PORT, WEB_PORT, DATA_DIR (defaults 9933, 8080).
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int sfsPort = Arg(args, 0, "SFS_PORT", 9933);
            int webPort = Arg(args, 1, "WEB_PORT", 8080);
            string dataDir = args.Length > 2 ? args[2] : Environment.GetEnvironmentVariable("DATA_DIR");
            using (var server = GameServer.Start(sfsPort, webPort, string.IsNullOrEmpty(dataDir) ? null : dataDir))
            {
                Console.WriteLine("[server] SmartFox on 127.0.0.1:" + server.SfsPort + ", web on 127.0.0.1:" + server.WebPort);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }

        private static int Arg(string[] args, int index, string env, int fallback)
        {
            string v = args.Length > index ? args[index] : Environment.GetEnvironmentVariable(env);
            return int.TryParse(v, out int port) ? port : fallback;
        }
    }
}
