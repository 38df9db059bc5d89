/*
 * Evaluates a quadratic Bézier curve from three control points; sidePosition bends the path
 * without lying on it.
 */
using UnityEngine;

public class CurveBezierData {
	public Vector3 startPosition;
	public Vector3 sidePosition;
	public Vector3 finishPosition;

	public Vector3 GetCurrentPosition(float factor) {
		// At factor 0.5 the weights are 0.25, 0.5 and 0.25.
		return Mathf.Pow(1.0f - factor, 2.0f) * startPosition + 2.0f * (1.0f - factor) * factor * sidePosition + Mathf.Pow(factor, 2.0f) * finishPosition;
	}

	public override string ToString() {
		return string.Format("[CurveBezierData startPosition:{0} sidePosition:{1} finishPosition:{2}]", startPosition, sidePosition, finishPosition);
	}
}
