/*
 * Controls which weapon upgrade icons are visible. SetActive switches on the icon that matches an
 * upgrade's type string. The tutorial methods force fixed sets of icons on or off and set button
 * flags on the lobby's weapon context. The attention helpers look for an effect component under
 * the damage or recoil icon and toggle it. SetActive never hides icons, so only the tutorial
 * methods hide them.
 */
using DG.Tweening;
using UnityEngine;

public class SetActiveContainerUpgardes : MonoBehaviour
{
    public GameObject Damage;
    public GameObject Accur;
    public GameObject Recoil;
    public GameObject Reloading;
    public GameObject Aim;

    /// <summary>
    /// The type keys map one to one: damage, noizeaccuracy, recoil, reload and zoom. A null upgrade
    /// or any other key leaves every icon as it is.
    /// </summary>
    public void SetActive(UpgradeContext item, WeaponUpgradesBalanceData upgrade)
    {
        if (upgrade != null)
        {
            bool boolActive = true;
            
            if(upgrade.type == "damage")
                Damage.SetActive(boolActive);
            if(upgrade.type == "noizeaccuracy")
                Accur.SetActive(boolActive);
            if(upgrade.type == "recoil")
                Recoil.SetActive(boolActive);
            if(upgrade.type == "reload")
                Reloading.SetActive(boolActive);
            if(upgrade.type == "zoom")
                Aim.SetActive(boolActive);
        }
    }

    public void SetActiveRecoilAttentionArrows(bool isActive)
    {
        // The true argument lets the search find an effect under inactive children; if none is
        // found, the call does nothing.
        UIAttentionEffectComponent attentionComponent = Recoil.GetComponentInChildren<UIAttentionEffectComponent>(true);
        if (attentionComponent)
        {
            attentionComponent.SetEffectActive(isActive);
        }
    }

    public void SetActiveDamageAttentionArrows(bool isActive)
    {
        UIAttentionEffectComponent attentionComponent = Damage.GetComponentInChildren<UIAttentionEffectComponent>(true);
        if (attentionComponent)
        {
            attentionComponent.SetEffectActive(isActive);
        }
    }

    public void SetTutorialActivOnly(bool isAttentionEffect = false)
    {
        Debug.Log("SetTutorialActivOnly");
        // Hides everything for players with fewer than 2 battles and a rank level below 3. For
        // example, 1 battle at rank 2 hides all icons, while 1 battle at rank 3 shows only damage.
        if (GameEnvironment.Instance.Player.GetBattlesCount() < 2 && GameEnvironment.Instance.Player.GetCurrentRankLevel() < 3)
        {
            SetTutorialHideAll();
            return;
        }
        Damage.SetActive(true);
        Accur.SetActive(false);
        Aim.SetActive(false);
        Recoil.SetActive(false);
        if (isAttentionEffect)
        {
            SetActiveDamageAttentionArrows(true);
        }
        Reloading.SetActive(false);
    }
    
    /// <summary>
    /// Unlike the first stage, this skips the battle and rank check, also shows recoil, and turns
    /// off the tutorial button.
    /// </summary>
    public void SetTutorialActivOnly2Stage(bool isAttentionEffect = false)
    {
        Debug.Log("SetTutorialActivOnly2Stage");
        Damage.SetActive(true);
        if (isAttentionEffect)
        {
            SetActiveDamageAttentionArrows(true);
        }
        Accur.SetActive(false);
        Aim.SetActive(false);
        Recoil.SetActive(true);
        Reloading.SetActive(false);
        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
    }

    /// <summary>
    /// Hides every upgrade icon and also hides the camouflage button.
    /// </summary>
    public void SetTutorialHideAll()
    {
        Debug.Log("SetTutorialHideAll");
        Damage.SetActive(false);
        Accur.SetActive(false);
        Aim.SetActive(false);
        Recoil.SetActive(false);
        Reloading.SetActive(false);
        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowCamouflageButton = false;
    }
    
    /// <summary>
    /// Hides every upgrade icon like SetTutorialHideAll, but keeps the camouflage button shown.
    /// </summary>
    public void SetTutorialHideUpgrades()
    {
        Debug.Log("SetTutorialHideUpgrades");
        Damage.SetActive(false);
        Accur.SetActive(false);
        Aim.SetActive(false);
        Recoil.SetActive(false);
        Reloading.SetActive(false);
        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowTutorialButtonView = false;
        LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowCamouflageButton = true;
    }
}
