/*
 * Moves this object straight toward the first Player-tagged object at speed units per second while
 * within 10 units, unless input is paused.
 */
using UnityEngine;

public class Chase : MonoBehaviour {

	private GameObject player;
	public float speed = 1.0f;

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
		
		if(distance < 10) {
			// Sets the position directly, outside physics; MoveTowards never overshoots the
			// player.
			transform.position = Vector3.MoveTowards(transform.position, player.transform.position, this.speed * Time.deltaTime);
		}
	}
}
