// Stand-in for the game's servers' start: runs the web host on 127.0.0.1 until stopped (the SmartFox part joins it on branch sfs).
using System;
using System.IO;
using System.Threading;

public static class Program
{
    /// <summary>Arguments: [web port, 0 = any free one] [SmartFox port named in router.json, default 9933].</summary>
    public static void Main(string[] args)
    {
        int webPort = args.Length > 0 ? int.Parse(args[0]) : 0;
        int sfsPort = args.Length > 1 ? int.Parse(args[1]) : 9933;
        using (WebHost web = WebHost.Start(webPort, Path.Combine(AppContext.BaseDirectory, "data"), sfsPort))
        {
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
        }
    }
}
