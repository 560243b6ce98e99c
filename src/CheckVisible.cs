/*
 * Logs every frame whether anObject's collider bounds lie at least partly inside the main camera's
 * view frustum.
 */
using UnityEngine;

public class CheckVisible : MonoBehaviour
{

	public GameObject anObject;

	Collider anObjCollider;
	Camera cam;
	Plane[] planes;

	void Start()
	{
		cam = Camera.main;
		anObjCollider = anObject.GetComponent<Collider>();
	}

	void Update()
	{
		// Recomputed each frame so that camera movement is picked up.
		planes = GeometryUtility.CalculateFrustumPlanes(cam);

		if (GeometryUtility.TestPlanesAABB(planes, anObjCollider.bounds))
			Debug.Log(anObjCollider.gameObject.name + " has been detected!");
		else
			Debug.LogError("Nothing has been detected");
	}
}
