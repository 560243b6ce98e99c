/*
 * At start, swaps the body renderer's first material slot for the thermal material and leaves any
 * other slots as they were.
 */
using UnityEngine;

public class TermalVisionLogic : MonoBehaviour
{
    public Transform BodyTransform;
    public Material TermalMaterial;

    private Material[] _mats;

    void Start()
    {
        SetTermal();
    }

    private void SetTermal()
    {
        // The materials getter hands back a new array, so changing an element does nothing until
        // the array is written back below.
        _mats = BodyTransform.GetComponent<Renderer>().materials;
        _mats[0] = TermalMaterial;
        BodyTransform.GetComponent<Renderer>().materials = _mats;
    }
}
