// What each scene file and Resources prefab of the game would hold: the scripts on their objects and the inspector
// values the code needs. The engine stand-in builds a scene from these when SceneManager loads it and fills the
// serialized references left null with blank placeholders. Used by Program and by the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public static class SceneSetup
{
    /// <summary>The entry scene (GameLauncher, VideoManager).</summary>
    public const string StartScene = "Start";
    public const string LoadingScene = "Loading";
    public const string LobbyScene = "Lobby";
    public const string TutorialScene = "level_tutorial";

    /// <summary>The server address GameLauncher's inspector gives for the Test server type.</summary>
    public const string ServerIpTest = "127.0.0.1";

    /// <summary>The battle maps the balance's rooms name (staticBalance rooms[].roomId).</summary>
    public static readonly string[] BattleMaps = { "level_1", "level_2", "level_3", "level_4" };

    /// <summary>The languages offered in the settings (the localisation data holds these).</summary>
    public static readonly (string code, string name)[] Languages = { ("en", "English"), ("ru", "Русский") };

    /// <summary>Registers every scene and Resources prefab with the engine stand-in. Call after EngineLoop.Reset().</summary>
    public static void RegisterAll(IEnumerable<string> battleMaps = null)
    {
        EngineLoop.RegisterScene(StartScene, BuildStart);
        EngineLoop.RegisterScene(LoadingScene, BuildLoading);
        EngineLoop.RegisterScene(LobbyScene, BuildLobby);
        EngineLoop.RegisterScene(TutorialScene, BuildTutorial);
        foreach (var map in battleMaps ?? BattleMaps) EngineLoop.RegisterScene(map, BuildBattleMap);

        EngineLoop.RegisterPrefab("CanvasModaleWindow", BuildCanvasModaleWindow);
        EngineLoop.RegisterPrefab("MasterAudio", BuildMasterAudio);
        ToolScenesSetup.RegisterAll();
    }

    // ---- scenes ----

    /// <summary>"Start": GameLauncher with its inspector values, the loading canvas, NetController (the run goes through the server), VideoManager with its player.</summary>
    public static void BuildStart()
    {
        var launcher = Add<GameLauncher>("GameLauncher");
        launcher.ServerIpTest = ServerIpTest;
        launcher.IsShowStartVideo = true;
        launcher.languageFlags = Languages.Select(l => new LanguageFlagTemplate { languageCode = l.code, languageName = l.name }).ToList();
        launcher.CanvasLoading = Add<Canvas>("CanvasLoading").GetComponent<RectTransform>();

        Add<NetController>("NetController");

        var video = Add<VideoManager>("VideoManager");
        video.EMTMediaPlayer = Add<MediaPlayerCtrl>("VideoPlane", video.transform);
        video.EMTMediaPlayer.m_bAutoPlay = false;
    }

    /// <summary>"Loading": LoadingSceneManager, its canvas (LoadingCanvasManager) with the "LoadingScreen" group.</summary>
    public static void BuildLoading()
    {
        var manager = Add<LoadingSceneManager>("LoadingSceneManager");
        var canvas = Add<LoadingCanvasManager>("LoadingCanvas");
        canvas.gameObject.AddComponent<Canvas>();
        var screen = Add<CanvasGroup>("LoadingScreen", canvas.transform);
        screen.gameObject.AddComponent<FadeLoadingScreen>();
        manager.LoadingScreenCanvasGroup = screen;
        manager.LoadingSceneCamera = Add<Camera>("LoadingSceneCamera").gameObject;
    }

    /// <summary>The lobby windows whose scripts wait, on an inactive object, until the window is shown (their OnEnable needs the lobby started).</summary>
    public static readonly Type[] LobbyWindows =
    {
        typeof(ShopWindowController), typeof(WeaponContextController), typeof(EquipmentContextController),
        typeof(MyProfileContextController), typeof(SquadContextController), typeof(BattleResultContextController),
        typeof(StatisticPlayerContextController), typeof(StatitsticAnotherPlayerContextController),
    };

    /// <summary>"Lobby": LobbySceneManager (first, so that it starts before the scripts that read its context), the window canvas
    /// with the main context, the context controllers (windows inactive), the tutorial and the lobby managers, the down panel's buttons,
    /// the tutorial's buy buttons and the settings' debug panel.</summary>
    public static void BuildLobby()
    {
        var manager = Add<LobbySceneManager>("LobbySceneManager");
        var canvas = Add<Canvas>("CanvasWindowGUI");
        Holder(canvas.gameObject, typeof(MainContextLobby));
        manager.CanvasWindowGUI = canvas.gameObject;
        manager.CanvasGui = canvas;
        manager.Camera3D = Add<Camera>("Camera3D");
        manager.CameraGUI = Add<Camera>("CameraGUI");

        foreach (var type in new[]
                 {
                     typeof(MainContextController), typeof(SettingsContextController),
                     typeof(InBattleContextController), typeof(ViewSquadContextController),
                     typeof(VipContextController), typeof(DownPanelController), typeof(StoryController), typeof(ProgressIndicator),
                 })
            Add(type, type.Name, canvas.transform);
        foreach (var type in LobbyWindows) Add(type, type.Name, canvas.transform).gameObject.SetActive(false);
        ResultCounters(canvas.GetComponentInChildren<BattleResultContextController>(true));
        // The squad window's message field is the one the lobby empties after a send.
        var squad = canvas.GetComponentInChildren<SquadContextController>(true);
        squad.InputMessageChat = manager.SquadChatInputField = Add<InputField>("InputMessageChat", squad.transform);

        var sprites = Add<SpritesLobbyContainer>("SpritesLobbyContainer");
        foreach (var field in typeof(SpritesLobbyContainer).GetFields().Where(f => f.FieldType == typeof(List<Sprite>)))
            field.SetValue(sprites, new List<Sprite> { new Sprite { name = field.Name } });

        foreach (var type in new[] { typeof(LobbyAnimationsManager), typeof(AdvertisementManager), typeof(NotificationsManager) })
            Add(type, type.Name);
        ItemPoses(false, GameEnvironment.Instance.StaticData.GetWeaponData().Select(w => w.id));
        ItemPoses(true, GameEnvironment.Instance.StaticData.GetArmorData().Select(a => a.id));

        var tutorialCanvas = Add<Canvas>("CanvasTutorial");
        Holder(tutorialCanvas.gameObject, typeof(TutorialUIContext));
        var tutorial = Add<TutorialLobbyManager>("TutorialLobbyManager");
        tutorial.CanvasTitorial = tutorialCanvas.gameObject;

        // The down panel's buttons as the lobby's tutorial steps use them.
        var panel = UnityEngine.Object.FindObjectOfType<DownPanelController>();
        panel.MyProfileButton = PanelButton("MyProfileButton", panel.transform);
        panel.WeaponButton = PanelButton("WeaponButton", panel.transform);
        panel.InBattleButton = PanelButton("InBattleButton", panel.transform);
        panel.EquipmentButton = PanelButton("EquipmentButton", panel.transform);
        panel.SquadButton = PanelButton("SquadButton", panel.transform);
        // The weapon and equipment windows' buy buttons and camouflage panel, whose attention effect the tutorial's stages blink.
        Transform weapons = canvas.transform.Find(nameof(WeaponContextController)), equipment = canvas.transform.Find(nameof(EquipmentContextController));
        tutorial.PanelButtonBuy = PanelButton("PanelButtonBuy", weapons).gameObject;
        tutorial.PanelCamouflage = PanelButton("PanelCamouflage", weapons).gameObject;
        tutorial.PanelButtonBuyCam = PanelButton("PanelButtonBuyCam", weapons).gameObject;
        tutorial.PanelButtonEquipmentBuy = PanelButton("PanelButtonEquipmentBuy", equipment).gameObject;

        // The settings' debug panel: the views of debugCommand and debugCommand2, a button and three fields each.
        foreach (bool second in new[] { false, true })
        {
            var view = Add<DebugCommandView>(second ? "DebugCommand2" : "DebugCommand", canvas.transform.Find(nameof(SettingsContextController)));
            view.IsDebugCommand2 = second;
            view.InputField1 = Add<InputField>("InputField1", view.transform);
            view.InputField2 = Add<InputField>("InputField2", view.transform);
            view.InputField3 = Add<InputField>("InputField3", view.transform);
        }
    }

    /// <summary>The battle result window's counters: each number a CounterSwitch on its Text, each bar a SliderCounterSwitch on its Slider.</summary>
    static void ResultCounters(BattleResultContextController result)
    {
        foreach (var field in typeof(BattleResultContextController).GetFields().Where(f => f.FieldType == typeof(CounterSwitch) || f.FieldType == typeof(SliderCounterSwitch)))
        {
            var counter = new GameObject(field.Name, field.FieldType == typeof(CounterSwitch) ? typeof(Text) : typeof(Slider));
            counter.transform.SetParent(result.transform, false);
            field.SetValue(result, counter.AddComponent(field.FieldType));
        }
    }

    /// <summary>A down panel button: a ButtonController and the attention effect with its four arrows under it.</summary>
    static Button PanelButton(string name, Transform parent)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<ButtonController>();
        var effect = Add<UIAttentionEffectComponent>("AttentionEffect", button.transform);
        effect.EffectButton = button;
        effect.LeftArrow = Add<Image>("LeftArrow", effect.transform).rectTransform;
        effect.TopArrow = Add<Image>("TopArrow", effect.transform).rectTransform;
        effect.RightArrow = Add<Image>("RightArrow", effect.transform).rectTransform;
        effect.BottomArrow = Add<Image>("BottomArrow", effect.transform).rectTransform;
        return button;
    }

    /// <summary>The lobby's 3D poses of each weapon or armour of the balance (shop, show, camouflage, statistic): SearchTransformsWeapon
    /// over one TransformsWeaponData child per item, as the scene places them.</summary>
    static void ItemPoses(bool isArmor, IEnumerable<string> ids)
    {
        var root = new GameObject(isArmor ? "ArmorPoses" : "WeaponPoses");
        root.SetActive(false);
        foreach (var id in ids)
        {
            var item = Add<TransformsWeaponData>(id, root.transform);
            item.id = id;
            item.Shop = new GameObject("Shop").transform;
            item.Show = new GameObject("Show").transform;
            item.Camuflage = new GameObject("Camuflage").transform;
            item.Statistic = new GameObject("Statistic").transform;
            foreach (var pose in new[] { item.Shop, item.Show, item.Camuflage, item.Statistic }) pose.SetParent(item.transform, false);
        }
        var search = root.AddComponent<SearchTransformsWeapon>();
        search.isArmor = isArmor;
        search.ParentTransforms = root.transform;
        root.SetActive(true);
    }

    /// <summary>"level_tutorial": the shooting range with TutorialSceneManager (HeadshotHUDManager beside it), its canvas, the weapons (an automatic, then a rifle of the balance), the targets (each with its Light) and the player.</summary>
    public static void BuildTutorial()
    {
        var manager = Add<TutorialSceneManager>("TutorialSceneManager");
        manager.gameObject.AddComponent<HeadshotHUDManager>();
        var canvas = Add<Canvas>("CanvasTutorial");
        Holder(canvas.gameObject, typeof(TutorialUIContext));
        manager.CanvasTitorial = canvas.gameObject;
        manager.FirstWeaponType = WeaponType.weapon_m16;
        manager.SecondWeaponType = WeaponType.weapon_svd;
        manager.TargetsList = new List<GameObject>();
        for (int i = 1; i <= TutorialTargets; i++)
        {
            var target = new GameObject("Target_" + i);
            target.transform.position = TargetPositions[i - 1];
            Add<Light>("Light", target.transform);
            // A mob as the battle map's, with the body and head colliders on the layer the bullets cast at.
            var mob = BattleSceneSetup.Mob("Mob", target.transform).GetComponent<RagDollTools>();
            BodyCollider("Base HumanSpine", mob.transform, MLSpace.BodyParts.Spine, 0, new Vector3(0.6f, 1.8f, 0.4f));
            mob.HeadBodyColliderScript = BodyCollider("Base HumanHead", mob.transform, MLSpace.BodyParts.Head, 1, new Vector3(0.3f, 0.3f, 0.3f));
            mob.HeadBodyColliderScript.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            manager.TargetsList.Add(target);
        }
        BulletPool();
        Add<SceneSettings>("SceneSettings");
        manager.PlayerPrefabController = BuildPlayer();
        (manager.CooldownIndicator_Reload, manager.PanelAmmoIndicator) = AmmoIndicators(canvas.transform);
    }

    /// <summary>The shots' bullets: the pool of Bullet copies (its prefab under an inactive holder, so that only the copies run), enough
    /// for an automatic's shots (10 a second) over a bullet's lifetime (5 s).</summary>
    static void BulletPool()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Add<PoolManager>("PoolManager").PollObjectList = new List<PollObject>
        {
            new PollObject { PollObjectType = PoolObjectType.Bullet, PollGameObject = Add<Bullet>("Bullet", prefabs.transform).gameObject, InitCount = 50 },
        };
    }

    /// <summary>The reload indicator and the ammo panel, each with the Text under it that the shooting controller reads.</summary>
    static (Image reload, GameObject ammo) AmmoIndicators(Transform canvas)
    {
        var reload = Add<Image>("CooldownIndicator_Reload", canvas);
        Add<Text>("Text", reload.transform);
        var ammo = Add<RectTransform>("PanelAmmoIndicator", canvas).gameObject;
        Add<Text>("Text", ammo.transform);
        return (reload, ammo);
    }

    /// <summary>The shooting range's targets (the tutorial shows the first, then two at once, then the fourth).</summary>
    public const int TutorialTargets = 4;

    /// <summary>Where the targets stand, in front of the player (at the origin, looking along z).</summary>
    public static readonly Vector3[] TargetPositions = { new Vector3(0f, 0f, 10f), new Vector3(-3f, 0f, 12f), new Vector3(3f, 0f, 12f), new Vector3(0f, 0f, 20f) };

    /// <summary>A ragdoll's body part the shots hit: a box collider of the size on "ColliderLayer" with its BodyColliderScript.</summary>
    static MLSpace.BodyColliderScript BodyCollider(string name, Transform parent, MLSpace.BodyParts part, int index, Vector3 size)
    {
        var body = Add<MLSpace.BodyColliderScript>(name, parent);
        body.bodyPart = part;
        body.index = index;
        body.gameObject.layer = LayerMask.NameToLayer("ColliderLayer");
        body.gameObject.AddComponent<BoxCollider>().size = size;
        return body;
    }

    /// <summary>A battle map: BattleSceneManager (MobsManager, GrenadeManager and BattleSceneUtils beside it), the GUI canvas with the
    /// battle context, the map's managers and settings, the player, the "SpawnPoints" and "HitBoxGameObject" roots MobsManager finds.</summary>
    public static void BuildBattleMap()
    {
        var manager = Add<BattleSceneManager>("BattleSceneManager");
        manager.gameObject.AddComponent<MobsManager>();
        manager.gameObject.AddComponent<GrenadeManager>();
        manager.gameObject.AddComponent<BattleSceneUtils>();
        var canvas = Add<Canvas>("CanvasGUI");
        Holder(canvas.gameObject, typeof(BattleSceneMainContext));
        manager.CanvasGUI = canvas.gameObject;
        (manager.CooldownIndicator_Reload, manager.PanelAmmoIndicator) = AmmoIndicators(canvas.transform);
        BulletPool();
        foreach (var type in new[] { typeof(SceneSettings), typeof(SpawnPointsManager), typeof(NightVisionManager), typeof(ChangePositionManager), typeof(BattleSoundManager),
                     typeof(StatisticHistoryManager) })
            Add(type, type.Name);
        // The battle's player sends its turns and aim (rotateEvent, targetingEvent) from the FPS camera it watches.
        var camera = BuildPlayer().FPSCamera;
        camera.gameObject.AddComponent<TranformNetworkRotate>().TransformObserve = camera.transform;
        new GameObject("SpawnPoints");
        new GameObject("HitBoxGameObject");
        BattleSceneSetup.CompleteBattleMap(manager.GetComponent<MobsManager>());
    }

    /// <summary>The player prefab as a scene holds it: PlayerPrefabController with its controllers, the FPS camera (with its animator)
    /// and a gun for each weapon type, each with its WeaponData and the point the loaded model hangs on, and the zoom's scope planes.</summary>
    public static PlayerPrefabController BuildPlayer()
    {
        var player = new GameObject("Player");
        var controller = player.AddComponent<PlayerPrefabController>();
        controller.FPSPlayerController = player.AddComponent<FPSPlayerController>();
        // The drag's turning speed (degrees a centimetre), as the mouse's.
        controller.FPSPlayerController.SensitivityX = 5f;
        controller.FPSPlayerController.SensitivityY = 2f;
        controller.ShootingController = player.AddComponent<ShootingController>();
        controller.ZoomController = player.AddComponent<ZoomController>();
        controller.DragRecognizer = player.AddComponent<DragRecognizer>();
        controller.PlayersDataBattle = player.AddComponent<PlayersDataBattle>();
        controller.GunSound = player.AddComponent<GunSound>();
        controller.FPSCamera = Add<Camera>("FPSCamera", player.transform);
        controller.FPSCamera.tag = "MainCamera";
        controller.FPSCamera.gameObject.AddComponent<Animator>();
        controller.GunList = new List<Gun>();
        foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
        {
            if (type == WeaponType.None) continue;
            var gun = Add<Gun>(type.ToString(), controller.FPSCamera.transform);
            gun.TypeWeapon = type;
            gun.WeaponData = gun.gameObject.AddComponent<WeaponData>();
            gun.WeaponData.WeaponType = type;
            gun.WeaponData.WeaponPointRoot = new GameObject("WeaponPointRoot").transform;
            gun.WeaponData.WeaponPointRoot.SetParent(gun.transform, false);
            controller.GunList.Add(gun);
        }
        // The scope's planes: the zoom controller shows the scope image on one and the scope mesh on the other.
        controller.ZoomController.Plane3D = Add<MeshRenderer>("Plane3D", player.transform).gameObject;
        controller.ZoomController.ScopePlane3D = Add<MeshFilter>("ScopePlane3D", player.transform).gameObject;
        return controller;
    }

    // ---- Resources prefabs ----

    /// <summary>"CanvasModaleWindow": ModaleWindowsController and, for each window type, the window prefab with its Msg script.</summary>
    public static GameObject BuildCanvasModaleWindow()
    {
        var root = new GameObject("CanvasModaleWindow");
        root.AddComponent<Canvas>();
        var controller = root.AddComponent<ModaleWindowsController>();
        controller.ImageBack = Add<Image>("ImageBack", root.transform).gameObject;
        // The window prefabs: kept inactive beside the controller, so that only the copies it opens run.
        var windows = new GameObject("Windows").transform;
        windows.SetParent(root.transform);
        windows.gameObject.SetActive(false);
        foreach (var field in typeof(ModaleWindowsController).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(GameObject)))
        {
            var script = WindowScript(field.Name);
            if (script == null) continue;
            var window = new GameObject(field.Name);
            window.transform.SetParent(windows);
            var msg = window.AddComponent(script);
            field.SetValue(controller, window);
            // The VIP windows' item slots, three a list, as their prefabs hold them.
            if (field.Name.Contains("Vip"))
                foreach (var slots in script.GetFields().Where(f => f.FieldType == typeof(List<ContextHolder>)))
                    for (int i = 0; i < 3; i++) ((List<ContextHolder>)slots.GetValue(msg)).Add(Add<ContextHolder>("Slot" + i, window.transform));
        }
        return root;
    }

    static readonly Dictionary<string, string> WindowScriptNames = new Dictionary<string, string>
    {
        { "InfoSystem", "MsgInfo" }, { "InfoFrontLoadingScreenSystem", "MsgInfoFrontLoadingScreen" }, { "AbilityUnlock", "MsgAilityUnlock" },
        { "SetplayerName", "MsgSetPlayerName" }, { "YouKikedFromSquad", "MsgYouKickedFromSquad" },
    };

    static Type WindowScript(string field)
    {
        var name = WindowScriptNames.TryGetValue(field, out var n) ? n : "Msg" + field;
        return typeof(ModaleWindowsController).Assembly.GetType(name);
    }

    /// <summary>"MasterAudio": the audio manager with the lobby's playlist controller.</summary>
    public static GameObject BuildMasterAudio()
    {
        var root = new GameObject("MasterAudio");
        var audio = root.AddComponent<MasterAudio>();
        audio.musicPlaylists.Add(new MasterAudio.Playlist { playlistName = "Lobby" });
        var playlist = Add<PlaylistController>("LobbyPlaylistController", root.transform);
        playlist.startPlaylistName = "Lobby";
        return root;
    }

    // ---- helpers ----

    internal static T Add<T>(string name, Transform parent = null) where T : Component => (T)Add(typeof(T), name, parent);

    static Component Add(Type type, string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
    }

    internal static ContextHolder Holder(GameObject go, Type contextType)
    {
        var holder = go.AddComponent<ContextHolder>();
        holder.ContextType = contextType;
        return holder;
    }
}
