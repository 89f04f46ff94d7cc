// Plays the Unity engine's part for the game, and no more: it builds what the game's scene holds,
// adds blank placeholder assets to the stand-in's Resources under the names that level.ag uses,
// steps frames, and walks the Player to each point given.
//   dotnet run --project example -- example/level.ag X,Y,Z ...
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Seconds passed to each Scene.Step, so it is also the Time.deltaTime the game's behaviours
	/// see on every frame.
	/// </summary>
	public const float FRAME = 0.02f;
	/// <summary>
	/// Distance walked per frame, so the Player moves WALK / FRAME = 12.5 units a second.
	/// </summary>
	public const float WALK = 0.25f;

	public static void Main(string[] args) {
		// Nothing is read from the level until the first Scene.Step, because that step is what
		// sends Start to the behaviours added in BuildScene.
		GameObject player = BuildScene(args[0]);
		Scene.Step(FRAME);
		// GameObject.Find skips inactive objects; GetComponent by name returns a Component, so the
		// cast is needed to reach the Registry fields.
		Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
		Console.WriteLine("Title: " + r.gameTitle);
		Console.WriteLine("Objectives: " + r.firstObj + ", " + r.secondObj);
		// Clones of the piece template only; the templates themselves were moved into Resources
		// and are not in the scene.
		Console.WriteLine("Floor pieces: " + Named("piece(Clone)").Count(g => g.renderer != null && g.transform.localScale.y < 1));
		Console.WriteLine("Walls: " + Named("piece(Clone)").Count(g => g.transform.localScale.y == 5));
		Console.WriteLine("Scenery models: " + (Named("rock(Clone)").Length + Named("tree(Clone)").Length));
		Console.WriteLine("Placed sounds: " + Scene.objects.Count(g => g.GetComponent<AudioSource>() != null));
		Console.WriteLine("Entities: " + Entities().Length);
		// Named is used rather than GameObject.Find because Find skips inactive objects, and these
		// cameras may be switched off; an absent camera throws on [0].
		Console.WriteLine("Objective cameras active: " + Named("_ObjectiveCam1")[0].active + ", " + Named("_ObjectiveCam2")[0].active);

		foreach (string point in args.Skip(1)) {
			// Invariant culture keeps '.' as the decimal point on any locale; a point with fewer
			// than three values throws.
			float[] xyz = point.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			Vector3 target = new Vector3(xyz[0], xyz[1], xyz[2]);
			// The exact Equals test ends the loop because MoveTowards returns the target itself
			// once it is within WALK; from (3,1,3) to (3,1,4) the Player passes 3.25, 3.5 and
			// 3.75, then lands on 4 exactly.
			while (!player.transform.position.Equals(target)) {
				player.transform.position = Vector3.MoveTowards(player.transform.position, target, WALK);
				// Stepping after every move lets triggers along the path fire, not just at the end
				// point.
				Scene.Step(FRAME);
			}
			Console.WriteLine("At " + target + ": score " + Registry.SCORE + ", level complete " + Registry.LEVEL_COMPLETE + ", player alive " + Registry.PLAYER_ALIVE);
			foreach (GameObject e in Entities()) {
				Console.WriteLine("  " + e.tag + " [" + string.Join(", ", e.components.OfType<MonoBehaviour>().Select(c => c.GetType().Name)) + "] at " + e.transform.position);
			}
		}
	}

	/// <summary>
	/// Exact name match over every scene object, inactive ones included; clones carry the "(Clone)"
	/// suffix.
	/// </summary>
	public static GameObject[] Named(string name) {
		return Scene.objects.Where(g => g.name == name).ToArray();
	}

	/// <summary>
	/// Active objects only, enemies listed before pickups, each group in scene order.
	/// </summary>
	static GameObject[] Entities() {
		return GameObject.FindGameObjectsWithTag("Enemy").Concat(GameObject.FindGameObjectsWithTag("Pickup")).ToArray();
	}

	// The game's scene and its assets; returns the Player.
	public static GameObject BuildScene(string levelFile) {
		new GameObject("_Registry").AddComponent<Registry>();
		new GameObject("_PlacementBuilder").AddComponent<PlacementBuilder>();
		new GameObject("GeometryParent");
		new GameObject("_ObjectiveCam1");
		new GameObject("_ObjectiveCam2");

		LevelGridBuilder builder = new GameObject("_LevelGridBuilder").AddComponent<LevelGridBuilder>();
		builder.piece = new GameObject("piece");
		builder.piece.AddComponent<Renderer>().material = new Material();
		builder.piece.AddComponent<BoxCollider>();
		// Resources.Add takes a GameObject out of the scene, so the template is neither stepped
		// nor counted.
		Resources.Add("piece", builder.piece);
		builder.audioPrefab = new GameObject("audio");
		builder.audioPrefab.AddComponent<AudioSource>();
		Resources.Add("audio", builder.audioPrefab);

		foreach (string texture in new[] { "stone_floor", "stone_wall", "grass_floor", "hedge_wall" }) {
			Resources.Add("textures/" + texture, new Texture2D(1, 1) { name = texture });
		}
		foreach (string sound in new[] { "drips", "wind" }) {
			Resources.Add("sfx/" + sound, new AudioClip { name = sound });
		}
		Resources.Add("skybox/dusk", new Material { name = "dusk" });
		foreach (string model in new[] { "rock", "tree", "ghost", "gem" }) {
			GameObject g = new GameObject(model);
			// A 4-unit bounds size makes ModelUtils.getModelScaleFactor give 0.25 per axis, which
			// PlacementBuilder doubles to a 0.5 scale.
			g.AddComponent<Renderer>().bounds = new Bounds(new Vector3(0, 2, 0), new Vector3(4, 4, 4));
			Resources.Add("Assets/Models/" + model + ".prefab", g);
		}
		GameObject creature = new GameObject("creature");
		creature.AddComponent<Rigidbody>();
		// A trigger box plus a Rigidbody, so the stub's Step fires OnTriggerEnter when the
		// Player's solid box starts to overlap a placed entity.
		creature.AddComponent<BoxCollider>().isTrigger = true;
		Resources.Add("prefabs/creature", creature);

		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<BoxCollider>();
		// The Player has no Rigidbody; only Main moves it, by setting its position.
		player.transform.position = new Vector3(3, 1, 3);

		// levelFile must be set before the first Scene.Step, when Start is sent.
		new GameObject("Importer").AddComponent<Importer>().levelFile = levelFile;
		return player;
	}
}
