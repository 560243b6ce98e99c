/*
 * Component that holds a public hit counter hidden from the Inspector.
 */
using UnityEngine;

public class tempHitCount : MonoBehaviour
{
    [HideInInspector]
	public int HitCount;
}
