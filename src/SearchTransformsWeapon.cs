/*
 * Registers the weapon or armor animation entries for one model with the lobby's
 * AnimationsManager. Awake rebuilds the list from the ParentTransforms children. Start then
 * appends one AnimationsData per entry to the armor list or the weapon list, chosen by isArmor,
 * and fires ActionEndFillingListAnimationsData with that flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchTransformsWeapon : MonoBehaviour
{
    public bool isArmor;
    public List<TransformsWeaponData> ListTransformWeapon;
    public Transform ParentTransforms;

    private void Awake()
    {
        // Replaces any list set in the inspector, so only the children found here are used.
        ListTransformWeapon = new List<TransformsWeaponData>();
        for (int count = ParentTransforms.childCount, i = 0; i < count; i++)
        {
            // Takes one entry per direct child, in hierarchy order; deeper descendants are not
            // scanned.
            ListTransformWeapon.Add(ParentTransforms.GetChild(i).GetComponent<TransformsWeaponData>());
        }
    }

    private void Start()
    {
        List<AnimationsData> list;
        if (isArmor)
        {
            list = LobbySceneManager.Instance.AnimationsManager.animationsArmorData;
        }
        else
        {
            list = LobbySceneManager.Instance.AnimationsManager.animationsData;
        }
        
        foreach (TransformsWeaponData data in ListTransformWeapon)
        {
            list.Add(
                new AnimationsData()
                {
                    id = data.id,
                    Shop = data.Shop,
                    Show = data.Show,
                    Camuflage = data.Camuflage,
                    Statistic = data.Statistic 
                });
        }
        // Fires after every entry has been appended, so listeners see the complete list.
        LobbySceneManager.Instance.AnimationsManager.ActionEndFillingListAnimationsData.Invoke(isArmor);
    }
}
