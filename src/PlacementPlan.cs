using System.Collections.Generic;
using UnityEngine;

// One entry per placement spec in each list.
public class PlacementPlan {

	public List<GameObject> prefabs = new List<GameObject>();
	public List<GameObject> model = new List<GameObject>();
	public List<List<string>> components = new List<List<string>>();
	public List<string> tags = new List<string>();
}
