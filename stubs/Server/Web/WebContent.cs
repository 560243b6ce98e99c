// Stand-in for the game's web content (router.json, asset bundles, localisation files): what WebHost serves, built from the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// URL layout (paths only; the host part is ignored):
///   /source/router.json                           router.json from data/router.json, "{web}" and serverPORT 0 filled in
///   /bundles/&lt;platform&gt;/&lt;platform&gt;                the bundle manifest (a bundle holding the AssetBundleManifest)
///   /bundles/&lt;platform&gt;/version.txt                 "1.&lt;sha&gt;", the sha the bundle file names carry
///   /bundles/&lt;platform&gt;/&lt;dir&gt;/&lt;name&gt;_&lt;sha&gt;.unity3d   a bundle the manifest lists
///   /localization/&lt;file&gt;                         a file of data/localization/
/// Bundles are JSON documents {"assets":[{"name","type",...}]} of blank placeholder assets, generated at start-up
/// from the balance: the camouflage textures, the weapon and armour models, the battle maps.
/// </summary>
public sealed class WebContent
{
    private readonly string _dataDir;
    private readonly Dictionary<string, byte[]> _bundles = new Dictionary<string, byte[]>(StringComparer.Ordinal);
    private readonly byte[] _manifest;

    /// <summary>The text of version.txt: "1." and the sha that every bundle file name carries.</summary>
    public string BundlesVersion { get; }

