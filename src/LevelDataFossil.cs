/*
 * Holds one level's grid, which LevelsFossil.Load fills with single-character strings.
 */
using UnityEngine;

public class LevelDataFossil
{
  public string[,] data = null;
}
