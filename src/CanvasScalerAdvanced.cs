/*
 * Chooses the CanvasScaler's reference resolution by screen aspect whenever the rect size changes,
 * including in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasScaler))]
public class CanvasScalerAdvanced : MonoBehaviour {

	private Vector2 problemVector = new Vector2 (1024, 768);
	private Vector2 normalVector = new Vector2(960, 640);
	private void OnRectTransformDimensionsChange()
	{
		var scaler = GetComponent<CanvasScaler>();
		var aspect = (float)Screen.width/ (float)Screen.height;
		// 1024x768 gives 1.33, below 1.5, so 1024x768; 1920x1080 gives 1.78, so 960x640.
		scaler.referenceResolution = aspect < 1.5f ? problemVector : normalVector;

	}

}
