/*
 * Composes 4×4 homogeneous transforms in place. Each rotation, translation or scale builds a fresh
 * Matrix3D, which the constructor starts from identity(), writes only the entries that step needs,
 * and folds it into this matrix through preMultiply. The result can be applied to a Vector3D
 * through VectorN.transform.
 */
using System;
public class Matrix3D : MatrixN
{
    public Matrix3D(): base(4) 
    {
        identity();
    }
    /// <summary>
    /// Writes cos and ±sin into rows and columns 1 and 2, so x is left alone. For theta = π/2, c is
    /// about 0 and s is 1.
    /// </summary>
    public void rotateX(double theta)
    {
        Matrix3D tmp = new Matrix3D();
        double c = Math.Cos(theta);
        double s = Math.Sin(theta);
        tmp.set(1, 1, c);
        tmp.set(1, 2, -s);
        tmp.set(2, 1, s);
        tmp.set(2, 2, c);
        preMultiply(tmp);
    }
    /// <summary>
    /// Uses rows and columns 0 and 2, with -s in row 2 and +s in row 0, which are the opposite
    /// places to rotateX and rotateZ.
    /// </summary>
    public void rotateY(double theta)
    {
        Matrix3D tmp = new Matrix3D();
        double c = Math.Cos(theta);
        double s = Math.Sin(theta);
        tmp.set(2, 2, c);
        tmp.set(2, 0, -s);
        tmp.set(0, 2, s);
        tmp.set(0, 0, c);
        preMultiply(tmp);
    }
    public void rotateZ(double theta)
    {
        Matrix3D tmp = new Matrix3D();
        double c = Math.Cos(theta);
        double s = Math.Sin(theta);
        tmp.set(0, 0, c);
        tmp.set(0, 1, -s);
        tmp.set(1, 0, s);
        tmp.set(1, 1, c);
        preMultiply(tmp);
    }
    /// <summary>
    /// The offsets go in column 3. They only move a point whose fourth component is 1, as
    /// Vector3D.set(x, y, z) supplies.
    /// </summary>
    void translate(double x, double y, double z)
    {
        Matrix3D tmp = new Matrix3D();
        tmp.set(0, 3, x);
        tmp.set(1, 3, y);
        tmp.set(2, 3, z);
        preMultiply(tmp);
    }
    void translate(Vector3D v)
    {
        translate(v.get(0), v.get(1), v.get(2));
    }
    void scale(double s)
    {
        Matrix3D tmp = new Matrix3D();
        tmp.set(0, 0, s);
        tmp.set(1, 1, s);
        tmp.set(2, 2, s);
        preMultiply(tmp);
    }
    /// <summary>
    /// Sets independent factors on the three diagonal entries and leaves entry (3,3) as it is.
    /// </summary>
    void scale(double r, double s, double t)
    {
        Matrix3D tmp = new Matrix3D();
        tmp.set(0, 0, r);
        tmp.set(1, 1, s);
        tmp.set(2, 2, t);
        preMultiply(tmp);
    }
    void scale(Vector3D v)
    {
        scale(v.get(0), v.get(1), v.get(2));
    }
}
