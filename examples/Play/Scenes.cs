// The two scenes, built in code as Unity's scene files would hold them: the objects the scripts'
// public fields point to, named and tagged where the scripts read names. Art is a blank placeholder.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each scene's builder runs when the engine loads that name; the menu is screen_1 and the game
    /// is mode_2.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("screen_1", Menu);
        Engine.RegisterScene("mode_2", Game);
    }

    /// <summary>
    /// The parent is set before the object is activated or left inactive, so an inactive object
    /// built here sits in place under its parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Names are numbered from 1: the prefix EndlessName with count 5 gives EndlessName1 to
    /// EndlessName5.
    /// </summary>
    static Text[] Labels(string prefix, GameObject parent, int count)
    {
        Text[] labels = new Text[count];
        for (int i = 0; i < count; i++) labels[i] = Label(prefix + (i + 1), parent);
        return labels;
    }

    /// <summary>A popup shown and hidden by the Animator bool isDisplayed.</summary>
    static GameObject Popup(string name, GameObject parent)
    {
        // The Animator carries the isDisplayed bool that the host reads to decide whether the
        // popup counts as shown.
        GameObject go = Obj(name, parent);
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// Creates the named object and returns the one added component rather than the object.
    /// </summary>
    static T With<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>Fills the art fields left empty with blank placeholders named after the field.</summary>
    static T Blank<T>(T script) where T : Component
    {
        // GetFields with no flags finds only public fields, and fields already set are left alone.
        foreach (FieldInfo f in script.GetType().GetFields())
        {
            if (f.GetValue(script) != null) continue;
            // Each placeholder is named after its field, so a field named bomb gets a Sprite named
            // bomb; the host's bomb check compares against this same instance.
            if (f.FieldType == typeof(Sprite)) f.SetValue(script, new Sprite { name = f.Name });
            else if (f.FieldType == typeof(Texture)) f.SetValue(script, new Texture2D(1, 1) { name = f.Name });
            else if (f.FieldType == typeof(Material)) f.SetValue(script, new Material { name = f.Name });
            else if (f.FieldType == typeof(RuntimeAnimatorController)) f.SetValue(script, new RuntimeAnimatorController { name = f.Name });
        }
        return script;
    }

    static GameObject Camera()
    {
        GameObject cam = Obj("Main Camera");
        // The MainCamera tag lets lookups of the main camera by tag find this object.
        cam.tag = "MainCamera";
        cam.AddComponent<UnityEngine.Camera>();
        return cam;
    }

    static Whirley Character(string name, GameObject parent)
    {
        // The character gets a Rigidbody2D and an Animator beside its Whirley script, and its
        // empty art fields are filled by Blank.
        GameObject go = Obj(name, parent);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        return Blank(go.AddComponent<Whirley>());
    }

    static void Menu()
    {
        Camera();
        GameObject menu = Obj("Menu");
        UIManager ui = menu.AddComponent<UIManager>();
        ScreenToMode screen = menu.AddComponent<ScreenToMode>();
        BackController back = menu.AddComponent<BackController>();
        ModeController modes = menu.AddComponent<ModeController>();
        // The Norvizo child sits directly under Menu, outside every popup.
        screen.norvizo = Obj("Norvizo", menu);

        GameObject options = Popup("OptionsPopup", menu);
        // The sliders are named so the send command can reach their value field by object name.
        screen.music = With<Slider>("MusicSlider", options);
        screen.soundfx = With<Slider>("SoundSlider", options);

        GameObject mode = Popup("ModePopup", menu);
        // Each mode label's text is its name in upper case, such as TIME TRIAL.
        foreach (string name in new[] { "Endless", "Stomped", "Time Trial", "Fossil" }) Label(name, mode, name.ToUpper());
        GameObject level = Popup("LevelPopup", menu);
        // One LevelController object per difficulty, named after it, under the level popup; the
        // fossil popup below holds two.
        foreach (string name in new[] { "easy", "normal", "hard" }) With<LevelController>(name, level);
        GameObject levelfossil = Popup("LevelFossilPopup", menu);
        foreach (string name in new[] { "strategic", "speed" }) With<LevelController>(name, levelfossil);

        GameObject continuePopup = Popup("ContinuePopup", menu);
        LoadGame load = continuePopup.AddComponent<LoadGame>();
        LoadGamePopup loadPopup = continuePopup.AddComponent<LoadGamePopup>();
        load.t1 = Label("Slot1", continuePopup, "EMPTY");
        load.t2 = Label("Slot2", continuePopup, "EMPTY");
        load.t3 = Label("Slot3", continuePopup, "EMPTY");
        load.t4 = Label("Slot4", continuePopup, "EMPTY");
        // One inactive object serves both LoadGame and LoadGamePopup, so either script showing it
        // shows the same confirm box.
        load.loadconfirm = loadPopup.loadcomfirm = Obj("LoadConfirmPopup", continuePopup, false);
        load.text1 = Label("SlotLabel", load.loadconfirm);
        load.loadempty = loadPopup.loadempty = Obj("LoadEmptyPopup", continuePopup, false);
        Label("EmptyNotice", load.loadempty, "THIS SLOT IS EMPTY");

        HighScores scores = With<HighScores>("HighScores", menu);
        // A plain inactive object, not an Animator popup, so it appears only when activated.
        scores.highscores = Obj("HighScoresPopup", menu, false);
        // Five name and score rows for each of the four modes, each row named with its mode and a
        // number from 1.
        scores.Name = Labels("EndlessName", scores.highscores, 5);
        scores.Score = Labels("EndlessScore", scores.highscores, 5);
        scores.Name1 = Labels("StompedName", scores.highscores, 5);
        scores.Score1 = Labels("StompedScore", scores.highscores, 5);
        scores.Name2 = Labels("TimeTrialName", scores.highscores, 5);
        scores.Score2 = Labels("TimeTrialScore", scores.highscores, 5);
        scores.Name3 = Labels("FossilName", scores.highscores, 5);
        scores.Score3 = Labels("FossilScore", scores.highscores, 5);
        // The close button points at the same popup object that HighScores opens.
        With<HighScores1>("HighScoresClose", scores.highscores).highscores = scores.highscores;

        // ModeController and BackController share the same three popups, so a popup opened by one
        // can be closed by the other.
        modes.modepopup = back.modepopup = mode;
        modes.level = back.level = level;
        modes.levelfossil = back.levelfossil = levelfossil;
        back.optionspopup = options;
        back.continuepopup = continuePopup;

        // The menu's Whirley starts low on screen and in front at z -1.
        Character("Whirley", menu).transform.position = new Vector3(0, -300, -1);
    }

    static void Game()
    {
        GameObject camera = Camera();
        // The camera carries the texture changer, whose e1 material the host reads for the shard
        // texture name.
        ChangeTexture shards = Blank(camera.AddComponent<ChangeTexture>());

        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<CanvasScaler>();
        GameObject hud = Obj("HUD", canvas);
        shards.modegame = Label("ModeTitle", hud);

        GameObject game = Obj("BubbleManager");
        game.AddComponent<BubbleGrid>();
        // Blank fills only art fields still empty when the component is added; the assignments
        // below wire the rest.
        BubbleManager bm = Blank(game.AddComponent<BubbleManager>());
        bm.canvas = canvas;
        bm.abcd = hud;
        bm.maincamera = camera;
        bm.score = Label("Score", hud, "0").gameObject;
        bm.minute = Label("Minute", hud, "00:").gameObject;
        bm.second = Label("Second", hud, "00").gameObject;
        // The timer labels start disabled, so show leaves them out until a script enables them.
        bm.minute.GetComponent<Text>().enabled = bm.second.GetComponent<Text>().enabled = false;
        bm.rowstogo = Obj("RowsToGo", hud, false);
        bm.total_rows = Label("TotalRows", bm.rowstogo).gameObject;
        bm.ballon = Obj("ComboBalloon", hud, false);
        bm.combo = Label("Combo", bm.ballon).gameObject;
        // The round title fades through FadeObjectInOut, which is handed the manager back.
        bm.fadeobject = Label("RoundTitle", hud).gameObject.AddComponent<FadeObjectInOut>();
        bm.fadeobject.bubblemanager = bm;
        // The hint is a TextMesh with a MeshRenderer, so show lists it only while that renderer is
        // enabled and opaque.
        GameObject hint = Obj("StartHint", hud);
        hint.AddComponent<TextMesh>();
        hint.AddComponent<MeshRenderer>();
        hint.AddComponent<FlashText>();
        // Both bonus sheets sit under the inactive BonusLight, one above the other at x 250 and z
        // -3.
        bm._bonuslight = Obj("BonusLight", hud, false);
        With<bonus_sheet>("bonus_sheet_0", bm._bonuslight).transform.position = new Vector3(250, 130, -3);
        With<bonus_sheet>("bonus_sheet_1", bm._bonuslight).transform.position = new Vector3(250, -70, -3);
        bm.bonusMulti = Obj("BonusMulti", hud, false);
        // BombSign starts with its sprite off; show prints "bomb sign: on" once a script enables
        // it.
        bm.bom = With<SpriteRenderer>("BombSign", hud).gameObject;
        bm.bom.GetComponent<SpriteRenderer>().enabled = false;
        bm.bolt = With<SpriteRenderer>("Bolt", hud).gameObject;
        bm.background = With<Image>("Background", canvas).gameObject;
        bm.steggy = With<SpriteRenderer>("Steggy", hud);

        // Compressor, Frame, Bg, Rope and Slingshot are root objects outside the canvas; show
        // reads Compressor's height and Frame's shaking.
        bm.compressor = Obj("Compressor");
        bm._frame = Obj("Frame");
        bm._bg = Obj("Bg");
        bm.rope = Obj("Rope");
        bm.slingshot = Obj("Slingshot");
        bm.slingshot.transform.position = new Vector3(-20, -443.3f, -3.1f);
        // The sand clock and both halves start inactive, and each half carries a Slider beside its
        // script.
        bm.donghocat = Obj("SandClock", hud, false);
        bm.sandtop = Obj("SandTop", bm.donghocat, false);
        bm.sandtop.AddComponent<Slider>();
        bm.sandtop.AddComponent<SandSliderTop>();
        bm.sandbtm = Obj("SandBottom", bm.donghocat, false);
        bm.sandbtm.AddComponent<Slider>();
        bm.sandbtm.AddComponent<SandSliderBot>();
        bm.kroneyflip = With<SpriteRenderer>("Kroney", hud, false).gameObject;
        bm.wizard1 = Obj("Wizard", hud, false);
        bm.progressbar = With<ProgressBar>("ProgressBar", hud, false);
        bm.progressbar.gameObject.AddComponent<Slider>();
        bm.walltop = Obj("WallTop", null, false);
        bm.walltop2 = Obj("WallTop2", null, false);
        // Two tall colliders, 20 wide and 2000 high, stand at x -253 and 253, each on the layer
        // named after its wall.
        foreach (string wall in new[] { "leftwall", "rightwall" })
        {
            BoxCollider2D box = With<BoxCollider2D>(wall == "leftwall" ? "LeftWall" : "RightWall");
            box.size = new Vector2(20, 2000);
            box.transform.position = new Vector3(wall == "leftwall" ? -253 : 253, 0, 0);
            box.gameObject.layer = LayerMask.NameToLayer(wall);
        }

        // The aim mark starts hidden, and all four aiming scripts below share it.
        GameObject aimMark = With<SpriteRenderer>("AimMark").gameObject;
        aimMark.GetComponent<SpriteRenderer>().enabled = false;
        // line1 takes the finger's angle before DrawLine reads it in the same frame.
        line1 aimLine = With<line1>("Line1");
        aimLine.aimX = aimMark;
        aimLine.transform.position = new Vector3(0, -420, -1); // the shooter, where DrawLine centres its start
        GameObject aim = Obj("AimLine");
        aim.AddComponent<LineRenderer>();
        aim.AddComponent<DrawLine>().aimX = aimMark;
        With<line2>("Line2").aimX = aimMark;
        With<line3>("Line3").aimX = aimMark;

        // This popup has no Animator, so the host never treats it as hidden.
        GameObject tutorial = Obj("TutorialPopup", canvas);
        tutorial.AddComponent<PreTutorial>();
        Label("TutorialText", tutorial, "DRAG TO AIM, LIFT TO SHOOT");
        With<MoveUI>("TutorialHand", tutorial);

        // Pause, save, input and OK popups start inactive under the canvas.
        bm._pausePopup = Obj("PausePopup", canvas, false);
        Label("PauseTitle", bm._pausePopup, "PAUSED");
        bm._savePopup = Obj("SavePopup", canvas, false);
        SaveGamePopup save = bm._savePopup.AddComponent<SaveGamePopup>();
        save.Slot1Image = With<Image>("SaveSlot1", bm._savePopup);
        save.Slot2Image = With<Image>("SaveSlot2", bm._savePopup);
        save.Slot3Image = With<Image>("SaveSlot3", bm._savePopup);
        save.Slot4Image = With<Image>("SaveSlot4", bm._savePopup);
        // The manager's slot labels and the save popup's labels are the same Text objects.
        bm.slot1 = save.Slot1Text = Label("SaveSlotText1", bm._savePopup);
        bm.slot2 = save.Slot2Text = Label("SaveSlotText2", bm._savePopup);
        bm.slot3 = save.Slot3Text = Label("SaveSlotText3", bm._savePopup);
        bm.slot4 = save.Slot4Text = Label("SaveSlotText4", bm._savePopup);
        bm._inputPopup = Obj("InputPopup", canvas, false);
        bm.inputtext = Label("InputText", bm._inputPopup);
        bm._okPopup = Obj("OkPopup", canvas, false);
        Label("OkText", bm._okPopup, "GAME SAVED");

        bm.cleared = Obj("Cleared", hud, false);
        Label("ClearedText", bm.cleared, "CLEARED!");
        // The bonus parts and the +200 score text start inactive under Cleared, and the bonus adds
        // to the same score object the HUD shows.
        FallenBonus bonus = bm.cleared.AddComponent<FallenBonus>();
        bonus.bonusPartOne = Obj("BonusPartOne", bm.cleared, false);
        bonus.bonusPartTwo = Obj("BonusPartTwo", bm.cleared, false);
        bonus.scorebonus = With<TextMesh>("BonusScore", bm.cleared, false).gameObject;
        bonus.scorebonus.GetComponent<TextMesh>().text = "+200";
        bonus.score = bm.score;
        bm.gameover = Obj("GameOver", hud, false);
        Label("GameOverText", bm.gameover, "GAME OVER");

        // An Animator popup, so show hides it and everything under it, the leaderboard included,
        // until isDisplayed is true.
        bm.losePopup = Popup("ResultPopup", canvas);
        ResultController titles = bm.losePopup.AddComponent<ResultController>();
        titles.modetitle = Label("ResultTitle", bm.losePopup).gameObject;
        titles.bestcombo = Label("ResultBestLabel", bm.losePopup).gameObject;
        bm.result_score = Label("ResultScore", bm.losePopup);
        bm.result_time = Label("ResultTime", bm.losePopup);
        bm.result_combo = Label("ResultBest", bm.losePopup);
        bm.scrollview = Obj("Leaderboard", bm.losePopup);
        bm.LeaderBoard = bm.losePopup.AddComponent<ResultBoard>();
        // Nine leaderboard rows, each with a name, score and avatar numbered from 1.
        bm.LeaderBoard.Name = Labels("RankName", bm.scrollview, 9);
        bm.LeaderBoard.Score = Labels("RankScore", bm.scrollview, 9);
        bm.LeaderBoard.avatar = new Image[9];
        for (int i = 0; i < 9; i++) bm.LeaderBoard.avatar[i] = With<Image>("Avatar" + (i + 1), bm.scrollview);
        bm.LeaderBoard.yourRank = Label("YourRank", bm.scrollview);
        bm.LeaderBoard.ranktext = Label("RankText", bm.scrollview);
        bm.LeaderBoard.fblogin = Obj("FacebookLogin", bm.scrollview);
        // The replay button gets the manager and the popups it must close or reset.
        PlayAgain again = With<PlayAgain>("PlayAgain", canvas);
        again.controller = bm;
        again.losepopup = bm.losePopup;
        again.scrollview = bm.scrollview;
        again.pausepopup = bm._pausePopup;
        again.abcd = hud;
        again.rope = bm.rope;

        bm.museum = Popup("MuseumPopup", canvas);
        // One MuseumController serves both the manager and the replay button.
        bm.buttonmuseum = again.museum = bm.museum.AddComponent<MuseumController>();
        bm.buttonmuseum.Bubbles = bm;
        bm.buttonmuseum.FossilMuseum = bm.museum;
        bm.museum_scrollrect = Obj("MuseumScroll", bm.museum, false);
        bm.buttonmuseum.scrollbar = With<Scrollbar>("MuseumScrollbar", bm.museum);
        // Forty-five fragment images start fully transparent, so show lists none until a script
        // raises their alpha.
        bm.buttonmuseum.fragments = new GameObject[45];
        for (int i = 0; i < 45; i++)
        {
            Image piece = With<Image>("MuseumFragment" + (i + 1), bm.museum_scrollrect);
            piece.color = new Color(1, 1, 1, 0);
            bm.buttonmuseum.fragments[i] = piece.gameObject;
        }

        // Prefabs: held by the scene outside the frame loop; their copies join it.
        GameObject ball = Obj("Bubble");
        // The Ball tag and layer are set on the template, and its collider takes the shared egg
        // radius.
        ball.tag = "Ball";
        ball.layer = LayerMask.NameToLayer("Ball");
        ball.AddComponent<Bubble>();
        ball.AddComponent<SpriteRenderer>();
        ball.AddComponent<CircleCollider2D>().radius = GameConfig.radius;
        // The manager's ball is the prefab; the pool below starts from the same one.
        bm.ball = Engine.MakePrefab(ball);
        GameObject flash = Obj("FlashScore");
        flash.AddComponent<TextMesh>();
        flash.AddComponent<FlashScore>();
        bm.flashscore = Engine.MakePrefab(flash);
        // Ten effect prefabs: the first five carry boom and the rest pstar, and the array keeps
        // their particle systems for pstar1 to pstar10.
        ParticleSystem[] effects = new ParticleSystem[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject effect = Obj("Effect" + (i + 1));
            effects[i] = effect.AddComponent<ParticleSystem>();
            if (i < 5) effect.AddComponent<boom>(); else effect.AddComponent<pstar>();
            Engine.MakePrefab(effect);
        }
        bm.pstar1 = effects[0]; bm.pstar2 = effects[1]; bm.pstar3 = effects[2]; bm.pstar4 = effects[3]; bm.pstar5 = effects[4];
        bm.pstar6 = effects[5]; bm.pstar7 = effects[6]; bm.pstar8 = effects[7]; bm.pstar9 = effects[8]; bm.pstar10 = effects[9];
        bm.eggbonus = Engine.MakePrefab(With<SpriteRenderer>("bonus_light").gameObject);
        bm.eggBonusMulti = Engine.MakePrefab(With<SpriteRenderer>("bonus_multi").gameObject);
        GameObject fragment = Obj("Fragment");
        fragment.AddComponent<SpriteRenderer>();
        Fragment fossil = fragment.AddComponent<Fragment>();
        fossil.sprites = new Sprite[45];
        // Forty-five fossil sprites named fossil1 to fossil45, one per museum fragment.
        for (int i = 0; i < 45; i++) fossil.sprites[i] = new Sprite { name = "fossil" + (i + 1) };
        bm.fragment = Engine.MakePrefab(fragment);
        // The flying character is built with no parent, and its egg is a child, so the host
        // reports it as carrying an egg.
        Whirley flyer = Character("Whirley", null);
        bm._whirleyegg = With<SpriteRenderer>("WhirleyEgg", flyer.gameObject).gameObject;
        bm._whirley = Engine.MakePrefab(flyer.gameObject);

        ObjectPool pool = With<ObjectPool>("ObjectPool");
        // The pool is set to start with the ball prefab.
        pool.startupPools = new[] { bm.ball };
        bm._objectPool = pool;
    }
}
