/*
 * Fixed-length vector of doubles with indexed access, copying from another vector, a brace-wrapped
 * text form and in-place multiplication by a MatrixN.
 */
using System;
public class VectorN
{
    double[] v;
    public VectorN(int n){
        v = new double[n];
    }
    int size(){
        return v.Length; 
    }
    public double get(int j){
        return v[j]; 
    }
    public void set(int j, double f){
        v[j] = f; 
    }
    public void set(VectorN vec){
		for (int i = 0;i < size();i++)
            set(i,vec.get(i));
    }
    /// <summary>
    /// For example, components 1, 2 and 3 give "{1,2,3}".
    /// </summary>
    public string toString(){
        string s = "{";
        for(int i = 0; i < size(); i++)
            s = s + (i == 0? "" : ",") + get(i);
        return s + "}";
    }
    /// <summary>
    /// Computes matrix times vector into a temporary, so every row reads the original components,
    /// then copies the result back. The matrix needs at least size() rows and columns.
    /// </summary>
    public void transform(MatrixN mat){
		VectorN tmp = new VectorN(size());
        double sum;
        for (int i=0; i < size(); i++)
        {
            sum = 0.0;
            for (int k=0; k < size(); k++)
            {
                sum += mat.get(i,k)*get(k);
            }
            tmp.set(i,sum);
        }
        this.set(tmp);
    }
    double distance(VectorN vec){
        double dx, dy, d=0.0;
        for(int i=0;i<size();i++)
        {
            dx = vec.get(0) - get(0);
            dy = vec.get(1) - get(1);
            d+= dx*dx + dy*dy;
        }
        return Math.Sqrt(d);
    }
}
