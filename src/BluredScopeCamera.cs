/*
 * Gives this object's camera the scopeBlurredTexture render texture from Resources when it has no
 * target texture, and logs an error if no camera exists.
 */
using UnityEngine;

public class BluredScopeCamera : MonoBehaviour
{
	public Camera FPSCamera;
	
	private Camera cameraBlured;
	
	void Start ()
	{
		cameraBlured = GetComponent<Camera>();
		
		if (!cameraBlured)
        {
            Debug.LogError("BluredScopeCamera not found");
            return;
        }
		
		if (!cameraBlured.targetTexture)
			cameraBlured.targetTexture = (Resources.Load("scopeBlurredTexture") as RenderTexture);
	}
	
	void Update ()
	{
	}
}
