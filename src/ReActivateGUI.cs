using UnityEngine;
using System.Collections.Generic;

public class ReActivateGUI : MonoBehaviour {

	void Awake()
	{
		Reactivate();
	}

	/// <summary>
	/// Briefly activates every child, inactive ones included, then restores each one's prior state,
	/// so objects that start disabled still run Awake.
	/// </summary>
	void Reactivate()
	{
		var allTranform=transform.GetComponentsInChildren<Transform>(true);
		var allactive=new Dictionary<Transform, bool>();
		foreach (var aTransform in allTranform)
		{
			// Stores activeSelf, so a child active itself under an inactive
			// parent keeps its own flag.
			allactive.Add(aTransform, aTransform.gameObject.activeSelf);
			aTransform.gameObject.SetActive(true);
		}
		
		foreach (var aTransform in allTranform)
		{
			aTransform.gameObject.SetActive(allactive[aTransform]);
		}
		
		allactive = null;
	}
}
