// The start: does the host's part that Unity would do (the scenes of the build settings and the frame loop),
// then plays from typed commands, one a line, printing one status line after each. The scenes stand in for the
// Unity scenes, which are not written: named objects and fields as the scripts find and use them. Clips, sounds
// and sky materials are blank placeholders with names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Scenes {
    /// <summary>
    /// Each Run step hands this fixed step to Engine.Frame, so "wait 60" advances sixty steps, one
    /// second at this rate.
    /// </summary>
    public const float FRAME = 1f / 60f;
    /// <summary>
    /// Every animated object gets these clips, and Status reports the first one in this order that
    /// is playing, so Idle is named before Walk when both play.
    /// </summary>
    public static readonly string[] CLIPS = { "Idle", "Walk", "Run", "Attack", "Hurt", "Death", "Circle" };

    /// <summary>
    /// The build settings: 0 the menu, 1 "Load", 2 the game.
    /// </summary>
    public static void Register() {
        // Clearing first keeps the menu, load and game scenes at indices 0, 1 and 2 however often
        // Register runs; Main's LoadLevel(0) and the play command's Agent.LoadScene(2) depend on
        // those positions.
        Application.levels.Clear();
        Application.levels.Add(("Main", Menu));
        // The load scene holds only an object named "Load" carrying Loading, and Status reports
        // scene=load while that object exists.
        Application.levels.Add(("Load", () => new GameObject("Load").AddComponent<Loading>()));
        Application.levels.Add(("Game", Game));
    }

    /// <summary>
    /// A frame count of zero or less runs no frame.
    /// </summary>
    public static void Run(int frames) {
        for (int i = 0; i < frames; i++) {
            Engine.Frame(FRAME);
        }
    }

    /// <summary>
    /// Scripts and commands find objects by name, so the name given here is what GameObject.Find
    /// and transform.Find later match.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The panel sits at local height y and gets one empty child per button name; when active is
    /// false it starts hidden.
    /// </summary>
    static GameObject Panel(GameObject parent, string name, float y, bool active, params string[] buttons) {
        GameObject panel = Child(parent, name, 0f, y);
        panel.SetActive(active);
        foreach (string button in buttons) {
            Child(panel, button);
        }
        return panel;
    }

    /// <summary>
    /// Physics.Raycast skips triggers, so only the solid spheres (the enemies here) can be hit by a
    /// ray, while trigger spheres only take part in overlap messages.
    /// </summary>
    static void Sphere(GameObject go, float radius, bool trigger) {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    static void Animated(GameObject go) {
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in CLIPS) {
            // Attack, Hurt and Death play once and stop after one second, as Animation.Tick ends a
            // Once clip when its length has run; the rest loop until another clip replaces them.
            bool once = clip == "Attack" || clip == "Hurt" || clip == "Death";
            anim.AddClip(new AnimationClip { name = clip, length = 1f, wrapMode = once ? WrapMode.Once : WrapMode.Loop }, clip);
        }
    }

    // Sounds 0..33 (27 and 28, the steps, loop) and musics 0..3; autoplay is the music played on Awake.
    static void MakeAgent(int autoplay) {
        GameObject go = new GameObject("Agent");
        go.AddComponent<Agent>();
        AudioPlayer audio = go.AddComponent<AudioPlayer>();
        audio.sounds = Enumerable.Range(0, 34).Select(i => new AudioPlayer.AudioSet {
            clip = new AudioClip { name = "sound" + i }, loop = i == 27 || i == 28 }).ToList();
        // Music clips are 120 seconds long but loop, and AudioSource.Tick stops only clips that do
        // not loop, so a started music plays on until stopped.
        audio.musics = Enumerable.Range(0, 4).Select(i => new AudioPlayer.AudioSet {
            clip = new AudioClip { name = "music" + i, length = 120f }, loop = true, playOnAwake = i == autoplay }).ToList();
    }

    static void Menu() {
        // Music 0 starts on Awake in the menu.
        MakeAgent(0);
        GameObject root = new GameObject("UI Root");
        root.AddComponent<MainUI>();
        Child(root, "MainMenu");
        // UpgradesUI starts hidden; MainUI.Awake shows it when do_index is 1.
        Child(root, "UpgradesUI").SetActive(false);
    }

    static void Game() {
        // No music index is -1, so the game scene starts with every music silent.
        MakeAgent(-1);
        GameObject prefabs = new GameObject("Prefabs");
        // The holder is inactive, so the animal, enemy and health bar templates under it stay out
        // of play.
        prefabs.SetActive(false);
        GameObject terrain = new GameObject("Terrian") { layer = 9 };
        // Terrain.SampleHeight returns the terrain's own y, here 0, so Enemy.Update keeps every
        // enemy at height 0.
        terrain.AddComponent<Terrain>();
        terrain.AddComponent<TerrainCollider>();

        // Animals starts before UI, which pauses an adventure round behind its tips.
        Animals animals = new GameObject("Animals").AddComponent<Animals>();
        animals.animals_array = new[] { "Deer", "Boar", "Rabbit" }.Select(n => {
            GameObject go = Child(prefabs, n);
            Animated(go);
            go.AddComponent<Animal>();
            return go;
        }).ToArray();

        GameObject player = new GameObject("Player");
        Animated(player);
        player.AddComponent<Joystick>();
        // The player's trigger sphere of radius 15 overlaps an enemy's solid sphere of radius 2
        // when their centres are within 17 units.
        Sphere(player, 15f, true);
        Player p = player.AddComponent<Player>();
        p.walkAnimationSpeed = p.runAnimationSpeed = new Vector2(0.5f, 1f);
        // The head sits 2 up and 3 ahead of the player, with its own small trigger sphere.
        GameObject head = Child(player, "Head", 0f, 2f, 3f);
        head.AddComponent<CheckResile>();
        Sphere(head, 1f, true);

        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 5f, -10f);
        cam.AddComponent<Camera>().farClipPlane = 100f;
        // The camera starts behind and above the player at (0, 5, -10) and follows the player's
        // transform.
        cam.AddComponent<SmoothFollow>().target = player.transform;

        // The UI: panels slide in from y 430; buttons are named as ButtonLogic tells them apart.
        GameObject root = new GameObject("UI Root");
        UI ui = root.AddComponent<UI>();
        // The same UI camera is handed to Enemies below for placing the health bars.
        Camera ui_camera = Child(root, "Camera").AddComponent<Camera>();
        ui.player = p;
        ui.game_ui = Child(root, "GameUI");
        ui.attack_btn = Child(ui.game_ui, "AttackBtn");
        ui.camera_btn = Child(ui.game_ui, "CameraBtn");
        ui.pause_btn = Child(ui.game_ui, "PauseBtn");
        // Only these three buttons get colliders; the click command refuses a button whose
        // collider is disabled, while buttons without a collider always take the click.
        foreach (GameObject button in new[] { ui.attack_btn, ui.camera_btn, ui.pause_btn }) {
            button.AddComponent<BoxCollider>();
        }
        ui.hp_bar = Child(ui.game_ui, "HpBar").AddComponent<UISlider>();
        ui.meat_txt = Child(ui.game_ui, "MeatTxt").AddComponent<UILabel>();
        ui.debug_txt = Child(ui.game_ui, "DebugTxt").AddComponent<UILabel>();
        // UI and Player share this one object.
        ui.easy_joystick_l = p.easy_touch = Child(ui.game_ui, "EasyJoystick");
        ui.black_bg = Panel(root, "BlackBg", 0f, false);
        // PauseUI is active but parked at y 430; Status treats a panel as showing only once its
        // local y drops below 215, half of 430.
        ui.pause_ui = Panel(root, "PauseUI", 430f, true, "MainBtn", "ReplayBtn", "ResumeBtn");
        ui.tips_ui = Panel(root, "TipsUI", 430f, false, "Level1", "Level2", "Level3", "Level4", "Level5", "Level6",
            "Level7", "Level8", "Level9", "ContinueBtn");
        // The outcome panels under GameOverUI start inactive; Status lists each active one after
        // the panel name, for example GameOverUI:YouWin.
        ui.game_over_ui = Panel(root, "GameOverUI", 430f, true);
        ui.game_over = Panel(ui.game_over_ui, "GameOver", 0f, false, "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.adventrue_complete = Panel(ui.game_over_ui, "AdventrueComplete", 0f, false, "MainBtn", "NextLevelBtn");
        ui.adventrue_complete_next = ui.adventrue_complete.transform.Find("NextLevelBtn").gameObject;
        ui.adventrue_failed = Panel(ui.game_over_ui, "AdventrueFailed", 0f, false, "MainBtn", "ReplayBtn");
        ui.you_win = Panel(ui.game_over_ui, "YouWin", 0f, false, "MainBtn", "ReplayBtn", "UpgradesBtn");
        ui.you_lost = Panel(ui.game_over_ui, "YouLost", 0f, false, "MainBtn", "ReplayBtn");
        ui.sunlight = new GameObject("Sun").AddComponent<Light>();
        ui.sky = cam.AddComponent<Skybox>();
        ui.sky_boxes = new[] { "dim1", "dim2", "day1", "day2" }.Select(n => new Material { name = n }).ToArray();

        // Nine enemy kinds, stronger as they go, each with its terrain sensors; prefabs sit under an inactive holder.
        Enemies enemies = new GameObject("Enemies").AddComponent<Enemies>();
        enemies.uiCamera = ui_camera;
        enemies.hpParent = Child(root, "HpBars");
        enemies.HpFollowPrefab = Child(prefabs, "HpFollow");
        enemies.HpFollowPrefab.AddComponent<UISlider>();
        enemies.HpFollowPrefab.AddComponent<UIFollowTarget>();
        // Kind i gets hp 30 + 15i, bite 3 + i and meat 10 + 5i; kind 2 (i = 2) has 60 hp, bites
        // for 5 and leaves 20 meat.
        for (int i = 0; i < Enemies.KIND_NUM; i++) {
            GameObject go = Child(prefabs, "Enemy" + (i + 1));
            go.layer = 10;
            Animated(go);
            Sphere(go, 2f, false);
            go.AddComponent<NJGMapItem>();
            Enemy enemy = go.AddComponent<Enemy>();
            enemy.full_hp = 30 + 15 * i;
            enemy.bite_power = 3 + i;
            enemy.meat = 10 + 5 * i;
            GameObject points = Child(go, "Points");
            // The three sensor points sit 3 ahead and 1 up: one centred and one 1.5 to each side.
            float[] sides = { 0f, 1.5f, -1.5f };
            for (int k = 0; k < 3; k++) {
                GameObject point = Child(points, "Point" + (k + 1), sides[k], 1f, 3f);
                point.AddComponent<CheckPoint>();
                Sphere(point, 0.5f, true);
            }
            // enemies_array is written by index, so it must already hold a slot for every kind.
            enemies.enemies_array[i] = go;
        }
        // Three spawn points stand 200 units from the origin, each with range 20, maxCount 2 and
        // weight 1 for every kind.
        foreach (Vector3 pos in new[] { new Vector3(200f, 0f, 0f), new Vector3(-200f, 0f, 0f), new Vector3(0f, 0f, 200f) }) {
            GameObject go = new GameObject("BornPoint");
            go.transform.position = pos;
            BornPoint bp = go.AddComponent<BornPoint>();
            bp.range = 20f;
            bp.maxCount = 2;
            bp.enemiesRate = Enumerable.Repeat(1, Enemies.KIND_NUM).ToArray();
        }

        new GameObject("Boat").AddComponent<Boat>().transform.position = new Vector3(40f, 0f, 40f);
        ScreenPoint screen_point = new GameObject("ScreenPoint").AddComponent<ScreenPoint>();
        screen_point.player = player.transform;
        screen_point.ball = new GameObject("Ball").transform;
    }
}

