using System.Collections.Generic;
using UnityEngine;

public class Placement {

	// One list of positions per placement spec.
	public List<List<Vector3>> entPlacements;

	public Placement(Vector3 min, Vector3 max, int count) {
		entPlacements = new List<List<Vector3>>(count);
	}
}
