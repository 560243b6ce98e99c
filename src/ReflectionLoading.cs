using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps the renderer's material "_Cube" texture for the cubemap listed for the active scene at
/// Start, and restores the original texture on destroy.
/// </summary>
[Serializable]
public class LevelData
{
    public string SceneName;
    public Cubemap CubemapWeapon;
}

public class ReflectionLoading : MonoBehaviour
{
	private Material MaterialWeapon;

	private Texture CubemapWeaponOriginal;

	public List<LevelData> LevelData = new List<LevelData>();

    // Use this for initialization
    void Start ()
	{
		// Renderer.material gives this renderer its own material instance, so the swap does not
		// alter the shared material asset.
		MaterialWeapon = GetComponent<Renderer>().material;

		CubemapWeaponOriginal = MaterialWeapon.GetTexture("_Cube");

		var setcubemap = LevelData.Find(f => f.SceneName == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		if (setcubemap != null)
		{
			MaterialWeapon.SetTexture ("_Cube", setcubemap.CubemapWeapon);
		}
	}

    private void OnDestroy()
    {
		if (CubemapWeaponOriginal)
			MaterialWeapon.SetTexture ("_Cube", CubemapWeaponOriginal);
    }
}
