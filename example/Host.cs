// The host that does Unity's part for the game: a builder for each of the four scenes, made of
// blank placeholders with the names the scripts look up, the scenes' button wiring, and the
// player's typed commands, one a line: click X Y, press NAME, wait S, look.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The two anthills and their ants stand at these points, 216 apart along z. The Terrain box
    /// built in Common is 230 deep around z = 0 and so reaches ±115, which keeps both points on the
    /// field.
    /// </summary>
    static readonly Vector3 Home = new Vector3(0, 0, -108), RedHome = new Vector3(0, 0, 108);
    /// <summary>
    /// Click invokes this handler. BuildMain sets it to the controller's MoveAnt, and Common clears
    /// it for the menu, Win and Lose scenes, so a click does nothing outside the Main scene.
    /// </summary>
    static Action _fieldClick;

    public static void Main()
    {
        Open();
        string line;
        // Each line is run in full before the next is read. The loop stops at the end of input, or
        // once Application.Quit has set HasQuit during a command.
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // A bad command, such as a missing word or a number that does not parse, is
                // reported on standard error and the loop reads the next line. Any change the
                // command made before it threw stays in place.
                Console.Error.WriteLine(e);
            }
        }
    }

    static void Run(string[] words)
    {
        // The invariant culture makes "1.5" read the same on every machine. A missing word throws
        // IndexOutOfRangeException, and Main catches it.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // A blank line splits into no words with RemoveEmptyEntries, so FirstOrDefault gives null
        // and the case null ignores it.
        switch (words.FirstOrDefault())
        {
            case "click": Click(Number(1), Number(2)); break;
            case "press": if (!Press(words[1])) Console.WriteLine(words[1] + " cannot be pressed"); break;
            case "wait": Wait(Number(1)); break;
            case "look": Console.Write(Look()); break;
            case null: break;
            default: Console.WriteLine("commands: click X Y, press NAME, wait S, look"); break;
        }
    }

    /// <summary>
    /// Registers the scene builders and starts in the menu.
    /// </summary>
    public static void Open()
    {
        // The builders must be registered before LoadLevel, because the frame that loads a scene
        // looks its name up in Engine.Scenes and calls the builder.
        Engine.Scenes["GameMenue"] = BuildMenu;
        Engine.Scenes["Main"] = BuildMain;
        Engine.Scenes["Win"] = () => BuildResult("Victory");
        Engine.Scenes["Lose"] = () => BuildResult("Lose");
        Application.LoadLevel("GameMenue");
        // LoadLevel only marks the scene as pending. Math.Round(0.04 * 50) = 2 frames: the first
        // ends by building the menu, and the second runs Start and Update for the menu's new
        // scripts.
        Wait(0.04f);
    }

    /// <summary>
    /// A left click at a screen point, handed to the field's click handler.
    /// </summary>
    public static void Click(float x, float y)
    {
        // The pointer is set before the handler runs so the handler reads this point. With the
        // camera at (0, 300, 0), ScreenToWorldPoint turns the click 10 20 into the world point
        // (10, 0, 20).
        Input.mousePosition = new Vector3(x, y, 0);
        _fieldClick?.Invoke();
    }

    /// <summary>
    /// Clicks the UI button when it is active, interactable and its Image is shown.
    /// </summary>
    public static bool Press(string name)
    {
        var button = GameObject.Find(name)?.GetComponent<Button>();
        // Find sees only objects active in the hierarchy, so a button on a deactivated object
        // gives null. The `!= true` also treats a button with no Image as hidden, so it cannot be
        // pressed.
        if (button is null || !button.interactable || button.GetComponent<Image>()?.enabled != true)
            return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// 50 frames a second; while paused the frames run but game time stands.
    /// </summary>
    public static void Wait(float seconds)
    {
        // The frame count is rounded to even at the midpoint. wait 1 runs 50 frames, wait 0.03
        // runs Round(1.5) = 2, and wait 0.01 runs Round(0.5) = 0, which is no frame at all.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
            Engine.Frame();
    }

    public static string Look()
    {
        var screen = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        // Objects are listed in creation order, and only those active in the hierarchy appear.
        foreach (var o in Engine.Live())
        {
            if (o.GetComponent<Text>() is Text text && text.enabled)
                screen.Append($"text {o.name}: {text.text}\n");
            if (o.GetComponent<Image>() is Image image && image.enabled)
                screen.Append($"image {o.name}\n");
            // Only Instantiate appends "(Clone)", so only spawned objects are listed. Their tag
            // and x and z position are printed in the invariant culture with at most one decimal.
            if (o.name.EndsWith("(Clone)"))
                screen.Append(FormattableString.Invariant($"object {o.name} {o.tag} {o.transform.position.x:0.#} {o.transform.position.z:0.#}\n"));
        }
        return screen.ToString();
    }

    public static void BuildMenu()
    {
        var controller = Common(true);
        Picture("NewGameButton", true, controller.LoadInfinityMode, true);
        Picture("Anthill_us", true);
        Picture("Anthill_rus", false);
        Picture("EnglishButton", true, () => controller.SetLang(true));
        Picture("RussianButton", true, () => controller.SetLang(false));
        Picture("QuitButton", true, controller.Quit);
    }

    /// <summary>
    /// The Win scene's banners are Victory_us and Victory_rus, the Lose scene's Lose_us and Lose_rus.
    /// </summary>
    public static void BuildResult(string banner)
    {
        var controller = Common(true);
        Label("Score", true);
        Label("EnemyScore", true);
        // These six pictures are created hidden, each with a hidden child label.
        foreach (var name in new[] { "yellowBrunch", "magnetaBrunch", "cyanBrunch", "yellowBrunchR", "magnetaBrunchR", "cyanBrunchR" })
            Picture(name, false, null, true);
        Picture("NewGameButton", true, controller.LoadInfinityMode, true);
        Picture(banner + "_us", false);
        Picture(banner + "_rus", false);
    }

    public static void BuildMain()
    {
        var controller = Common(false);
        // Clicks on the field reach the controller only while this scene is loaded.
        _fieldClick = controller.MoveAnt;
        Anthill("anthill", "anthillcenter", Home);
        Anthill("anthillred", "redAnthillCenter", RedHome);

        // Each marker is taken out of the scene as a prefab straight away, so it never shows in
        // Live, Find or Look. It exists only to be cloned.
        var plusOne = Marker("PlusOne");
        var plusTen = Marker("PlusTen");
        controller.MinusFifty = Marker("MinusFifty");
        controller.Plus15 = Marker("Plus15");
        // The ant is given its markers before it becomes a prefab. Clone copies a script's public
        // fields, so each spawned ant carries them, provided they are public fields.
        var ant = Ant("Ant", Home).AddComponent<AntScript>();
        ant.PlusOne = plusOne;
        ant.PlusTen = plusTen;
        controller.antPref = Engine.Prefab(ant.gameObject);
        var redAnt = Ant("AntRed", RedHome).AddComponent<AntRedScript>();
        redAnt.PlusOne = plusOne;
        redAnt.PlusTen = plusTen;
        controller.antRedPref = Engine.Prefab(redAnt.gameObject);

        controller.BonusBrucnhAudioSource = controller.gameObject.AddComponent<AudioSource>();
        controller.ClickAudioSource = controller.gameObject.AddComponent<AudioSource>();
        controller.GetBonusRedAudioSource = controller.gameObject.AddComponent<AudioSource>();
        // These objects carry only an AudioSource and exist so they can be found by name.
        foreach (var name in new[] { "GetBonus", "GetBonusRed", "CoinAudio" })
            new GameObject(name).AddComponent<AudioSource>();

        // Each lambda captures its own i, so AntButton1 to AntButton3 call ChangeCurrentAnt with
        // 1, 2 and 3. All three are then deactivated, which keeps Find and Press from seeing them
        // until something activates them.
        controller.AntsButtons = Enumerable.Range(1, 3).Select(i => Picture("AntButton" + i, true, () => controller.ChangeCurrentAnt(i))).ToArray();
        foreach (var button in controller.AntsButtons)
            button.SetActive(false);
        Picture("AntBonusButton", true, controller.IncreaseAntCount);
        Label("Score", true, null, "0");
        Label("EnemyScore", true, null, "0");
        Picture("yellowBrunchButton", false, controller.IncreaseSpeed, true);
        Picture("magnetaBrunchButton", false, controller.IncreasePower, true);
        // The cyan button has a handler that does nothing. This still gives it a Button component,
        // so it can be pressed.
        Picture("cyanBrunchButton", false, () => { }, true);
        foreach (var name in new[] { "yellowBrunchR", "magnetaBrunchR", "cyanBrunchR" })
            Picture(name, false, null, true);

        Picture("ExitWindow", false, null, true);
        Picture("ExitButton", false, controller.Quit, true);
        Picture("CloseButton", false, () => { controller.ShowExitWindow(false); controller.Pause(false); }, true);
        Picture("PauseButton", true, () => { controller.ShowExitWindow(true); controller.Pause(true); });

        var window = Picture("GetCoinsWindow", false);
        // coins starts as null so the watch lambda can refer to it. The lambda reads coins only
        // when clicked, and by then the next lines have assigned it.
        GetCoinsButton coins = null;
        // The close and watch buttons are children of the window. Deactivating the window
        // therefore hides both from Find, Press and Look.
        var close = Picture("CloseAdsWindow", false, () => { window.SetActive(false); controller.Pause(false); }, false, window);
        var watch = Picture("WatchAdsWindow", false, () => coins.ShowAd(), false, window);
        coins = watch.AddComponent<GetCoinsButton>();
        coins.GetCoinsWindow = window;
        coins.GetCoinsText = Label("GetCoinsText", false, window).gameObject;
        coins.CloseAdsWindow = close;
        coins.CloseAdsButtonText = Label("CloseAdsButtonText", false, close, "Close").gameObject;
        coins.WatchAdsWindow = watch;
        coins.WatchAdsButtonText = Label("WatchAdsButtonText", false, watch, "Watch").gameObject;
        coins.zoneID = "rewardedVideo";
        coins.interactable = true;
        coins.rewardCoinAmount = 15;
    }

    /// <summary>
    /// What every scene holds: the controller with its stick prefab, the pathfinding object, the
    /// field and a top-down camera above its centre.
    /// </summary>
    static ControllerScript Common(bool isMenuMode)
    {
        // Only the menu-mode scenes clear the handler. BuildMain sets it right after calling this
        // method.
        if (isMenuMode)
            _fieldClick = null;
        var terrain = Make("Terrain", new Vector3(0, -1, 0));
        // This box, 140 wide and 230 deep, is the area the Pathfinding stub's Scan reads. A path
        // whose end lies outside it fails.
        terrain.AddComponent<Collider>().size = new Vector3(140, 2, 230);
        Make("astar").AddComponent<AstarPath>();
        var controller = Make("GameController").AddComponent<ControllerScript>();
        controller.IsMenuMode = isMenuMode;
        controller.camera = Make("Camera", new Vector3(0, 300, 0)).AddComponent<Camera>();

        // The stick and its child light are built in the scene. Prefab then removes both from it,
        // leaving them only as the template for brunchPref.
        var stick = Make("brunch");
        stick.tag = "brunch";
        stick.AddComponent<BrunchScript>();
        stick.AddComponent<Renderer>();
        stick.AddComponent<Rigidbody>();
        stick.AddComponent<CapsuleCollider>();
        var halo = Make("halo", default, stick).AddComponent<Light>();
        // The halo starts switched off with zero intensity, and clones keep that state because
        // Copy clones built-in components.
        halo.enabled = false;
        halo.intensity = 0;
        controller.brunchPref = Engine.Prefab(stick);
        return controller;
    }

    static GameObject Ant(string name, Vector3 at)
    {
        var ant = Make(name, at);
        ant.AddComponent<Seeker>();
        ant.AddComponent<Animation>();
        ant.AddComponent<Rigidbody>();
        // This 2 by 2 by 2 box is what overlaps other boxes for collisions and what rays hit.
        ant.AddComponent<Collider>().size = new Vector3(2, 2, 2);
        var body = Make("ant", at, ant);
        body.AddComponent<Renderer>();
        Make("Root", at + new Vector3(0, 1, 0), body);
        return ant;
    }

    static void Anthill(string name, string center, Vector3 at)
    {
        // Only the anthill itself gets a 10 by 4 by 10 box. Its centre marker at the same point
        // has no collider.
        Make(name, at).AddComponent<Collider>().size = new Vector3(10, 4, 10);
        Make(center, at);
    }

    static GameObject Marker(string name) => Engine.Prefab(Make(name));

    static GameObject Make(string name, Vector3 at = default, GameObject parent = null)
    {
        var o = new GameObject(name);
        // The parent is set before the position because the position setter stores the value
        // relative to the parent. In this order, at is a world point.
        o.transform.parent = parent?.transform;
        o.transform.position = at;
        return o;
    }

    /// <summary>
    /// An Image, with a Button when it has a click, and a Text named NAME + "Text" when labelled.
    /// </summary>
    static GameObject Picture(string name, bool shown, Action click = null, bool labelled = false, GameObject parent = null)
    {
        var o = Make(name, default, parent);
        // A hidden picture keeps its object active, so Find still finds it. Press refuses it,
        // though, because its Image is disabled.
        o.AddComponent<Image>().enabled = shown;
        if (click != null)
            o.AddComponent<Button>().onClick.AddListener(click);
        // The label is a child named NAME + "Text" and is shown or hidden together with the
        // picture.
        if (labelled)
            Label(name + "Text", shown, o);
        return o;
    }

    static Text Label(string name, bool shown, GameObject parent = null, string words = "")
    {
        var text = Make(name, default, parent).AddComponent<Text>();
        text.enabled = shown;
        text.text = words;
        return text;
    }
}
