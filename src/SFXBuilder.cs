using System.Collections.Generic;
using UnityEngine;

public static class SFXBuilder {

	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	// Loads each zone's clip from Resources and keeps it by name.
	public static void loadSFX(string[] names) {
		foreach (string name in names) {
			clips[name] = (AudioClip)Resources.Load("sfx/" + name);
		}
	}

	// Places an instance of the audio prefab, its AudioSource playing the named clip.
	public static void placeSFX(string name, Vector3 position, Transform prefab) {
		Transform t = (Transform)GameObject.Instantiate(prefab);
		t.position = position;
		AudioSource source = (AudioSource)t.gameObject.GetComponent("AudioSource");
		source.clip = clips[name];
		source.Play();
	}
}
