/*
 * Bobs the object 0.2 units above and below its starting height and rolls it up to 3 degrees, both
 * following one sine wave.
 */
using UnityEngine;

public class Boat : MonoBehaviour {
	private float waveSpeed = 1.0f;
	private float moveDis = 0.2f;

	private float orgY;

	// Use this for initialization
	void Start () {
		// Baseline height: the bob is added to this stored value rather than the current y, so the
		// motion never drifts.
		orgY = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = new Vector3(transform.position.x,orgY + moveDis * Mathf.Sin(Time.time * waveSpeed),transform.position.z);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,3 * Mathf.Sin(Time.time * waveSpeed+1.5f));
	}
}
