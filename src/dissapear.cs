/*
 * Swings the material colour between colorStart and colorEnd each frame, with alpha lowered by
 * 0.5.
 */
using UnityEngine;

public class dissapear : MonoBehaviour
{
    float alpha;
    private float duration = 1f;
    public Renderer rend;
    public Color colorStart = Color.red;
    public Color colorEnd = Color.green;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        lerpAlpha();
    }

    void lerpAlpha()
    {
        // With duration 1, lerp climbs from 0 to 1 and back every 2 seconds.
        float lerp = Mathf.PingPong(Time.time, duration) / duration;
        rend.material.color = Color.Lerp(colorStart, colorEnd, lerp);
        rend.material.color -= new Color(0f, 0f, 0f, 0.5f);
    }
}
