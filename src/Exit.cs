/*
 * Completes the level the first time the player enters this trigger: input pauses and the
 * registry's completion flag is set.
 */
using UnityEngine;

public class Exit : MonoBehaviour {

	public GUIText textPrefab;
	/// <summary>
	/// Set on first completion so later entries do nothing.
	/// </summary>
	private bool complete;

	void OnTriggerEnter(Collider other)
	{
		
		//disable update if the input is paused
		if (Registry.INPUT_PAUSED)
		{
			return;
		}

		if (other.gameObject.tag == "Player" && !complete) {
			Debug.Log ("Level Complete!");
			Registry.SetInputPaused(true);
			complete = true;
			Registry.LEVEL_COMPLETE = true;
		}
	}
}
