/*
 * At start, moves the assigned BackGround transform under this object; setting parent this way
 * keeps its world position.
 */
using UnityEngine;

public class SetChildScopeMask : MonoBehaviour
{
    public Transform BackGround;

    void Start()
    {
        BackGround.parent = transform;
    }
}
