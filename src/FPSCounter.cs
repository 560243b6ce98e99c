/*
 * Shows frames per second on this object's Text, recomputed every frequency seconds by a
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    private Text textOut;
    public float frequency = 0.5f;

    private void Start()
    {
        // The coroutine runs up to its first wait before returning, so textOut is assigned before
        // the first write.
        StartCoroutine(FPS());
        textOut = GetComponent<Text>();
    }

    private IEnumerator FPS()
    {
        for (;;)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Example: 30 frames over 0.5 real seconds gives 60.
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

            textOut.text = FramesPerSec.ToString() + " fps";
        }
    }
}
