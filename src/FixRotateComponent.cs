/*
 * Pins the object's world rotation every frame to the one recorded in Awake.
 */
using UnityEngine;

public class FixRotateComponent : MonoBehaviour 
{
    Quaternion rotation;
    void Awake() 
    {
        rotation = transform.rotation;
    }

    void Update() 
    {
        transform.rotation = rotation;
    }
}
