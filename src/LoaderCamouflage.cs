/*
 * Points the shared bundle loader at camouflage content: downloads come from the camouflages/
 * server folder, the resources path is _Prefabs/Camouflage/, and the loader reports the
 * Camouflages bundle type.
 */
using UnityEngine;
/// <summary>
/// Loader for camouflages
/// </summary>
public class LoaderCamouflage : LoaderBundles
{
    public LoaderCamouflage() : base()
    {
    }

    public override string GetResourcesPath()
    {
        string resourcesPath = "_Prefabs/Camouflage/";
        return resourcesPath;
    }

    public override string GetBundlePath()
    {
        string bundlePath = "camouflages/";
        return bundlePath;
    }

    public override BundleType GetBundleType()
    {
        BundleType type = BundleType.Camouflages;
        return type;
    }
}
