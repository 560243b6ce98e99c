/*
 * Draws a yellow 500-unit forward ray in the Scene view.
 */
using UnityEngine;


public class DrawGizmoForward : MonoBehaviour {

	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawRay(transform.position, transform.forward*500);
	}
}
