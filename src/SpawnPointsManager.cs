/*
 * Holds static gizmo settings: a sphere size and a visibility flag.
 */
using UnityEngine;

public class SpawnPointsManager : MonoBehaviour {
    public static float SphereSize;
    public static bool ShowGizmos = false;
}
