using UnityEngine;

/// <summary>
/// Sits on the root of a weapon prefab. It names the bones the player prefab and the shooting code
/// attach to, and paints the weapon: each CamouflageLogic under it (one per renderer) mixes the
/// camouflage texture into its materials. A camouflage is named by its texture string from the
/// balance data, which is the CamouflageType name of an entry in the camouflages bundle
/// (GameEnvironment.GetCamouflagesData); CamouflageLogic takes that entry's position in the list.
/// </summary>
public class PrefabWeaponLogic : MonoBehaviour
{
    public Transform WeaponHolderBone;
    public Transform HandBone_L;
    public Transform TracerRootPoint;

    /// <summary>
    /// Paints after two end-of-frame waits, for a weapon model that has just been instantiated.
    /// </summary>
    public void SetСamouflageTexture(string camouflageTexture)
    {
        int camouflageIndex = GetCamouflageIndex(camouflageTexture);
        if (camouflageIndex < 0)
        {
            return;
        }

        foreach (CamouflageLogic camouflageLogic in GetComponentsInChildren<CamouflageLogic>(true))
        {
            StartCoroutine(camouflageLogic.SetCamouflageTexture(camouflageIndex));
        }
    }

    public void SetСamouflageTextureNow(string camouflageTexture)
    {
        int camouflageIndex = GetCamouflageIndex(camouflageTexture);
        if (camouflageIndex < 0)
        {
            return;
        }

        foreach (CamouflageLogic camouflageLogic in GetComponentsInChildren<CamouflageLogic>(true))
        {
            camouflageLogic.SetCamouflageTextureNow(camouflageIndex);
        }
    }

    /// <summary>
    /// Puts the weapon's own textures back.
    /// </summary>
    public void SetСamouflageDefault()
    {
        foreach (CamouflageLogic camouflageLogic in GetComponentsInChildren<CamouflageLogic>(true))
        {
            camouflageLogic.SetDefaultTexture();
        }
    }

    /// <summary>
    /// -1 (with an error in the log) when the bundle is not loaded or holds no such camouflage.
    /// </summary>
    private int GetCamouflageIndex(string camouflageTexture)
    {
        var camouflagesData = GameEnvironment.Instance.GetCamouflagesData();
        if (camouflagesData == null)
        {
            Debug.LogError("PrefabWeaponLogic: camouflages bundle not loaded");
            return -1;
        }

        int camouflageIndex = camouflagesData.FindIndex(c => c.CamouflageType.ToString() == camouflageTexture);
        if (camouflageIndex < 0)
        {
            Debug.LogErrorFormat("PrefabWeaponLogic: camouflage [{0}] not found in the camouflages bundle", camouflageTexture);
        }
        return camouflageIndex;
    }
}
