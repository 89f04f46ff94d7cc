using UnityEngine;

public class PlacementBuilder : MonoBehaviour {

	// For spec k, an instance of its prefab at each of its positions, tagged, with its components
	// added by name and an instance of its model as a child.
	public void build(Placement placement, PlacementPlan plan) {
		for (int k = 0; k < placement.entPlacements.Count; k++) {
			foreach (Vector3 position in placement.entPlacements[k]) {
				GameObject e = (GameObject)Instantiate(plan.prefabs[k]);
				e.transform.position = position;
				e.tag = plan.tags[k];
				foreach (string component in plan.components[k]) {
					e.AddComponent(component);
				}

				// Scaled as Importer scales the objective previews.
				GameObject m = (GameObject)Instantiate(plan.model[k]);
				Vector3 colliderScale = ModelUtils.getModelScaleFactor(m);
				m.transform.localScale = new Vector3(colliderScale.x * 2f, colliderScale.x * 2f, colliderScale.x * 2f);
				m.transform.position = position;
				m.transform.parent = e.transform;
			}
		}
	}
}
