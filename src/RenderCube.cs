using UnityEngine;

/// <summary>
/// Rotation is tied to Time.time rather than accumulated, so the skybox angle is speed times
/// elapsed seconds, e.g. -0.6 * 100 s = -60 degrees.
/// </summary>
public class skyBoxRotation : MonoBehaviour
{

    public float skyRotationSpeed;
    // Use this for initialization
    void Start()
    {
        // Zero counts as unset, so a rotation speed of exactly zero cannot be chosen from the
        // inspector.
        if (skyRotationSpeed == 0)
        {
            skyRotationSpeed = (float)-0.6;
        }
    }

    // Update is called once per frame
    void Update()
    {
        RenderSettings.skybox.SetFloat("_Rotation", skyRotationSpeed * Time.time);
    }
}
public class meshWater : MonoBehaviour
{

    public Vector2 range = new Vector2(0.1f, 1.0f);
    public float speed = 1.0f;
    float[] randomTimes;
    Mesh mesh;
    // Use this for initialization
    void Start()
    {
        // Reading MeshFilter.mesh gives this object its own mesh instance, so editing vertices
        // leaves other objects sharing the asset untouched.
        mesh = GetComponent<MeshFilter>().mesh;
        int i = 0;
        // One random period per vertex, drawn once, so each vertex keeps its own bob rate; the
        // array length must match the vertex count used in Update.
        randomTimes = new float[mesh.vertices.Length];
        while (i < mesh.vertices.Length)
        {
            randomTimes[i] = UnityEngine.Random.Range(range.x, range.y);
            i++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = this.mesh.vertices;
        Vector3[] normals = mesh.normals;
        int i = 0;
        while (i < vertices.Length)
        {
            // Each vertex height is set outright, not offset, so it swings between 0 and its own
            // period value; with speed 1 and period 0.5 it goes 0 to 0.5 and back every second.
            vertices[i].y = 1.0f * Mathf.PingPong(Time.time * speed, randomTimes[i]);
            i++;
        }
        this.mesh.vertices = vertices;
    }
}
public class blinkerScript : MonoBehaviour
{
    public float blinkTime;
    private float switchTime;
    private bool showStatus;

    // Use this for initialization
    void Start()
    {
        if (blinkTime == 0)
        {
            print("You have forgotten to assign bkinking time for this object. It's 3 seconds by default");
            blinkTime = 3;
        }
        // switchTime counts down each frame, so the first toggle comes blinkTime seconds after
        // this object starts.
        switchTime = blinkTime;
    }

    // Update is called once per frame
    void Update()
    {
        switchTime -= Time.deltaTime;
        if (switchTime <= 0)
        {
            if (showStatus)
            {
                foreach (Transform child in gameObject.transform)
                {
                    // Every direct child needs a Renderer; a child without one makes GetComponent
                    // return null here.
                    child.GetComponent<Renderer>().enabled = true;
                }

                showStatus = false;
                switchTime = blinkTime;
            }
            else
            {
                foreach (Transform child in gameObject.transform)
                {
                    child.GetComponent<Renderer>().enabled = false;
                }
                showStatus = true;
                switchTime = blinkTime;
            }
        }
    }
}
public class acid_rotation : MonoBehaviour
{
    int randomRotateMultipier;
    // Use this for initialization
    void Start()
    {
        // The integer Range excludes the upper bound, so the speed is 2, 3 or 4 degrees per
        // second.
        randomRotateMultipier = UnityEngine.Random.Range(2, 5);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up * randomRotateMultipier * Time.deltaTime);
    }
}
