/*
 * When the player enters this trigger while input is not paused, input is paused and the registry
 * marks the player dead.
 */
using UnityEngine;

public class KillTarget : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{

		//disable update if the input is paused
		if (Registry.INPUT_PAUSED)
		{
			return;
		}
		Debug.Log ("Collision! " + other.gameObject);
		
		if (other.gameObject.tag == "Player") {
			Debug.Log ("Game Over!");
			Registry.SetInputPaused(true);
			Registry.PLAYER_ALIVE = false;
		}
	}
}
