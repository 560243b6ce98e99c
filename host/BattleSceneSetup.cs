// What a battle map's scene file would hold beyond SceneSetup.BuildBattleMap: the player prefab (PlayerPrefabController
// with its controllers and a gun slot per weapon type), and on the lobby's down panel the battle button's blink parts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BattleSceneSetup
{
    /// <summary>The player prefab of a battle map: PlayerPrefabController, its controllers (placeholders) and the guns.</summary>
    public static void CompleteBattleMap(MobsManager mobs)
    {
        CompleteMobs(mobs);
        var player = new GameObject("Player");
        var prefab = player.AddComponent<PlayerPrefabController>();
        prefab.FPSPlayerController = player.AddComponent<FPSPlayerController>();
        prefab.PlayersDataBattle = player.AddComponent<PlayersDataBattle>();
        var camera = new GameObject("FPSCamera");
        camera.transform.SetParent(player.transform, false);
        prefab.FPSCamera = camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        prefab.GunList = new List<Gun>();
        foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
        {
            if (type == WeaponType.None) continue;
            var gun = new GameObject(type.ToString()).AddComponent<Gun>();
            gun.transform.SetParent(player.transform, false);
            gun.TypeWeapon = type;
            var root = new GameObject("RootWeaponPoint");
            root.transform.SetParent(gun.transform, false);
            gun.WeaponData = gun.gameObject.AddComponent<WeaponData>();
            gun.WeaponData.WeaponType = type;
            gun.WeaponData.WeaponPointRoot = root.transform;
            prefab.GunList.Add(gun);
        }
    }

    /// <summary>MobsManager's parts: the hit box template ("HitBoxGameObject" with its collider, renderer and bonus) and the mob prefab.</summary>
    static void CompleteMobs(MobsManager mobs)
    {
        var hitBox = GameObject.Find("HitBoxGameObject");
        hitBox.layer = LayerMask.NameToLayer("HitBox");   // the layer the shots' ray is cast on
        hitBox.AddComponent<MeshRenderer>();
        hitBox.AddComponent<CapsuleCollider>();
        hitBox.AddComponent<HitBoxData>();
        new GameObject("Bonus") { layer = LayerMask.NameToLayer("Bonus") }.transform.SetParent(hitBox.transform, false);

        // The prefab is kept under an inactive holder, so that only its copies run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var mob = new GameObject("PlayerMob");
        mob.transform.SetParent(prefabs.transform, false);
        mob.AddComponent<Animator>();
        mob.AddComponent<PlayersDataBattle>();
        mob.AddComponent<RagDollTools>();
        mobs.PlayerMobPrefab = mob;
    }

    /// <summary>The lobby's "in battle" button with the blink controller and the attention effect the panel drives.</summary>
    public static void CompleteLobby()
    {
        var panel = UnityEngine.Object.FindObjectOfType<DownPanelController>();
        if (panel == null) return;
        var button = new GameObject("InBattleButton");
        button.transform.SetParent(panel.transform, false);
        panel.InBattleButton = button.AddComponent<Button>();
        button.AddComponent<ButtonController>();
        var effect = new GameObject("AttentionEffect");
        effect.transform.SetParent(button.transform, false);
        var attention = effect.AddComponent<UIAttentionEffectComponent>();
        attention.LeftArrow = Arrow("LeftArrow", effect.transform);
        attention.TopArrow = Arrow("TopArrow", effect.transform);
        attention.RightArrow = Arrow("RightArrow", effect.transform);
        attention.BottomArrow = Arrow("BottomArrow", effect.transform);
    }

    static RectTransform Arrow(string name, Transform parent)
    {
        var arrow = (RectTransform)new GameObject(name, typeof(Image)).transform;
        arrow.SetParent(parent, false);
        return arrow;
    }
}
