using UnityEngine;

public static class Maths {
	// Vectors shorter than this count as none.
	public const float GreaterEpsilon = 0.0001f;

	/// <summary>
	/// Frame-rate independent damping: smoothing is the share of the gap left after one second.
	/// </summary>
	public static Vector3 LerpDamp(Vector3 from, Vector3 to, float smoothing, float dt){
		return Vector3.Lerp(from, to, 1f - Mathf.Pow(smoothing, dt));
	}

	/// <summary>
	/// Brings an angle into [0, 360).
	/// </summary>
	public static float NormalizeAnglePositive360Degs(float angle){
		angle = angle % 360f;
		return angle < 0f ? angle + 360f : angle;
	}
}
