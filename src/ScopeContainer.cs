/*
 * Holds inspector-assigned scope assets and has no logic of its own. It keeps three plane meshes
 * (circle, square and one for the AUG) and one scope image material per weapon, each under its own
 * inspector header.
 */
using UnityEngine;

#pragma warning disable 618
public class ScopeContainer : MonoBehaviour {
	[Header("Planes")]
	public Mesh planeCircle;
	public Mesh planeSquare;
	public Mesh planeAUG;

	[Header("Stayer")]
	public Material StayerScopeImage;

	[Header("M16")]
	public Material M16ScopeImage;

	[Header("L115")]
	public Material L115ScopeImage;

	[Header("L85")]
	public Material L85ScopeImage;

	[Header("Vintores")]
	public Material VintoresScopeImage;

	[Header("AK74")]
	public Material AK74ScopeImage;

	[Header("SVD")]
	public Material SVDScopeImage;

	[Header("Famas")]
	public Material FamasScopeImage;

	[Header("Orsis")]
	public Material OrsisScopeImage;

	[Header("AUG")]
	public Material AUGScopeImage;

	[Header("ARX160")]
	public Material ARX160ScopeImage;

	[Header("Scar")]
	public Material ScarScopeImage;

	[Header("ssg08")]
	public Material Ssg08ScopeImage;

	[Header("sv98")]
	public Material sv98ScopeImage;

	[Header("sr25")]
	public Material sr25ScopeImage;

	[Header("AKAlpha")]
	public Material AKAlphaScopeImage;

	[Header("DXL3")]
	public Material DXL3ScopeImage;

	[Header("HK416")]
	public Material HK416ScopeImage;
}
#pragma warning restore 618
