// What a battle map's scene file would hold beyond SceneSetup.BuildBattleMap (the mobs' hit box template and prefab, the HUD's
// score number).
using UnityEngine;

public static class BattleSceneSetup
{
    /// <summary>A battle map's parts beyond SceneSetup.BuildBattleMap: the mobs and the player's HUD controller.</summary>
    public static void CompleteBattleMap(MobsManager mobs)
    {
        CompleteMobs(mobs);
        // The player's HUD: the hit score number (a Text with its head shot mark) it copies for each hit.
        var hud = new GameObject("PlayerContextController").AddComponent<PlayerContextController>();
        mobs.GetComponent<BattleSceneManager>().playerController = hud;
        hud.ScoreText = new GameObject("ScoreText", typeof(UnityEngine.UI.Text));
        new GameObject("HeadShot").transform.SetParent(hud.ScoreText.transform, false);
        hud.ScoreText.transform.SetParent(hud.transform, false);
        hud.ScoreText.SetActive(false);
    }

    /// <summary>MobsManager's parts: the hit box template ("HitBoxGameObject" with its collider, renderer and bonus with its collider) and the mob prefab.</summary>
    static void CompleteMobs(MobsManager mobs)
    {
        var hitBox = GameObject.Find("HitBoxGameObject");
        hitBox.layer = LayerMask.NameToLayer("HitBox");   // the layer the shots' ray is cast on
        hitBox.AddComponent<MeshRenderer>();
        hitBox.AddComponent<CapsuleCollider>();
        hitBox.AddComponent<HitBoxData>();
        new GameObject("Bonus", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Bonus") }.transform.SetParent(hitBox.transform, false);

        // The prefab is kept under an inactive holder, so that only its copies run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        mobs.PlayerMobPrefab = Mob("PlayerMob", prefabs.transform);
    }

    /// <summary>A mob as the prefab (and the tutorial's targets) hold it: its animator, battle data and ragdoll.</summary>
    public static GameObject Mob(string name, Transform parent)
    {
        var mob = new GameObject(name);
        mob.transform.SetParent(parent, false);
        mob.AddComponent<Animator>();
        mob.AddComponent<PlayersDataBattle>();
        mob.AddComponent<MLSpace.RagdollManagerHum>();
        var ragdoll = mob.AddComponent<RagDollTools>();
        // The ragdoll's parts: the body mesh, and the weapon (a physical body, kinematic while alive) in the hands.
        ragdoll.BodyMain = new GameObject("BodyMain", typeof(MeshRenderer)).transform;
        ragdoll.WeaponRoot = new GameObject("WeaponRoot", typeof(Rigidbody), typeof(BoxCollider)).transform;
        ragdoll.HeadFatalityTarget = new GameObject("HeadFatalityTarget").transform;
        ragdoll.HeadFatalityTarget.SetParent(mob.transform, false);
        ragdoll.BodyMain.SetParent(mob.transform, false);
        ragdoll.WeaponRoot.SetParent(mob.transform, false);
        return mob;
    }
}
