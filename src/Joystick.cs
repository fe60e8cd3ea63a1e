using UnityEngine;

/// <summary>
/// The player's stick: x turns, y moves, each from -1 to 1.
/// </summary>
public class Joystick : MonoBehaviour {
	[HideInInspector]
	public Vector2 joystickValue;

	public void GetJoystickValue(){
		this.joystickValue = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}
}
