/*
 * On each Fire1 press, spawns a copy of TracerGameObject at TraceFrom, turns it to face TraceTo
 * and destroys it after three seconds.
 */
using UnityEngine;

public class TraceBulletTest : MonoBehaviour 
{
    public GameObject TracerGameObject;
    public Transform TraceFrom;
    public Transform TraceTo;

	void Update() 
    {
        if (Input.GetButtonDown("Fire1"))
        {
            GameObject f = Instantiate(TracerGameObject, TraceFrom.position, Quaternion.identity);
            f.transform.LookAt(TraceTo.position);
            Destroy(f, 3f);
        }
	}
}
