// What the tool scenes (the entry scenes "Admin" and "StressTest") would hold: the scripts on their objects and the
// inspector values the code needs. The admin panel's IP and port fields come typed with this machine's server; the
// bots' serialized server addresses name it. With the variables below the host also does the user's part:
// ADMIN_LOGIN/ADMIN_PASSWORD press the admin login; STRESS_BOTS bots (StressTestManager) and STRESS_OLD_BOTS old bots
// (StressManager) are started and STRESS_SECONDS (default 20) later the program quits. SFS_PORT names the server's
// port (default 9933).
using System;
using System.Collections;
using System.Linq;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public static class ToolScenesSetup
{
    public const string AdminScene = "Admin";
    public const string StressTestScene = "StressTest";

    /// <summary>The server the admin panel's fields and the bots' settings name.</summary>
    public const string ServerIp = SceneSetup.ServerIpTest;

    public static int ServerPort = int.TryParse(Environment.GetEnvironmentVariable("SFS_PORT"), out int p) ? p : 9933;

    public static void RegisterAll()
    {
        EngineLoop.RegisterScene(AdminScene, BuildAdmin);
        EngineLoop.RegisterScene(StressTestScene, BuildStressTest);
    }

    /// <summary>"Admin": the network manager, the main canvas (AdminUIContext, AdminUIController with the platform list)
    /// and AdminSceneManager; the IP and port fields typed with this machine's server.</summary>
    public static void BuildAdmin()
    {
        Add<AdminSFSX2Manager>("AdminSFSX2Manager");
        var canvas = Add<Canvas>("CanvasMain");
        var holder = Holder(canvas.gameObject, typeof(AdminUIContext));
        var ui = canvas.gameObject.AddComponent<AdminUIController>();
        ui.PlatformDropdown = Add<Dropdown>("PlatformDropdown", canvas.transform);
        ui.PlatformDropdown.options = Enum.GetNames(typeof(PlatformSocial)).Select(n => new Dropdown.OptionData(n.ToUpperInvariant())).ToList();
        var manager = Add<AdminSceneManager>("AdminSceneManager");
        manager.CanvasMain = canvas.gameObject;
        manager.PanelSquad = Add<CanvasGroup>("PanelSquad", canvas.transform);
        Add<ToolSceneDriver>("ToolSceneDriver").Admin = holder;
    }

    /// <summary>"StressTest": StressTestManager with its input fields and the bot prefab (StressTestSFSX naming this
    /// machine's server), and StressManager (the old StressTestClient bots) with its canvas and fields.</summary>
    public static void BuildStressTest()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var bot = Add<StressTestSFSX>("StressTestSFSX", prefabs.transform);
        bot.ServerHost = ServerIp;
        bot.ServerPort = ServerPort;
        StressTestClient.ProdServerIp = ServerIp;
        StressTestClient.ServerPort = ServerPort;

        var canvas = Add<Canvas>("CanvasGUI");
        Holder(canvas.gameObject, typeof(StressTestSceneContext));
        var tests = Add<StressTestManager>("StressTestManager");
        tests.prefabSfsx = bot.gameObject;
        tests.prefabLog = Add<Text>("LogText", prefabs.transform).gameObject;
        tests.parentLog = Add<RectTransform>("LogPanel", canvas.transform).transform;
        tests.InputCountBots = Field("InputCountBots", canvas, "2");
        tests.InputMinTimetBots = Field("InputMinTimetBots", canvas, "1");
        tests.InputMaxTimeBots = Field("InputMaxTimeBots", canvas, "2");
        tests.InputCountShootsBots = Field("InputCountShootsBots", canvas, "3");
        tests.InputGroupBots = Field("InputGroupBots", canvas, "A");

        // The old bots set the server time on GameEnvironment's timers and clear its battle award: the environment as the
        // start scene's launcher initialises it.
        Add<GameEnvironment>("GameEnvironment").Init(new System.Collections.Generic.List<LanguageFlagTemplate>());
        var old = Add<StressManager>("StressManager");
        old.CanvasGUI = canvas;
        old.countBots = Field("countBots", canvas, "0");
        old.numberChooseLevel = Field("numberChooseLevel", canvas, "1"); // a map of their own: the new bots' player plays level_2
        old.speedShot = Field("speedShot", canvas, "1000");
        old.minDelayStart = Field("minDelayStart", canvas, "1000");
        old.maxDelayStart = Field("maxDelayStart", canvas, "2000");
        var driver = Add<ToolSceneDriver>("ToolSceneDriver");
        driver.Stress = tests;
        driver.OldStress = old;
    }

    static InputField Field(string name, Canvas canvas, string text)
    {
        var field = Add<InputField>(name, canvas.transform);
        field.text = text;
        return field;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component => SceneSetup.Add<T>(name, parent);

    static ContextHolder Holder(GameObject go, Type contextType) => SceneSetup.Holder(go, contextType);

    /// <summary>Does the user's part in a tool scene when the variables ask for it (see the file's head).</summary>
    public sealed class ToolSceneDriver : MonoBehaviour
    {
        // Properties, not serialized fields: the engine leaves them as set (null in the other scene).
        public ContextHolder Admin { get; set; }
        public StressTestManager Stress { get; set; }
        public StressManager OldStress { get; set; }

        IEnumerator Start()
        {
            yield return null;
            if (Admin != null)
            {
                var context = (AdminUIContext)Admin.Context;
                context.IPAddressText = ServerIp;
                context.PortText = ServerPort.ToString();
                string login = Environment.GetEnvironmentVariable("ADMIN_LOGIN");
                if (string.IsNullOrEmpty(login)) yield break;
                context.LoginText = login;
                context.PasswordText = Environment.GetEnvironmentVariable("ADMIN_PASSWORD") ?? string.Empty;
                Admin.GetComponent<AdminUIController>().ButtonLoggin();
            }
            else if (Stress != null)
            {
                string bots = Environment.GetEnvironmentVariable("STRESS_BOTS"), oldBots = Environment.GetEnvironmentVariable("STRESS_OLD_BOTS");
                if (string.IsNullOrEmpty(bots) && string.IsNullOrEmpty(oldBots)) yield break;
                if (!string.IsNullOrEmpty(bots))
                {
                    Stress.InputCountBots.text = bots;
                    Stress.StartStressTest();
                }
                if (!string.IsNullOrEmpty(oldBots))
                {
                    OldStress.countBots.text = oldBots;
                    OldStress.StartTest();
                }
                float seconds = float.TryParse(Environment.GetEnvironmentVariable("STRESS_SECONDS"), out float s) ? s : 20f;
                yield return new WaitForSeconds(seconds);
                Debug.Log("[Host] stress test: " + seconds + " s are over");
                Application.Quit();
            }
        }
    }
}
