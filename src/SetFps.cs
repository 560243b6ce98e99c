/*
 * Once at start, asks Unity to aim for a frame rate set in the inspector, 20 by default.
 */
using UnityEngine;

public class SetFps : MonoBehaviour
{
    public int TargetFps = 20;

    private void Start()
    {
        Application.targetFrameRate = TargetFps;
    }
}
