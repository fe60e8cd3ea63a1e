// Stand-in for NGUI's widgets and helpers (UISlider, UILabel, UIFollowTarget, NGUITools): only the members the
// scripts call.
using UnityEngine;

public class UISlider : MonoBehaviour {
	public float value = 1f;
}

public class UILabel : MonoBehaviour {
	public string text;
}

/// <summary>
/// Puts itself where the target shows through the game camera, mapped into the UI camera.
/// </summary>
public class UIFollowTarget : MonoBehaviour {
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate() {
		if (this.target) {
			transform.position = this.uiCamera.ViewportToWorldPoint(this.gameCamera.WorldToViewportPoint(this.target.position));
		}
	}
}

public static class NGUITools {
	/// <summary>
	/// Instantiates the prefab under the parent, with its local pose reset and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.layer = parent.layer;
		return go;
	}
}
