// The host: Unity's part for the game's scripts. It loads the menu, runs frames (1/60 s each) and
// reads one command a line: send, key escape, touch, drag, release, shoot, wait, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Binding flags for reflection over instance members, public or not, which lets the host read
    /// private fields such as _fired, _shooter, _next and draw.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// The last touch position, kept between commands so that release and Shoot end the touch where
    /// touch, drag or Shoot put it.
    /// </summary>
    static Vector2 finger;

    /// <summary>Play [--data FOLDER]: the folder keeps the saves and preferences.</summary>
    public static void Main(string[] args)
    {
        // When --data is the last argument there is no folder after it, so the default folder
        // under local application data is used.
        int at = Array.IndexOf(args, "--data");
        string data = at >= 0 && at + 1 < args.Length ? args[at + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EggShooter");
        // Set before the first scene loads, so every save and preference the scripts write lands
        // in the chosen folder.
        Application.persistentDataPath = data;
        Scenes.Register();
        Engine.LoadScene("screen_1");
        // One frame runs before the first command so the menu scripts have started by the time a
        // command reaches them.
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // With redirected input each command is echoed with a "> " prefix, so the output reads
            // as a transcript of commands and their results.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // Run returns false only for quit, which ends the loop; end of input ends it too.
            if (!Run(line.Trim())) break;
        }
    }

    public static bool Run(string line)
    {
        string[] word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped, and returning true keeps the read
        // loop going.
        if (word.Length == 0 || word[0].StartsWith("#")) return true;
        // A command with too few words, or text that fails to parse, throws here and is printed as
        // an error line; exceptions wrapped in TargetInvocationException are let through the
        // filter.
        try
        {
            switch (word[0])
            {
                case "quit": return false;
                // Words after the method name are joined back with single spaces, so a text
                // argument may contain spaces; with only three words the method is called with no
                // argument.
                case "send": Send(word[1], word[2], word.Length > 3 ? string.Join(" ", word.Skip(3)) : null); Engine.Step(); break;
                // Any words after key are ignored; the escape key is released and one frame runs.
                case "key": Input.ReleaseKey(KeyCode.Escape); Engine.Step(); break;
                case "touch": Touch(TouchPhase.Began, word); break;
                case "drag": Touch(TouchPhase.Moved, word); break;
                case "release": Input.SetTouch(TouchPhase.Ended, finger.x, finger.y); Engine.Step(); break;
                case "shoot": Shoot(word); break;
                // Seconds become whole frames rounded to the nearest: 0.5 gives 30.5, floored to
                // 30, and 1.26 gives 76.1, floored to 76.
                case "wait": Frames(Mathf.FloorToInt(Number(word[1]) * 60 + 0.5f)); break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + word[0]); break;
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// Invariant culture so a decimal point parses the same on every machine.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }

    static void Touch(TouchPhase phase, string[] word)
    {
        // The position is stored in finger before the touch is set, so a later release ends it at
        // the same point.
        finger = new Vector2(Number(word[1]), Number(word[2]));
        Input.SetTouch(phase, finger.x, finger.y);
        Engine.Step();
    }

    /// <summary>Touch, release, then frames until the shot has settled in the board.</summary>
    static void Shoot(string[] word)
    {
        // Two frames run before the wait: one with the touch beginning, one with it ending.
        Touch(TouchPhase.Began, word);
        Input.SetTouch(TouchPhase.Ended, finger.x, finger.y);
        Engine.Step();
        BubbleManager game = UnityEngine.Object.FindObjectOfType<BubbleManager>();
        FieldInfo fired = typeof(BubbleManager).GetField("_fired", All);
        // Steps while the manager's private _fired flag is true, capped at 600 frames (10 s), then
        // one more frame so the settled egg's results are in place.
        for (int i = 0; i < 600 && game != null && (bool)fired.GetValue(game); i++) Engine.Step();
        Engine.Step();
    }

    static GameObject Find(string name)
    {
        // Only active objects match, and the first in engine order wins when names repeat.
        return Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>Calls METHOD on the active object, as its button or the Android side would; ARG is a
    /// number, a text, or the object whose component the method takes. A field name sets the field,
    /// as dragging a slider does.</summary>
    static void Send(string objectName, string methodName, string arg)
    {
        GameObject target = Find(objectName);
        if (target == null) { Console.WriteLine("no active object " + objectName); return; }
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            // The first script with a method of that name wins, with zero parameters when no
            // argument was given and one when it was; methods with more parameters are never
            // matched.
            MethodInfo method = script.GetType().GetMethods(All).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
            if (method == null) continue;
            // The argument is converted to the parameter's type before the call.
            method.Invoke(script, arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) });
            return;
        }
        // With no matching method, a public field of that name on any component is set instead,
        // such as a Slider's value.
        foreach (Component part in target.GetComponents<Component>())
        {
            FieldInfo field = part.GetType().GetField(methodName);
            if (field == null) continue;
            field.SetValue(part, Convert(arg, field.FieldType));
            return;
        }
        Console.WriteLine("no method " + methodName + " on " + objectName);
    }

    static object Convert(string arg, Type type)
    {
        // A split word is never empty, so two double-quote characters stand for an empty text.
        if (type == typeof(string)) return arg == "\"\"" ? string.Empty : arg;   // "" is an empty text (an empty reply)
        if (type == typeof(int)) return int.Parse(arg);
        if (type == typeof(float)) return Number(arg);
        if (type == typeof(bool)) return bool.Parse(arg);
        // An active object of that name comes first; failing that, an inactive one of the same
        // name is used.
        GameObject go = Find(arg) ?? Engine.Objects.FirstOrDefault(o => o.name == arg);
        return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
    }

    static bool Hidden(GameObject go)
    {
        // Walks from the object up through every ancestor, so a hidden popup hides its whole
        // subtree.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Animator popup = t.GetComponent<Animator>();
            // Popups stay active and are shown by the Animator bool, so a Popup-named object whose
            // isDisplayed is false counts as hidden.
            if (popup != null && t.name.EndsWith("Popup") && !popup.GetBool("isDisplayed")) return true;
        }
        return false;
    }

    static string Cell(Bubble b)
    {
        // Dot for an empty cell; None prints "?"; types 1 to 9 print as digits; 10 and up print as
        // letters, so Color12 gives 'c' and Color17 gives 'h', the reverse of Bubble.CharToType.
        if (b == null) return ".";
        int n = (int)b.type;
        return n == 0 ? "?" : n < 10 ? n.ToString() : ((char)('a' + n - 10)).ToString();
    }

    /// <summary>
    /// Line breaks become " / " so each text stays on one output line; null prints as empty.
    /// </summary>
    static string Flat(string text) { return (text ?? string.Empty).Replace("\n", " / "); }

    /// <summary>The board, the shooter and next colours, the texts on screen, the popups shown, the
    /// sliders, and the music and sound playing.</summary>
    static void Show()
    {
        BubbleManager game = UnityEngine.Object.FindObjectOfType<BubbleManager>();
        if (game != null && BubbleManager._grid != game.GetComponent<BubbleGrid>()) game = null; // not started yet
        // The visible set is taken once and shared by every listing below and by ShowGame.
        List<GameObject> seen = Engine.Objects.Where(go => go.activeInHierarchy && !Hidden(go)).ToList();
        Bubble shooter = null, next = null;
        if (game != null)
        {
            shooter = (Bubble)typeof(BubbleManager).GetField("_shooter", All).GetValue(game);
            next = (Bubble)typeof(BubbleManager).GetField("_next", All).GetValue(game);
            Console.WriteLine("board:");
            BubbleGrid grid = BubbleManager._grid;
            // MaxRow is -1 on an empty board, so no rows print then.
            for (int row = 0; row <= grid.MaxRow; row++)
            {
                // Odd rows hold one cell less, matching the grid's layout.
                IEnumerable<string> cells = Enumerable.Range(0, GameConfig.cols - row % 2).Select(col => Cell(grid.Get(row, col)));
                // Row numbers are right-aligned in four places, and odd rows are indented one
                // space so the offset rows line up.
                Console.WriteLine(string.Format("{0,4} {1}{2}", row, row % 2 == 1 ? " " : "", string.Join(" ", cells)));
            }
            Console.WriteLine("shooter: " + Cell(shooter) + "  next: " + Cell(next));
        }
        foreach (GameObject go in seen)
        {
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            MeshRenderer renderer = go.GetComponent<MeshRenderer>();
            // A UI text is listed only while enabled, non-empty and not fully transparent.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && text.color.a > 0)
                Console.WriteLine("text " + go.name + ": " + Flat(text.text));
            // A TextMesh counts as shown when it has no MeshRenderer, or its renderer is enabled
            // and its material is not fully transparent.
            if (mesh != null && mesh.text != string.Empty && (renderer == null || renderer.enabled && renderer.material.color.a > 0))
                Console.WriteLine("text " + go.name + ": " + Flat(mesh.text));
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) Console.WriteLine("slider " + go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        Console.WriteLine("popups: " + string.Join(", ", seen.Where(go => go.name.EndsWith("Popup")).Select(go => go.name)));
        foreach (GameObject go in seen.Where(go => go.GetComponent<Whirley>() != null))
            Console.WriteLine("flying: " + go.name + " at " + go.transform.position + (go.transform.childCount > 0 ? " with an egg" : ""));
        if (game != null) ShowGame(seen, game, shooter, next);
        foreach (string name in new[] { "Music Object", "Sound Fx Object" })
        {
            GameObject player = Find(name);
            AudioSource source = player == null ? null : player.GetComponent<AudioSource>();
            // Audio is reported only while it plays, from the two objects named in the loop.
            if (source != null && source.isPlaying)
                Console.WriteLine((name == "Music Object" ? "music: " : "sound: ") + source.clip.name + " (volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + ")");
        }
    }

    /// <summary>What moves on the game screen: the aim mark, the shard colour, the bonus sheets,
    /// falling eggs, effects and the pool.</summary>
    static void ShowGame(List<GameObject> seen, BubbleManager game, Bubble shooter, Bubble next)
    {
        // ShowGame runs only once the game has started, so these scene objects are looked up by
        // name.
        SpriteRenderer mark = Find("AimMark").GetComponent<SpriteRenderer>();
        if (mark.enabled) Console.WriteLine("aim mark: " + mark.transform.position);
        // The aim line counts as shown while the first child of Line1 renders; the first hit point
        // is the LineRenderer's second position, added only while DrawLine's private draw flag is
        // set.
        if (Find("Line1").transform.GetChild(0).GetComponent<MeshRenderer>().enabled)
            Console.WriteLine("aim line: " + line1.angle.ToString("0", CultureInfo.InvariantCulture) + " degrees"
                + ((bool)typeof(DrawLine).GetField("draw", All).GetValue(Find("AimLine").GetComponent<DrawLine>()) ? ", first hit at " + (Vector2)Find("AimLine").GetComponent<LineRenderer>().positions[1] : ""));
        // The shooter counts as a bomb when its sprite is the manager's bomb sprite, compared by
        // reference.
        if (shooter != null && shooter.GetComponent<SpriteRenderer>().sprite == game.bomb) Console.WriteLine("shooter: armed as a bomb");
        if (Find("BombSign") != null && Find("BombSign").GetComponent<SpriteRenderer>().enabled) Console.WriteLine("bomb sign: on");
        // Any visible egg with a child carries something; the child's name says what.
        foreach (Bubble egg in seen.Select(go => go.GetComponent<Bubble>()).Where(b => b != null && b.transform.childCount > 0))
        {
            // Searches every grid cell, the four extra rows included, for this egg; -1 means it is
            // not on the board.
            int cell = Enumerable.Range(0, (GameConfig.rows + 4) * GameConfig.cols).FirstOrDefault(i => BubbleManager._grid.Get(i / GameConfig.cols, i % GameConfig.cols) == egg, -1);
            // Shooter and next are checked first; an egg that is neither and not in the grid is
            // taken as falling.
            string place = egg == shooter ? "shooter" : egg == next ? "next" : cell < 0 ? "falling egg" : "row " + cell / GameConfig.cols + " col " + cell % GameConfig.cols;
            Console.WriteLine(place + " carries " + egg.transform.GetChild(0).name);
        }
        foreach (GameObject go in seen.Where(go => go.GetComponent<FlashScore>() != null))
            Console.WriteLine("popup " + go.GetComponent<TextMesh>().text + ": " + go.GetComponent<TextMesh>().color);
        Texture shard = Find("Main Camera").GetComponent<ChangeTexture>().e1.mainTexture;
        if (shard != null) Console.WriteLine("shards: " + shard.name);
        foreach (GameObject go in seen.Where(go => go.GetComponent<bonus_sheet>() != null || go.GetComponent<MoveUI>() != null))
            Console.WriteLine(go.name + ": at " + go.transform.position + ", turned " + go.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture));
        // Effects count every particle system and score flash; pool prints whatever FindAllChild
        // returns on the pool object.
        Console.WriteLine("falling: " + seen.Count(go => go.GetComponent<FallEffect>() != null)
            + "  effects: " + seen.Count(go => go.GetComponent<ParticleSystem>() != null || go.GetComponent<FlashScore>() != null)
            + "  pool: " + Find("ObjectPool").GetComponent<ObjectPool>().FindAllChild() + " waiting");
        // Frame counts as shaking while any of its iTween components is enabled.
        Console.WriteLine("ceiling: y " + Find("Compressor").transform.position.y.ToString("0", CultureInfo.InvariantCulture)
            + (Find("Frame").GetComponents<iTween>().Any(t => t.enabled) ? ", shaking" : ""));
        // Only the first GameConfig.rows rows are scanned here; an egg that is still in a cell,
        // inactive itself and without a parent, is counted as blinked off.
        int blinked = Enumerable.Range(0, GameConfig.rows * GameConfig.cols).Select(i => BubbleManager._grid.Get(i / GameConfig.cols, i % GameConfig.cols)).Count(b => b != null && !b.gameObject.activeSelf && b.transform.parent == null);
        if (blinked > 0) Console.WriteLine("blinked off: " + blinked + " eggs");
        if (seen.Any(go => go.name == "MuseumPopup"))
            Console.WriteLine("museum fragments: " + string.Join(" ", Enumerable.Range(1, 45).Where(i => Find("MuseumFragment" + i) != null && Find("MuseumFragment" + i).GetComponent<Image>().color.a > 0))
                + ", scroll " + Find("MuseumScrollbar").GetComponent<Scrollbar>().value.ToString("0.00", CultureInfo.InvariantCulture));
    }
}
