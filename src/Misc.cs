using UnityEngine;

/// <summary>
/// Cell geometry of the hexagonal board inside its rectangle: rows are sqrt(3) * radius apart from
/// the top, and odd rows are shifted half a cell right.
/// </summary>
public class Misc {
	private static float RowHeight {
		get { return Mathf.Sqrt(3) * GameConfig.radius; }
	}

	public static Vector3 IndexToPosition(LBRect rect, Index index, float z) {
		float x = rect.left + GameConfig.radius * (2 * index.col + 1 + index.row % 2);
		float y = rect.top - GameConfig.radius - index.row * RowHeight;
		return new Vector3(x, y, z);
	}

	public static Vector3 IndexToPos0(LBRect rect, Index index) {
		return IndexToPosition(rect, index, 0);
	}

	/// <summary>
	/// The nearest cell. Rows run from 0 to G.rows, where row G.rows (20) is past the grid.
	/// </summary>
	public static Index PositionToIndex(LBRect rect, Vector3 position) {
		float rowPlace = (rect.top - GameConfig.radius - position.y) / RowHeight;
		Index best = new Index(0, 0);
		float bestDistance = float.MaxValue;
		for(int row = Mathf.FloorToInt(rowPlace); row <= Mathf.FloorToInt(rowPlace) + 1; row++) {
			int r = (int)Mathf.Clamp(row, 0, GameConfig.rows);
			float colPlace = (position.x - rect.left - GameConfig.radius * (1 + r % 2)) / (2 * GameConfig.radius);
			int c = (int)Mathf.Clamp(Mathf.FloorToInt(colPlace + 0.5f), 0, GameConfig.cols - 1 - r % 2);
			Index index = new Index(r, c);
			float distance = Vector3.Distance(IndexToPosition(rect, index, position.z), position);
			if(distance < bestDistance) {
				bestDistance = distance;
				best = index;
			}
		}
		return best;
	}

	/// <summary>
	/// The six cells around a cell; those outside the board are included, and callers drop them.
	/// </summary>
	public static Index[] GetNeighbours(Index index) {
		int r = index.row;
		int c = index.col;
		// On an odd row the cells above and below sit at c and c + 1, on an even row at c - 1 and c.
		int left = r % 2 == 1 ? c : c - 1;
		return new Index[] {
			new Index(r, c - 1), new Index(r, c + 1),
			new Index(r - 1, left), new Index(r - 1, left + 1),
			new Index(r + 1, left), new Index(r + 1, left + 1)
		};
	}
}
