/*
 * Sets up and drives the example's scenes for the tests over the stub engine. The stub keeps its
 * objects, preferences, input and console in static state, which is why test parallelization is
 * turned off. Reset points PlayerPrefs at a new temporary file, which also drops the cached
 * values, and clears the other shared state. Load then queues a level, which the stub only builds
 * at the end of a frame, so it runs frames before returning. The finders use GameObject.Find, so
 * they see active objects only.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes afresh, with fresh preferences, and plays them frame by frame.
/// </summary>
static class Host {
    public static void Reset(int mode = 0, int level = 1, int seed = 1) {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        UnityEngine.Random.InitState(seed);
        Time.timeScale = 1f;
        Input.held.Clear();
        Input.axes.Clear();
        Application.quitting = false;
        MainUI.selected_mode = mode;
        MainUI.selected_level = level;
        MainUI.total_meat_num = MainUI.hp_level = MainUI.power_level = MainUI.speed_level = MainUI.do_index = 0;
    }

    public static void Load(int level) {
        Scenes.Register();
        Application.LoadLevel(level);
        Scenes.Run(2);
    }

    public static void Game(int mode = 0, int level = 1, int seed = 1) {
        Reset(mode, level, seed);
        Load(2);
    }

    public static void Run(int frames) { Scenes.Run(frames); }

    public static Player Player => GameObject.Find("Player").GetComponent<Player>();
    public static List<Enemy> Enemies => GameObject.Find("Enemies").transform.Cast<Transform>().Select(t => t.GetComponent<Enemy>()).ToList();
    public static AudioSource Audio(string clip) => GameObject.Find(clip).GetComponent<AudioSource>();
    public static bool Playing(Component c, string clip) => c.GetComponent<Animation>().IsPlaying(clip);
    public static GameObject Find(string name) => GameObject.Find(name);

    public static UIFollowTarget Bar(Enemy e) => GameObject.Find("UI Root").transform.Find("HpBars").Cast<Transform>()
        .Select(t => t.GetComponent<UIFollowTarget>()).First(f => f.target.parent == e.transform);

    public static void Click(string button) { UI.Instance.ButtonLogic(GameObject.Find(button)); }

    public static void Stick(float x, float y, int frames) {
        Input.axes["Horizontal"] = x;
        Input.axes["Vertical"] = y;
        Run(frames);
        Input.axes.Clear();
    }

    /// <summary>
    /// The key counts as pressed down only on the first of these frames, since Input.NextFrame
    /// keeps only keys not held the frame before.
    /// </summary>
    public static void Press(KeyCode key, int frames = 1) {
        Input.held.Add(key);
        Run(frames);
        Input.held.Remove(key);
    }

    // Puts the enemy at the distance from the player, the angle from its facing, on the ground.
    public static void Place(Enemy e, float distance, float degrees) {
        Transform p = Player.transform;
        e.transform.position = p.position + Quaternion.Euler(0f, degrees, 0f) * p.forward * distance;
    }

    /// <summary>
    /// Signed turn from one heading to another, in [-180, 180): from 350 to 10 gives ((-340 + 540)
    /// % 360) - 180 = 20, and from 10 to 350 gives -20.
    /// </summary>
    public static float Turned(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

    public static StringWriter Log() {
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        return log;
    }
}
