/*
 * Loads gun prefabs from the weapons/guns/ bundle folder, reports the Gun bundle type, and carries
 * a weapon type alongside the download.
 */
using System;

/// <summary>
/// Loader for weapons
/// </summary>
public class LoaderGun : LoaderBundles
{
    private WeaponType _weaponType;

    public LoaderGun() : base()
    {
    }

    public override string GetResourcesPath()
    {
        string resourcesPath = "_Prefabs/Weapons/Guns/";
        return resourcesPath;
    }

    /// <summary>
    /// Stores the weapon type before starting the shared load, so the completion callback can read
    /// it back through GetWeaponType after casting the LoaderBundles it receives.
    /// </summary>
    public void LoadAsset(string prefabName, string urlBundles, UnityEngine.AssetBundleManifest manifest, WeaponType weaponType, Action<LoaderBundles> onLoadAsset)
    {
        _weaponType = weaponType;
        LoadAsset(prefabName, urlBundles, manifest, onLoadAsset);
    }

    public override string GetBundlePath()
    {
        string bundlePath = "weapons/guns/";
        return bundlePath;
    }

    public override BundleType GetBundleType()
    {
        BundleType type = BundleType.Gun;
        return type;
    }

    public WeaponType GetWeaponType()
    {
        return _weaponType;
    }
}
