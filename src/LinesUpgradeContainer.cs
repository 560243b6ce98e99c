/*
 * Holds an UpgradeTypes value and three Transform references assigned in the Inspector.
 */
using UnityEngine;

public class LinesUpgradeContainer : MonoBehaviour
{
    public UpgradeTypes type;
    public Transform line;
    public Transform tip;

    public Transform baseLine;
}
