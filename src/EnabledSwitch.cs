/*
 * Invokes the On event each time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnabledSwitch : MonoBehaviour
{
    public UnityEvent On;

    private void OnEnable()
    {
        On.Invoke();
    }
}
