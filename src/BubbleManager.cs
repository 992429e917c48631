/*
 * Runs one bubble-shooter session inside a Unity scene for the four modes flagged in
 * ModeController. Start builds the opening board with LoadNextLevel, LoadEndless, LoadTimeTrial or
 * LoadFossil and readies a shooter, and a saved game can then replace that board. Each frame,
 * Update applies pausing, timers and the mode's rules for lowering the board (by shrinking
 * _boundRect and calling _grid.Recal) or inserting rows, reads touches to aim, and steps a fired
 * shot through IsFinalParkingIndex until ParkBubble snaps it into a cell. ParkBubble pops
 * same-coloured groups with OnChain, drops cut-off bubbles with OnUnlink, scores them and applies
 * per-mode row bookkeeping. Loss checks watch the lowest row against y = -295 and hand off to
 * blinking coroutines, and loseCallback shows results, records best scores in PlayerPrefs and
 * resets the static state that outlives the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using G = GameConfig;
using D = DebugLog;

/// <summary>
/// Many fields here are static, so values such as number, _first, currentscore and paused keep
/// their values when the scene is left and entered again; OnMenu and loseCallback reset them by
/// hand before the next run.
/// </summary>
public class BubbleManager : MonoBehaviour
{
    #region Public Variables

    public GameObject ball;
    public GameObject scrollview;
	public Sprite yolk0;
    /// <summary>
    /// Game-wide pause flag that other components can read; Update turns it into Time.timeScale 0
    /// or 1 every frame, and board movement, firing and the clock all check it.
    /// </summary>
    public static bool paused = false;


    /// <summary>
    /// Stays false until the first shot is fired, because Update sets it in the flight branch; the
    /// clock, sand timers, speed settings and endless row insertion wait for it.
    /// </summary>
    public static bool starttime = false;
    /// <summary>
    /// Set once a result is reached (WinTime, StopBlinking, winFossilCallback); it halts board
    /// sinking and raising, shot flight and the win and loss checks.
    /// </summary>
    public static bool _lose = false;
    /// <summary>
    /// While true the board stops sinking, because the descent in Update requires it to be false.
    /// Time trial sets it from the compressor height; Lose and WinOrLoseFossil set it when a bubble
    /// crosses the line.
    /// </summary>
    public bool _startlose;
    /// <summary>
    /// Set by loseCallback; on the next frame Update clears it, opens the lose popup and copies the
    /// clock text into the score label.
    /// </summary>
    public bool _endlose;
    public GameObject canvas;

    public GameObject compressor;
    public GameObject _frame;
    public GameObject _bg;
    public GameObject slingshot;
    public GameObject donghocat;
    public GameObject sandtop;
    public GameObject sandbtm;
    public GameObject kroneyflip;
    public GameObject wizard1;
    public GameObject rowstogo;
    public GameObject rope;
    public GameObject total_rows;
    public ProgressBar progressbar;
    #endregion

    #region Private Variables

    /// <summary>
    /// Count of single-row compressor steps since the last reset. It is added to _grid.MaxRow when
    /// judging danger (a sum of 12 or more), and a bomb clears it back to 0.
    /// </summary>
    private int _compressorLevel;
    /// <summary>
    /// Bubbles removed by the latest shot: OnChain stores the popped group size and OnUnlink adds
    /// the dropped ones. ParkBubble scores the total when it is above 2 and then zeroes it.
    /// </summary>
    private int _countDestroy;
    /// <summary>
    /// Shots parked since the last compressor step in stomped mode; ParkBubble raises it, and
    /// Update draws it on the progress bar as a fraction of timeBeforeNewRoot.
    /// </summary>
    private int _newRoot;
    /// <summary>
    /// Mode code set in Start: 2 stomped, 1 endless, 4 time trial, 3 fossil. loadGame reads it to
    /// decide which counters and targets to restore.
    /// </summary>
    private int mode;
    /// <summary>
    /// Strategic fossil counts emptied sand glasses here; at 2, Update inserts two rows and sets it
    /// back to 0.
    /// </summary>
    private int countstrategic;
    /// <summary>
    /// Fossil level index, advanced by winFossilCallback and passed to LevelsFossil, the fade text
    /// and the museum.
    /// </summary>
    public static int levelnumber;
    /// <summary>
    /// Meaning depends on mode: in stomped mode it is the level index advanced by winCallback,
    /// elsewhere the count of colours GetTypeColor picks from. Spawn and the whirley hit also turn
    /// number + 1 into a bubble type.
    /// </summary>
    public static int number;

    public static float compressor_y;
    /// <summary>
    /// Seconds played, summed from Time.deltaTime only while starttime is set and the game is not
    /// paused; shown as mm:ss and used as the time-trial best.
    /// </summary>
    public static float timecounter;
    /// <summary>
    /// Static so other components can read the grid; Start fetches it from this object's
    /// BubbleGrid.
    /// </summary>
    public static BubbleGrid _grid;

    /// <summary>
    /// Bubble currently aimed and fired; LoadShooterBubble replaces it after each park.
    /// </summary>
    private Bubble _shooter;
    /// <summary>
    /// Preview bubble whose type becomes the next shooter's type.
    /// </summary>
    private Bubble _next;
    /// <summary>
    /// True from release until the shot parks; touch input is ignored while it is set, and
    /// LoadShooterBubble clears it.
    /// </summary>
    private bool _fired;
    private bool addRows;
    /// <summary>
    /// Set by OnChain's bomb in endless mode, which switches ModeController.isEndless off; Update
    /// restores the mode once the rect top has climbed back to boundRectTop.
    /// </summary>
    private bool resumeEndless;
    /// <summary>
    /// Stomped counterpart of resumeEndless: set by the bomb while ModeController.isStomped is
    /// switched off, cleared by Update when the board has risen back.
    /// </summary>
    private bool resumeStomped;
    /// <summary>
    /// Guards the win and loss checks so one crossing starts the blinking coroutines just once; the
    /// blink clears it if it finds nothing under the line, and new loads clear it too.
    /// </summary>
    private bool resultPending;
    /// <summary>
    /// Sand-cycle pair for the fossil variants: sandEmpty marks the glass as run out, and
    /// sandStepDone limits the compressor or speed step to one per cycle until _time wraps to 0.
    /// </summary>
    private bool sandEmpty;
    private bool sandStepDone;
    /// <summary>
    /// Lets speed fossil set its starting speedegg of 0.07 a single time, on the first frame after
    /// starttime.
    /// </summary>
    private bool speedSet;
    /// <summary>
    /// Static rectangle from which bubble positions are computed via Misc.IndexToPosition and
    /// _grid.Recal. Update moves the board by changing its height, and the compressor sprite is
    /// kept 20 units above its top.
    /// </summary>
    public static LBRect _boundRect;
    public Sprite _bubble_1;
    public Sprite _bubble_2;
    public Sprite _bubble_3;
    public Sprite _bubble_4;
    public Sprite _bubble_5;
    public Sprite _bubble_6;
    public Sprite _bubble_7;
    public Sprite _bubble_8;
    public Sprite _bubble_9;
    public Sprite _bubble_10;
    public Sprite _bubble_11;
    public Sprite _bubble_12;
    public Sprite _bubble_13;
    public Sprite _bubble_14;
    public Sprite _bubble_15;
    public Sprite _bubble_16;
    public Sprite _bubble_17;
    /// <summary>
    /// Unit direction of the flying shot, set from _shootingAngle in StartFire; IsFinalParkingIndex
    /// hands back a flipped x part after wall bounces.
    /// </summary>
    private float _dx;
    private float _dy;
    /// <summary>
    /// Visited marks for the breadth-first searches, allocated with 4 spare rows and 2 spare
    /// columns; ClearVisitedList resets only the G.rows by G.cols part that the searches use.
    /// </summary>
    private bool[,] _visited;

    /// <summary>
    /// Menu scene loaded in the background from Start with activation held back; OnMenu releases
    /// it.
    /// </summary>
    private AsyncOperation menuLoad;

    public ObjectPool _objectPool;
    /// <summary>
    /// Target for _boundRect.top. Update lowers the board while the top is at or above this value,
    /// and raises it (when canRaise is set) while the top is below it.
    /// </summary>
    private float boundRectTop;
    public FadeObjectInOut fadeobject;
    public GameObject maincamera;
    private Vector3 convertPos;
    /// <summary>
    /// Current fill of the stomped progress bar, eased toward _newRoot / timeBeforeNewRoot.
    /// </summary>
    private float _height;
    /// <summary>
    /// Sand timer phase, running from 0 to just past 1.6 before wrapping; it is also saved and
    /// restored.
    /// </summary>
    private float _time;
    /// <summary>
    /// Top value the board returns to after two rows are inserted in endless and speed fossil; the
    /// Load methods set it to the initial target.
    /// </summary>
    private float rootTop;
    public UnityEngine.UI.Text slot1;
    public UnityEngine.UI.Text slot2;
    public UnityEngine.UI.Text slot3;
    public UnityEngine.UI.Text slot4;
    public SpriteRenderer steggy;
    public Sprite steggy1;
    public Sprite steggy2;
    /// <summary>
    /// Shots fired, counted in StartFire. It triggers the auto save on multiples of 5, places bonus
    /// eggs at 6, 7, 11 and 12, and ends bonus effects past 40 and 45; LoadShooterBubble wraps it
    /// to 0 above 80.
    /// </summary>
    private int _count;
    /// <summary>
    /// Consecutive shots that popped a group of 3 or more. A shot that pops nothing resets it, 9
    /// becomes 10 with a flashing warning, and a park while it is 10 fires the bomb.
    /// </summary>
    private int _countBomb;
    public GameObject _whirley;
    public GameObject _whirleyegg;
    public GameObject _bonuslight;
    public GameObject second;
    public GameObject minute;
    public GameObject score;
    public GameObject flashscore;
    public GameObject bonusMulti;
    private GameObject _whirleyClone;
    public GameObject bom;
    public GameObject bolt;
    public GameObject background;
    public GameObject _pausePopup;
    public GameObject _savePopup;
    public GameObject _inputPopup;
    public GameObject _okPopup;
    public UnityEngine.UI.Text inputtext;
    /// <summary>
    /// Grid depth from just before the current shot parks, so time trial can tell how many rows the
    /// shot added or cleared.
    /// </summary>
    private int pre_max_row;
    public Sprite bomb;
    /// <summary>
    /// Vertical distance between hex rows, √3 times the radius; with a radius of 20 a row is about
    /// 34.6 units. Compressor steps and row insertions move the rect by multiples of it.
    /// </summary>
    private float rowHeight = Mathf.Sqrt(3) * G.radius;
    /// <summary>
    /// Dual use. In stomped mode it is the number of shots allowed before a compressor step, and
    /// Update overwrites it from a table each frame. In time trial it is the rows-to-go counter
    /// shown in total_rows, where reaching 0 wins.
    /// </summary>
    private int timeBeforeNewRoot = 8;
    public ParticleSystem pstar1;
    public ParticleSystem pstar2;
    public ParticleSystem pstar3;
    public ParticleSystem pstar4;
    public ParticleSystem pstar5;
    public ParticleSystem pstar6;
    public ParticleSystem pstar7;
    public ParticleSystem pstar8;
    public ParticleSystem pstar9;
    public ParticleSystem pstar10;
    public static bool _isBonus = false;
    public static bool _isWin = false;
    public static bool isBonusMulti = false;
    public GameObject eggbonus;
    public GameObject fragment;
    public GameObject eggBonusMulti;
    public static Bubble.Type currenttype;
    public static int currentscore;
    public static int combo_or_rows;
    /// <summary>
    /// Fraction of a bubble diameter that counts as contact; 0.82 lets the shot overlap a neighbour
    /// slightly before it stops.
    /// </summary>
    public float collisionEpsilon = 0.82f;
    /// <summary>
    /// Angle in degrees from the positive x axis; 90 fires straight up.
    /// </summary>
    private float _shootingAngle = 90f;
    public GameObject cleared;
    public GameObject gameover;
    public GameObject ballon;
    public GameObject combo;
    /// <summary>
    /// Latch for row insertion in endless and speed fossil; in time trial it also allows the refill
    /// loop in ParkBubble.
    /// </summary>
    private bool canAddRows = true;
    /// <summary>
    /// Lets Update raise the board toward a higher boundRectTop; OnChain's bomb sets it, and the
    /// start of the next insertion cycle clears it.
    /// </summary>
    private bool canRaise = true;
    /// <summary>
    /// Two-point iTween path along which the preview bubble is animated toward the shooter spot
    /// when a shot is fired.
    /// </summary>
    private Vector3[] _path = new Vector3[2];
    /// <summary>
    /// Amount taken from, or added to, the rect height per frame while the board moves. A value of
    /// 10 snaps the board into place quickly, while the small fractions set during play give the
    /// steady creep.
    /// </summary>
    private float speedegg = 10;
    private bool _ispool = true;
    /// <summary>
    /// Set when a stomped level is cleared or a fossil is freed, so the next load keeps
    /// currentscore instead of zeroing it.
    /// </summary>
    private bool isWin = false;
    public GameObject losePopup;
    public GameObject museum;
    public GameObject walltop;
    public GameObject walltop2;
    public GameObject museum_scrollrect;
    public MuseumController buttonmuseum;

    public ResultBoard LeaderBoard;
    public UnityEngine.UI.Text result_score;
    public UnityEngine.UI.Text result_time;
    public UnityEngine.UI.Text result_combo;

    public GameObject abcd;
    static Dictionary<string, int> aw;
    #endregion


    #region Unity Functions

    /// <summary>
    /// Hides the result scroll view and picks the canvas reference width from the camera aspect,
    /// wider for wider screens. Example: a 9:16 portrait screen has aspect 0.5625, below 0.57, so
    /// it gets 1230; an aspect of 0.6 falls in the second band and gets 1300.
    /// </summary>
    void Awake()
    {
        scrollview.SetActive(false);
        Screen.fullScreen = true;
        Application.targetFrameRate = 60;

        if (Camera.main.aspect < 0.57)
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(1230,720);
        }
        else if (Camera.main.aspect <= 0.61)
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(1300, 720);
        } else if (Camera.main.aspect <= 0.626)
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(1350, 720);
        } else if (Camera.main.aspect <= 0.67)
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(1450, 720);
        } else
        {
            canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(1650, 720);
        }

        SoundEffects.PlayInWorld(SoundEffectTypes.Omniphilia, transform.position);
        SoundEffects.Play(SoundEffectTypes.Lauch);
    }

    void playsoundeffect()
    {
        SoundEffects.Play(SoundEffectTypes.Lauch);
    }

    /// <summary>
    /// Prepares shared state before the first frame. The mode's Load method must run before
    /// loadGame, because loadGame writes into the _next and _shooter it creates and into the
    /// freshly set _boundRect.
    /// </summary>
    void Start()
    {
        // With activation held back, the menu scene only opens when OnMenu sets
        // allowSceneActivation.
        menuLoad = Application.LoadLevelAsync("screen_1");
        menuLoad.allowSceneActivation = false;
        _isBonus = false;
        isBonusMulti = false;
        paused = false;
        _path[0] = new Vector3(-70, -350, -1);
        // The path ends at the shooter spot, so the animated preview lands where the next shooter
        // appears.
        _path[1] = GetShooterPosition();
        _grid = GetComponent<BubbleGrid>();
        _visited = new bool[G.rows + 4, G.cols + 2];

        if (FontController.english)
        {
            // The save label starts with the difficulty. The separate check below replaces it for
            // the strategic or speed variants, so those names win when both kinds of flag are set.
            if (LevelController.easy)
                SaveGamePopup.savename = "Easy-";
            else if (LevelController.normal)
                SaveGamePopup.savename = "Normal-";
            else if (LevelController.hard)
                SaveGamePopup.savename = "Hard-";
            if (LevelController.strategic)
                SaveGamePopup.savename = "Strategic-";
            else if (LevelController.speed)
                SaveGamePopup.savename = "Speed-";
        }
        else
        {
            if (LevelController.easy)
                SaveGamePopup.savename = "Dễ-";
            else if (LevelController.normal)
                SaveGamePopup.savename = "Bình Thường-";
            else if (LevelController.hard)
                SaveGamePopup.savename = "Khó-";
            if (LevelController.strategic)
                SaveGamePopup.savename = "Chiến lược-";
            else if (LevelController.speed)
                SaveGamePopup.savename = "Tốc độ-";
        }

        // Only the first matching mode flag is used. Each branch appends the mode name to the
        // label, shows that mode's widgets, sets mode and builds the board.
        if (ModeController.isStomped)
        {
            if (FontController.english)
                SaveGamePopup.savename += "Stomped";
            else
                SaveGamePopup.savename += "Bản đồ";
            LoadNextLevel();
            progressbar.SetActive(true);
            wizard1.SetActive(true);
            mode = 2;
        }
        else if (ModeController.isEndless)
        {
            if (FontController.english)
                SaveGamePopup.savename += "Endless";
            else
                SaveGamePopup.savename += "Cổ điển";
            sandtop.SetActive(true);
            sandbtm.SetActive(true);
            donghocat.SetActive(true);
            kroneyflip.SetActive(true);
            mode = 1;
            LoadEndless();
        }
        else if (ModeController.isTime)
        {
            if (FontController.english)
                SaveGamePopup.savename += "Time Trial";
            else
                SaveGamePopup.savename += "Thời gian";
            minute.GetComponent<Text>().enabled = true;
            second.GetComponent<Text>().enabled = true;
            score.SetActive(false);
            rowstogo.SetActive(true);
            mode = 4;
            LoadTimeTrial();
        }
        else if (ModeController.isFossil)
        {
            if (FontController.english)
                SaveGamePopup.savename += "Fossil";
            else
                SaveGamePopup.savename += "Thu thập";
            sandtop.SetActive(true);
            sandbtm.SetActive(true);
            donghocat.SetActive(true);
            kroneyflip.SetActive(true);
            mode = 3;
            LoadFossil();
        }

        // A pending load from the load popup replaces the board just built; the flag is cleared so
        // later restarts begin fresh.
        if (LoadGamePopup.load)
        {
            loadGame(LoadGame.filename);
            LoadGamePopup.load = false;
        }

        SoundEffects.SetMusicVolume(PlayerPrefs.GetFloat("music", 1f));
        SoundEffects.SetSoundVolume(PlayerPrefs.GetFloat("sound", 1f));
    }

    /// <summary>
    /// Builds a fresh endless board. It resets score, clock and flags, returns the old shooter and
    /// preview to the pool, sizes _boundRect, fills the top 7 rows with random colours and loads a
    /// shooter.
    /// </summary>
    public void LoadEndless()
    {
        canAddRows = true;
        resultPending = false;
        currentscore = 0;
        score.GetComponent<Text>().text = currentscore.ToString();
        timecounter = 0;
        _endlose = false;
        _startlose = false;
        _newRoot = 1;
        starttime = false;
        paused = false;
        speedegg = 10;
        RecycleNextShoot();

        // Board width is one diameter per column, and height covers the hex rows spaced √3·radius
        // plus a radius above and below. The extra 225 on the rect and the target 350 below its
        // top make the new board sink into view at speedegg 10, about 35 frames.
        float width = G.cols * G.radius * 2f;
        float height = Mathf.Sqrt(3) * (G.rows - 1) * G.radius + 2 * G.radius;
        _boundRect = new LBRect(-width / 2f, -height / 2f, width, height + 225);
        boundRectTop = _boundRect.top - 350;
        iTweenStop();
        compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        _compressorLevel = 0;


        // _first is static and is set again by OnMenu and loseCallback, so the colour count is
        // chosen once per run: 3 by default, 4 on normal, 6 on hard.
        if (_first)
        {
            number = 3;
            if (LevelController.normal)
                number = 4;
            if (LevelController.hard)
                number = 6;
            _first = false;
        }

        // Reset grid.
        _grid.Reset();

        // Odd rows hold one bubble fewer (G.cols - i % 2), giving the offset hex layout. With 8
        // columns, rows 0 to 6 would get 8, 7, 8, 7, 8, 7 and 8 bubbles.
        for (int i = 0; i < 7; i++)
            for (int j = 0; j < G.cols - (i % 2); j++)
            {
                Bubble.Type type = GetTypeColor();
                Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), type);
                _grid.Set(i, j, ball);
            }
        // rootTop remembers this target so row insertion in Update can return the board to it.
        rootTop = boundRectTop;
        _lose = false;

        LoadShooterBubble();
    }

    /// <summary>
    /// Builds the time-trial board: 11 random rows, a rows-to-go counter, and the rope raised by
    /// 207 units, which OnMenu and loseCallback move back down.
    /// </summary>
    public void LoadTimeTrial()
    {
        rowstogo.SetActive(true);
        currentscore = 0;
        score.GetComponent<Text>().text = currentscore.ToString();
        timecounter = 0;
        rope.transform.position += Vector3.up * 207;
        cleared.SetActive(false);
        _lose = false;
        _endlose = false;
        _startlose = false;
        _newRoot = 1;
        starttime = false;
        paused = false;
        speedegg = 10;
        canAddRows = true;
        RecycleNextShoot();

        // Per run, the colour count and rows to go are 5 and 65 by default, 7 and 35 on normal,
        // and 9 and 15 on hard.
        if (_first)
        {
            number = 5;
            timeBeforeNewRoot = 65;
            if (LevelController.normal)
            {
                number = 7;
                timeBeforeNewRoot = 35;
            }
            if (LevelController.hard)
            {
                number = 9;
                timeBeforeNewRoot = 15;
            }
            _first = false;
        }

        float width = G.cols * G.radius * 2f;
        float height = Mathf.Sqrt(3) * (G.rows - 1) * G.radius + 2 * G.radius;
        _boundRect = new LBRect(-width / 2f, -height / 2f, width, height + 270);
        boundRectTop = _boundRect.top - 345;
        iTweenStop();
        compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        _compressorLevel = 0;
        // Reset grid.
        _grid.Reset();

        for (int i = 0; i < 11; i++)
            for (int j = 0; j < G.cols - (i % 2); j++)
            {
                Bubble.Type type = GetTypeColor();
                Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), type);
                _grid.Set(i, j, ball);
            }

        rootTop = boundRectTop;
        LoadShooterBubble();
    }
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so number = 4 yields 0 to 3, which maps
    /// to Color1 through Color4. A number of 0 gives 0 (Color1), and results of 9 or more also fall
    /// through to Color1.
    /// </summary>
    private Bubble.Type GetTypeColor()
    {
        int number_color = UnityEngine.Random.Range(0, number);
        switch (number_color)
        {
            case 1: return Bubble.Type.Color2;
            case 2: return Bubble.Type.Color3;
            case 3: return Bubble.Type.Color4;
            case 4: return Bubble.Type.Color5;
            case 5: return Bubble.Type.Color6;
            case 6: return Bubble.Type.Color7;
            case 7: return Bubble.Type.Color8;
            case 8: return Bubble.Type.Color9;
            default: return Bubble.Type.Color1;
        }
    }

    /// <summary>
    /// Returns the current shooter and preview to the pool and nulls them, so LoadShooterBubble
    /// creates a new preview instead of reusing one from the previous board.
    /// </summary>
    private void RecycleNextShoot()
    {
        if (_next != null)
        {
            _next.gameObject.Recycle();
            _next = null;
        }
        if (_shooter != null)
        {
            _shooter.gameObject.Recycle();
            _shooter = null;
        }
    }

    /// <summary>
    /// Loads the stomped level named by number from leveldata. Score carries over only after a win
    /// (isWin), and the progress counter and compressor level start at zero.
    /// </summary>
    public void LoadNextLevel()
    {
        if (isWin)
        {
            isWin = false;
        }
        else
        {
            currentscore = 0;
        }
        score.GetComponent<Text>().text = currentscore.ToString();
        resultPending = false;
        // In stomped mode, Update replaces this from its per-level table on the next frame.
        timeBeforeNewRoot = 5;
        cleared.SetActive(false);
        speedegg = 10;
        starttime = false;


        fadeobject.EnableColor();
        paused = false;


        _startlose = false;
        _endlose = false;
        RecycleNextShoot();
        _newRoot = 0;

        float width = G.cols * G.radius * 2f;
        float height = Mathf.Sqrt(3) * (G.rows - 1) * G.radius + 2 * G.radius;
        _boundRect = new LBRect(-width / 2f, -height / 2f, width, height + 300);
        iTweenStop();
        compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        // A target 525 below the top gives the level a long drop into place, about 53 frames at
        // speedegg 10.
        boundRectTop = _boundRect.top - 525;
        _compressorLevel = 0;

        // Load the level data.
        Singleton<Levels>.Instance.Load("leveldata");
        // First level of the run: index 0 by default, 9 on normal and 18 on hard, with the clock
        // reset.
        if (_first)
        {
            timecounter = 0;
            number = 0;
            if (LevelController.normal)
                number = 9;
            if (LevelController.hard)
                number = 18;
            _first = false;
        }
            if (FontController.english)
                fadeobject.StompedEnglish(number);
            else
                fadeobject.StompedVietnam(number);
        // Level data is a character grid; a null result leaves the grid empty after Reset.
        LevelData stomped = Singleton<Levels>.Instance.GetLevel(number, "leveldata");

        _grid.Reset();
        if (stomped != null)
        {
            for (int i = 0; i < G.rows; i++)
                for (int j = 0; j < G.cols; j++)
                {
                    string content = stomped.data[i, j].ToString();

                    // A dash marks an empty cell; any other character is turned into a bubble type
                    // by Bubble.CharToType.
                    if (content == "-") continue;

                    Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), Bubble.CharToType(content));

                    _grid.Set(i, j, ball);
                }
        }

        _lose = false;
        LoadShooterBubble();
    }
    /// <summary>
    /// Builds a fossil level: two random rows on top, then rows 2 and below from levelfossil, where
    /// '-' is empty, '0' is the hidden fossil cell and any other character becomes a random colour.
    /// </summary>
    public void LoadFossil()
    {
        walltop.SetActive(true);
        walltop2.SetActive(true);
        donghocat.SetActive(true);
        sandtop.SetActive(true);
        sandbtm.SetActive(true);
        if (isWin)
        {
            isWin = false;
        }
        else
        {
            currentscore = 0;
        }
        score.GetComponent<Text>().text = currentscore.ToString();
        kroneyflip.GetComponent<SpriteRenderer>().enabled = false;
        _countBomb = 0;
        starttime = false;


        fadeobject.EnableColor();
        canAddRows = true;
        resultPending = false;
        speedSet = false;
        timeBeforeNewRoot = 5;
        cleared.SetActive(false);
        speedegg = 10;
        _time = 0;
        paused = false;


        _startlose = false;
        _endlose = false;
        RecycleNextShoot();
        _newRoot = 0;

        float width = G.cols * G.radius * 2f;
        float height = Mathf.Sqrt(3) * (G.rows - 1) * G.radius + 2 * G.radius;
        _boundRect = new LBRect(-width / 2f, -height / 2f, width, height + 225);
        compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        boundRectTop = _boundRect.top - 350;
        _compressorLevel = 0;

        // Load the level data.
        Singleton<LevelsFossil>.Instance.Load("levelfossil");
        // On the first fossil level of a run, levelnumber restarts at 0 and the colour count is 4
        // for strategic and 3 for speed.
        if (_first)
        {
            timecounter = 0;
            levelnumber = 0;
            _first = false;
            if (LevelController.strategic)
            {
                number = 4;
            }
            else if (LevelController.speed)
            {
                number = 3;
            }
        }

        // Every third fossil level is played with 4 colours, the others with the variant's own
        // count, and level 15 gets the hardest count for its variant.
        if ((levelnumber + 1) % 3 == 0)
            number = 4;
        else if (LevelController.strategic)
            number = 4;
        else if (LevelController.speed)
            number = 3;

        // Worked through for strategic: index 2 gives (2 + 1) % 3 == 0 and 4 colours, index 3 gets
        // its usual 4, and index 15 is raised to 5. For speed, index 2 gets 4 colours instead of
        // its usual 3.
        if (levelnumber == 15)
        {
            if (LevelController.strategic)
                number = 5;
            else if (LevelController.speed)
                number = 4;
        }

        if (FontController.english)
            fadeobject.FossilEnglish(levelnumber);
        else
            fadeobject.FossilVietnam(levelnumber);
        LevelDataFossil fossil = Singleton<LevelsFossil>.Instance.GetLevel(levelnumber, "levelfossil");

        // Reset grid.
        _grid.Reset();

        // Level data for rows 0 and 1 is not read; those two rows are filled at random.
        for (int i = 0; i < 2; i++)
            for (int j = 0; j < G.cols - (i % 2); j++)
            {
                Bubble.Type type = GetTypeColor();
                Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), type);
                _grid.Set(i, j, ball);
            }
        rootTop = boundRectTop;

        int fossilRow = 0;
        int fossilCol = 0;
        if (fossil != null)
        {
            for (int i = 2; i < G.rows; i++)
                for (int j = 0; j < G.cols; j++)
                {
                    string content = fossil.data[i, j].ToString();
                    Bubble.Type type = Bubble.Type.Color1;

                    if ((content != "-")&&(content != "0"))
                    {
                        type = GetTypeColor();
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), type);
                        _grid.Set(i, j, ball);
                    }
                    else if (content == "0")
                    {
                        // Color17 marks the fossil cell. Its sprite is hidden and its position is
                        // remembered so the fragment can be attached to it.
                        type = Bubble.Type.Color17;
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(i, j), -1), type);
                        _grid.Set(i, j, ball);
                        fossilRow = i;
                        fossilCol = j;
                        _grid.Get(i, j).gameObject.transform.GetComponent<SpriteRenderer>().enabled = false;
                    }
                }
        }
        // If no fossil cell was found, fossilRow and fossilCol stay 0 and the fragment attaches to
        // cell (0,0).
        GameObject fr = Instantiate(fragment);
        // The fragment becomes a child of the fossil bubble; RemoveBubbles looks for a first child
        // named Fragment(Clone) on dropped bubbles to detect the win.
        fr.transform.parent = _grid.Get(fossilRow, fossilCol).gameObject.transform;
        _lose = false;
        LoadShooterBubble();
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Returns number, which is the level index in stomped mode and the colour count in the other
    /// modes.
    /// </summary>
    public int GetLevel()
    {
        return number;
    }

    #endregion

    #region Private Functions
    /// <summary>
    /// Stops the warning shake on the frame and the background.
    /// </summary>
    void iTweenStop()
    {
        iTween.Stop(_frame);
        iTween.Stop(_bg);
    }
    /// <summary>
    /// Starts looping 2-unit shakes on the frame and the background as a warning that the next
    /// stomped shot will lower the board.
    /// </summary>
    void iTweenShake()
    {
        iTween.ShakePosition(_frame, iTween.Hash("x", 2f, "y", 2f, "time", 1f, "looptype", "loop"));
        iTween.ShakePosition(_bg, iTween.Hash("x", 2f, "y", 2f, "time", 1f, "looptype", "loop"));
    }
    /// <summary>
    /// Invoked 0.1 s after a popup closes, so the same input cannot immediately reopen the pause
    /// popup.
    /// </summary>
    void settouch()
    {
        istouch = true;
    }
    /// <summary>
    /// Per-frame driver. Order matters: pause and timers come first, then the mode rules that move
    /// targets or insert rows, then the generic move of _boundRect toward boundRectTop, then touch
    /// input, and last the flight step of a fired shot.
    /// </summary>
    void Update()
    {
        // When the pool holds fewer than 10 children, more dynamite pools are created once;
        // _ispool rearms after the pool has grown above 10 again.
        if (_objectPool.FindAllChild() < 10 && _ispool)
        {
            _ispool = false;
            ObjectPool.CreateDynomitePools();
        }
        if (_objectPool.FindAllChild() > 10 && !_ispool)
            _ispool = true;

        // Escape while paused closes the popups. istouch stays false until settouch runs, so the
        // check below cannot pause again on the same key release.
        if (Input.GetKeyUp(KeyCode.Escape) && paused)
        {
            _pausePopup.SetActive(false);
            _savePopup.SetActive(false);
            _inputPopup.SetActive(false);
            paused = false;
            fadeobject.EnableText();
            if (ModeController.isTime)
            {
                rowstogo.SetActive(true);
            }
            Invoke("settouch", 0.1f);
        }
        if (Input.GetKeyUp(KeyCode.Escape) && !paused && istouch)
        {
            fadeobject.DisableText();
            rowstogo.SetActive(false);
            paused = true;
            _pausePopup.SetActive(true);
            istouch = false;
        }

        // timeScale is reapplied every frame. With it at 0, Time.deltaTime is 0 and WaitForSeconds
        // coroutines stall until play resumes.
        if (paused)
        {
            Time.timeScale = 0;
            steggy.sprite = steggy2;
        }
        else
        {
            steggy.sprite = steggy1;
            Time.timeScale = 1;
        }


        if (starttime && !paused)
        {
            timecounter += Time.deltaTime;
            // Example: timecounter 125.7 gives seconds 5 and minutes 2, shown as "02:" and "05".
            int seconds = (int)(timecounter % 60);
            int minutes = (int)timecounter / 60;
            if (minutes < 10)
                minute.GetComponent<Text>().text = "0" + minutes.ToString() + ":";
            else
            {
                minute.GetComponent<Text>().text = minutes.ToString() + ":";
            }
            if (seconds < 10)
                second.GetComponent<Text>().text = "0" + seconds.ToString();
            else
            {
                second.GetComponent<Text>().text = seconds.ToString();
            }
        }
        if (ModeController.isTime)
        {
            // combo_or_rows keeps the highest rows-to-go value seen, which loseCallback shows as
            // the time-trial result.
            combo_or_rows = timeBeforeNewRoot > combo_or_rows ? timeBeforeNewRoot : combo_or_rows;
            total_rows.GetComponent<Text>().text = timeBeforeNewRoot.ToString();
            // While the compressor is below y = 250 the board stops sinking; it resumes once the
            // compressor is above that again.
            if (compressor.transform.position.y < 250)
            {
                _startlose = true;
            }
            else
            {
                _startlose = false;
            }

            if ((!paused) && (!_lose))
            {
                WinTime();
            }
        }
        if (ModeController.isEndless)
        {
            // Endless adds colours over time: at least 5 after 60 s and 6 after 120 s. An easy run
            // goes 3, 5, 6, while hard already starts at 6.
            if (timecounter > 60 && number < 5)
                number = 5;
            if (timecounter > 120)
                number = 6;
            // Keeps the longest combo for the result screen.
            combo_or_rows = _countBomb > combo_or_rows ? _countBomb : combo_or_rows;
            if ((!paused) && (!_lose) && (!resultPending))
            {
                Lose();
            }
            // The danger flag lifts once the deepest row plus the compressor steps is below 12.
            if (_grid.MaxRow + _compressorLevel < 12)
            {
                _startlose = false;
            }


            // The sand cycle is driven per frame, not per second. It takes about 1000 frames at
            // 0.001 to empty (around 17 s at 60 fps), then about 50 frames at 0.01 with the glass
            // hidden, then a jump past 1.6 that wraps to 0.
            if (!paused && starttime && !_lose)
            {
                if (_time < 1f)
                {
                    _time += 0.001f;


                    sandtop.GetComponent<SandSliderTop>().UpdateDisplay(1f - _time);
                    sandbtm.GetComponent<SandSliderBot>().UpdateDisplay(_time);
                }
                if (_time > 1f)
                {
                    _time += 0.01f;
                    sandbtm.SetActive(false);
                    sandtop.SetActive(false);
                    donghocat.SetActive(false);
                    kroneyflip.GetComponent<SpriteRenderer>().enabled = true;
                }
                // Reached once per cycle: the 0.1 added here takes _time past 1.6 in the same
                // frame, so Spawn releases one whirley before the wrap.
                if (_time > 1.5f)
                {
                    Spawn();
                    _time += 0.1f;


                    sandbtm.SetActive(true);
                    sandtop.SetActive(true);
                    donghocat.SetActive(true);
                    kroneyflip.GetComponent<SpriteRenderer>().enabled = false;
                }
                if (_time > 1.6f)
                {
                    _time = 0f;
                }
            }

            // Sinking slows as the board deepens: 1 unit per frame while MaxRow is below 4, 0.3
            // below 7, 0.2 below 10 and 0.15 deeper. Hard uses 0.25, 0.15 and 0.1 for the last
            // three bands.
            if (starttime)
            {
                if (_grid.MaxRow < 4)
                {

                    speedegg = 1;
                }
                else if (_grid.MaxRow < 7)
                {

                    speedegg = 0.3f;
                    if (LevelController.hard)
                        speedegg = 0.25f;
                }
                else if (_grid.MaxRow < 10)
                {
                    speedegg = 0.2f;
                    if (LevelController.hard)
                        speedegg = 0.15f;

                }
                else
                {
                    speedegg = 0.15f;
                    if (LevelController.hard)
                        speedegg = 0.1f;
                }
            }

            // canAddRows acts as a latch. A new target two rows lower is set once; when the
            // board reaches it, two rows are pushed in from the top and the latch reopens.
            if (starttime && canAddRows)
            {
                canRaise = false;
                canAddRows = false;
                boundRectTop -= 2 * rowHeight;
            }

            // When the top reaches the lowered target, both the rect top and the target snap back
            // to rootTop and insertion is armed. The board jumps up by about two rows, and
            // shifting the grid down two rows below keeps existing bubbles roughly in place.
            if (_boundRect.top <= boundRectTop && !canAddRows)
            {
                addRows = true;
                boundRectTop = rootTop;
                _boundRect.top = rootTop;
            }

            if (addRows)
            {
                // Rows are copied two down starting from the deepest, so no row is overwritten
                // before it has been moved. Rows 0 and 1 still hold the old references until the
                // next loop replaces them.
                for (int row = _grid.MaxRow; row >= 0; --row)
                    for (int col = 0; col < G.cols; ++col)
                        _grid.Set(row + 2, col, _grid.Get(row, col));

                // Fills the two freed top rows with random colours; the odd row is one bubble
                // shorter.
                for (int row = 1; row >= 0; --row)
                    for (int col = 0; col < G.cols - (row % 2); ++col)
                    {
                        Bubble.Type type = GetTypeColor();
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                        _grid.Set(row, col, ball);
                    }
                canAddRows = true;
                addRows = false;
            }
        }
        else if (resumeEndless)
        {
            // After a bomb, endless stays off until the raised board reaches its target. Then the
            // target returns to rootTop and the insertion latch is reset.
            if (_boundRect.top >= boundRectTop)
            {
                boundRectTop = rootTop;
                resumeEndless = false;
                ModeController.isEndless = true;
                canRaise = false;
                canAddRows = true;
            }
        }

        // Shot limit per stomped level index: the listed indices get their own count and the rest
        // get 8. Because this runs every frame, values set elsewhere are overwritten here.
        if (ModeController.isStomped)
        {
            switch (number)
            {
                case 3: timeBeforeNewRoot = 13; break;
                case 5: timeBeforeNewRoot = 15; break;
                case 6: timeBeforeNewRoot = 18; break;
                case 7: timeBeforeNewRoot = 11; break;
                case 8: timeBeforeNewRoot = 14; break;
                case 9: timeBeforeNewRoot = 6; break;
                case 12: timeBeforeNewRoot = 14; break;
                case 13: timeBeforeNewRoot = 15; break;
                case 16: timeBeforeNewRoot = 9; break;
                case 17: timeBeforeNewRoot = 11; break;
                case 19: timeBeforeNewRoot = 11; break;
                case 20: timeBeforeNewRoot = 15; break;
                case 22: timeBeforeNewRoot = 7; break;
                case 24: timeBeforeNewRoot = 5; break;
                case 25: timeBeforeNewRoot = 19; break;
                case 26: timeBeforeNewRoot = 3; break;
                case 27: timeBeforeNewRoot = 19; break;
                case 28: timeBeforeNewRoot = 9; break;
                case 29: timeBeforeNewRoot = 34; break;
                default: timeBeforeNewRoot = 8; break;

            }
            if (paused)
            {
                iTweenStop();
            }
            else
            {
                // ParkBubble steps when _newRoot exceeds the limit, so equality means the next
                // shot lowers the board; the shake warns of it.
                if (_newRoot == timeBeforeNewRoot) iTweenShake();
            }

            combo_or_rows = _countBomb > combo_or_rows ? _countBomb : combo_or_rows;
            // The fill eases up by 0.02 per frame toward _newRoot / limit. Example: with a limit
            // of 8 and 4 shots the target is 0.5, reached in 25 frames. After a step, _newRoot is
            // 0 and the bar drains by 0.1 per frame.
            if (_height < ((1f / timeBeforeNewRoot) * _newRoot))
            {
                _height += 0.02f;
                progressbar.UpdateDisplay(_height);
            }
            if (_newRoot == 0 && _height >= 0)
            {
                _height -= 0.1f;
                progressbar.UpdateDisplay(_height);
            }

            if ((!paused) && (!_lose) && (!resultPending))
            {
                WinOrLose();
            }
        }
        else if (resumeStomped)
        {
            // After a bomb, stomped stays off until the board has risen back to its target.
            if (_boundRect.top >= boundRectTop)
            {
                resumeStomped = false;
                ModeController.isStomped = true;
            }
        }


        #region 

        if (ModeController.isFossil)
        {
            combo_or_rows = _countBomb > combo_or_rows ? _countBomb : combo_or_rows;

            // Strategic fossil uses slower sand, about 1333 frames to empty. Each emptied glass
            // lowers the board one row, and every second one also inserts two new rows on top.
            if (LevelController.strategic)
            {
                if (!paused && starttime && !_lose)
                {
                    if (_time < 1f)
                    {
                        _time += 0.00075f;


                        sandtop.GetComponent<SandSliderTop>().UpdateDisplay(1f - _time);
                        sandbtm.GetComponent<SandSliderBot>().UpdateDisplay(_time);
                    }
                    if (_time > 1f)
                    {
                        sandEmpty = true;
                        _time += 0.01f;
                        sandbtm.SetActive(false);
                        sandtop.SetActive(false);
                        donghocat.SetActive(false);
                        kroneyflip.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    if (_time > 1.5f)
                    {
                        _time += 0.1f;


                        sandbtm.SetActive(true);
                        sandtop.SetActive(true);
                        donghocat.SetActive(true);
                        kroneyflip.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    if (_time > 1.6f)
                    {
                        _time = 0f;
                        sandEmpty = false;
                        sandStepDone = false;
                    }
                }
                // sandStepDone limits this to one step per cycle, even though sandEmpty stays true
                // for about 50 frames.
                if (sandEmpty && !sandStepDone)
                {
                    sandStepDone = true;
                    _newRoot = 0;
                    countstrategic++;
                    SoundEffects.Play(SoundEffectTypes.NewRootSolo);
                    _compressorLevel++;
                    boundRectTop = _boundRect.top - rowHeight;
                }
                // The rect top and the target move up two rows while every row shifts down two,
                // making room above for the new random rows.
                if (countstrategic == 2)
                {
                    countstrategic = 0;
                    boundRectTop += 2 * rowHeight;
                    _boundRect.top += 2 * rowHeight;

                    for (int row = _grid.MaxRow; row >= 0; --row)
                        for (int col = 0; col < G.cols; ++col)
                            _grid.Set(row + 2, col, _grid.Get(row, col));
                    for (int row = 1; row >= 0; --row)
                        for (int col = 0; col < G.cols - (row % 2); ++col)
                        {
                            Bubble.Type type = GetTypeColor();
                            Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                            _grid.Set(row, col, ball);
                        }
                }
                if ((!paused) && (!_lose) && (!resultPending))
                {
                    WinOrLoseFossil();
                }
            }
            

            // Speed fossil has a constant descent like endless. It starts at 0.07 per frame, gets
            // 0.1 faster per emptied glass, and uses the same two-row insertion latch.
            if (LevelController.speed)
            {
                if (starttime && !speedSet)
                {
                    speedegg = 0.07f;
                    speedSet = true;
                }
                if (!paused && starttime && !_lose)
                {
                    if (_time < 1f)
                    {
                        _time += 0.001f;


                        sandtop.GetComponent<SandSliderTop>().UpdateDisplay(1f - _time);
                        sandbtm.GetComponent<SandSliderBot>().UpdateDisplay(_time);
                    }
                    if (_time > 1f)
                    {
                        sandEmpty = true;
                        _time += 0.01f;
                        sandbtm.SetActive(false);
                        sandtop.SetActive(false);
                        donghocat.SetActive(false);
                        kroneyflip.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    if (_time > 1.5f)
                    {
                        _time += 0.1f;
                        sandbtm.SetActive(true);
                        sandtop.SetActive(true);
                        donghocat.SetActive(true);
                        kroneyflip.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    if (_time > 1.6f)
                    {
                        sandEmpty = false;
                        sandStepDone = false;
                        _time = 0f;
                    }
                }
                if (sandEmpty && !sandStepDone)
                {
                    sandStepDone = true;
                    // Example: after three cycles speedegg is 0.07 + 0.3 = 0.37.
                    speedegg += 0.1f;
                    SoundEffects.Play(SoundEffectTypes.NewRootSolo);
                }
                if (starttime && canAddRows)
                {
                    canRaise = false;
                    canAddRows = false;
                    boundRectTop -= 2 * rowHeight;
                }

                if (_boundRect.top <= boundRectTop && !canAddRows)
                {
                    addRows = true;
                    boundRectTop = rootTop;
                    _boundRect.top = rootTop;
                }

                if (addRows)
                {
                    for (int row = _grid.MaxRow; row >= 0; --row)
                        for (int col = 0; col < G.cols; ++col)
                            _grid.Set(row + 2, col, _grid.Get(row, col));

                    for (int row = 1; row >= 0; --row)
                        for (int col = 0; col < G.cols - (row % 2); ++col)
                        {
                            Bubble.Type type = GetTypeColor();
                            Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                            _grid.Set(row, col, ball);
                        }
                    canAddRows = true;
                    addRows = false;
                }
                if (_grid.MaxRow + _compressorLevel < 12)
                {
                    _startlose = false;
                }
                if ((!paused) && (!_lose) && (!resultPending))
                {
                    WinOrLoseFossil();
                }
            }
        }

        #endregion

        // Runs one frame after loseCallback sets _endlose, so the lose popup opens and the score
        // label is replaced by the mm:ss text.
        if (_endlose)
        {
            _endlose = false;
            player_times = minute.GetComponent<Text>().text + second.GetComponent<Text>().text;
            EnableResult(losePopup.GetComponent<Animator>());
            score.GetComponent<Text>().text = player_times;
        }

        // Generic descent: each frame the rect height shrinks by speedegg and Recal repositions
        // the bubbles, until the top falls below boundRectTop. The compressor sprite follows 20
        // units above the top.
        if (_boundRect.top >= boundRectTop && !(paused) && !_lose && !_startlose)
        {
            _boundRect.height -= speedegg;
            _grid.Recal(_boundRect);


            compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        }

        // canRaise allows the opposite motion, raising the board back toward its target after a
        // bomb.
        if (_boundRect.top < boundRectTop && !paused && !_lose && canRaise)
        {
            // Mirror of the descent for a raised target: the height grows by speedegg per frame
            // until the top is at or above boundRectTop.
            _boundRect.height += speedegg;
            _grid.Recal(_boundRect);


            compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);
        }




        // World position of the pointer, used by StartFire to check that the release happened
        // inside the firing area.
        convertPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        // Only the first touch is read, and not while a shot is flying.
        if (!_fired && !paused && Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);

            Finger f = new Finger();
            f.x = t.position.x;
            f.y = t.position.y;

            if (t.phase == TouchPhase.Began)
                HandleTouchBegan(f);

            if (t.phase == TouchPhase.Moved)
                HandleTouchMoved(f);

            if (t.phase == TouchPhase.Ended)
                HandleTouchEnded(f);
        }



        // One flight step per frame, and the first shot also starts the clock. pre_max_row is
        // refreshed at each step, so it holds the depth from before the park.
        if (_fired && !paused && !_lose)
        {
            starttime = true;
            fadeobject.DisableColor();

            Vector3 currentPosition = _shooter.transform.position;
            pre_max_row = _grid.MaxRow;
            float x = currentPosition.x;
            float y = currentPosition.y;



            SoundEffects.Play(SoundEffectTypes.Rebound);



            // The step moves G.bubbleSpeed along the direction, bounces off the side walls and
            // reports whether the shot stopped; the returned direction keeps any bounce.
            ParkingStateInfo state = IsFinalParkingIndex(G.bubbleSpeed, collisionEpsilon, x, y, _dx, _dy, true);
            _dx = state.dx;
            _dy = state.dy;
            x = state.x;
            y = state.y;


            if (state.final)
            {
                ParkBubble(new Vector3(x, y));
            }
            else
            {
                _shooter.transform.position = new Vector3(x, y, currentPosition.z);
            }

            // Endless only. Hitting a released whirley, checked 40 units below its position,
            // scores a bonus by difficulty (50, 250 or 500, doubled under bonus multi), drops the
            // shot and loads a new one.
            if ((ModeController.isEndless) && (Whirley._isOut) && _whirleyClone != null)
            {
                if (IsCloseEnough(_shooter.transform.position, _whirleyClone.transform.position - 40 * Vector3.up, collisionEpsilon))
                {
                    // number + 1 as a Bubble.Type matches the sprite that Spawn gave the whirley
                    // egg.
                    currenttype = (Bubble.Type)(number + 1);
                    maincamera.GetComponent<ChangeTexture>().ThayDoiManhVo();

                    Effect(_whirleyClone);
                    if (LevelController.easy)
                    {
                        if (isBonusMulti)
                        {
                            currentscore += 100;
                            flashscore.GetComponent<TextMesh>().text = "+50x2";
                        }
                        else
                        {
                            currentscore += 50;
                            flashscore.GetComponent<TextMesh>().text = "+50";
                        }
                    }
                    else if (LevelController.normal)
                    {
                        if (isBonusMulti)
                        {
                            currentscore += 500;
                            flashscore.GetComponent<TextMesh>().text = "+250x2";
                        }
                        else
                        {
                            currentscore += 250;
                            flashscore.GetComponent<TextMesh>().text = "+250";
                        }
                    }
                    else if (LevelController.hard)
                    {
                        if (isBonusMulti)
                        {
                            currentscore += 1000;
                            flashscore.GetComponent<TextMesh>().text = "+500x2";
                        }
                        else
                        {
                            currentscore += 500;
                            flashscore.GetComponent<TextMesh>().text = "+500";
                        }
                    }
                    flashscore.Spawn(_whirleyClone.transform.position, Quaternion.identity).GetComponent<TextMesh>().text = flashscore.GetComponent<TextMesh>().text;
                    score.GetComponent<Text>().text = currentscore.ToString();


                    // The shot falls straight down instead of parking; its grid cell was never
                    // set.
                    FallEffect fe = _shooter.gameObject.AddComponent<FallEffect>();
                    fe.gravity = 2500;
                    fe.initialAngle = 0;
                    fe.initialVelocity = 0;
                    fe.lowerLimit = _boundRect.bottom;

                    foreach (Transform child in _whirleyClone.transform)
                    {
                        child.transform.gameObject.Recycle();
                    }
                    // Resets the whirley's shared motion for the next one.
                    Whirley.direction = new Vector2(0f, 1f);
                    Whirley.speed = new Vector2(0f, 500);
                    LoadShooterBubble();

                    Whirley._isOut = false;
                }
            }
        }
    }

    #endregion

    #region Custom Function
    /// <summary>
    /// Result panels are shown and hidden through the Animator's isDisplayed flag.
    /// </summary>
    public void DisableResult(Animator anim)
    {
        anim.SetBool("isDisplayed", false);
    }

    public void EnableResult(Animator anim)
    {
        anim.SetBool("isDisplayed", true);
    }
    /// <summary>
    /// Sets the egg sprite on the prefab first, so the clone made at the preview's position shows
    /// colour number + 1.
    /// </summary>
    void Spawn()
    {

        _whirleyegg.GetComponent<SpriteRenderer>().sprite = getBubbleSprite(((Bubble.Type)number + 1));
        _whirleyClone = Instantiate(_whirley, _next.transform.position, _next.transform.rotation);
    }

    /// <summary>
    /// Warning before the bomb: for 4 s the bom sprite and the background alternate every 0.5 s.
    /// Then the shooter loaded at that moment gets the bomb sprite, and play is unpaused.
    /// </summary>
    IEnumerator SpriteFlash()
    {
        float time = Time.time + 4;

        while (Time.time < time)
        {
            bom.GetComponent<SpriteRenderer>().enabled = true;
            background.GetComponent<Image>().enabled = false;
            bolt.GetComponent<SpriteRenderer>().enabled = false;

            yield return new WaitForSeconds(0.5f);

            bom.GetComponent<SpriteRenderer>().enabled = false;
            background.GetComponent<Image>().enabled = true;
            bolt.GetComponent<SpriteRenderer>().enabled = true;

            yield return new WaitForSeconds(0.5f);
        }


        // While _countBomb is 10 the next park fires the bomb, so this sprite goes on whichever
        // shooter is loaded when the 4 s end.
        _shooter.GetComponent<SpriteRenderer>().sprite = bomb;
        bom.GetComponent<SpriteRenderer>().enabled = false;
        background.GetComponent<Image>().enabled = true;
        bolt.GetComponent<SpriteRenderer>().enabled = false;
        paused = false;

        yield break;
    }
    /// <summary>
    /// Pauses and opens the save popup. slot2.txt is the default target, and SaveGamePopup.filename
    /// may be changed before SaveGameButton2 runs.
    /// </summary>
    public void SaveGameButton()
    {
        fadeobject.DisableText();
        rowstogo.SetActive(false);
        StaticInterop.ShowPopupAds();
        paused = true;
        _savePopup.SetActive(true);
        istouch = false;
        SaveGamePopup.filename = "slot2.txt";
    }
    public void SaveGameButton1()
    {
        _savePopup.SetActive(false);
        _inputPopup.SetActive(true);
    }
    public void CancelSaveButton1()
    {
        _savePopup.SetActive(true);
        _inputPopup.SetActive(false);
    }
    /// <summary>
    /// Builds the slot label from the mode name, the current time and the typed name, and stores it
    /// under the PlayerPrefs key matching the chosen file (slots 2 to 4). Then it writes the board.
    /// </summary>
    public void SaveGameButton2()
    {
        _inputPopup.SetActive(false);
        _okPopup.SetActive(true);

        SaveGamePopup.savename1 = System.DateTime.Now + "\n" + inputtext.text;
        string text = SaveGamePopup.savename + "\n" + SaveGamePopup.savename1;
        if (SaveGamePopup.filename == "slot2.txt")
        {
            PlayerPrefs.SetString("slot2", text);
            slot2.text = text;
        }
        else if (SaveGamePopup.filename == "slot3.txt")
        {
            PlayerPrefs.SetString("slot3", text);
            slot3.text = text;
        }
        else if (SaveGamePopup.filename == "slot4.txt")
        {
            PlayerPrefs.SetString("slot4", text);
            slot4.text = text;
        }
        SaveGame(SaveGamePopup.filename);
    }
    /// <summary>
    /// Resumes after a cancelled save; setsaved hides the popup and re-enables touch 0.1 s later.
    /// </summary>
    public void CancelSaveButton()
    {
        fadeobject.EnableText();
        if(ModeController.isTime) {
            rowstogo.SetActive(true);
        }
        paused = false;
        Invoke("setsaved", 0.1f);
    }
    /// <summary>
    /// Pauses, shows an ad and the pause popup; istouch stays false until setpaused runs after
    /// unpausing.
    /// </summary>
    public void PauseGame()
    {
        fadeobject.DisableText();
        StaticInterop.ShowPopupAds();
        paused = true;
        rowstogo.SetActive(false);
        _pausePopup.SetActive(true);
        istouch = false;
    }
    public void UnpauseGame()
    {
        fadeobject.EnableText();
        paused = false;
        if (ModeController.isTime)
        {
            rowstogo.SetActive(true);
        }
        Invoke("setpaused", 0.1f);
    }

    /// <summary>
    /// Returns to the menu. It resets the per-run statics, since they outlive the scene, puts the
    /// time-trial rope back, and activates the menu scene preloaded in Start.
    /// </summary>
    public void OnMenu()
    {
        paused = false;
        istouch = true;
        _pausePopup.SetActive(false);
        abcd.SetActive(true);
        _first = true;
        _count = 0;
        _countBomb = 0;
        if (LevelController.normal)
            number = 9;
        if (LevelController.hard)
            number = 18;
        _endlose = false;
        combo_or_rows = 0;
        paused = false;
        _isBonus = false;
        isBonusMulti = false;
        istouch = true;
        if (LevelController.normal)
            number = 9;
        if (LevelController.hard)
            number = 18;

        // Undoes LoadTimeTrial's 207-unit rope offset.
        if (ModeController.isTime)
        {
            rope.transform.position -= Vector3.up * 207;
        }
        {
            menuLoad.allowSceneActivation = true;
        }

    }
    /// <summary>
    /// Runs 0.1 s after unpausing: re-enables touch and hides the pause and OK popups.
    /// </summary>
    void setpaused()
    {
        istouch = true;
        _pausePopup.SetActive(false);
        _okPopup.SetActive(false);
    }
    void setsaved()
    {
        istouch = true;
        _savePopup.SetActive(false);
    }

    /// <summary>
    /// Fires only when the pointer is inside the play area (x within ±300, y between -400 and 280)
    /// and touch is enabled.
    /// </summary>
    void StartFire()
    {
        if ((convertPos.x < 300) && (convertPos.y < 280) && (convertPos.y > -400) && (convertPos.x > -300) && (istouch))
        {
            _count++;
            // Bonus states expire by shot count: bonus multi after shot 40 and the bonus light
            // after shot 45, with the count wrapping above 80.
            if (_count > 45)
            {
                _isBonus = false;
                _bonuslight.SetActive(false);
            }
            if (_count > 40)
            {
                isBonusMulti = false;
                bonusMulti.SetActive(false);
            }
            // Auto save on shots 5, 10, 15 and so on: slot1's label and PlayerPrefs entry are
            // updated and the board is written to slot1.txt.
            if (_count % 5 == 0 && _count >= 5)
            {
                string text = SaveGamePopup.savename + "\n" + System.DateTime.Now + "\n" + "AUTO SAVE";
                if (!FontController.english)
                    text = SaveGamePopup.savename + "\n" + System.DateTime.Now + "\n" + "TỰ ĐỘNG LƯU GAME";
                slot1.text = text;
                PlayerPrefs.SetString("slot1", text);
                SaveGame("slot1.txt");
            }
            _fired = true;
            iTween.MoveTo(_next.gameObject, iTween.Hash("path", _path, "time", 0.4f));
            // Angle to unit vector: 90° gives (0, 1) and 135° gives about (-0.71, 0.71).
            _dx = Mathf.Cos(_shootingAngle * Mathf.Deg2Rad);
            _dy = Mathf.Sin(_shootingAngle * Mathf.Deg2Rad);
        }
    }

    /// <summary>
    /// Static marker that the next Load method starts a new run, which controls level and colour
    /// selection; OnMenu and loseCallback set it back.
    /// </summary>
    public static bool _first = true;
    /// <summary>
    /// mm:ss text captured when the lose popup opens.
    /// </summary>
    public static string player_times = string.Empty;

    /// <summary>
    /// False while a popup is open; StartFire and Escape-to-pause both require it.
    /// </summary>
    public static bool istouch = true;

    /// <summary>
    /// Checks every grid cell for a bubble within contact distance; this runs at each flight step.
    /// </summary>
    private bool IsCollidingOthers(Vector3 shooterPosition, float epsilon)
    {
        for (int row = G.rows - 1; row >= 0; --row)
            for (int col = 0; col < G.cols; ++col)
            {
                Bubble other = _grid.Get(row, col);
                if (other == null) continue;

                Vector3 otherPosition = other.transform.position;

                if (IsCloseEnough(shooterPosition, otherPosition, epsilon))
                    return true;
            }
        return false;
    }

    /// <summary>
    /// Snaps the shot to the cell under it, resolves pops and drops, scores them, applies mode
    /// bookkeeping and loads the next shooter.
    /// </summary>
    private void ParkBubble(Vector3 currentPosition)
    {
        Index nearIndex = Misc.PositionToIndex(_boundRect, currentPosition);
        Vector3 nearPosition = Misc.IndexToPosition(_boundRect, nearIndex, -1);

        // A snapped row index of 20 is not parked: the shot bursts with effects and falls, and a
        // new shooter loads.
        if (nearIndex.row == 20)
        {
            currenttype = _shooter.type;
            maincamera.GetComponent<ChangeTexture>().ThayDoiManhVo();
            if (isBonusMulti)
                EffectStar(_shooter.gameObject);
            else
                Effect(_shooter.gameObject);
            SpriteRenderer sprite = _shooter.GetComponent<SpriteRenderer>();
            sprite.sprite = yolk0;

            FallEffect fe = _shooter.gameObject.AddComponent<FallEffect>();
            fe.gravity = 2500;
            fe.initialAngle = UnityEngine.Random.Range(15f, 175f);
            fe.initialVelocity = UnityEngine.Random.Range(100f, 200f);
            fe.lowerLimit = _boundRect.bottom;

            LoadShooterBubble();

            return;
        }

        // If the snapped cell is somehow occupied the shot is dropped and logged, and a new shooter
        // is loaded.
        if (_grid.Get(nearIndex) != null)
        {
            D.log("The index ({0}, {1}) should be null, got from position ({2}, {3}).", nearIndex.row, nearIndex.col, currentPosition.x, currentPosition.y);
            _shooter.gameObject.Recycle();
            LoadShooterBubble();
            return;
        }

        // The shot must be in the grid before OnChain, whose search starts from this cell and
        // reads its neighbours.
        _shooter.transform.position = nearPosition;
        _grid.Set(nearIndex, _shooter);

        OnChain(nearIndex);

        // Drops run after the pop, so bubbles cut off by it are found in the same shot.
        OnUnlink(nearIndex);

        if (_countDestroy > 2)
        {
            int point = 0;
            // Points by difficulty. Example with 6 removed: easy or strategic give (6 / 2) × 10 =
            // 30, normal or speed 60, hard 120, doubled under bonus multi. Integer division makes
            // 5 removed on easy worth 20.
            if ((LevelController.easy) || (LevelController.strategic))
                point = (_countDestroy / 2)  * 10;
            else if ((LevelController.normal)|| (LevelController.speed))
                point = (_countDestroy)  * 10;
            else if (LevelController.hard)
                point = (_countDestroy) * 20;
            Vector3 pos = Misc.IndexToPosition(_boundRect, nearIndex, -1);
            if (isBonusMulti)
            {
                currentscore += point * 2;
                flashscore.GetComponent<TextMesh>().text = "+" + point.ToString()+"x2";
            }
            else
            {
                currentscore += point;
                flashscore.GetComponent<TextMesh>().text = "+" + point.ToString();
            }
            pos -= Vector3.forward * 0.1f;
            // A popup taken back from the pool still shows its old points, so it gets the new text.
            flashscore.Spawn(pos - Vector3.forward, Quaternion.identity).GetComponent<TextMesh>().text = flashscore.GetComponent<TextMesh>().text;
            score.GetComponent<Text>().text = currentscore.ToString();
            _countDestroy = 0;
        }
        // Stomped: after more parks than the limit, the counter resets and the target drops one
        // row, adding a compressor step. With a limit of 8, the ninth shot lowers the board.
        if (ModeController.isStomped)
        {
            _newRoot++;
            if (_newRoot > timeBeforeNewRoot)
            {
                _newRoot = 0;
                SoundEffects.Play(SoundEffectTypes.NewRootSolo);
                iTweenStop();
                _compressorLevel++;
                boundRectTop = _boundRect.top - rowHeight;
            }
        }
        if (ModeController.isTime)
        {
            // Time trial follows the depth change. Example: MaxRow 10 before and 8 after gives -2,
            // so the target drops two rows and rows to go falls by 2; reaching 0 is a win.
            int rowsAdded = _grid.MaxRow - pre_max_row;

            boundRectTop += rowHeight * rowsAdded;

            timeBeforeNewRoot += rowsAdded;
            // While the board is shallower than row 9 and refills are allowed, two new rows are
            // pushed in at the top and the rect is raised to match, repeating until the depth
            // reaches 9.
            while ((_grid.MaxRow < 9) && (canAddRows))
            {
                boundRectTop += rowHeight * 2;
                _boundRect.top += rowHeight * 2;
                for (int row = _grid.MaxRow; row >= 0; --row)
                    for (int col = 0; col < G.cols; ++col)
                        _grid.Set(row + 2, col, _grid.Get(row, col));

                for (int row = 1; row >= 0; --row)
                    for (int col = 0; col < G.cols - (row % 2); ++col)
                    {
                        Bubble.Type type = GetTypeColor();
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                        _grid.Set(row, col, ball);
                    }
            }
            // These exact pairs of MaxRow and limit trigger a one-time extra refill. Setting
            // canAddRows to false stops the shallow-board loop above from running again.
            if ((_grid.MaxRow == 9) && (timeBeforeNewRoot == 14) && (!LevelController.hard) || (_grid.MaxRow == 6) && (timeBeforeNewRoot == 11) ||
               (timeBeforeNewRoot == 10) && (_grid.MaxRow == 5) || (timeBeforeNewRoot == 15) && (_grid.MaxRow == 10) && (!LevelController.hard))
            {
                canAddRows = false;
                boundRectTop += rowHeight * 4;
                _boundRect.top += rowHeight * 4;
                for (int row = _grid.MaxRow; row >= 0; --row)
                    for (int col = 0; col < G.cols; ++col)
                        _grid.Set(row + 4, col, _grid.Get(row, col));

                for (int row = 3; row >= 0; --row)
                    for (int col = 0; col < G.cols - (row % 2); ++col)
                    {
                        Bubble.Type type = GetTypeColor();
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                        _grid.Set(row, col, ball);
                    }
            }
            // Two further depth and limit pairs add a two-row refill and close the refill loop.
            if ((_grid.MaxRow == 10) && (timeBeforeNewRoot == 13) || (_grid.MaxRow == 9) && (timeBeforeNewRoot == 12))
            {
                canAddRows = false;
                boundRectTop += rowHeight * 2;
                _boundRect.top += rowHeight * 2;
                for (int row = _grid.MaxRow; row >= 0; --row)
                    for (int col = 0; col < G.cols; ++col)
                        _grid.Set(row + 2, col, _grid.Get(row, col));

                for (int row = 1; row >= 0; --row)
                    for (int col = 0; col < G.cols - (row % 2); ++col)
                    {
                        Bubble.Type type = GetTypeColor();
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPos0(_boundRect, new Index(row, col)), type);
                        _grid.Set(row, col, ball);
                    }
            }
        }
        LoadShooterBubble();

    }

    /// <summary>
    /// Chain removal bursts bubbles with effects and bonuses; unlink removal lets them drop
    /// straight down.
    /// </summary>
    enum RemoveType
    {
        ChainRemoval,
        UnlinkRemoval
    }

    /// <summary>
    /// Removes each listed cell from the grid after adding a FallEffect, so the objects stay
    /// visible while they fall.
    /// </summary>
    private void RemoveBubbles(List<Index> bubbles, RemoveType type)
    {
        for (int i = 0; i < bubbles.Count; ++i)
        {
            Bubble ball = _grid.Get(bubbles[i]);

            if (type == RemoveType.UnlinkRemoval)
            {
                FallEffect fe = ball.gameObject.AddComponent<FallEffect>();
                fe.gravity = 2500;
                fe.initialAngle = 0;
                fe.initialVelocity = 0;
                fe.lowerLimit = _boundRect.bottom;
                // A dropped bubble carrying the fossil fragment sets _isWin, which WinOrLoseFossil
                // turns into a level win.
                if ((ball.transform.childCount > 0) && (ball.transform.GetChild(0).gameObject.name == "Fragment(Clone)"))
                {
                    _isWin = true;
                }
            }
            else
            {
                // A popped bubble's first child is a bonus egg: bonus_light(Clone) switches on the
                // bonus light, and any other child switches on bonus multi. The child is then
                // destroyed.
                if (ball.transform.childCount > 0)
                {

                    if (ball.transform.GetChild(0).gameObject.name == "bonus_light(Clone)")
                    {

                        _isBonus = true;
                        _bonuslight.SetActive(true);
                    }

                    else
                    {
                        isBonusMulti = true;
                        bonusMulti.SetActive(true);
                    }
                    Destroy(ball.transform.GetChild(0).gameObject);
                }
                if (isBonusMulti)
                    EffectStar(ball.gameObject);
                else
                    Effect(ball.gameObject);
                SpriteRenderer sprite = ball.GetComponent<SpriteRenderer>();
                sprite.sprite = yolk0;

                FallEffect fe = ball.gameObject.AddComponent<FallEffect>();
                fe.gravity = 2500;
                // The first and last popped bubbles leave at 15° and 165° so the group spreads;
                // the rest get random angles between those.
                if (i == 0)
                {
                    fe.initialAngle = 15;
                }
                else if (i == bubbles.Count - 1)
                {
                    fe.initialAngle = 165;
                }
                else
                {
                    fe.initialAngle = UnityEngine.Random.Range(15f, 175f);
                }
                fe.initialVelocity = UnityEngine.Random.Range(100f, 200f);
                fe.lowerLimit = _boundRect.bottom;

            }

            _grid.Remove(bubbles[i]);
        }
    }

    /// <summary>
    /// Bomb area: the start cell plus its occupied, valid neighbours, or the start cell alone when
    /// isFossil is true.
    /// </summary>
    private List<Index> GetBomb(Index startIndex, bool isFossil)
    {
        List<Index> bubbles = new List<Index>();

        ClearVisitedList();
        _visited[startIndex.row, startIndex.col] = true;
        bubbles.Add(startIndex);

        if (!isFossil)
        {
            Index[] neighbours = Misc.GetNeighbours(startIndex);
            foreach (Index next in neighbours)
                if (IsIndexValid(next) && !_visited[next.row, next.col] && _grid.Get(next) != null)
                {
                    bubbles.Add(next);
                    _visited[next.row, next.col] = true;
                }
        }
        return bubbles;
    }


    /// <summary>
    /// Breadth-first search from the parked cell over neighbours with the shooter's type. The start
    /// cell is included without a type check, and List.RemoveAt(0) serves as the queue.
    /// </summary>
    private List<Index> GetChain(Index startIndex)
    {
        Bubble shooter = _shooter;
        Bubble.Type type = shooter.type;

        List<Index> bubbles = new List<Index>();

        ClearVisitedList();

        List<Index> queue = new List<Index>();
        queue.Add(startIndex);
        // Marking cells when they are enqueued keeps a cell from being added twice by two
        // neighbours.
        _visited[startIndex.row, startIndex.col] = true;

        while (queue.Count != 0)
        {
            Index curr = queue[0];
            queue.RemoveAt(0);

            bubbles.Add(curr);

            Index[] neighbours = Misc.GetNeighbours(curr);
            foreach (Index next in neighbours)
                if (InNewChain(next, type))
                {
                    queue.Add(next);
                    _visited[next.row, next.col] = true;
                }
        }
        return bubbles;
    }

    /// <summary>
    /// Resets the part of _visited that the searches use, before each search.
    /// </summary>
    private void ClearVisitedList()
    {
        for (int row = 0; row < G.rows; ++row)
            for (int col = 0; col < G.cols; ++col)
                _visited[row, col] = false;
    }

    /// <summary>
    /// Breadth-first search from every occupied cell in row 0; occupied cells it does not reach are
    /// unlinked. Example: a pair held up only by a just-popped bubble is returned and drops.
    /// </summary>
    private List<Index> GetUnlinked()
    {
        List<Index> queue = new List<Index>();

        ClearVisitedList();

        for (int col = 0; col < G.cols; ++col)
        {
            if (_grid.Get(0, col) != null)
            {
                queue.Add(new Index(0, col));
                _visited[0, col] = true;
            }
        }

        while (queue.Count != 0)
        {
            Index curr = queue[0];
            queue.RemoveAt(0);

            Index[] neighbours = Misc.GetNeighbours(curr);

            foreach (Index next in neighbours)
                if (IsIndexValid(next) && !_visited[next.row, next.col] && _grid.Get(next) != null)
                {
                    queue.Add(next);
                    _visited[next.row, next.col] = true;
                }
        }

        List<Index> unlinkBubbles = new List<Index>();

        for (int row = 0; row < G.rows; ++row)
            for (int col = 0; col < G.cols; ++col)
                if (_grid.Get(row, col) != null && !_visited[row, col])
                    unlinkBubbles.Add(new Index(row, col));

        return unlinkBubbles;
    }

    private bool IsIndexValid(Index index)
    {
        if (index.row < 0 || index.row >= G.rows) return false;
        if (index.col < 0 || index.col >= G.cols) return false;

        return true;
    }

    /// <summary>
    /// A Type.None shooter matches nothing, so its chain is just its start cell.
    /// </summary>
    private bool InNewChain(Index next, Bubble.Type type)
    {
        if (IsIndexValid(next) && _visited[next.row, next.col] == false && _grid.Get(next) != null)
        {
            Bubble ball = _grid.Get(next);
            if (type != Bubble.Type.None && ball.type == type) return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same board height formula as the Load methods; the shooter sits 55 units above a
    /// point one radius below the board bottom, centred at x = 0.
    /// </summary>
    private Vector3 GetShooterPosition()
    {
        float height = Mathf.Sqrt(3f) * (G.rows - 1) * G.radius + 2f * G.radius;
        float bottom = -height / 2f;
        return new Vector3(0, bottom - G.radius + 55, -1);
    }

    /// <summary>
    /// The preview sits 5.2 radii left of the shooter and half a radius below it.
    /// </summary>
    private Vector3 GetNextPosition()
    {
        Vector3 position = GetShooterPosition();
        position.x -= G.radius * 2f * 2.6f;
        position.y -= G.radius / 2f;

        return position;
    }

    /// <summary>
    /// Promotes the preview: a new shooter is created with the preview's type, the preview is
    /// destroyed, and a fresh preview is drawn from the colours still on the board. Nothing is
    /// created when the grid is empty, but _fired is still cleared.
    /// </summary>
    public void LoadShooterBubble()
    {
        if (_grid.Count > 0)
        {
            if (_next == null)
                _next = GetOneBubbleAtPosition(GetNextPosition());

            _shooter = GetOneBubbleAtPosition(GetShooterPosition(), _next.type);
            Destroy(_next.gameObject);
            _next = GetOneBubbleAtPosition(GetNextPosition());
            if (_count > 80)
                _count = 0;
            // Outside time trial, an egg is shown on the preview at count 6 and on the shooter at
            // count 7, because the preview object is replaced when it becomes the shooter. Multi
            // eggs follow the same way at 11 and 12.
            if ((_count == 6) && (!ModeController.isTime))
            {
                GameObject fr = Instantiate(eggbonus);
                fr.transform.parent = _next.gameObject.transform;
                fr.transform.localPosition = new Vector3(0, 0, -1);
                fr.transform.localScale = new Vector3(2, 2, 1);
            }
            if ((_count == 7) && (!ModeController.isTime))
            {
                GameObject fr = Instantiate(eggbonus);
                fr.transform.parent = _shooter.gameObject.transform;
                fr.transform.localPosition = new Vector3(0, 0, -1);
                fr.transform.localScale = new Vector3(2, 2, 1);
            }
            if ((_count == 11) && (!ModeController.isTime))
            {
                GameObject fr = Instantiate(eggBonusMulti);
                fr.transform.parent = _next.gameObject.transform;
                fr.transform.localPosition = new Vector3(0, 0, -1);
                fr.transform.localScale = new Vector3(2, 2, 1);
            }
            if ((_count == 12) && (!ModeController.isTime))
            {
                GameObject fr = Instantiate(eggBonusMulti);
                fr.transform.parent = _shooter.gameObject.transform;
                fr.transform.localPosition = new Vector3(0, 0, -1);
                fr.transform.localScale = new Vector3(2, 2, 1);
            }
        }
        _fired = false;
    }

    /// <summary>
    /// Takes a bubble from the pool, removes a leftover first child such as an egg or fragment,
    /// re-enables its sprite (fossil cells hide it) and sets type and sprite. Type.None means a
    /// random colour from those currently on the board.
    /// </summary>
    private Bubble GetOneBubbleAtPosition(Vector3 position, Bubble.Type type = Bubble.Type.None)
    {
        GameObject obj = ball.Spawn(position, Quaternion.identity);
        obj.GetComponent<SpriteRenderer>().enabled = true;
        if (obj.transform.childCount > 0)
        {
            Destroy(obj.transform.GetChild(0).gameObject);
        }
        if (type == Bubble.Type.None)
            type = Bubble.GetRandomColorFromList(_grid.GetAllUniqueTypes());
        SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
        sprite.sprite = getBubbleSprite(type);

        Bubble bubble = obj.GetComponent<Bubble>();
        bubble.type = type;
        return bubble;
    }

    /// <summary>
    /// Advances the shot one step and decides whether it stops, which happens at the top edge or on
    /// contact with a bubble. If the snapped cell is occupied, the shot backs up until it is clear
    /// of contact or back at the step's start, then snaps to that cell's centre.
    /// </summary>
    private ParkingStateInfo IsFinalParkingIndex(float speed, float epsilon, float x, float y, float dx, float dy, bool playSound = false)
    {
        bool final = false;

        float oldx = x;
        float oldy = y;

        x += dx * speed;
        y += dy * speed;

        // Side walls clamp the position one radius inside the rect and flip dx, which gives the
        // bounce.
        if (x < _boundRect.left + G.radius)
        {
            x = _boundRect.left + G.radius;
            dx *= -1;
        }

        if (x > _boundRect.right - G.radius)
        {
            x = _boundRect.right - G.radius;
            dx *= -1;
        }

        if (y > _boundRect.top - G.radius)
        {
            y = _boundRect.top - G.radius;
            final = true;
        }

        if (!final && IsCollidingOthers(new Vector3(x, y), epsilon))
        {
            final = true;
        }

        if (final)
        {
            Index nearIndex = Misc.PositionToIndex(_boundRect, new Vector3(x, y));
            // When the snapped row plus the compressor steps equals G.rows, the position is
            // returned unchanged and ParkBubble handles that cell.
            if (nearIndex.row + _compressorLevel == G.rows)
            {
                return new ParkingStateInfo(final, x, y, dx, dy);
            }

            if (_grid.Get(nearIndex) != null)
            {
                // Backs up by twice the direction per pass until the shot no longer touches a
                // bubble or is back at the step's start.
                while ((!Mathf.Approximately(x, oldx)) || (!Mathf.Approximately(y, oldy)))
                {
                    x -= dx * 2;
                    y -= dy * 2;

                    if (!IsCollidingOthers(new Vector3(x, y), epsilon)) break;
                }

                nearIndex = Misc.PositionToIndex(_boundRect, new Vector3(x, y));
                Vector3 nearPosition = Misc.IndexToPosition(_boundRect, nearIndex, -1);

                x = nearPosition.x;
                y = nearPosition.y;
            }
        }

        return new ParkingStateInfo(final, x, y, dx, dy);
    }

    /// <summary>
    /// Compares squared distances to avoid a square root. Example with radius 20 and epsilon 0.82:
    /// contact within 32.8 units, a squared distance of up to 1075.84.
    /// </summary>
    public static bool IsCloseEnough(Vector3 pos1, Vector3 pos2, float collisionEpsilon)
    {
        float x_diff = pos1.x - pos2.x;
        float y_diff = pos1.y - pos2.y;

        return (x_diff * x_diff + y_diff * y_diff) <= (G.radius * 2 * collisionEpsilon) * (G.radius * 2 * collisionEpsilon);
    }

    /// <summary>
    /// Touches that begin above world y = 370 do not aim.
    /// </summary>
    public void HandleTouchBegan(Finger f)
    {
        if ((Camera.main.ScreenToWorldPoint(Input.mousePosition).y < 370))
        {
            HandleTouchMoved(f);
        }
    }

    /// <summary>
    /// Moves the shooter next to the slingshot and, when the finger is not below the shooter spot,
    /// aims from that spot toward the finger. Example: a finger up and left at equal offsets gives
    /// 135°. The clamp keeps the angle G.shootingMinAngle away from horizontal.
    /// </summary>
    public void HandleTouchMoved(Finger f)
    {
        _shooter.transform.position = slingshot.transform.position + Vector3.forward * 2.1f + Vector3.right * 20;
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(f.x, f.y));
        Vector3 shooterPos = GetShooterPosition();
        if (mousePos.y >= shooterPos.y)
        {
            _shootingAngle = Mathf.Rad2Deg * Mathf.Atan2(
                mousePos.y - shooterPos.y,
                mousePos.x - shooterPos.x
            );
            _shootingAngle = Mathf.Clamp(_shootingAngle, 0 + G.shootingMinAngle, 180 - G.shootingMinAngle);
        }
    }

    public void HandleTouchCanceled(Finger f) { }

    public void HandleTouchEnded(Finger f)
    {
        StartFire();
    }

    /// <summary>
    /// Pops the bomb area with chain effects and bonuses.
    /// </summary>
    private void OnBomb(Index index, bool isFossil)
    {
        List<Index> chain = GetBomb(index, isFossil);
        RemoveBubbles(chain, RemoveType.ChainRemoval);
        SoundEffects.Play(SoundEffectTypes.DestroyGroup);

    }

    /// <summary>
    /// A tenth straight combo fires the bomb, which clears the neighbours (outside strategic and
    /// speed), resets the compressor, and, in endless or stomped mode, hands control to
    /// resumeEndless or resumeStomped until the board has risen back.
    /// </summary>
    private void OnChain(Index index)
    {
        List<Index> chain = GetChain(index);

        // On the bomb shot the colour chain is not popped here, only OnBomb's area, and the
        // compressor level is cleared after its height has been measured.
        if (_countBomb == 10)
        {
            if ((!LevelController.speed) && (!LevelController.strategic))
                OnBomb(index, false);
            float comHeight = rowHeight * _compressorLevel;
            _compressorLevel = 0;
            if (ModeController.isEndless)
            {
                ModeController.isEndless = false;
                canRaise = true;
                resumeEndless = true;
                speedegg = 10;
                // Endless gets a target two rows above the current top, and raising uses speedegg
                // 10.
                boundRectTop = _boundRect.top + rowHeight * 2;
            }
            if (ModeController.isStomped)
            {
                ModeController.isStomped = false;
                resumeStomped = true;
                // Stomped's target rises by the height of the cleared compressor steps; for
                // example, 3 steps raise it by 3 row heights.
                boundRectTop = comHeight + _boundRect.top;
            }

            _countBomb = 0;


        }
        else if (chain.Count >= 3)
        {
            // Time trial does not build combos.
            if (!ModeController.isTime)
            {
                _countBomb++;
            }
            // A ninth combo jumps straight to 10 and starts the warning flash, so the next park
            // fires the bomb. Fossil skips the jump and reaches 10 on its tenth combo.
            if (_countBomb == 9 && !ModeController.isFossil)
            {
                _countBomb++;
                StartCoroutine("SpriteFlash");

            }
            // currenttype is read before the removal, because RemoveBubbles empties the cell.
            _countDestroy = chain.Count;
            currenttype = _grid.Get(index).type;
            maincamera.GetComponent<ChangeTexture>().ThayDoiManhVo();


            RemoveBubbles(chain, RemoveType.ChainRemoval);
            SoundEffects.Play(SoundEffectTypes.DestroyGroup);


            // Combo balloon for counts 3 to 9, hidden again after 2 s.
            switch (_countBomb)
            {
                case 3:
                    combo.GetComponent<Text>().text = "x3";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 4:
                    combo.GetComponent<Text>().text = "x4";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 5:
                    combo.GetComponent<Text>().text = "x5";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 6:
                    combo.GetComponent<Text>().text = "x6";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 7:
                    combo.GetComponent<Text>().text = "x7";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 8:
                    combo.GetComponent<Text>().text = "x8";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
                case 9:
                    combo.GetComponent<Text>().text = "x9";
                    ballon.SetActive(true);
                    Invoke("DeactiveBallon", 2f);
                    break;
            }
        }
        else
        {
            // A shot that pops nothing breaks the combo.
            _countBomb = 0;
            SoundEffects.Play(SoundEffectTypes.Stick);
        }
    }

    private void DeactiveBallon()
    {
        ballon.SetActive(false);
    }

    /// <summary>
    /// The index is not used; the search starts from row 0.
    /// </summary>
    private void OnUnlink(Index index)
    {
        List<Index> unlink = GetUnlinked();
        _countDestroy += unlink.Count;
        RemoveBubbles(unlink, RemoveType.UnlinkRemoval);
    }

    /// <summary>
    /// Stomped mode is won when the grid is empty. It is lost when a bubble in the lowest row falls
    /// below y = -295; resultPending then blocks repeat checks while blinking decides the result.
    /// </summary>
    private void WinOrLose()
    {
        if (_grid.Count == 0)
        {
            isWin = true;
            resultPending = true;
            winCallback();

            return;
        }
        int row = _grid.MaxRow;
        for (int col = 0; col < G.cols; ++col)
        {
            Bubble ball = _grid.Get(row, col);
            if (ball != null)
            {
                if (ball.transform.position.y < -295)
                {
                    SoundEffects.Play(SoundEffectTypes.Aooga);
                    resultPending = true;
                    StartCoroutine("FlashObject");
                    StartCoroutine("StopBlinking");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fossil version: a freed fragment (_isWin) wins and leads to the museum, while a bubble under
    /// y = -295 in the lowest row stops the board and starts the blink.
    /// </summary>
    private void WinOrLoseFossil()
    {
        if (_isWin)
        {
            isWin = true;
            _isWin = false;
            resultPending = true;
            winFossilCallback();

            return;
        }
        int row = _grid.MaxRow;
        for (int col = 0; col < G.cols; ++col)
        {
            Bubble ball = _grid.Get(row, col);
            if (ball != null)
            {
                if (ball.transform.position.y < -295)
                {
                    SoundEffects.Play(SoundEffectTypes.Aooga);
                    _startlose = true;
                    resultPending = true;
                    StartCoroutine("FlashBelowLine");
                    StartCoroutine("StopBlinking");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Time trial is won when rows to go reaches 0; the result screen follows after 2 s.
    /// </summary>
    private void WinTime()
    {
        if (timeBeforeNewRoot == 0)
        {
            cleared.SetActive(true);
            _lose = true;
            print("wintime");
            Invoke("loseCallback", 2f);

        }
    }

    /// <summary>
    /// Endless loss check, matching the fossil one.
    /// </summary>
    private void Lose()
    {
        int row = _grid.MaxRow;
        for (int col = 0; col < G.cols; ++col)
        {
            Bubble ball = _grid.Get(row, col);
            if (ball != null)
            {
                if (ball.transform.position.y < -295)
                {
                    SoundEffects.Play(SoundEffectTypes.Aooga);
                    _startlose = true;
                    resultPending = true;
                    StartCoroutine("FlashBelowLine");
                    StartCoroutine("StopBlinking");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Blinks bubbles in rows 11 and below that are under the line, for up to 5 seconds. If none
    /// are found the danger has passed and resultPending is cleared so checks resume.
    /// </summary>
    IEnumerator FlashBelowLine()
    {
        float time = Time.time + 5;
        int temp = 0;
        while (Time.time < time)
        {
            {
                for (int i = 11; i < G.rows; i++)
                    for (int j = 0; j < G.cols; j++)
                        if (_grid.Get(i, j) != null)
                            if (_grid.Get(i, j).transform.position.y < -295)
                            {
                                _grid.Get(i, j).gameObject.SetActive(false);
                                temp++;
                            }
            }
            if (temp == 0)
            {
                resultPending = false;
                yield break;
            }
            yield return new WaitForSeconds(0.4f);
            temp = 0;
            {
                for (int i = 11; i < G.rows; i++)
                    for (int j = 0; j < G.cols; j++)
                        if (_grid.Get(i, j) != null)
                            if (_grid.Get(i, j).transform.position.y < -295)
                            {
                                _grid.Get(i, j).gameObject.SetActive(true);
                                temp++;
                            }
            }
            if (temp == 0)
            {
                resultPending = false;
                yield break;
            }
            yield return new WaitForSeconds(0.4f);
            temp = 0;
        }
        yield break;
    }


    /// <summary>
    /// Blinks bubbles whose row plus the compressor steps is 12 or more, for up to 5 s. If none are
    /// left, the danger is over and resultPending is cleared.
    /// </summary>
    IEnumerator FlashObject()
    {
        float time = Time.time + 5;
        int temp = 0;
        while (Time.time < time)
        {
            {
                for (int i = 0; i < G.rows; i++)
                    for (int j = 0; j < G.cols; j++)
                        if ((_grid.Get(i, j) != null) && ((i + _compressorLevel) >= 12))
                        {
                            temp++;
                            _grid.Get(i, j).gameObject.SetActive(true);
                        }
            }
            if ((temp == 0))
            {
                resultPending = false;
                yield break;
            }
            yield return new WaitForSeconds(0.4f);
            temp = 0;
            {
                for (int i = 0; i < G.rows; i++)
                    for (int j = 0; j < G.cols; j++)
                        if ((_grid.Get(i, j) != null) && ((i + _compressorLevel) >= 12))
                        {
                            _grid.Get(i, j).gameObject.SetActive(false);
                            temp++;
                        }
            }
            if ((temp == 0))
            {
                resultPending = false;
                yield break;
            }
            yield return new WaitForSeconds(0.4f);
            temp = 0;
        }
        yield break;
    }
    /// <summary>
    /// Waits 5 s in one-second steps, then ends the game if the board is still at depth 12 or more
    /// (row plus compressor steps). Otherwise it stops the blinking coroutines and play goes on.
    /// </summary>
    IEnumerator StopBlinking()
    {
        yield return new WaitForSeconds(1f);
        if (_grid.MaxRow + _compressorLevel < 12)
        {
            StopCoroutine("StopBlinking");
        }
        yield return new WaitForSeconds(1f);
        if (_grid.MaxRow + _compressorLevel < 12)
        {
            StopCoroutine("StopBlinking");
        }
        yield return new WaitForSeconds(1f);
        if (_grid.MaxRow + _compressorLevel < 12)
        {
            StopCoroutine("StopBlinking");
        }
        yield return new WaitForSeconds(1f);
        if (_grid.MaxRow + _compressorLevel < 12)
        {
            StopCoroutine("StopBlinking");
        }
        yield return new WaitForSeconds(1f);

        if (_grid.MaxRow + _compressorLevel >= 12)
        {
            _lose = true;
            SoundEffects.Play(SoundEffectTypes.GameOver);
            gameover.SetActive(true);
            // The compressor drops to y = -400, and loseEffect breaks up the board.
            iTween.MoveTo(compressor, iTween.Hash("y", -400, "time", 0.2f));
            loseEffect();
            print("stopblink");
            Invoke("loseCallback", 2f);
        }
        else
        {
            StopAllCoroutines();
        }
    }


    /// <summary>
    /// Each remaining bubble slides to y = -200, bursts on arrival through iTween's oncomplete call
    /// to Effect, and falls; its grid cell is set to null.
    /// </summary>
    void loseEffect()
    {
        for (int row = 0; row < G.rows; ++row)
            for (int col = 0; col < G.cols; ++col)
            {
                Bubble ball = _grid.Get(row, col);
                if (ball != null)
                {
                    iTween.MoveTo(ball.gameObject, iTween.Hash("y", -200, "time", 0.2f, "oncomplete", "Effect", "oncompletetarget", this.gameObject, "oncompleteparams", ball.gameObject));
                    SpriteRenderer sprite = ball.GetComponent<SpriteRenderer>();
                    sprite.sprite = yolk0;
                    FallEffect fe = ball.gameObject.AddComponent<FallEffect>();
                    fe.gravity = 3000;
                    fe.initialAngle = 0;
                    fe.initialVelocity = UnityEngine.Random.Range(100f, 200f);
                    fe.lowerLimit = _boundRect.bottom;
                }
                _grid.Set(row, col, null);
            }
    }


    /// <summary>
    /// Burst made of five pooled particle systems at the bubble's position.
    /// </summary>
    void Effect(GameObject b)
    {
        pstar1.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar2.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar3.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar4.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar5.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);

    }
    /// <summary>
    /// Star burst used under bonus multi, made from the other five particle systems.
    /// </summary>
    void EffectStar(GameObject b)
    {
        pstar6.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar10.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar9.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar8.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);
        pstar7.Spawn<ParticleSystem>(b.transform.position, b.transform.rotation);

    }
    /// <summary>
    /// Advances the stomped level, showing an ad every third level, and ends the run after level 30
    /// (number 29) instead of loading number 30, which the level data does not hold.
    /// </summary>
    void winCallback()
    {
        cleared.SetActive(true);
        boundRectTop = 400;
        _newRoot = 0;

        number++;
        if (number % 3 == 0)
            StaticInterop.ShowPopupAds();
        if (number != 30)
            Invoke("LoadNextLevel", 3);
        else
            Invoke("loseCallback", 2f);
    }
    /// <summary>
    /// Ends the run 0.2 s after being called.
    /// </summary>
    public void FinalFossil()
    {
        Invoke("loseCallback", 0.2f);
    }
    /// <summary>
    /// Freed fossil: shows the cleared banner with its bonus and blocks play and touch. It advances
    /// levelnumber, with an ad every third level, and opens the museum after 4 s.
    /// </summary>
    void winFossilCallback()
    {
        cleared.SetActive(true);
        cleared.GetComponent<FallenBonus>().OnEnableBonus();
        boundRectTop = 400;
        _newRoot = 0;
        _lose = true;
        istouch = false;


        levelnumber++;
        if (levelnumber % 3 == 0)
            StaticInterop.ShowPopupAds();

        Invoke("ShowMuseum", 4);
    }
    void ShowMuseum()
    {
        _isBonus = false;
        isBonusMulti = false;
        _bonuslight.SetActive(false);
        bonusMulti.SetActive(false);
        kroneyflip.GetComponent<SpriteRenderer>().enabled = false;
        EnableMuseum(museum.GetComponent<Animator>());
        // levelnumber has already been advanced, so levelnumber - 1 is the level just finished.
        buttonmuseum.ShowNextFragment(levelnumber - 1);
        walltop.SetActive(false);
        walltop2.SetActive(false);
        donghocat.SetActive(false);
        sandbtm.SetActive(false);
        sandtop.SetActive(false);
    }
    void EnableMuseum(Animator anim)
    {
        anim.SetBool("isDisplayed", true);
        museum_scrollrect.SetActive(true);
    }
    public void DisableMuseum(Animator anim)
    {
        anim.SetBool("isDisplayed", false);
        museum_scrollrect.SetActive(false);
    }
    /// <summary>
    /// Combo label for the result screen. A value of 10, the bomb count, is shown as x9, and values
    /// below 3 show the "none" text in the current language.
    /// </summary>
    void getCombo(int combo)
    {
        switch (combo)
        {
            case 3:
                result_combo.text = "x3";
                break;
            case 4:
                result_combo.text = "x4";
                break;
            case 5:
                result_combo.text = "x5";
                break;
            case 6:
                result_combo.text = "x6";
                break;
            case 7:
                result_combo.text = "x7";
                break;
            case 8:
                result_combo.text = "x8";
                break;
            case 9:
                result_combo.text = "x9";
                break;
            case 10:
                result_combo.text = "x9";
                break;
            default:
                if (FontController.english)
                    result_combo.text = "None";
                else
                    result_combo.text = "Không có";
                break;
        }
    }
    /// <summary>
    /// Ends a run: fills the result board, records best scores, resets per-run statics, clears the
    /// auto-save slot and requests the leaderboard ranking.
    /// </summary>
    void loseCallback()
    {
        abcd.SetActive(false);
        result_time.text = minute.GetComponent<Text>().text + second.GetComponent<Text>().text;
        // Time trial reports rows to go in its combo field and its time as the score.
        if (ModeController.isTime)
        {
            result_combo.text = combo_or_rows.ToString();
            result_score.text = minute.GetComponent<Text>().text + second.GetComponent<Text>().text;
        }
        else
        {
            result_score.text = currentscore.ToString();
            getCombo(combo_or_rows);
        }
        scrollview.SetActive(true);
        // The ad is skipped when _endlose is already set.
        if (!_endlose)
        {
            StaticInterop.ShowPopupAds();
        }

        _isBonus = false;
        _bonuslight.SetActive(false);
        isBonusMulti = false;
        bonusMulti.SetActive(false);
        gameover.SetActive(false);
        // Setting _endlose makes Update open the lose popup on the next frame.
        _endlose = true;
        istouch = false;
        StopAllCoroutines();
        // Returns every Ball-tagged object to the pool.
        GameObject[] arr = GameObject.FindGameObjectsWithTag("Ball");

        foreach (GameObject b in arr)
        {
            b.Recycle();
        }
        _first = true;
        _count = 0;
        _countBomb = 0;
        if (LevelController.normal)
            number = 9;
        if (LevelController.hard)
            number = 18;

        // Best scores per mode: best1 endless, best2 stomped and best3 fossil keep the highest
        // score, while best4 time trial keeps the lowest whole seconds.
        if (ModeController.isEndless)
        {
            if (currentscore > PlayerPrefs.GetInt("best1", 0))
                PlayerPrefs.SetInt("best1", currentscore);
        }
        else if (ModeController.isTime)
        {
 
            rowstogo.SetActive(false);
            rope.transform.position -= Vector3.up * 207;
            // GetInt returns 0 when best4 is unset, so the first time-trial result is stored
            // through the second condition.
            int temp = Mathf.FloorToInt(timecounter);
            if ((temp < PlayerPrefs.GetInt("best4")) || (PlayerPrefs.GetInt("best4", 0) == 0))
                PlayerPrefs.SetInt("best4", temp);
        }
        else if (ModeController.isStomped)
        {
            if (currentscore > PlayerPrefs.GetInt("best2", 0))
                PlayerPrefs.SetInt("best2", currentscore);
        }
        else if (ModeController.isFossil)
        {
            if (currentscore > PlayerPrefs.GetInt("best3", 0))
                PlayerPrefs.SetInt("best3", currentscore);
        }

        // With a player ID the score is posted and the ranking fetched; without one, the ranking
        // is requested for -1.
        StaticInterop.CheckInternet();
        if(ResultBoard.GetFacebookID() != string.Empty)
        {
            LeaderBoard.PostScoreAndGetUserRanking(ResultBoard.GetFacebookID());
        } else {
            LeaderBoard.GetUserRanking("-1");
        }

        // The auto-save slot is reset and its file deleted, so a finished run cannot be resumed.
        if (FontController.english)
            PlayerPrefs.SetString("slot1", "AUTO SAVE");
        else
            PlayerPrefs.SetString("slot1", "TỰ ĐỘNG LƯU GAME");
        slot1.text = PlayerPrefs.GetString("slot1");

        File.Delete(Application.persistentDataPath + "/slot1.txt");
    }
    /// <summary>
    /// Maps a type to its sprite; None or an unlisted value gives null.
    /// </summary>
    Sprite getBubbleSprite(Bubble.Type type)
    {
        switch (type)
        {
            case Bubble.Type.Color1:
                return _bubble_1;
            case Bubble.Type.Color2:
                return _bubble_2;
            case Bubble.Type.Color3:
                return _bubble_3;
            case Bubble.Type.Color4:
                return _bubble_4;
            case Bubble.Type.Color5:
                return _bubble_5;
            case Bubble.Type.Color6:
                return _bubble_6;
            case Bubble.Type.Color7:
                return _bubble_7;
            case Bubble.Type.Color8:
                return _bubble_8;
            case Bubble.Type.Color9:
                return _bubble_9;
            case Bubble.Type.Color10:
                return _bubble_10;
            case Bubble.Type.Color11:
                return _bubble_11;
            case Bubble.Type.Color12:
                return _bubble_12;
            case Bubble.Type.Color13:
                return _bubble_13;
            case Bubble.Type.Color14:
                return _bubble_14;
            case Bubble.Type.Color15:
                return _bubble_15;
            case Bubble.Type.Color16:
                return _bubble_16;
            case Bubble.Type.Color17:
                return _bubble_17;
            default:
                return null;

        }
    }
    /// <summary>
    /// Reverse of the enum names that SaveGame writes. An unknown name gives None, which
    /// GetOneBubbleAtPosition turns into a random colour.
    /// </summary>
    Bubble.Type getType(string str)
    {
        switch (str)
        {
            case "Color1":
                return Bubble.Type.Color1;
            case "Color2":
                return Bubble.Type.Color2;
            case "Color3":
                return Bubble.Type.Color3;
            case "Color4":
                return Bubble.Type.Color4;
            case "Color5":
                return Bubble.Type.Color5;
            case "Color6":
                return Bubble.Type.Color6;
            case "Color7":
                return Bubble.Type.Color7;
            case "Color8":
                return Bubble.Type.Color8;
            case "Color9":
                return Bubble.Type.Color9;
            case "Color10":
                return Bubble.Type.Color10;
            case "Color11":
                return Bubble.Type.Color11;
            case "Color12":
                return Bubble.Type.Color12;
            case "Color13":
                return Bubble.Type.Color13;
            case "Color14":
                return Bubble.Type.Color14;
            case "Color15":
                return Bubble.Type.Color15;
            case "Color16":
                return Bubble.Type.Color16;
            case "Color17":
                return Bubble.Type.Color17;
            default:
                return Bubble.Type.None;
        }
    }
    /// <summary>
    /// Each occupied cell is written as row;col;TypeName. The array holds one entry per cell of
    /// the board (G.rows * G.cols), and it is trimmed to the filled count before saving.
    /// </summary>
    public void SaveGame(string filename)
    {
        string[] grid = new string[G.rows * G.cols];
        int count = 0;
        for (int i = 0; i < G.rows; i++)
            for (int j = 0; j < G.cols; j++)
            {
                if (_grid.Get(i, j) != null)
                {
                    // Example entry: a Color3 bubble at row 4, column 2 is written as 4;2;Color3,
                    // because concatenating the enum writes its name.
                    string s = i + ";" + j;
                    grid[count++] = s + ";" + _grid.Get(i, j).type;
                }
            }

        Array.Resize<string>(ref grid, count);

        // BoundRectTop stores the rect's current top and BoundRect the target boundRectTop. _next
        // and _shooter must exist when this runs.
        SaveGameState state = new SaveGameState()
		{
            PlayerScore = currentscore,
            PlayerTime = timecounter,
            Count = _count,
            NumberCombo = _countBomb,
            RowsToGo = timeBeforeNewRoot,
            Number = number,
            LevelNumber = levelnumber,
            Time = _time,
            ComboRows = combo_or_rows,
            NewRoot = _newRoot,
            Next = _next.type,
            Shooter = _shooter.type,
            BoundRectTop = _boundRect.top,
            BoundRect = boundRectTop,
            CompressorLevel = _compressorLevel,
            IsBonus = _isBonus,
            IsBonusMulti = isBonusMulti,
            Grid = grid,
		};

        // FileMode.Create replaces an existing file of the same name.
        string destination = Application.persistentDataPath + "/" + filename;
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        using(FileStream file = new FileStream(destination, FileMode.Create)){
            bf.Serialize(file, state);
        }
    }

    /// <summary>
    /// Limits deserialization to the save class, the bubble type enum and strings; any other type
    /// name in the file throws, and loadGame catches it.
    /// </summary>
    private sealed class SaveGameBinder : System.Runtime.Serialization.SerializationBinder
    {
        private static readonly Type[] allowedTypes = { typeof(SaveGameState), typeof(Bubble.Type), typeof(string[]), typeof(string) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowed in allowedTypes)
                if (allowed.FullName == typeName)
                    return allowed;
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Restores a saved game into the board built by Start's Load method. It returns false when the
    /// file is missing, holds something other than SaveGameState, or reading throws; the error
    /// message is printed.
    /// </summary>
    public bool loadGame(string filename)
    {
        string destination = Application.persistentDataPath + "/" + filename;

        if (File.Exists(destination))
        {
            try
            {
                using (FileStream file = File.Open(destination, FileMode.Open))
                {
                    SaveGameState save = null;
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Binder = new SaveGameBinder();
                    save = bf.Deserialize(file) as SaveGameState;
                    if (save == null)
                    {
                        return false;
                    }

                    currentscore = save.PlayerScore;
                    timecounter = save.PlayerTime;
                    _count = save.Count;

                    int seconds = (int)(timecounter % 60);
                    int minutes = (int)timecounter / 60;
                    if (minutes < 10)
                        minute.GetComponent<Text>().text = "0" + minutes.ToString() + ":";
                    else
                    {
                        minute.GetComponent<Text>().text = minutes.ToString() + ":";
                    }
                    if (seconds < 10)
                        second.GetComponent<Text>().text = "0" + seconds.ToString();
                    else
                    {
                        second.GetComponent<Text>().text = seconds.ToString();
                    }
                    // The saved counter is mode-specific: rows to go in time trial, the combo
                    // count elsewhere.
                    if (mode == 4)
                    {
                        timeBeforeNewRoot = save.RowsToGo;
                    }
                    else
                    {
                        _countBomb = save.NumberCombo;
                    }
                    number = save.Number;
                    levelnumber = save.LevelNumber;
                    if (ModeController.isFossil)
                    {
                        if (FontController.english)
                            fadeobject.FossilEnglish(levelnumber);
                        else
                            fadeobject.FossilVietnam(levelnumber);
                    }
                    // The museum shows fragments up to levelnumber + 1.
                    buttonmuseum.ShowSaveFragment(levelnumber + 1);
                    combo_or_rows = save.ComboRows;
                    _newRoot = save.NewRoot;
                    _next.type = save.Next;
                    _next.GetComponent<SpriteRenderer>().sprite = getBubbleSprite(_next.type);
                    _shooter.type = save.Shooter;
                    _shooter.GetComponent<SpriteRenderer>().sprite = getBubbleSprite(_shooter.type);
                    _boundRect.top = save.BoundRectTop;

                    // Endless keeps the target its Load method set; the other modes restore the
                    // saved one.
                    if (mode != 1)
                        boundRectTop = save.BoundRect;
                    _compressorLevel = save.CompressorLevel;
                    score.GetComponent<Text>().text = currentscore.ToString();
                    compressor.transform.position = new Vector3(0, _boundRect.top + 20, -0.1f);

                    _isBonus = save.IsBonus;
                    isBonusMulti = save.IsBonusMulti;
                    _grid.Reset();
                    _time = save.Time;
                    int fossilRow = 0;
                    int fossilCol = 0;
                    foreach (string str in save.Grid)
                    {
                        string[] tempArr = str.Split(';');
                        int row = int.Parse(tempArr[0]);
                        int col = int.Parse(tempArr[1]);
                        Bubble ball = GetOneBubbleAtPosition(Misc.IndexToPosition(_boundRect, new Index(row, col), -1), getType(tempArr[2]));
                        // A pooled bubble may still carry a fragment; it is removed unless this is
                        // the fossil cell.
                        if ((ball.transform.childCount > 0) && (ball.transform.GetChild(0).gameObject.name == "Fragment(Clone)") && (tempArr[2] != "Color17"))
                            Destroy(ball.transform.GetChild(0).gameObject);
                        _grid.Set(row, col, ball);
                        if (tempArr[2] == "Color17")
                        {
                            fossilRow = row;
                            fossilCol = col;
                            _grid.Get(row, col).gameObject.transform.GetComponent<SpriteRenderer>().enabled = false;
                        }
                    }
                    // The fragment is reattached only when the fossil row is not 0, because 0 is
                    // also the not-found value.
                    if ((ModeController.isFossil) &&(fossilRow != 0))
                    {
                        GameObject fr = Instantiate(fragment);
                        fr.transform.parent = _grid.Get(fossilRow, fossilCol).gameObject.transform;
                    }
                    // A time trial saved with 14 or fewer rows to go resumes with the
                    // shallow-board refill switched off.
                    if ((ModeController.isTime) && (timeBeforeNewRoot <= 14))
                    {
                        canAddRows = false;
                    }

                }
                return true;
            }
            catch (Exception e)
            {
                print(e.Message);
                return false;
            }
            finally
            {

            }
        }

        return false;
    }

    #endregion
}
