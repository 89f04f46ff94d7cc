/*
 * Turns a parsed LevelGrid, ZoneMap and ZonePlan into scene objects. build first makes each tile:
 * flat floor slabs on cells of type 1, invisible tall blocks on cells of type 0 and 2, a scaled
 * scenery model per block of type-2 cells, and one sound source, all using that tile's zone. It
 * then walks the compiled cell grid and puts a thin textured wall on each side of a type 1 or 2
 * cell that faces a type-0 cell or the grid edge. Cells are 2 world units square and tiles 20, and
 * the zone map is read at [tile x, tile y].
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public class LevelGridBuilder : MonoBehaviour {

	public GameObject piece;
	public GameObject wallsegment;

	public GameObject audioPrefab;

	/// <summary>
	/// Set by build before any tile is made; buildTile and addWalls read zone textures and scenery
	/// from it.
	/// </summary>
	public ZonePlan currentPlan;

	private GameObject parent;

	// Builds geometry from a LevelGrid
	public void build(LevelGrid _levelgrid, ZoneMap zonemap, ZonePlan plan) {
		parent = GameObject.Find ("GeometryParent");
		Tile[,] tiles = _levelgrid.grid;
		currentPlan = plan;
		for(int i = 0; i < tiles.GetLength(0); i++) {
			for(int j = 0; j < tiles.GetLength(1); j++) {
				buildTile(tiles[i,j], i, j, zonemap.map[i,j]);
			}
		}
		int[,] compiledGrid = _levelgrid.getCompiledGrid();
		for (int m = 0; m < compiledGrid.GetLength(0); m++) {
			for(int n = 0; n < compiledGrid.GetLength(1); n++) {
				if(compiledGrid[m,n] == 1) {
					// Compiled cell (m,n) belongs to tile (m / TILE_WIDTH, n / TILE_HEIGHT), whose
					// zone picks the wall texture.
					addWalls(compiledGrid, m, n, 2.0f, true, 0, zonemap.map[m / Tile.TILE_WIDTH,n / Tile.TILE_HEIGHT]);
				}

				if(compiledGrid[m,n] == 2) {
					addWalls(compiledGrid, m, n, 2.0f, true, 0, zonemap.map[m / Tile.TILE_WIDTH,n / Tile.TILE_HEIGHT]);
				}
			}
		}
	}

	// Builds a single tile from an LevelGrid
	public void buildTile(Tile _tile, int _i, int _j, int zoneid) {
		// Marks type-2 cells already covered by a scenery block so each block gets one model.
		bool[,] inspected = new bool[_tile.grid.GetLength(0),_tile.grid.GetLength(1)];
		Material newmat = new Material(piece.renderer.material);
		
		newmat.mainTexture = currentPlan.zones[zoneid].floorTexture; // New backgournd
		
		for (int p = 0; p < _tile.grid.GetLength(0); p++) {
			for(int q = 0; q < _tile.grid.GetLength(1); q++) {
				if (_tile.grid[p, q] == 2 && !inspected[p,q]) {
					inspected[p,q] = true;
					// Returns the block's centre cell in x,y and its width in cells in z, which
					// positions and sizes the model below.
					Vector4 midscale = getCenterAndDims(_tile, p, q, 2, inspected);
					Vector4 midscale2 = getCenterAndScale(_tile.grid, p, q, 2);
					if(currentPlan.zones[zoneid].final_scenery == null) continue;

					GameObject ns = (GameObject)Instantiate(currentPlan.zones[zoneid].final_scenery.getModel());
					
					if(ns==null) continue;
					
					Vector3 model_dims = currentPlan.zones[zoneid].final_scenery.getCenterOfModel();
					// Places the model at the centre of its centre cell: tile 1, cell 3 gives 20 +
					// 6 + 1 = 27.
					ns.transform.position = new Vector3(_i * 20 + midscale.x * 2 + 1.0f, 0, _j * 20 + midscale.y * 2 + 1.0f);
					
					Vector3 colliderScale = ModelUtils.getModelScaleFactor(ns);
					// Uniform scale is the ModelUtils factor times two units per cell times the
					// block width in cells.
					ns.transform.localScale = new Vector3(colliderScale.x * 2 * midscale.z, colliderScale.x * 2 * midscale.z,colliderScale.x * 2 * midscale.z);
				}
				// Type-1 cells get a flat 2 by 2 floor slab textured with the zone's floor.
				if (_tile.grid[p,q] == 1) {
					GameObject g = (GameObject)Instantiate (piece);
					g.transform.localScale = new Vector3 (2f, 0.01f, 2f);
					g.transform.position = new Vector3 (_i * 20 + p * 2 + 1.0f, 0.0f, _j * 20 + q * 2 + 1.0f);

					// For some reason the background is blue, let us fix that
					g.renderer.material = newmat;
				}

				// Types 0 and 2 get a 10-high box whose renderer is removed, leaving an invisible
				// block; type-2 cells thus get both scenery and a block.
				if(_tile.grid[p,q] == 0 || _tile.grid[p,q] == 2) {
					GameObject g = (GameObject)Instantiate (piece);
					g.transform.localScale = new Vector3 (2f, 10f, 2f);
					g.transform.position = new Vector3 (_i * 20 + p * 2 + 1.0f, 0.0f, _j * 20 + q * 2 + 1.0f);
					DestroyImmediate(g.renderer);
				}
			}
			
		}
		// One sound source per tile, offset from the tile corner by the tile's cell count plus one
		// on each axis.
		SFXBuilder.placeSFX (currentPlan.zones[zoneid].sfx, new Vector3 (_i * 20 + _tile.grid.GetLength (0) + 1.0f, 0.0f, _j * 20 + _tile.grid.GetLength (1) + 1.0f), audioPrefab.transform);
	}

	/// <summary>
	/// Measures a block of tgt cells from corner (i,j): rows advance along the second index while
	/// the cell in column i matches, and each row extends along the first index until a mismatch,
	/// so topx ends as the last row's extent. Example: matches at first index 2 to 4 on rows 3 and
	/// 4, from (2,3), give (3, 3, 3, 2), the centre halves rounded down by integer division.
	/// </summary>
	public Vector4 getCenterAndDims(Tile _tile, int i, int j, int tgt, bool[,] seen) {
		int topx = -1;
		int topy = -1;
		
		for (int m = j; m < _tile.grid.GetLength(1); m++) {
			if(_tile.grid[i,m] == tgt) {
				topy = m; // Since this line passed the initial check, we know it is a good line. Record the final y value
				
				for(int k = i; k < _tile.grid.GetLength(0); k++) {
					if(_tile.grid[k,m] == tgt) {
						topx = k; // We don't need to mark topy as a final value, since we can reach this point only if a higher k is a good value. therefore, topy will be the highest point we found
						seen[k,m] = true;
					} else {
						break; // End of this row's block; a later block past the gap gets its own model
					}
					
				}
			} else {
				break; // End of contiguity
			}

		}
		
		return new Vector4(i + (topx - i) / 2, j + (topy - j) / 2, 1 + topx - i, 1 + topy - j);
	}
	
	/// <summary>
	/// Reads an image file from disk and decodes it; LoadImage replaces the 2048 by 2048 size with
	/// the image's own.
	/// </summary>
	public UnityEngine.Texture load(string texString) {
		Texture2D tex = new Texture2D(2048, 2048);
		FileStream fs = new FileStream(texString, FileMode.Open, FileAccess.Read);
		byte[] data = new byte[fs.Length];
			fs.Read(data, 0,(int)fs.Length);
			fs.Close();
			tex.LoadImage(data);
		return tex;
	}

	/// <summary>
	/// Places a wall on each of the four side neighbours of (x,y) whose type is targettiletype,
	/// and, when targetedges is set, on sides facing off the grid.
	/// </summary>
	public void addWalls(int [,] grid, int x, int y, float scale, bool targetedges, int targettiletype, int zoneid) {
		Material newmat = new Material(piece.renderer.material);
		
		newmat.mainTexture = currentPlan.zones[zoneid].wallTexture; // New backgournd

		List<Vector3> adjacents = new List<Vector3>();
		for (int m = -1; m < 2; m++) {
			for(int n = -1; n < 2; n++) {
				// True only when exactly one of m and n is zero, which selects the four side
				// neighbours.
				if (m == 0 != (n == 0)) {
					int xc = m + x;
					int yc = n + y;
					if (xc < 0 || yc < 0 || xc >= grid.GetLength(0) || yc >= grid.GetLength(1)) {
						if (!targetedges) continue;
					} else if (grid[xc,yc] != targettiletype) continue;

					GameObject w = (GameObject)Instantiate(piece);
					// The wall sits on the shared edge: for x 3 and m 1, xc is 4 and the position
					// is 2 * (4 + 0.5 - 0.5) = 8, between cell 3 (6 to 8) and cell 4.
					w.transform.position = new Vector3(scale * (xc + 0.5f - m * 0.5f), 2.5f, scale * (yc + 0.5f - n * 0.5f));
					// Thin along the axis of the step and scale long along the other.
					if(n == 0)
						w.transform.localScale = new Vector3(0.01f, 5f, scale);
					else 
						w.transform.localScale = new Vector3(scale, 5f, 0.01f);
					
					w.renderer.material = newmat;
				}
			}
		}
	}

	public void placeScenery() {

	}

	/// <summary>
	/// Flood-fills from (x,y) over cells equal to code, diagonals included, and returns the
	/// bounding box centre and size. Each cell is queued once, checked by linear scans of both
	/// lists. Maxima are raised by one so size counts cells: cells 2 to 4 give min 2, max 5, centre
	/// 3.5, size 3.
	/// </summary>
	public static Vector4 getCenterAndScale(int [,] grid, int x, int y, int code) {
		float minx = grid.GetLength (0);
		float maxx = 0;
		float miny = grid.GetLength (1);
		float maxy = 0;
		List<Vector2> toInspect = new List<Vector2> ();
		List<Vector2> inspected = new List<Vector2> ();
		toInspect.Add (new Vector2 (x, y));
		while(toInspect.Count > 0) {
			Vector2 point = toInspect[0];
			toInspect.RemoveAt(0);
			inspected.Add(point);
			if(point.x < minx) minx = point.x;
			if(point.x > maxx) maxx = point.x;
			if(point.y < miny) miny = point.y;
			if(point.y > maxy) maxy = point.y;
			for(int x1 = -1; x1 < 2; x1++) {
				for(int y1 = -1; y1 < 2; y1++) {
					if(x1 == 0 && y1 == 0) continue;
					else {
						int x2 = (int)point.x + x1;
						int y2 = (int)point.y + y1;
						if (x2 < 0 || y2 < 0 || x2 >= grid.GetLength (0) || y2 >= grid.GetLength (1))
								continue;
						if(grid[x2,y2] != code) continue;
						bool proceed = true;
						foreach(Vector2 p2 in inspected) {
							if(p2.x == x2 && p2.y == y2) {
								proceed = false;
								break;
							}
						}
						if(proceed) {
							foreach (Vector2 p2 in toInspect) {
								if (p2.x == x2 && p2.y == y2) {
									proceed = false;
									break;
								}
							}
						}
						if(proceed) toInspect.Add(new Vector2(x2, y2));
					}
				}
			}
		}
		maxx++;
		maxy++;
		
		float xcenter = minx + (maxx - minx) / 2f;
		float ycenter = miny + (maxy - miny) / 2f;
		float xscale = maxx - minx;
		float yscale = maxy - miny;
		return new Vector4(xcenter, ycenter, xscale, yscale);
	}
}
