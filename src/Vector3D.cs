/// <summary>
/// Four-element vector; the three-argument set fills x, y, z and fixes w at 1.0.
/// </summary>
public class Vector3D : VectorN
{
    public Vector3D() : base(4)
    {
    }
    public void set(double x, double y, double z, double w)
    {
        set(0, x);
        set(1, y);
        set(2, z);
        set(3, w);
    }
    public void set(double x, double y, double z)
    {
        set(x, y, z, 1.0);
    }
}
