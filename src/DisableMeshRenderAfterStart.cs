/*
 * Hides this object's mesh at start while the object stays active.
 */
using UnityEngine;


public class DisableMeshRenderAfterStart : MonoBehaviour {

	void Start () {
		MeshRenderer renderer = GetComponent<MeshRenderer>();
		if(renderer){
			renderer.enabled = false;
		}
	}


}
