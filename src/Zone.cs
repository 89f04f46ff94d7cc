/*
 * A zone's scenery and sound names, textures and loaded scenery model.
 */
using UnityEngine;

public class Zone {

	public string scenery;
	public string sfx;
	public Texture2D floorTexture;
	public Texture2D wallTexture;
	public Scenery3D final_scenery;
}
