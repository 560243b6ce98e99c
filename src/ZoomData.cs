/// <summary>
/// One zoom step: the camera field of view and the magnification shown for it.
/// </summary>
public class ZoomData
{
	public float fovValue;
	public float zoom;
}
