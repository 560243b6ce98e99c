/*
 * A square matrix of doubles, stored as n row vectors of length n. Element access goes through the
 * row vectors. preMultiply computes mat times this matrix into a fresh matrix and then writes the
 * result back through set(i, row).
 */
using UnityEngine;

public class MatrixN {
	
	private VectorN[] v;
	
	public MatrixN(int n) {
		v = new VectorN[n];
		
		for( int i=0; i<n; i++ ) {
			v[i] = new VectorN(n);
		}
	}

	private int size() {
		return v.Length;
	}

	public double get(int i, int j) {
		return get(i).get(j);
	}

	public void set(int i,int j,double f) {
		v[i].set(j, f);
	}

	public VectorN get(int i) {
		return v[i];
	}

	public void set(int i,VectorN vec) {
		v[i].set(vec);
	}
	
	public void set(MatrixN mat) {
		for( int i=0;i<size();i++) {
			set(i,mat.get(i));
		}
	}
	
	public string toString() {
		string s = "{";
		for( int i =0; i<size(); i++) {
			s += (i==0?"":",") + get(i);
		}
		return s+"}";
	}
	
	public void identity() {
		for( int i=0; i<size(); i++) {
			for( int j=0; j<size(); j++) {
				set(j,i, (j==i?1:0));
			}
		}
	}

	/// <summary>
	/// The product goes into temp first because each output cell needs a whole column of old
	/// values, and writing in place would mix new values into later sums. Example:
	/// this=[[1,2],[3,4]] and mat=[[0,1],[1,0]] give [[3,4],[1,2]].
	/// </summary>
	public void preMultiply( MatrixN mat ) {
        MatrixN temp = new MatrixN(size());

        double s;
        for (int col = 0; col < size(); col++)
        {
            for (int row = 0; row < size(); row++)
            {
                s = 0;
                for (int k = 0; k < size(); k++)
                {
                    s += mat.get(row, k) * get(k, col);
                }
                temp.set(row, col, s);
            }
        }
			
		set(temp);
	}

	private void postMultiply(MatrixN mat) {
        MatrixN temp = new MatrixN(size());

        double s;
        for (int col = 0; col < size(); col++)
        {
            for (int row = 0; row < size(); row++)
            {
                s = 0;
                for (int k = 0; k < size(); k++)
                {
                    s += get(row, k) * mat.get(k, col);
                }
                temp.set(row, col, s);
            }
        }
		set(temp);
	}
}
