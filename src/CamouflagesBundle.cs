/*
 * Serializable pairs of camouflage type and texture, kept in a list on a component for editing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CamouflagesData
{
    public CamouflageType CamouflageType;
    public Texture2D CamouflageTexture;
}

public class CamouflagesBundle : MonoBehaviour
{
	public List<CamouflagesData> CamouflagesList = new List<CamouflagesData>();

   
}
