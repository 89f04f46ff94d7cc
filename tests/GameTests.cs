/*
 * xUnit tests that drive the game's scripts through the stub engine: each test starts from an
 * empty scene and reset Registry statics, builds a few objects or the example's whole scene, steps
 * frames, and checks positions, tags, components and flags. Parallel runs are turned off because
 * the scene, Resources and Registry statics are shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test and keeps one
	/// test's objects, assets and flags out of the next.
	/// </summary>
	public GameTests() {
		Scene.Clear();
		Registry.INPUT_PAUSED = false;
		Registry.SCORE = 0;
		Registry.LEVEL_COMPLETE = false;
		Registry.PLAYER_ALIVE = true;
	}

	/// <summary>
	/// Read once from the build output folder, where level.ag must be copied.
	/// </summary>
	static readonly string LEVEL = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "level.ag"));

	// Builds the example's scene and lets the frame step start Importer on the level.
	static void Load(string level) {
		// BuildScene takes a path, so the level text goes through a temporary file.
		string file = Path.GetTempFileName();
		File.WriteAllText(file, level);
		Program.BuildScene(file);
		Scene.Step(0.02f);
	}

	static string[] Behaviours(GameObject g) {
		return g.components.OfType<MonoBehaviour>().Select(c => c.GetType().Name).ToArray();
	}

	/// <summary>
	/// Every object gets a Rigidbody; all but the Player get a trigger box, so a Player overlap
	/// fires OnTriggerEnter while two non-player objects only meet trigger to trigger. Behaviours
	/// are added by class name.
	/// </summary>
	static GameObject Make(string tag, Vector3 position, params string[] components) {
		GameObject g = new GameObject(tag);
		g.tag = tag;
		g.transform.position = position;
		g.AddComponent<BoxCollider>().isTrigger = tag != "Player";
		g.AddComponent<Rigidbody>();
		foreach (string c in components) g.AddComponent(c);
		return g;
	}

	[Fact]
	public void LoadsALevelThroughImporterStart() {
		// Cuts the level at its last #placementspec and closes it with #end, so no entities are
		// placed; Remove throws if the marker is missing.
		Load(LEVEL.Remove(LEVEL.LastIndexOf("#placementspec")) + "#end\n");
		Registry r = (Registry)GameObject.Find("_Registry").GetComponent("Registry");
		Assert.Equal("Crystal Caves", r.gameTitle);
		Assert.Equal("Avoid", r.firstObj);
		Assert.Null(r.secondObj);
		Assert.Equal("dusk", RenderSettings.skybox.name);
		GameObject preview = Scene.objects.Single(g => g.GetComponent<Spin>() != null);
		Assert.Equal(new Vector3(0, 400, 5), preview.transform.position);
		// Same scale rule as the placed models: bounds size 4 from Program gives 0.25, doubled to
		// 0.5.
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), preview.transform.localScale);
		Scene.Step(1);
		// Spin's 90 degrees a second over a one-second step.
		Assert.Equal(90, preview.transform.eulerAngles.y);
		Assert.True(Program.Named("_ObjectiveCam1")[0].active);
		Assert.False(Program.Named("_ObjectiveCam2")[0].active);
	}

	[Fact]
	public void BuildsTheGeometryWithEachZonesTextures() {
		Load(LEVEL);
		GameObject[] pieces = Program.Named("piece(Clone)");
		GameObject[] floors = pieces.Where(g => g.renderer != null && g.transform.localScale.y < 1).ToArray();
		GameObject[] walls = pieces.Where(g => g.transform.localScale.y == 5).ToArray();
		Assert.Equal(268, floors.Length);
		Assert.Equal(80, walls.Length);
		Assert.Equal(132, pieces.Count(g => g.renderer == null));
		// Zone 1 holds the tiles from z = 20 on.
		Assert.All(floors, g => Assert.Equal(g.transform.position.z > 20 ? "grass_floor" : "stone_floor", g.renderer.material.mainTexture.name));
		Assert.All(walls, g => Assert.Equal(g.transform.position.z >= 20 ? "hedge_wall" : "stone_wall", g.renderer.material.mainTexture.name));
		Assert.Equal(new Vector3(9, 0, 9), Program.Named("rock(Clone)").Single().transform.position);
		Assert.Equal(new Vector3(9, 0, 29), Program.Named("tree(Clone)").Single().transform.position);
		AudioSource[] sounds = Program.Named("audio(Clone)").Select(g => g.GetComponent<AudioSource>()).ToArray();
		// Two zones each place one drips and one wind source, in scene order.
		Assert.Equal(new[] { "drips", "wind", "drips", "wind" }, sounds.Select(s => s.clip.name));
		Assert.All(sounds, s => Assert.True(s.isPlaying));
		Assert.Equal(new Vector3(31, 0, 11), sounds[2].transform.position);
	}

	[Fact]
	public void PlacesEachSpecsEntities() {
		Load(LEVEL);
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		GameObject[] pickups = GameObject.FindGameObjectsWithTag("Pickup");
		Assert.Equal(new[] { new Vector3(6, 1, 34), new Vector3(34, 1, 34) }, enemies.Select(g => g.transform.position));
		Assert.Equal(new[] { new Vector3(15, 1, 15), new Vector3(34, 1, 24) }, pickups.Select(g => g.transform.position));
		Assert.All(enemies, g => Assert.Equal(new[] { "FollowEdges", "Chase", "KillTarget" }, Behaviours(g)));
		Assert.All(pickups, g => Assert.Equal(new[] { "Avoid", "Collectible", "Exit" }, Behaviours(g)));
		GameObject[] models = Program.Named("gem(Clone)").Where(m => m.transform.parent != null).ToArray();
		Assert.Equal(pickups.Select(g => g.transform), models.Select(m => m.transform.parent));
		Assert.All(models, m => Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), m.transform.localScale));
		// Moving the pickup drags its child model, since the Transform position setter shifts
		// every child by the same offset.
		pickups[0].transform.position = new Vector3(0, 1, 0);
		Assert.Equal(new Vector3(0, 1, 0), models[0].transform.position);
	}

	[Fact]
	public void LoadsATextureFromAPngFile() {
		string file = Path.GetTempFileName();
		// Just long enough for LoadImage, whose reads at offsets 16 and 20 give width 3 and height
		// 2.
		File.WriteAllBytes(file, Convert.FromHexString("89504E470D0A1A0A0000000D49484452" + "00000003" + "00000002"));
		Texture t = new LevelGridBuilder().load(file);
		Assert.Equal(3, t.width);
		Assert.Equal(2, t.height);
	}

	[Fact]
	public void MeasuresTheDistanceBetweenTilesUpToTheSearchCap() {
		LevelGrid l = new LevelGrid(1, 20);
		for (int y = 0; y < 20; y++) l.grid[0,y] = TileLibrary.getTile(1);
		// Adjacent tiles are 10 apart, and a tile to itself is 0.
		Assert.Equal(10, l.distance(0, 0, 0, 1));
		Assert.Equal(0, l.distance(0, 1, 0, 1));
		// The search gives up after 150 expansions.
		Assert.Equal(140, LevelUtils.distanceBetween(l, new Vector2(0, 0), new Vector2(0, 140)));
		Assert.Equal(-1, LevelUtils.distanceBetween(l, new Vector2(0, 0), new Vector2(0, 160)));
		// A blocked tile walls the two floors apart.
		LevelGrid walled = new LevelGrid(1, 3);
		walled.grid[0,0] = TileLibrary.getTile(1);
		walled.grid[0,2] = TileLibrary.getTile(1);
		Assert.Equal(-1, walled.distance(0, 0, 0, 2));
	}

	[Fact]
	public void MeasuresSceneryBlocks() {
		Tile t = TileLibrary.getTile(2);
		bool[,] seen = new bool[10, 10];
		// Tile 2's scenery cells run from 3 to 6 on both axes, a 4-by-4 block, and the walk marks
		// every cell it covers, 6,6 included.
		Assert.Equal(new Vector4(4, 4, 4, 4), new LevelGridBuilder().getCenterAndDims(t, 3, 3, 2, seen));
		Assert.True(seen[6,6]);
		// A second block past a gap in the same row stays apart.
		t.grid[8,6] = 2;
		seen = new bool[10, 10];
		Assert.Equal(new Vector4(4, 4, 4, 4), new LevelGridBuilder().getCenterAndDims(t, 3, 3, 2, seen));
		Assert.False(seen[8,6]);
		// Here the first two values are 5 and 5, the block's middle: 3 plus half of its 4-cell
		// width.
		Assert.Equal(new Vector4(5, 5, 4, 4), LevelGridBuilder.getCenterAndScale(t.grid, 3, 3, 2));
	}

	[Fact]
	public void ChaseMovesTowardThePlayerWithinTenUnits() {
		Make("Player", Vector3.zero);
		GameObject near = Make("Enemy", new Vector3(5, 0, 0), "Chase");
		GameObject far = Make("Enemy", new Vector3(20, 0, 0), "Chase");
		// In one second the near enemy closes one unit; the far one, 20 away, stays outside the
		// ten-unit range.
		Scene.Step(1);
		Assert.Equal(new Vector3(4, 0, 0), near.transform.position);
		Assert.Equal(new Vector3(20, 0, 0), far.transform.position);
	}

	[Fact]
	public void AvoidFleesThePlayerWithinTenUnitsAndStopsOtherwise() {
		Make("Player", Vector3.zero);
		GameObject near = Make("Enemy", new Vector3(5, 0, 0), "Avoid");
		GameObject far = Make("Enemy", new Vector3(20, 0, 0), "Avoid");
		far.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
		Scene.Step(1);
		// The near one flees three units in one second; the far one's preset velocity is cleared,
		// so it stays put.
		Assert.Equal(new Vector3(8, 0, 0), near.transform.position);
		Assert.Equal(new Vector3(20, 0, 0), far.transform.position);
	}

	[Fact]
	public void FollowEdgesTurnsAtAWallAheadAndOtherwiseMovesOn() {
		GameObject wall = new GameObject("wall");
		wall.AddComponent<BoxCollider>();
		// A unit box at z 11.2 spans 10.7 to 11.7, just ahead of the patrol facing north from z
		// 10.
		wall.transform.position = new Vector3(100, 0, 11.2f);
		GameObject patrol = Make("Enemy", new Vector3(100, 0, 10), "FollowEdges");
		FollowEdges f = patrol.GetComponent<FollowEdges>();
		// A zero-length step only sends Start, so nothing moves before the loop.
		Scene.Step(0);
		foreach (bool clockwise in new[] { true, false }) {
			f.rotateClockwise = clockwise;
			f.CurrentDirection = FollowEdges.NORTH;
			Scene.Step(1);
			Assert.Equal(clockwise ? FollowEdges.EAST : FollowEdges.WEST, f.CurrentDirection);
		}
		// Put back in place, since the earlier steps may have moved it.
		patrol.transform.position = new Vector3(100, 0, 10);
		f.CurrentDirection = FollowEdges.SOUTH;
		Scene.Step(0.1f);
		Assert.Equal(FollowEdges.SOUTH, f.CurrentDirection);
		// 0.2 units in a 0.1-second step: two units a second.
		Assert.Equal(new Vector3(100, 0, 9.8f), patrol.transform.position);
	}

	[Fact]
	public void CollectibleTouchedByThePlayerIsRemovedAndScores() {
		Make("Player", Vector3.zero);
		// At 0.5 the unit boxes overlap, because 0.5 × 2 < 1 + 1; at 5 they do not.
		GameObject near = Make("Pickup", new Vector3(0.5f, 0, 0), "Collectible");
		GameObject far = Make("Pickup", new Vector3(5, 0, 0), "Collectible");
		Scene.Step(0.02f);
		Assert.DoesNotContain(near, Scene.objects);
		Assert.Contains(far, Scene.objects);
		Assert.Equal(1, Registry.SCORE);
	}

	[Fact]
	public void ExitTouchedByThePlayerCompletesTheLevel() {
		Make("Enemy", new Vector3(0.5f, 0, 0), "Exit");
		Make("Player", new Vector3(5, 0, 0));
		Scene.Step(0.02f);
		// The first step finds no overlap; moving the Player onto the Exit makes the next step
		// begin one.
		Assert.False(Registry.LEVEL_COMPLETE);
		GameObject.Find("Player").transform.position = Vector3.zero;
		Scene.Step(0.02f);
		Assert.True(Registry.LEVEL_COMPLETE);
		Assert.True(Registry.INPUT_PAUSED);
	}

	[Fact]
	public void KillTargetTouchedByThePlayerKillsIt() {
		Make("Enemy", new Vector3(0.5f, 0, 0), "KillTarget");
		// This pickup overlaps the KillTarget from the first step, but the Player stays alive:
		// only the Player's touch kills.
		Make("Pickup", new Vector3(1, 0, 0));
		Make("Player", new Vector3(5, 0, 0));
		Scene.Step(0.02f);
		Assert.True(Registry.PLAYER_ALIVE);
		GameObject.Find("Player").transform.position = Vector3.zero;
		Scene.Step(0.02f);
		Assert.False(Registry.PLAYER_ALIVE);
		Assert.True(Registry.INPUT_PAUSED);
	}

	[Fact]
	public void BehavioursDoNothingWhileInputIsPaused() {
		// Paused before anything is built, so every behaviour is paused from its first frame.
		Registry.SetInputPaused(true);
		Make("Player", Vector3.zero);
		GameObject[] movers = { Make("Enemy", new Vector3(5, 0, 0), "Chase"), Make("Enemy", new Vector3(-5, 0, 0), "Avoid"), Make("Enemy", new Vector3(0, 0, 5), "FollowEdges") };
		GameObject touched = Make("Pickup", new Vector3(0.5f, 0, 0), "Collectible", "Exit", "KillTarget");
		Scene.Step(1);
		Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(-5, 0, 0), new Vector3(0, 0, 5) }, movers.Select(g => g.transform.position));
		Assert.Contains(touched, Scene.objects);
		Assert.Equal(0, Registry.SCORE);
		Assert.False(Registry.LEVEL_COMPLETE);
		Assert.True(Registry.PLAYER_ALIVE);
	}
}
