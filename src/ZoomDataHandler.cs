using System.Collections.Generic;

/// <summary>
/// Zoom steps used without static data (offline and tutorial weapons), from the widest view to the
/// narrowest. A weapon's maximum zoom is matched against fovValue, so the list holds the default
/// weapon maximum of 10.
/// </summary>
public static class ZoomDataHandler
{
	public static List<ZoomData> ZoomList = new List<ZoomData>
	{
		new ZoomData { fovValue = 60f, zoom = 1f },
		new ZoomData { fovValue = 40f, zoom = 1.5f },
		new ZoomData { fovValue = 30f, zoom = 2f },
		new ZoomData { fovValue = 20f, zoom = 3f },
		new ZoomData { fovValue = 15f, zoom = 4f },
		new ZoomData { fovValue = 10f, zoom = 6f },
	};
}
