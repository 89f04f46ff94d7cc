// A tile of TILE_WIDTH x TILE_HEIGHT cells: 0 blocked, 1 floor, 2 scenery block.
public class Tile {

	public static int TILE_WIDTH = 10;
	public static int TILE_HEIGHT = 10;

	public int[,] grid = new int[TILE_WIDTH, TILE_HEIGHT];
}
