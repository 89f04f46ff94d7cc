using UnityEngine;

public class Collectible : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		
		//disable update if the input is paused
		if (Registry.INPUT_PAUSED)
		{
			return;
		}
		
		if (other.gameObject.tag == "Player") {
			GameObject.Destroy (this.gameObject);
			// The object is destroyed first, but the increment still runs in this call.
			Registry.SCORE ++;
		}
	}
}
