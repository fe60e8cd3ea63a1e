// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenRotation): only the members the scripts call.
using UnityEngine;

/// <summary>
/// Moves from where the object is to the target over the duration, in unscaled time so that it runs while the
/// game is paused. A new Begin on the same object starts again from where it is.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	public AnimationCurve animationCurve;
	float duration;
	float elapsed;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.enabled = true;
		return tween;
	}

	protected abstract void Sample(float factor);

	void Update() {
		this.elapsed += Time.unscaledDeltaTime;
		float factor = this.duration > 0f ? Mathf.Clamp01(this.elapsed / this.duration) : 1f;
		this.Sample(this.animationCurve != null ? this.animationCurve.Evaluate(factor) : factor);
		if (factor >= 1f) {
			this.enabled = false;
		}
	}
}

public class TweenPosition : UITweener {
	Vector3 from;
	Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}

	protected override void Sample(float factor) {
		transform.localPosition = Vector3.Lerp(this.from, this.to, factor);
	}
}

public class TweenRotation : UITweener {
	Quaternion from;
	Quaternion to;

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) {
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation;
		tween.to = rot;
		return tween;
	}

	protected override void Sample(float factor) {
		transform.localRotation = Quaternion.Slerp(this.from, this.to, factor);
	}
}
