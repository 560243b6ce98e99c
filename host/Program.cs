// The host: does the engine's part for the scripts. `Host [scene]` registers the scenes (SceneSetup), loads the
// entry scene (default "Start") and runs frames until Application.Quit, Ctrl+C, or HOST_MAX_FRAMES frames.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : SceneSetup.StartScene;
        int maxFrames = int.TryParse(Environment.GetEnvironmentVariable("HOST_MAX_FRAMES"), out int n) && n > 0 ? n : int.MaxValue;

        SceneSetup.RegisterAll();
        EngineLoop.FrameSleepMs = (int)(EngineLoop.DeltaTime * 1000f);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; Application.Quit(); };

        SceneManager.LoadScene(scene);
        EngineLoop.Run(maxFrames);
        Debug.Log("[Host] stopped after " + Time.frameCount + " frames" + (EngineLoop.QuitRequested ? " (quit)" : ""));
        return 0;
    }
}
