/*
 * Rotates this object to face the main camera every frame.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{

private Transform cameraTr;
private Transform tr;
void Start(){
	cameraTr = Camera.main.transform;
	tr=transform;
}
void Update(){
	tr.LookAt(cameraTr); 
}

}
