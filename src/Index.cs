/*
 * Value type pairing a row and a column, copied on assignment.
 */
using UnityEngine;

public struct Index
{
  public int row;
  public int col;
	
  public Index(int row, int col) {
    this.row = row;
    this.col = col;
  }
}
