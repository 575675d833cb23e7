/// <summary>
/// Holds an x,y pair in which x, xIdx and tileX all name one value (and y, yIdx and tileY the
/// other); only the fields and the Idx properties can change it.
/// </summary>
public struct Coord {
	public int x;
	public int y;
	public Coord(int cX, int cY) {
		x = cX;
		y = cY;
	}
	public Coord(Coord src) {
		x = src.x;
		y = src.y;
	}
	public int xIdx { get { return x; } set { x = value; } }
	public int yIdx { get { return y; } set { y = value; } }
	public int tileX { get { return x; } }
	public int tileY { get { return y; } }
}
