/*
 * On any key press or click other than Escape and Home, casts a ray through the mouse position up
 * to 100 units, moves the ball marker 0.2 above the hit point and turns the player toward it.
 */
using UnityEngine;

public class ScreenPoint : MonoBehaviour {
	private const float max_distance = 100.0f;

	private Camera cam;
	private RaycastHit hitt;

	public Transform player ;
	public Transform ball;
	 void Start(){
		 cam = Camera.main;
		 hitt = new RaycastHit();
	}

	 void Update(){
		if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.Escape) && !Input.GetKeyDown(KeyCode.Home)) {
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			Physics.Raycast(ray, out hitt, max_distance);
			if(hitt.transform != null) {
				ball.position = new Vector3(hitt.point.x, hitt.point.y + 0.2f, hitt.point.z);
				player.GetComponent<Player>().TurnToEnemy(ball);
			}
		}
	}
}
