/*
 * Shows or hides one weapon's scope object, logging an error with this object's name when none is
 * assigned.
 */
using UnityEngine;

public class ScopeLogic : MonoBehaviour 
{
    public WeaponType WeaponType;
    public GameObject WeaponScopeObj;

    public void SetActiveScope(bool isActive)
    {
        if(WeaponScopeObj != null)
        {
            WeaponScopeObj.SetActive(isActive);
        }
        else
        {
            Debug.LogErrorFormat("There is no scope for {0}", transform.name);
        }
    }
}
