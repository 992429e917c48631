/*
 * Holds one level as a two-dimensional string grid, null until it is filled.
 */
using UnityEngine;

public class LevelData {
  public string[,] data = null;
	
}