public static class Program {
    static readonly string[] PANELS = { "PauseUI", "TipsUI", "GameOverUI", "UpgradesUI" };

    public static void Main(string[] args) {
        if (args.Length > 0) {
            // A seed makes the same commands give the same random draws; a seed that is not a
            // whole number throws outside the try below and ends the program.
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        Scenes.Register();
        Application.LoadLevel(0);
        // Two frames run before the first status line is printed.
        Scenes.Run(2);
        Console.WriteLine(Status());
        string line;
        // Input ends at end of stream or when Application.quitting is set.
        while (!Application.quitting && (line = Console.ReadLine()) != null) {
            // Extra spaces are dropped, and a blank line is skipped without a status line.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) {
                continue;
            }
            try {
                Command(w);
                Console.WriteLine(Status());
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
                Console.WriteLine("? play MODE LEVEL | wait N | stick X Y N | key KEY N | tap X Y | click BUTTON | call METHOD");
            }
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Command(string[] w) {
        switch (w[0]) {
            case "play":
                // What the menu's buttons would set.
                MainUI.selected_mode = int.Parse(w[1]);
                MainUI.selected_level = int.Parse(w[2]);
                Agent.LoadScene(2);
                Scenes.Run(2);
                break;
            case "wait":
                Scenes.Run(int.Parse(w[1]));
                break;
            case "stick":
                // Both axes hold for N frames and are then cleared, and Joystick reads them
                // through Input.GetAxis.
                Input.axes["Horizontal"] = F(w[1]);
                Input.axes["Vertical"] = F(w[2]);
                Scenes.Run(int.Parse(w[3]));
                Input.axes.Clear();
                break;
            case "key":
                // Key names must match a KeyCode member exactly, with its case.
                KeyCode key = Enum.Parse<KeyCode>(w[1]);
                Input.held.Add(key);
                Scenes.Run(int.Parse(w[2]));
                Input.held.Remove(key);
                break;
            case "tap":
                // The first mouse button is held down for exactly one frame at this screen point.
                Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0f);
                Input.held.Add(KeyCode.Mouse0);
                Scenes.Run(1);
                Input.held.Remove(KeyCode.Mouse0);
                break;
            case "click":
                // As the button's NGUI message does; a button whose collider is off takes no click.
                GameObject button = GameObject.Find(w[1]);
                Collider c = button == null ? null : button.GetComponent<Collider>();
                // Since && binds tighter than ||, the click is refused when no object has that
                // name, or when the object has a collider that is disabled.
                if (button == null || c != null && !c.enabled) {
                    Console.WriteLine(w[1] + " is not showing");
                    return;
                }
                // UI Root's ButtonLogic receives the button object itself and tells buttons apart
                // by their names.
                GameObject.Find("UI Root").SendMessage("ButtonLogic", button);
                Scenes.Run(1);
                break;
            case "call":
                // As the menu's buttons do.
                GameObject.Find("Agent").SendMessage(w[1]);
                Scenes.Run(1);
                break;
            default:
                throw new ArgumentException(w[0]);
        }
    }

    public static string Status() {
        List<string> s = new List<string>();
        GameObject player = GameObject.Find("Player");
        // The scene is read from which objects exist: Player means the game, an object named
        // "Load" means loading, anything else the menu.
        s.Add("scene=" + (player != null ? "game" : GameObject.Find("Load") != null ? "load" : "menu"));
        s.Add($"mode={MainUI.selected_mode} level={MainUI.selected_level} timeScale={Time.timeScale}");
        if (player != null) {
            Player p = player.GetComponent<Player>();
            Animation anim = player.GetComponent<Animation>();
            // Facing is rounded to whole degrees and hp to one decimal.
            s.Add($"pos={player.transform.position} facing={player.transform.eulerAngles.y:F0} hp={p.cur_health_point:F1}");
            s.Add("anim=" + (Scenes.CLIPS.FirstOrDefault(anim.IsPlaying) ?? "-"));
            // Dead bodies waiting out their removal time are not counted, since ReceiveHurt clears
            // is_active at 0 hp.
            s.Add("enemies=" + GameObject.Find("Enemies").transform.Cast<Transform>().Count(t => t.GetComponent<Enemy>().is_active));
            s.Add("meat=" + UI.Instance.meat_txt.text);
        }
        s.Add("total_meat=" + MainUI.total_meat_num);
        List<string> panels = new List<string>();
        foreach (string name in PANELS) {
            GameObject panel = GameObject.Find(name);
            if (panel != null && panel.transform.localPosition.y < 215f) {
                // Children whose names end in "Btn" are left out, so only the shown outcome panels
                // follow the panel name.
                panels.Add(name + string.Concat(panel.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && !t.name.EndsWith("Btn")).Select(t => ":" + t.name)));
            }
        }
        s.Add("panels=" + (panels.Count > 0 ? string.Join(",", panels) : "-"));
        GameObject agent = GameObject.Find("Agent");
        Transform music = agent == null ? null : agent.transform.Find("Music");
        // Each child of Agent's "Music" object is checked, and the first one playing is named; "-"
        // means none plays or there is no Agent.
        string playing = music == null ? null : music.Cast<Transform>().Where(t => t.GetComponent<AudioSource>().isPlaying).Select(t => t.name).FirstOrDefault();
        s.Add("music=" + (playing ?? "-"));
        return string.Join(" ", s);
    }
}
