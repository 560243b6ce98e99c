/*
 * Logs "OnEnable" and "OnDisable" as errors each time the component is enabled or disabled.
 */
using UnityEngine;

public class testonly : MonoBehaviour
{
    void OnEnable()
    {
        Debug.LogError("OnEnable");
    }

    void OnDisable()
    {
        Debug.LogError("OnDisable");
    }
}
