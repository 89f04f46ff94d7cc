using UnityEngine;

// A zone's scenery model, loaded as Importer loads an entity model.
public class Scenery3D {

	private GameObject model;

	public Scenery3D(string path) {
		model = (GameObject)Resources.LoadAssetAtPath(path, typeof(GameObject));
	}

	public GameObject getModel() {
		return model;
	}

	public Vector3 getCenterOfModel() {
		return model.renderer.bounds.center;
	}
}
