/*
 * Puts a camouflage pattern on the materials of this object's renderer and can restore their saved
 * textures. Both public methods first call CheckSave, which records for each material the material
 * itself, a second material holding its current texture, a copy made by
 * Utils.ResizeTextureCrunchedSupport at optimizeSize, and a blank square of that size. To apply
 * camouflage, the code passes that copy and the pattern fetched by type from GameEnvironment to a
 * Utils mixing helper. When a mask is set, it also passes the blank square and the mask resized in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class MaterialTexture
{
    public Material DefaultMat;
    public Material SaveMat = new Material(Shader.Find("Diffuse"));
    public Texture2D DefaultTexture;
    public Texture2D optimizeTexture;
   
    
}

public class CamouflageLogic : MonoBehaviour 
{
    public Texture2D MaskTexture;

	private Renderer render;
    private List<MaterialTexture> MaterialTexture = new List<MaterialTexture>();

    private int optimizeSize = 1024;

	void Awake () 
	{
		render = GetComponent<Renderer>();
        
        // Replaces the initial 1024 before the mask and any later copies are sized.
        optimizeSize = 512;
        MaskTexture = (Texture2D)Utils.ResizeTextureCrunchedSupport(MaskTexture, optimizeSize);
    }

    public void SetDefaultTexture()
    {
        Debug.Log("SetDefaultTexture");
        render = GetComponent<Renderer>();
        if (render)
        {
            List<Material> materiaSWeapon = render.materials.ToList();
            CheckSave(materiaSWeapon);

            foreach (Material mat in materiaSWeapon)
            {  
                    // A material without a record makes Find return null, and reading SaveMat then
                    // throws.
                    mat.mainTexture = MaterialTexture.Find(f => f.DefaultMat == mat).SaveMat.mainTexture;
            }    
        }
    }

    public void SetCamouflageTextureNow(int camouflageType)
    {
        render = GetComponent<Renderer>();
        if (render)
        {
            List<Material> materiaSWeapon = render.materials.ToList();
            CheckSave(materiaSWeapon);

            foreach (Material mat in materiaSWeapon)
            {
                
                Texture2D camouflageTexture = GameEnvironment.Instance.GetCamouflageTexture(camouflageType);
                if (camouflageTexture != null)
                {
                    // optimizeTexture is the resized original; DefaultTexture, the blank square,
                    // is used only on the masked path.
                    Texture2D defaultTexture = MaterialTexture.Find(f => f.DefaultMat == mat).optimizeTexture;
                    Texture2D defaultTextureMask = MaterialTexture.Find(f => f.DefaultMat == mat).DefaultTexture;
                    if (MaskTexture != null)
                    {
                        mat.mainTexture = Utils.SetGenerateMixedTexture(defaultTextureMask,defaultTexture, camouflageTexture, MaskTexture);
                    }
                    else
                    {
                        mat.mainTexture = Utils.GetGenerateMixedTexture(defaultTexture, camouflageTexture);
                    }
                }
                else
                {
                    Debug.LogError(camouflageType + " not found");
                }
            }
          
        }
    }

    public IEnumerator SetCamouflageTexture(int camouflageType)
    {
        // The two waits push the change to the end of the frame after the current one.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetCamouflageTextureNow(camouflageType);
    }

    void CheckSave(List<Material> materiaSWeapon)
    {
        // Records are added only when the counts differ, and they are appended to any old ones, so
        // Find returns the earliest match.
        if (MaterialTexture.Count() != materiaSWeapon.Count)
        {
            foreach (Material mat in materiaSWeapon)
            {  
                MaterialTexture MTx = new MaterialTexture();
                MTx.DefaultMat = mat;
                MTx.SaveMat.mainTexture = mat.mainTexture;
                MTx.optimizeTexture =
                    (Texture2D) Utils.ResizeTextureCrunchedSupport((Texture2D) mat.mainTexture, optimizeSize);
                MTx.DefaultTexture = new Texture2D(optimizeSize,optimizeSize);
                this.MaterialTexture.Add(MTx);
            }
            
        }
    }
}