    public WebContent(string dataDir)
    {
        _dataDir = Path.GetFullPath(dataDir);
        JObject balance = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "staticBalance.json")));

        SortedDictionary<string, JObject> bundles = BundlesFor(balance);
        string sha = Hex(SHA1.HashData(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(bundles)))).Substring(0, 12);
        BundlesVersion = "1." + sha;

        JObject hashes = new JObject();
        foreach (KeyValuePair<string, JObject> bundle in bundles)
        {
            string name = bundle.Key + "_" + sha + ".unity3d";
            byte[] bytes = Encoding.UTF8.GetBytes(bundle.Value.ToString(Formatting.None));
            _bundles[name] = bytes;
            hashes[name] = Hex(MD5.HashData(bytes));
        }
        _manifest = Json(Bundle(new JObject
        {
            ["name"] = "AssetBundleManifest", ["type"] = "AssetBundleManifest", ["bundles"] = hashes
        }));
    }

    /// <summary>The bundle names (without sha) and contents the balance calls for.</summary>
    private static SortedDictionary<string, JObject> BundlesFor(JObject balance)
    {
        SortedDictionary<string, JObject> bundles = new SortedDictionary<string, JObject>(StringComparer.Ordinal);

        // LoaderCamouflage loads "camouflages" from camouflages/: a GameObject whose CamouflagesBundle lists the
        // textures in CamouflageType order (cam_1, cam_2, ...), and the textures themselves.
        List<string> textures = balance["weaponCamouflages"].Concat(balance["armoryCamouflages"])
            .Select(c => (string) c["texture"]).Where(t => !string.IsNullOrEmpty(t)).Distinct()
            .OrderBy(t => t.Length).ThenBy(t => t, StringComparer.Ordinal).ToList();
        JArray list = new JArray(textures.Select(t => new JObject {["CamouflageType"] = t, ["CamouflageTexture"] = t}));
        JArray camouflageAssets = new JArray(GameObject("camouflages", new JObject {["type"] = "CamouflagesBundle", ["CamouflagesList"] = list}));
        foreach (string texture in textures)
        {
            camouflageAssets.Add(new JObject {["name"] = texture, ["type"] = "Texture2D"});
        }
        bundles["camouflages/camouflages"] = new JObject {["assets"] = camouflageAssets};

        // LoaderGun: weapons/guns/<model3d> for the lobby and <model3d>_battle for battles; LoaderArmor: armor/<model3d>.
        foreach (string model in Models(balance, "weapon"))
        {
            // InfoGunPrefab names the weapon the lobby shows (LobbySceneManager.EnableGun).
            JObject info = Component("InfoGunPrefab");
            info["weaponId"] = balance["weapon"].First(w => (string) w["model3d"] == model)["id"];
            bundles["weapons/guns/" + model] = Bundle(GameObject(model, Component("PoolPoint"), Component("PrefabWeaponLogic"), info));
            bundles["weapons/guns/" + model + "_battle"] = Bundle(GameObject(model + "_battle", Component("PrefabWeaponLogic"), Component("Animator")));
        }
        foreach (string model in Models(balance, "armory"))
        {
            JObject info = Component("InfoArmorPrefab"); // the armour the lobby shows (LobbySceneManager.EnableArmor)
            info["armorId"] = balance["armory"].First(a => (string) a["model3d"] == model)["id"];
            bundles["armor/" + model] = Bundle(GameObject(model, Component("PoolPoint"), info));
        }

        // LoaderScene: scenes/<name>; a scene bundle holds no assets, only the scene's name.
        IEnumerable<string> scenes = balance["rooms"].Select(r => (string) r["roomId"]).Concat(new[] {"Lobby", "level_tutorial"});
        foreach (string scene in scenes.Distinct())
        {
            bundles["scenes/" + scene] = new JObject {["assets"] = new JArray(), ["scenes"] = new JArray(scene)};
        }
        return bundles;
    }

    private static IEnumerable<string> Models(JObject balance, string list)
    {
        return balance[list].Select(w => (string) w["model3d"]).Where(m => !string.IsNullOrEmpty(m)).Distinct();
    }

    private static JObject GameObject(string name, params JObject[] components)
    {
        return new JObject {["name"] = name, ["type"] = "GameObject", ["components"] = new JArray(components)};
    }

    private static JObject Component(string type)
    {
        return new JObject {["type"] = type};
    }

    private static JObject Bundle(params JObject[] assets)
    {
        return new JObject {["assets"] = new JArray(assets)};
    }

    /// <summary>The response for a request path.</summary>
    public WebResponse Get(string path, int webPort, int sfsPort)
    {
        string[] parts = path.Trim('/').Split('/');
        if (path == "/source/router.json")
        {
            return Router(webPort, sfsPort);
        }
        if (parts.Length >= 3 && parts[0] == "bundles")
        {
            string platform = parts[1];
            string rest = string.Join("/", parts, 2, parts.Length - 2);
            if (rest == platform)
            {
                return new WebResponse(200, "application/octet-stream", _manifest);
            }
            if (rest == "version.txt")
            {
                return new WebResponse(200, "text/plain", Encoding.UTF8.GetBytes(BundlesVersion));
            }
            return _bundles.TryGetValue(rest, out byte[] bundle)
                ? new WebResponse(200, "application/octet-stream", bundle)
                : WebResponse.Text(404, "no bundle " + rest);
        }
        if (parts.Length >= 2 && parts[0] == "localization")
        {
            return DataFile(Path.Combine("localization", string.Join("/", parts, 1, parts.Length - 1)));
        }
        return WebResponse.Text(404, "not found");
    }

    /// <summary>data/router.json with "{web}" replaced by this host's address and serverPORT 0 by the SmartFox port.</summary>
    private WebResponse Router(int webPort, int sfsPort)
    {
        string file = Path.Combine(_dataDir, "router.json");
        if (!File.Exists(file))
        {
            return WebResponse.Text(404, "no router");
        }
        JObject router = JObject.Parse(File.ReadAllText(file));
        foreach (JValue value in router.Descendants().OfType<JValue>().ToList())
        {
            if (value.Type == JTokenType.String && ((string) value).Contains("{web}"))
            {
                value.Value = ((string) value).Replace("{web}", "http://127.0.0.1:" + webPort);
            }
            else if (value.Parent is JProperty property && property.Name == "serverPORT" && value.Type == JTokenType.Integer && (long) value == 0)
            {
                value.Value = sfsPort;
            }
        }
        return new WebResponse(200, "application/json", Json(router));
    }

    /// <summary>A file under the data folder; names that would leave it are refused.</summary>
    private WebResponse DataFile(string relative)
    {
        string full = Path.GetFullPath(Path.Combine(_dataDir, relative));
        if (!full.StartsWith(_dataDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
        {
            return WebResponse.Text(404, "not found");
        }
        string type = full.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "text/plain";
        return new WebResponse(200, type, File.ReadAllBytes(full));
    }

    private static byte[] Json(JToken token)
    {
        return Encoding.UTF8.GetBytes(token.ToString(Formatting.None));
    }

    private static string Hex(byte[] bytes)
    {
        return Convert.ToHexString(bytes).ToLowerInvariant();
    }
}

/// <summary>One answer of the web host: status, content type and body.</summary>
public sealed class WebResponse
{
    public int Status { get; }
    public string ContentType { get; }
    public byte[] Body { get; }

    public WebResponse(int status, string contentType, byte[] body)
    {
        Status = status;
        ContentType = contentType;
        Body = body;
    }

    public static WebResponse Text(int status, string text)
    {
        return new WebResponse(status, "text/plain", Encoding.UTF8.GetBytes(text));
    }
}
