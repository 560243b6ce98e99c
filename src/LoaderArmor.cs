/*
 * Points the shared bundle loader at armor content: downloads come from the armor/ server folder,
 * the resources path is _Prefabs/Armor/, and the loader reports the Armor bundle type.
 */
using UnityEngine;
/// <summary>
/// Loader for armor
/// </summary>
public class LoaderArmor : LoaderBundles
{
    public LoaderArmor() : base()
    {
    }

    public override string GetResourcesPath()
    {
        string resourcesPath = "_Prefabs/Armor/";
        return resourcesPath;
    }

    public override string GetBundlePath()
    {
        string bundlePath = "armor/";
        return bundlePath;
    }

    public override BundleType GetBundleType()
    {
        BundleType type = BundleType.Armor;
        return type;
    }
}
