/*
 * Loads level grids once from a text asset and returns them by index. Load parses blocks of
 * GameConfig.rowsInData lines, each followed by one separator line, into GameConfig.rows by
 * GameConfig.cols grids pre-filled with "-". The object persists across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelsFossil : Singleton<LevelsFossil>  {
  public TextAsset data = null;

  private List<LevelDataFossil> _levels = null;
  private bool _loaded = false;

  public int Count {
    get {
      if(_levels == null) return 0;
      else return _levels.Count;
    }
  }

  void Start() {
    Object.DontDestroyOnLoad(this);
  }

  public LevelDataFossil GetLevel(int number, string filename) {
    // filename matters only until a load succeeds and is ignored afterwards; a negative number is
    // not checked.
    if(!_loaded) Load(filename);
    if(_levels == null || number >= _levels.Count) return null;
    return _levels[number];
  }
			
  public void Load(string filename) {
    if(_loaded) return;
			
    _levels = new List<LevelDataFossil>();
			
    if(data == null) {
      data = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
      if(data == null) {
        DebugLog.log("[LevelsFossil] level data is null!");
        // This returns before _loaded is set, so a later GetLevel tries the resource again.
        return;
      }
    }
			
    using(FastStringReader reader = new FastStringReader(data.text)) {
      bool finished = false;
						
      while(!finished) {
        LevelDataFossil levelData = new LevelDataFossil();
        levelData.data = new string[GameConfig.rows,GameConfig.cols];
        for(int r = 0; r < GameConfig.rows; r++) {
          for(int c = 0; c < GameConfig.cols; c++) {
            levelData.data[r,c] = "-";
          }
        }
								
        for(int r = 0; r < GameConfig.rowsInData; r++) {
          string line = reader.ReadLine();
          if(line == null) {
            DebugLog.log("[LevelsFossil] The data format is corrupted!");
            finished = true;
            break;
          }
          // A cleaned line must fit within GameConfig.cols characters; cells past its length stay
          // "-".
          line = line.Trim().Replace(" ",string.Empty);
								
          for(int c = 0; c < line.Length; c++) {
            levelData.data[r,c] = line[c].ToString();
          }
        }
								
        // A block cut short by the end of the text is dropped; 21 lines give two levels, and the
        // null separator read then ends the loop.
        if(!finished) {
          _levels.Add(levelData);
          string separatorLine = reader.ReadLine();
          if(separatorLine == null) {
            finished = true;
          }
        }
      }
    }
					
    DebugLog.log("[LevelsFossil] {0} LevelsFossil found.", _levels.Count);
    _loaded = true;
  }
}
