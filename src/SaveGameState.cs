/*
 * Holds a snapshot of one game's progress as private fields behind get/set properties, and is
 * marked Serializable so runtime serialization can store and restore those fields. Each property
 * passes its value straight through except Grid, which stores a copy.
 */
using System;
using UnityEngine;


/// <summary>
/// Container class to save game state.
/// NOTE: Every variable we want to save must be added
/// here so we can serialize it!
/// </summary>
[System.Serializable]
public class SaveGameState
{
	private int playerScore;
	private float playerTime;
	private int count;
	private int numberCombo;
	private int rowsToGo;
	private int number;
	private int levelnumber;
	private float time;
	private int combo_or_rows;
	private int newRoot;
	/// <summary>
	/// Bubble types are kept as enum values, so renaming or reordering Bubble.Type members can
	/// change what an older save restores.
	/// </summary>
	private Bubble.Type next;
	private Bubble.Type shooter;
	private float boundRectTop;
	private float boundRect;
	private int compressorlevel;
	private bool isbonus;
	private bool isBonusMulti;
	private string[] grid;
	public int PlayerScore 
	{ 
		get{ return playerScore;} 
		set{ playerScore = value;} 
	}
	public float PlayerTime 
	{ 
		get{ return playerTime;} 
		set{ playerTime = value;} 
	}
	
	public int Count 
	{ 
		get{ return count;} 
		set{ count = value;} 
	}
	public int NumberCombo 
	{ 
		get{ return numberCombo;} 
		set{ numberCombo = value;} 
	}
	public int RowsToGo 
	{ 
		get{ return rowsToGo;} 
		set{ rowsToGo = value;} 
	}
	public int Number 
	{ 
		get{ return number;} 
		set{ number = value;} 
	}
	public int LevelNumber 
	{ 
		get{ return levelnumber;} 
		set{ levelnumber = value;} 
	}
	public float Time 
	{ 
		get{ return time;} 
		set{ time = value;} 
	}
	public int ComboRows 
	{ 
		get{ return combo_or_rows;} 
		set{ combo_or_rows = value;} 
	}
	public int NewRoot 
	{ 
		get{ return newRoot;} 
		set{ newRoot = value;} 
	}
	public Bubble.Type Next 
	{ 
		get{ return next;} 
		set{ next = value;} 
	}
	public Bubble.Type Shooter 
	{ 
		get{ return shooter;} 
		set{ shooter = value;} 
	}
	public float BoundRectTop 
	{ 
		get{ return boundRectTop;} 
		set{ boundRectTop = value;} 
	}
	public float BoundRect 
	{ 
		get{ return boundRect;} 
		set{ boundRect = value;} 
	}
	public int CompressorLevel 
	{ 
		get{ return compressorlevel;} 
		set{ compressorlevel = value;} 
	}
	public bool IsBonus 
	{ 
		get{ return isbonus;} 
		set{ isbonus = value;} 
	}
	
	public bool IsBonusMulti 
	{ 
		get{ return isBonusMulti;} 
		set{ isBonusMulti = value;} 
	}
	
	
	/// <summary>
	/// The setter clones the incoming array, so later edits to the caller's grid don't change the
	/// saved state, while the getter hands back the stored array itself. Clone on a null value
	/// throws, so callers must pass an array.
	/// </summary>
	public string[] Grid 
	{ 
		get{ return grid;} 
		set{ grid = (string[])value.Clone();} 
	}
}
