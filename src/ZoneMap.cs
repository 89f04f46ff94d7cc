/// <summary>
/// A wide-by-tall integer grid, starting as all zeros.
/// </summary>
public class ZoneMap {

	public int[,] map;

	public ZoneMap(int wide, int tall, int filled) {
		map = new int[wide, tall];
	}
}
