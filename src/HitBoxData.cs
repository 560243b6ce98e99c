/*
 * Data on a hit box: id, position type, spawn type and a player object. GetTracePoint casts a ray
 * from the box toward a TracePlane-layer collider. The ray's direction comes from the yaw of the
 * TracePlane transform.
 */
using UnityEngine;

public class HitBoxData : MonoBehaviour
{
    public int Id;
    [HideInInspector] public GameObject PlayerGO;

    public SpawnPointPosType PosType; 
    public SpawnPointType Type;
    public Transform TracePlane;
    public bool ShowGizmo;

    private const float _rotateDefault = 180f;
    private float _angle;
    private Vector3 _planeDir;
    private int _mask;
    private RaycastHit _rhit;
    private Ray _currentRay;

    private void Awake()
    {
        // The gizmo flag is forced off on wake, whatever the inspector value.
        ShowGizmo = false;
        // Restricts the raycast to colliders on the TracePlane layer.
        _mask = LayerMask.GetMask("TracePlane");
    }

    // Use this for initialization
    private void Start()
    {
    }

    public Vector3 GetTracePoint()
    {
        // The yaw is offset by 180 before rotating Vector3.back. A yaw of 180 gives (0,0,-1), and
        // a yaw of 270 gives an angle of 90 and a direction of (-1,0,0).
        _angle = TracePlane.eulerAngles.y - _rotateDefault;
        _planeDir = Quaternion.Euler(0, _angle, 0) * Vector3.back;
        _currentRay = new Ray(transform.position, _planeDir);
        // The ray reaches up to 200 units.
        if (Physics.Raycast(_currentRay, out _rhit, 200, _mask))
        {
            return _rhit.point;
        }

        // A miss returns the origin, which a caller cannot tell apart from a real hit at (0,0,0).
        return Vector3.zero;
    }
}
