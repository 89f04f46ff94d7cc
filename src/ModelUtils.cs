using UnityEngine;

public class ModelUtils {

	// Per axis, the factor that brings the model's renderer bounds to one unit.
	public static Vector3 getModelScaleFactor(GameObject g) {
		Vector3 size = g.renderer.bounds.size;
		return new Vector3(1f / size.x, 1f / size.y, 1f / size.z);
	}
}
