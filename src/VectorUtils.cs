/*
 * Intersects the infinite lines AB and CD. S and T return the fractions along each line, both
 * within 0 to 1 when the segments cross.
 */
using UnityEngine;

public static class VectorUtils {
	public static bool LinesIntersect(Vector2 A, Vector2 B, Vector2 C, Vector2 D, out float S, out float T) {
	    if ((A.x == B.x && A.y == B.y) || (C.x == D.x && C.y == D.y)) {
	        //Fail if either line is undefined.
			S = T = 0.0f;
	        return false;
	    }
		float x1 = B.x-A.x; 
		float y1 = B.y-A.y; 
		float x2 = D.x-C.x; 
		float y2 = D.y-C.y; 
		float x3 = A.x-C.x; 
		float y3 = A.y-C.y; 
		float slope = y2*x1-x2*y1;
		S = x2*y3-y2*x3; 
		T = x1*y3-y1*x3; 
		if (slope == 0) {
			if (S == 0 || T == 0) {
				return true; 
			} 
			else { 
				return false; 
			} 
		} 
		// A(0,0) B(2,0) C(1,-1) D(1,1) gives slope 4, S 0.5 and T 0.5.
		S = S/slope; 
		T = T/slope; 
		return true;
	}
}
