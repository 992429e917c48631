/*
 * Static, writable settings: a 480 by 800 size, radius 27, a 20 by 9 grid with 10 by 9 stored in
 * data, angles 10 to 170 and speed 40.
 */
using UnityEngine;

public class GameConfig {
	
	public static float width = 480f;
	public static float height = 800f;
	
	// bubbles
	public static float radius = 27f;

	public static int rows = 20;
	public static int cols = 9;

	public static int rowsInData = 10;
	public static int colsInData = 9;

	public static float shootingMinAngle = 10f;
	public static float shootingMaxAngle = 170f;

	public static float bubbleSpeed = 40f;
	
}
