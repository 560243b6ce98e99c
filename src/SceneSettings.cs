/*
 * Holds per-scene camera, weapon and pitch-limit settings as inspector fields, and on Start picks
 * between two water objects.
 */
using UnityEngine;

[System.Serializable]
public struct PitchAngle{
	public float Min;
	public float Max;

	public PitchAngle(float min, float max)
	{
		Min = min;
		Max = max;
	}
}

public class SceneSettings : MonoBehaviour
{
	public GameObject CameraSceneViewGO;
	public GameObject DefaultWater;
	public GameObject SimpleWater;
	public WeaponType Weapon;

	public float FPSCameraFOV = 60;
	public float FPSCameraNear = 3f;
	public float FPSCameraFar = 450f;

	public PitchAngle PitchAngleX = new PitchAngle(-25, 25);
	public PitchAngle PitchAngleY = new PitchAngle(-60, 60);

	void Start() {
		// Runs only with a battle manager using mobile input and both water objects assigned;
		// otherwise both stay as set in the scene.
		if (BattleSceneManager.Instance != null && BattleSceneManager.Instance.MobileInput && DefaultWater != null && SimpleWater != null)
		{

			// graphicsShaderLevel is the shader model times ten, so 20 means shader model 2.0;
			// below it the simple water is shown.
			if (SystemInfo.graphicsShaderLevel >= 20)
			{
				DefaultWater.SetActive(true);
				SimpleWater.SetActive(false);
			}
			else {
				DefaultWater.SetActive(false);
				SimpleWater.SetActive(true);
			}
		}
	}
}
