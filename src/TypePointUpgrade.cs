/*
 * Inspector-only data pairing a point transform with an upgrade type; it has no behavior of its
 * own.
 */
using UnityEngine;

public class TypePointUpgrade : MonoBehaviour
{
    public Transform transformPoint;
    public UpgradeTypes type;
}
