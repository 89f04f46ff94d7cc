/*
 * Holds a 2D array of tiles and derives two cached views from it: a compiled cell grid that
 * expands each tile into its own cells, and a tile-to-tile distance table filled with
 * LevelUtils.distanceBetween. Both are built on first request and never rebuilt, so later changes
 * to grid are not reflected.
 */
using UnityEngine;

public class LevelGrid {

	public Tile[,] grid;
	private int [,] compiledGrid = null;
	private float [,] reachability = null;

	public float score;

	public LevelGrid(int width, int height) {
		grid = new Tile[width,height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				grid[x,y] = new Tile();
			}
		}
	}

	public int[,] getCompiledGrid() {
		if (compiledGrid == null) {
			compiledGrid = new int[grid.GetLength (0) * Tile.TILE_WIDTH, grid.GetLength (1) * Tile.TILE_HEIGHT];
			for(int i = 0; i < grid.GetLength(0); i++) {
				for(int j = 0; j < grid.GetLength(1); j++) {
					Tile t = grid[i,j];
					for(int p = 0; p < Tile.TILE_WIDTH; p++) {
						for(int q = 0; q < Tile.TILE_HEIGHT; q++) {
							// Cell (p,q) of tile (i,j) lands at (i*TILE_WIDTH+p, j*TILE_HEIGHT+q);
							// with a TILE_WIDTH of 10, tile 2 cell 3 is row 23.
							compiledGrid[i * Tile.TILE_WIDTH + p, j * Tile.TILE_HEIGHT + q] = t.grid[p,q];
						}
					}
				}
			}
		}
		return compiledGrid;
	}

	public float distance(int x1, int y1, int x2, int y2) {
		if (reachability == null)
			createReachabilityArray();
		// Tiles are flattened as x * height + y, so in a grid 4 tiles tall, tile (2,1) is index 9.
		return reachability [x1 * grid.GetLength(1) + y1, x2 * grid.GetLength(1) + y2];
	}

	// Creates an array storing the "distances" between each cell. Used in the evaluation function
	private void createReachabilityArray(){
		// Holds one float per ordered pair of tiles: 100 tiles need 10,000 entries, each filled by
		// a path search.
		int size = grid.GetLength(0) * grid.GetLength(1);
		reachability = new float [size, size]; // Indexes are: cell (x,y) which has index (x * height + y);
		for(int a = 0; a < grid.GetLength(0); a++)
		{
			for(int b = 0; b < grid.GetLength(1); b++)
			{
				int startindex = a * grid.GetLength(1) + b;
				for(int c = 0; c < grid.GetLength(0); c++)
				{
					for(int d = 0; d < grid.GetLength (1); d++) {
						int endindex = c * grid.GetLength(1) + d;
						// Each pair searches between the tiles' first open cells; a tile paired
						// with itself is 0, and a failed search stores -1.
						if(c != a || d != b)
							reachability[startindex, endindex] = LevelUtils.distanceBetween(this, LevelUtils.getAvailableTile(grid[a,b], a, b), LevelUtils.getAvailableTile(grid[c,d], c, d));
						else
							reachability[startindex, endindex] = 0;
					}
				}
			}
		}
	}
}
