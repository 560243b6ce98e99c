/*
 * When NetController.Instance exists at Start, assigns the texture of the LevelData entry named
 * like the active scene as main texture of this object's material and, if WeaponGameObject is set,
 * of the weapon's material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LevelDataTexture
{
    public string SceneName;
    public Texture DefuseTexture;
}

public class LevelTextureLoading : MonoBehaviour
{
    public List<LevelDataTexture> LevelData = new List<LevelDataTexture>();
    public GameObject WeaponGameObject;

    private Material _material;
    private Material _materialWeapon;

    List<string> _noAmbientLevelsList;

    void Start()
    {
        _noAmbientLevelsList = new List<string>(System.Enum.GetNames(typeof(NoAmbientLevels)));
        if(NetController.Instance != null)
        {                
            ApplySceneTexture();
        }
    }

    void ApplySceneTexture()
    {        
        string currentSceneName = SceneManager.GetActiveScene().name;

        // Renderer.material gives this renderer its own material instance, so the shared asset is
        // not altered.
        _material = GetComponent<Renderer>().material;

        if (WeaponGameObject)
        {
            _materialWeapon = WeaponGameObject.GetComponent<Renderer>().material;
        }
        else
        {
            Debug.LogWarning("WeaponGameObject not set in LevelTextureLoading");
        }

        {
            // Find returns the first match, so duplicate scene names use the first; no match
            // leaves both materials unchanged.
            var levelTexture = LevelData.Find(f => f.SceneName == currentSceneName);
            if (levelTexture != null)
            {
                _material.mainTexture = levelTexture.DefuseTexture;
                if (_materialWeapon)
                {
                    _materialWeapon.mainTexture = levelTexture.DefuseTexture;
                }
            }
        }
        
    }

}
