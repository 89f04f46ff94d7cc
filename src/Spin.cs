using UnityEngine;

// Turns the objective previews about the vertical axis.
public class Spin : MonoBehaviour {

	public float speed = 90.0f;

	void Update() {
		transform.Rotate(0, speed * Time.deltaTime, 0);
	}
}
