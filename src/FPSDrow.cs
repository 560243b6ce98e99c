using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average FPS over each interval of frequency seconds.
/// </summary>
public class FPSDrow : MonoBehaviour
{
    string sFPS = string.Empty;
    public float frequency = 1f;    // Measured per 1 second
    float accum;                    // FPS accumulated over the interval
    int frames;                     // Frames drawn over the interval
    int nbDecimal = 0;              // How many decimal do you want to display?
    Text objTextFPS;

    void Start()
    {
        objTextFPS = GetComponent<Text>();
        StartCoroutine(FPS());
    }

    void Update()
    {
        // Dividing by deltaTime gives the frame rate; scaling by timeScale makes a paused game
        // read 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }

    IEnumerator FPS()
    {
        while (true)
        {
            // Update the FPS
            float fps = accum / frames;
            // nbDecimal 0 gives format "f0", e.g. 59.7 shows as "60"; clamping keeps the format
            // string valid.
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

            accum = 0f;
            frames = 0;
            objTextFPS.text = sFPS;
            // Wait for a specified time interval
            yield return new WaitForSeconds(frequency);
        }
    }
}
