/*
 * Component whose OnEnable and OnDisable hooks currently have empty bodies.
 */
using DG.Tweening;
using UnityEngine;

public class ObjectTransparencyControl : MonoBehaviour
{
    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }
}
