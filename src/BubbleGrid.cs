using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The eggs on the board by row and column. Odd rows hold one cell less. Four rows past G.rows make
/// room for the rows that refills push below the last one.
/// </summary>
public class BubbleGrid : MonoBehaviour {
	private Bubble[,] _cells = new Bubble[GameConfig.rows + 4, GameConfig.cols];

	public Bubble Get(int row, int col) {
		if(row < 0 || row >= _cells.GetLength(0) || col < 0 || col >= GameConfig.cols) return null;
		return _cells[row, col];
	}

	public Bubble Get(Index index) {
		return Get(index.row, index.col);
	}

	public void Set(int row, int col, Bubble bubble) {
		if(row < 0 || row >= _cells.GetLength(0) || col < 0 || col >= GameConfig.cols) return;
		_cells[row, col] = bubble;
	}

	public void Set(Index index, Bubble bubble) {
		Set(index.row, index.col, bubble);
	}

	public void Remove(Index index) {
		Set(index, null);
	}

	/// <summary>
	/// Empties the board, sending its eggs back to the pool.
	/// </summary>
	public void Reset() {
		for(int row = 0; row < _cells.GetLength(0); row++)
			for(int col = 0; col < GameConfig.cols; col++) {
				if(_cells[row, col] != null) _cells[row, col].gameObject.Recycle();
				_cells[row, col] = null;
			}
	}

	public int Count {
		get {
			int count = 0;
			foreach(Bubble bubble in _cells)
				if(bubble != null) count++;
			return count;
		}
	}

	/// <summary>
	/// The lowest row that holds an egg, or -1 when the board is empty.
	/// </summary>
	public int MaxRow {
		get {
			for(int row = _cells.GetLength(0) - 1; row >= 0; row--)
				for(int col = 0; col < GameConfig.cols; col++)
					if(_cells[row, col] != null) return row;
			return -1;
		}
	}

	/// <summary>
	/// The colours on the board that a shot may take; the hidden fossil cell is left out.
	/// </summary>
	public List<Bubble.Type> GetAllUniqueTypes() {
		List<Bubble.Type> types = new List<Bubble.Type>();
		foreach(Bubble bubble in _cells)
			if(bubble != null && bubble.type != Bubble.Type.Color17 && !types.Contains(bubble.type)) types.Add(bubble.type);
		return types;
	}

	/// <summary>
	/// Puts every egg at its cell's position in the new rectangle.
	/// </summary>
	public void Recal(LBRect rect) {
		for(int row = 0; row < _cells.GetLength(0); row++)
			for(int col = 0; col < GameConfig.cols; col++) {
				Bubble bubble = _cells[row, col];
				if(bubble != null) bubble.transform.position = Misc.IndexToPosition(rect, new Index(row, col), bubble.transform.position.z);
			}
	}
}
