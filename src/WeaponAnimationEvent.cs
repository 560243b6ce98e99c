/*
 * Exposes CreateShell, whose only effect is writing a debug log line.
 */
using UnityEngine;

public class WeaponAnimationEvent : MonoBehaviour
{
    public void CreateShell()
    {
        Debug.Log("CreateShell");
    }
}
