// The numbered tiles that a level file's #leveldata rows name: 0 all blocked, 1 all floor, 2 floor
// with a block of scenery cells inside.
public class TileLibrary {

	public static Tile getTile(int num) {
		Tile t = new Tile();
		for (int p = 0; p < Tile.TILE_WIDTH; p++) {
			for (int q = 0; q < Tile.TILE_HEIGHT; q++) {
				if (num == 1 || num == 2)
					t.grid[p,q] = (num == 2 && p >= 3 && p < 7 && q >= 3 && q < 7) ? 2 : 1;
			}
		}
		return t;
	}
}
