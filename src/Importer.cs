/*
 * Reads a level description file and turns it into the running scene. Each line equal to a section
 * header (#meta, #leveldata, #zonemap, #zone, #placement, #placementspec, #components, #positions)
 * starts a block whose following lines are consumed by advancing the loop index. Each #components
 * block labels whichever objective entity the latest #placementspec displayed. Results are
 * gathered into local plans, and only after the whole file is read are sounds loaded and the
 * LevelGridBuilder and PlacementBuilder scene objects asked to build them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
//Importer script, reads a level file and sets level geometry, placements

public class Importer : MonoBehaviour {

	public GUIText textPrefab;
	public string levelFile;
	// Use this for initialization
	void Start () {
		// levelFile is a file-system path read with File.ReadAllLines, not a Resources path.
		ParseAGFile(levelFile);
	}

	public void ParseAGFile(string filename) {

		string[] lines = File.ReadAllLines(filename);
		LevelGrid l = null;
		ZoneMap zm = null;
		ZonePlan zp = new ZonePlan ();
		Vector3 gameMin = Vector3.zero;
		Vector3 gameMax = Vector3.zero;
		Placement entPlacements = null;
		PlacementPlan pp = new PlacementPlan ();
		// Counts the placement specs given a display copy, so it only reaches 0, 1 or 2 and tells
		// #components which one it is labelling.
		int entSpecsCtr = 0;
		List<List<Vector3>> entPositionSpecs = new List<List<Vector3>> ();
		List<string> sfxLst = new List<string> ();

		for (int i = 0; i < lines.Length; i++) {

			//Skybox determination
			if(lines[i].Equals("#meta")){
				Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
				// The two lines after #meta are the title and the Resources path of the skybox
				// material.
				r.gameTitle = lines[++i];
				r.gameInstr = "Press Spacebar To Start";
				UnityEngine.RenderSettings.skybox = (Material)UnityEngine.Resources.Load(lines[++i]);
			//level geometry determination;
			} else if(lines[i].Equals("#leveldata")) {
				Debug.Log ("Parsed Level Data");
				// width and height according to zones i.e. level size
				int zone_width;
				int zone_height;
				int.TryParse (lines[++i], out zone_width);
				int.TryParse (lines[++i], out zone_height);

				// width and height according to tiles, i.e. granularity of level
				int tile_width;
				int tile_height;
				int.TryParse (lines[++i], out tile_width);
				int.TryParse (lines[++i], out tile_height);

				string line = lines[++i];
				int y = 0;

				l = new LevelGrid(tile_width, tile_height);

				// parse grid lines until we hit the next '#' tag
				while (!line.StartsWith("#")) {
					string [] tokens = line.Split(',');

					// Rows are expected to end with a comma: "1,0,2," splits into four tokens, the
					// empty last one is skipped, and tiles 1, 0 and 2 are stored. The row counter
					// y fills the grid's first index, and a token that fails to parse becomes tile
					// 0.
					for(int j = 0; j < tokens.Length - 1; j++) {
						int tilenum;
						int.TryParse(tokens[j], out tilenum);
						l.grid[y, j] = TileLibrary.getTile(tilenum);
					}
					// A line starting with '#' must follow the rows, otherwise this index runs
					// past the end of the array and throws.
					line = lines [++i];
					y++;
				}
				// Steps back onto the header just read so the for loop's increment lands on it and
				// that section is dispatched.
				i--;

			} else if(lines[i].Equals("#zonemap")) {
				Debug.Log ("Parsed ZoneMap Data");
				int zones_wide;
				int zones_tall;
				int zones_filled;
				int.TryParse (lines[++i], out zones_wide);
				int.TryParse (lines[++i], out zones_tall);
				int.TryParse (lines[++i], out zones_filled);

				zm = new ZoneMap(zones_wide, zones_tall, zones_filled);
				string line = lines [++i];
				int y = 0;

				// parse grid lines until we hit the next '#' tag
				while (!line.StartsWith("#")) {
					string [] tokens = line.Split(',');

					for(int j = 0; j < tokens.Length - 1; j++) {
						int zone_id;
						int.TryParse(tokens[j], out zone_id);
						// Zone ids index ZonePlan.zones in the order #zone sections appear, since
						// the builder looks zones up by this number.
						zm.map[y, j] = zone_id;
					}
					line = lines [++i];
					y++;
				}
				i--;
			//Zone Assets	
			} else if(lines[i].Equals("#zone")) {
				Debug.Log ("Parsed Zone Data");
				// A #zone block is five lines: scenery name, sound name, floor texture, wall
				// texture and final scenery spec; textures load from Resources under textures/.
				Zone z = new Zone();
				z.scenery = lines[++i];
				z.sfx = lines[++i];
				// The sound name is also collected so SFXBuilder can load all zone sounds in one
				// call after parsing.
				sfxLst.Add (lines[i]);

				//floor texture
				string floortex = lines[++i];
				Debug.Log(floortex);
				z.floorTexture = (Texture2D)Resources.Load("textures/"+floortex);

				//wall texture
				string walltex = lines[++i];
				Debug.Log(walltex);
				z.wallTexture = (Texture2D)Resources.Load("textures/"+walltex);

				z.final_scenery = new Scenery3D(lines[++i]);
			
				zp.zones.Add(z);
			//placement determination
			} else if(lines[i].Equals("#placement")) {
				//game geometry bounds
				string [] xyz = lines[++i].Split(',');
				float x,y,z;
				float.TryParse(xyz[0], out x);
				float.TryParse(xyz[1], out y);
				float.TryParse(xyz[2], out z);
				gameMin = new Vector3(x,y,z);
				xyz = lines[++i].Split(',');
				float.TryParse(xyz[0], out x);
				float.TryParse(xyz[1], out y);
				float.TryParse(xyz[2], out z);
				gameMax = new Vector3(x,y,z);
				//ignore placement distribution
				int placementDist;
				int.TryParse(lines[++i], out placementDist);
			//entity determination
			} else if(lines[i].Equals("#placementspec")) {

				//determine the entity
				pp.prefabs.Add((GameObject)UnityEngine.Resources.Load(lines[++i], typeof(GameObject)));
				// Logs the next line before the index advances, so it prints the same path the
				// model load below reads.
				Debug.Log (lines[i+1]);
				pp.model.Add((GameObject)UnityEngine.Resources.LoadAssetAtPath(lines[++i], typeof(GameObject)));
				Debug.Log (lines[i]);
				Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
				//cache the first two entities to display to objective cams
				if(!r.hasFirstObj) {

					//create model, scale the collider, place it
					GameObject g = (GameObject)GameObject.Instantiate(pp.model[entSpecsCtr]);
					Vector3 colliderScale = ModelUtils.getModelScaleFactor(g);
					// Uniform scale taken from the x component of the ModelUtils factor, doubled.
					g.transform.localScale = new Vector3(colliderScale.x * 2f, colliderScale.x * 2f, colliderScale.x * 2f);
					g.AddComponent("Spin");
					g.transform.position = new Vector3(0, 400, 5);
					r.hasFirstObj = true;

					entSpecsCtr++;

				} else if(!r.hasSecondObj) {

					//create model, scale the collider, place it
					GameObject g = (GameObject)GameObject.Instantiate(pp.model[entSpecsCtr]);
					Vector3 colliderScale = ModelUtils.getModelScaleFactor(g);
					g.transform.localScale = new Vector3(colliderScale.x * 2f, colliderScale.x * 2f, colliderScale.x * 2f);
					g.AddComponent("Spin");
					g.transform.position = new Vector3(0, 500, 5);
					r.hasSecondObj = true;

					entSpecsCtr++;
				}
			//component spec determination
			} else if(lines[i].Equals("#components")) {

				string line = lines[++i];

				List<string> components = new List<string>();

				while(!line.StartsWith("#")) {

					// Only KillTarget and Collectible set a label: a KillTarget entity is labelled
					// "Avoid" and a Collectible one "Collect", written to firstObj when one
					// display copy exists and secondObj when two do.
					if(line.Equals ("KillTarget")) {
						//if this is all the way through, it'll assign the last component's name
						if(entSpecsCtr == 1) {
							Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
							r.firstObj = "Avoid";
						} else if(entSpecsCtr == 2) {
							Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
							r.secondObj = "Avoid";
						}

					} else if(line.Equals ("Collectible")) {
						//if this is all the way through, it'll assign the last component's name
						if(entSpecsCtr == 1) {
							Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
							r.firstObj = "Collect";
						} else if(entSpecsCtr == 2) {
							Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
							r.secondObj = "Collect";
						}
					}

					// Every line, recognised or not, is kept as a component name for this spec.
					components.Add(line);
					line = lines[++i]; 


				}
				// One component list is added per #components block.
				pp.components.Add (components);
				i--;

			//individual entity placements
			} else if(lines[i].Equals("#positions")) {
				string line = lines[++i];

				List<Vector3> spec = new List<Vector3>();

				while(!line.StartsWith("#")) {
					// Each line is one x,y,z position; each #positions block becomes one list, and
					// the number of lists sets the Placement count below.
					string [] xyz = line.Split(',');
					float x,y,z;
					float.TryParse(xyz[0], out x);
					float.TryParse(xyz[1], out y);
					float.TryParse(xyz[2], out z);
					spec.Add (new Vector3(x,y,z));

					line = lines[++i]; 
				}
				i--;

				entPositionSpecs.Add(spec);
			}

		}
		// Bounds come from the last #placement block; if none appeared, both corners stay at zero.
		entPlacements = new Placement (gameMin, gameMax, entPositionSpecs.Count);
		entPlacements.entPlacements = entPositionSpecs;

		SFXBuilder.loadSFX (sfxLst.ToArray ());

		LevelGridBuilder b = (LevelGridBuilder)GameObject.Find ("_LevelGridBuilder").GetComponent ("LevelGridBuilder");
		// If #leveldata or #zonemap never appeared, null is passed for that argument.
		b.build (l,zm, zp);

		PlacementBuilder p = (PlacementBuilder)GameObject.Find ("_PlacementBuilder").GetComponent ("PlacementBuilder");
		// Tags Enemy and Pickup are added once, after parsing.
		pp.tags.Add ("Enemy");
		pp.tags.Add ("Pickup");
		p.build (entPlacements, pp);

		Registry rg = (Registry)GameObject.Find ("_Registry").GetComponent ("Registry");
		// Objective cameras with no display copy are switched off.
		if (!rg.hasFirstObj) {
			GameObject.Find ("_ObjectiveCam1").active = false;
		}

		if (!rg.hasSecondObj) {
			Debug.Log("No second object");
			GameObject.Find ("_ObjectiveCam2").active = false;
		}
	}

}
