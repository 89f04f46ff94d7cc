/*
 * Pushes this object's rigidbody away from the first object tagged Player while it is within 10
 * units, and zeroes its velocity otherwise. The player is looked up once and cached, and nothing
 * runs while Registry input is paused.
 */
using UnityEngine;

public class Avoid : MonoBehaviour {

	private GameObject player;
	public float speed = 3.0f;

	void Update() {
		//disable update if the input is paused
		if (Registry.INPUT_PAUSED)
		{
			return;
		}

		//attempt to cache player
		if(player == null) {
			GameObject[] prospect = GameObject.FindGameObjectsWithTag("Player");
			if(prospect.Length > 0) {
				this.player = prospect[0];
			} 
		}

		float distance = Vector3.Distance(transform.position, player.transform.position);
		((Rigidbody)this.gameObject.GetComponent ("Rigidbody")).AddForce (Vector3.zero, ForceMode.VelocityChange);

		//only flee if it's close
		if(distance < 10) {

			// A negative step makes MoveTowards move away from the player: with speed 3 and a 0.02
			// s frame the point lies 0.06 units farther off.
			Vector3 direction = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime * -1);
			direction -= transform.position;


			if(Mathf.Max(direction.x, direction.z) > speed) {
				direction.x = direction.x / Mathf.Max (direction.x, direction.z) * speed;
				direction.z = direction.z / Mathf.Max (direction.x, direction.z) * speed;
			}
				
			// Dropping the vertical part keeps the push on the ground plane; it is applied as a
			// velocity change each frame.
			direction = new Vector3(direction.x, 0, direction.z);
		
		
			((Rigidbody)this.gameObject.GetComponent ("Rigidbody")).AddForce (direction, ForceMode.VelocityChange);
		} else { //otherwise set it to idle
			((Rigidbody)this.gameObject.GetComponent ("Rigidbody")).velocity = new Vector3(0,0,0);
		}

	}
}
