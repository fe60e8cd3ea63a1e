using UnityEngine;

/// <summary>
/// Shared curves and facing tests.
/// </summary>
public static class MyTool {
	public static AnimationCurve ANIMATIONCURVE_EASE_IN_OUT = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	/// <summary>
	/// Cosine of the flat angle between me's facing and the way to target, within [-1, 1].
	/// </summary>
	public static float AtMyForward(Transform me, Transform target) {
		Vector3 way = target.position - me.position;
		Vector3 facing = me.forward;
		way.y = 0f;
		facing.y = 0f;
		return Mathf.Clamp(Vector3.Dot(facing.normalized, way.normalized), -1f, 1f);
	}

	/// <summary>
	/// Whether target is on me's right.
	/// </summary>
	public static bool AtMyRight(Transform me, Transform target) {
		return Vector3.Dot(me.right, target.position - me.position) > 0f;
	}
}
