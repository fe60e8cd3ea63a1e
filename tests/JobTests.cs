/*
 * Plays the game end to end, one behaviour per test. Each test starts from Host.Reset or
 * Host.Game, which give a fresh preferences file, seed and static state. It loads scene 0, the
 * main menu, or scene 2, a round, then alternates input or button clicks with Host.Run. It checks
 * positions, animations, audio sources, UI panels and saved preferences. Many checks wait one or
 * two frames because the stub applies Destroy and LoadLevel only at the end of a frame.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test for each thing the game does, through the example's scenes and the frame loop.
/// </summary>
public class JobTests {
    [Fact]
    public void StartRound() {
        // Reset must come first, since it moves PlayerPrefs to a new file; values set after it are
        // read when the scene loads.
        Host.Reset(2);
        PlayerPrefs.SetFloat("Triceratopssound_volume", 0.5f);
        PlayerPrefs.SetFloat("Triceratopsmusic_volume", 0.25f);
        Host.Load(2);
        Vector3 p = Host.Player.transform.position;
        Assert.Equal(3, Host.Enemies.Count);
        // Mode 2 is expected to start three enemies 38 units from the player along +x, -x and -z,
        // each within half a unit.
        foreach (Vector3 off in new[] { new Vector3(38f, 0f, 0f), new Vector3(-38f, 0f, 0f), new Vector3(0f, 0f, -38f) }) {
            Assert.Contains(Host.Enemies, e => Vector3.Distance(e.transform.position, p + off) < 0.5f);
        }
        Assert.Equal(0.5f, Host.Audio("sound24").volume);
        Assert.Equal(0.25f, Host.Audio("music1").volume);
        // The light level picks the sky and the music together, so the test accepts either outcome
        // and checks that they agree.
        bool dim = UI.Instance.sunlight.intensity == 0.2f;
        Assert.Equal(dim ? "dim" : "day", UI.Instance.sky.material.name.Substring(0, 3));
        Assert.True(Host.Audio(dim ? "music2" : "music1").isPlaying);

        // While timeScale is 0 the stub's Frame gives a deltaTime of 0 and leaves Time.time still;
        // only unscaledDeltaTime advances. The tips panel must still reach y 0 within these 20
        // frames.
        Host.Game(1, 3);
        Assert.Equal(0f, Time.timeScale);
        Host.Run(20);
        Assert.Equal(0f, UI.Instance.tips_ui.transform.localPosition.y, 2);
        Assert.Equal(new[] { "Level3", "ContinueBtn" }, UI.Instance.tips_ui.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Host.Click("ContinueBtn");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Move() {
        Host.Game();
        Transform t = Host.Player.transform;
        Vector3 start = t.position;
        float yaw = t.eulerAngles.y;
        // A stick of 0.4 should walk 2.4 units along the facing in 30 frames, 0.08 a frame, to two
        // decimals.
        Host.Stick(0f, 0.4f, 30);
        Assert.Equal(2.4f, Vector3.Dot(t.position - start, t.forward), 2);
        Assert.True(Host.Playing(t, "Walk") && Host.Audio("sound27").isPlaying);
        Host.Stick(0f, 1f, 1);
        Assert.True(Host.Playing(t, "Run") && Host.Audio("sound28").isPlaying);
        Host.Stick(0f, 0f, 1);
        Assert.True(Host.Playing(t, "Idle"));
        Assert.False(Host.Audio("sound27").isPlaying || Host.Audio("sound28").isPlaying);
        Host.Stick(1f, 0f, 30);
        Assert.Equal(25f, Host.Turned(yaw, t.eulerAngles.y), 1);
        // Full right stick for 30 frames turned the player 25 degrees. A back stick then
        // half-turns from there: 25 + 180 = 205 and 25 - 180 both read as -155 through Turned.
        Host.Stick(0f, -1f, 1);
        Host.Run(40);
        Assert.Equal(-155f, Host.Turned(yaw, t.eulerAngles.y), 1);
        t.position = new Vector3(0f, -11f, 0f);
        float hp = Host.Player.cur_health_point;
        // Dropped to y -11, the player should lose 60 to 61 health over 30 frames, about 2 a
        // frame.
        Host.Run(30);
        Assert.InRange(hp - Host.Player.cur_health_point, 60f, 61f);
    }

    [Fact]
    public void Attack() {
        Host.Game(2);
        Enemy front = Host.Enemies[0], back = Host.Enemies[1];
        // One enemy straight ahead and one straight behind, both 5 units away, so the hit must
        // depend on facing, not distance alone.
        Host.Place(front, 5f, 0f);
        Host.Place(back, 5f, 180f);
        Host.Click("AttackBtn");
        Assert.Equal(front.full_hp - Host.Player.attack_power, front.cur_hp);
        Assert.Equal(back.full_hp, back.cur_hp);
        Assert.True(Host.Playing(Host.Player, "Attack") && Host.Audio("sound24").isPlaying);
        // A second click with no frame run between must not hit again.
        Host.Click("AttackBtn");
        Assert.Equal(front.full_hp - Host.Player.attack_power, front.cur_hp);
    }

    [Fact]
    public void EnemiesChaseBiteAndDie() {
        Host.Game();
        Player player = Host.Player;
        Enemy e = Host.Enemies[0];
        BornPoint bp = e.born_point;
        Host.Place(e, 20f, 0f);
        Host.Run(30);
        Assert.InRange(e.DistanceToPlayer(), 0f, 17f);
        Assert.True(Host.Playing(e, "Run"));
        // Up to 300 frames for the enemy to reach and bite the player; the loop stops on the first
        // frame the Hurt animation plays.
        for (int i = 0; i < 300 && !Host.Playing(player, "Hurt"); i++) {
            Host.Run(1);
        }
        Assert.True(Host.Playing(player, "Hurt"));
        Assert.True(player.cur_health_point <= 110f - e.bite_power);

        player.cur_health_point = 50f;
        UIFollowTarget bar = Host.Bar(e);
        Host.Place(e, 4f, 0f);
        // A killing blow of exactly the remaining health. The meat it gives is expected in the
        // counter text, the saved total and the player's health, 50 + meat.
        e.ReceiveHurt(e.cur_hp, player.attackAngle);
        Assert.False(e.is_active);
        Assert.True(Host.Playing(e, "Death"));
        Assert.Equal(e.meat.ToString(), UI.Instance.meat_txt.text);
        Assert.Equal(e.meat, MainUI.total_meat_num);
        Assert.Equal(50f + e.meat, player.cur_health_point, 1);
        Host.Run(1);
        // The stub's == is true for null once Destroy has taken effect at the end of a frame.
        Assert.True(bar == null);
        Assert.Equal(3, Host.Enemies.Count(x => x.born_point == bp));
        // 185 more frames for the dead enemy itself to be destroyed and so compare equal to null.
        Host.Run(185);
        Assert.True(e == null);
    }

    [Fact]
    public void HealthAndDeath() {
        Host.Game(2);
        Player player = Host.Player;
        Host.Run(60);
        Assert.InRange(player.cur_health_point, 108.9f, 109.1f);
        // 200 damage is more than the player has; health is expected to stop at 0, not go
        // negative.
        player.AddHp(-200f);
        Assert.True(player.is_death && Host.Playing(player, "Death") && Host.Audio("sound26").isPlaying);
        Assert.Equal(0f, player.cur_health_point);
        Assert.False(player.easy_touch.activeSelf);
        // The lost screen is due between 170 and 190 frames after death, and it stops time.
        Host.Run(170);
        Assert.False(UI.Instance.you_lost.activeSelf);
        Host.Run(20);
        Assert.True(UI.Instance.you_lost.activeSelf && Host.Audio("sound31").isPlaying);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void BattleWin() {
        Host.Game(2);
        Enemy[] enemies = Host.Enemies.ToArray();
        enemies[0].ReceiveHurt(999, -1f);
        enemies[1].ReceiveHurt(999, -1f);
        Host.Run(310);
        Assert.False(UI.Instance.you_win.activeSelf);
        enemies[2].ReceiveHurt(999, -1f);
        // With two of three dead the round goes on without a win for 310 frames. After the last
        // kill the win screen is due between frame 290 and frame 310.
        Host.Run(290);
        Assert.False(UI.Instance.you_win.activeSelf);
        Host.Run(20);
        Assert.True(UI.Instance.you_win.activeSelf && Host.Audio("sound33").isPlaying);
    }

    [Fact]
    public void Adventure() {
        Host.Game(1, 3);
        Host.Click("ContinueBtn");
        // Only the enemy named Enemy3 is expected to have NJGMapItem type 4; every other, this one
        // made at z 60 included, has 2.
        Enemies.Instance.CreatOneEnemy(null, new Vector3(0f, 0f, 60f), 2);
        Host.Run(1);
        Assert.All(Host.Enemies, e => Assert.Equal(e.name == "Enemy3" ? 4 : 2, e.GetComponent<NJGMapItem>().type));
        Host.Enemies.Last().ReceiveHurt(999, -1f);
        Host.Run(301);
        Assert.True(UI.Instance.adventrue_complete.activeSelf && UI.Instance.adventrue_complete_next.activeSelf);
        Host.Click("NextLevelBtn");
        Host.Run(2);
        Assert.Equal(4, MainUI.selected_level);
        Assert.True(Host.Find("Level4").activeSelf);
    }

    [Fact]
    public void PauseAndResume() {
        Host.Game();
        // Captures Console output from here, which is where the stub's Debug.Log writes.
        StringWriter log = Host.Log();
        Vector3 at = Host.Player.transform.position;
        Host.Click("PauseBtn");
        // Fifteen frames of full stick during the pause must leave the player exactly where it
        // was.
        Host.Stick(0f, 1f, 15);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, Host.Player.transform.position);
        Assert.Equal(0f, UI.Instance.pause_ui.transform.localPosition.y, 2);
        Assert.Contains("RiseSdk: ShowAd pause", log.ToString());
        Host.Click("ResumeBtn");
        Host.Run(15);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(430f, UI.Instance.pause_ui.transform.localPosition.y, 2);
    }

    [Fact]
    public void LeaveRound() {
        Host.Game();
        StringWriter log = Host.Log();
        UI.Instance.AddMeat(20);
        Host.Click("PauseBtn");
        Host.Click("MainBtn");
        // The main button saves the meat at once, before any frame runs, and shows no pass-level
        // ad.
        Assert.Equal(20, PlayerPrefs.GetInt("Triceratopstotal_meat_num"));
        Assert.DoesNotContain("passlevel", log.ToString());
        Host.Run(1);
        Assert.NotNull(Host.Find("UI Root").GetComponent<MainUI>());

        // No Reset here, so this load reads the same preferences file. Replay is expected to show
        // the pass-level ad and restart with a meat count of 0.
        Host.Load(2);
        Host.Click("PauseBtn");
        Host.Click("ResumeBtn");
        Host.Click("ReplayBtn");
        Assert.Contains("RiseSdk: ShowAd passlevel", log.ToString());
        Host.Run(2);
        Assert.Equal("0", UI.Instance.meat_txt.text);

        UI.Instance.ShowGameOver(false);
        Host.Click("UpgradesBtn");
        Host.Run(1);
        Assert.True(Host.Find("UpgradesUI").activeSelf);
    }

    [Fact]
    public void CameraView() {
        Host.Game();
        SmoothFollow follow = UnityEngine.Camera.main.GetComponent<SmoothFollow>();
        Host.Click("CameraBtn");
        Assert.Equal(11f, follow.height);
        Host.Click("CameraBtn");
        Assert.Equal(2f, follow.height);
        Host.Run(240);
        Transform player = Host.Player.transform, cam = follow.transform;
        // After 240 frames the camera should sit 10 units behind the player along its facing and 2
        // above it.
        Assert.Equal(-10f, Vector3.Dot(cam.position - player.position, player.forward), 1);
        Assert.Equal(player.position.y + 2f, cam.position.y, 1);
    }

    [Fact]
    public void TapToFace() {
        Host.Game();
        Host.Run(240);
        Transform ball = Host.Find("Ball").transform;
        Input.mousePosition = new Vector3(600f, 300f, 0f);
        // Press holds the mouse button for a single frame, so it reads as one tap at screen point
        // (600, 300).
        Host.Press(KeyCode.Mouse0);
        Assert.Equal(0.2f, ball.position.y, 3);
        Assert.True(Vector3.Distance(ball.position, Host.Player.transform.position) > 5f);
        Host.Run(60);
        Assert.True(MyTool.AtMyForward(Host.Player.transform, ball) > 0.99f);
    }

    [Fact]
    public void Spawning() {
        Host.Game();
        Host.Run(1);
        Assert.Equal(6, Host.Enemies.Count);
        foreach (Enemy e in Host.Enemies) {
            Vector3 off = e.transform.position - e.born_point.transform.position;
            Assert.True(new Vector3(off.x, 0f, off.z).magnitude <= e.born_point.range);
            Assert.True(e.DistanceToPlayer() > Host.Player.vision_range);
            Assert.False(Host.Bar(e).gameObject.activeSelf);
        }
        Host.Game(2);
        Assert.All(Host.Enemies, e => Assert.Null(e.born_point));
    }

    [Fact]
    public void HpBars() {
        Host.Game(2);
        Enemy e = Host.Enemies[0];
        UIFollowTarget bar = Host.Bar(e);
        Host.Place(e, 10f, 0f);
        Host.Run(2);
        Assert.True(bar.gameObject.activeSelf);
        // The bar must sit over its enemy: the enemy's viewport point on the game camera and the
        // bar's on the UI camera agree to three decimals.
        Vector3 seen = bar.gameCamera.WorldToViewportPoint(bar.target.position), shown = bar.uiCamera.WorldToViewportPoint(bar.transform.position);
        Assert.Equal(seen.x, shown.x, 3);
        Assert.Equal(seen.y, shown.y, 3);
        e.ReceiveHurt(15, -1f);
        // The slider shows the remaining fraction: with a full health of 100, 15 damage gives
        // 0.85.
        Assert.Equal((e.full_hp - 15f) / e.full_hp, bar.GetComponent<UISlider>().value);
        Host.Place(e, 60f, 0f);
        Host.Run(1);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void Wildlife() {
        Host.Game();
        Transform animals = Host.Find("Animals").transform, boat = Host.Find("Boat").transform;
        Assert.InRange(animals.childCount, 4, 7);
        Vector3[] at = animals.Cast<Transform>().Select(t => t.position).ToArray();
        Assert.All(animals.Cast<Transform>(), t => Assert.True(t.position.y == 0f && new[] { "Idle", "Walk", "Run" }.Any(c => Host.Playing(t, c))));
        float y = boat.position.y;
        Host.Run(60);
        Assert.Contains(Enumerable.Range(0, at.Length), i => Vector3.Distance(animals.GetChild(i).position, at[i]) > 1f);
        Assert.NotEqual(y, boat.position.y);
        Assert.InRange(boat.position.y, -0.2f, 0.2f);
        Assert.NotEqual(0f, boat.localEulerAngles.z);
        int count = animals.childCount;
        animals.GetChild(0).position = new Vector3(0f, -11f, 0f);
        Host.Run(2);
        // An animal dropped to y -11 should be gone within 2 frames; childCount only falls once
        // the stub's end-of-frame Destroy detaches it.
        Assert.Equal(count - 1, animals.childCount);
    }

    [Fact]
    public void Audio() {
        Host.Reset();
        Host.Load(0);
        Agent agent = Agent.Instance();
        Assert.True(Host.Audio("music0").isPlaying);
        agent.PlaySound(24);
        Assert.True(Host.Audio("sound24").isPlaying);
        Agent.is_sound_on = false;
        agent.PlaySound(25);
        Assert.False(Host.Audio("sound25").isPlaying);
        agent.StopSound(24);
        Assert.False(Host.Audio("sound24").isPlaying);
        agent.PlayMusic(1);
        Assert.True(Host.Audio("music1").isPlaying && !Host.Audio("music0").isPlaying);
        agent.PauseMusic(1);
        Assert.False(Host.Audio("music1").isPlaying);
        Agent.is_music_on = false;
        agent.PlayMusic(1);
        Assert.False(Host.Audio("music1").isPlaying);
        MyTools.MonoSingleton<AudioPlayer>.Instance().setMusicVolume(0.5f);
        Assert.Equal(0.5f, Host.Audio("music2").volume);

        // No Reset before this reload, so the saved music-off setting must keep music0 silent.
        Agent.SaveMusicAndSound();
        Host.Load(0);
        Assert.False(Host.Audio("music0").isPlaying);
    }

    [Fact]
    public void SettingsAndExit() {
        Host.Reset();
        PlayerPrefs.SetInt("Triceratopsis_sound_on", 0);
        Host.Load(0);
        Assert.False(Agent.is_sound_on);
        Assert.True(Agent.is_music_on);
        Agent.is_music_on = false;
        Agent.Instance().SaveGame();
        // Assigning the same path drops the cached values, so the next read comes from the file.
        // This proves SaveGame wrote it, not only the memory.
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal(0, PlayerPrefs.GetInt("Triceratopsis_music_on"));

        StringWriter log = Host.Log();
        Agent.is_music_on = true;
        // Escape is expected to save the music setting, log the exit and quit; the stub's
        // Application.Quit saves PlayerPrefs and sets quitting.
        Host.Press(KeyCode.Escape);
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal(1, PlayerPrefs.GetInt("Triceratopsis_music_on"));
        Assert.Contains("RiseSdk: OnExit", log.ToString());
        Assert.True(Application.quitting);
    }

    [Fact]
    public void Progress() {
        Host.Reset();
        PlayerPrefs.SetInt("Triceratopstotal_meat_num", 50);
        PlayerPrefs.SetInt("Triceratopshp_level", 2);
        PlayerPrefs.SetInt("Triceratopspower_level", 3);
        PlayerPrefs.SetInt("Triceratopsspeed_level", 1);
        // do_index 1 should make the menu scene open on the upgrades screen instead of the main
        // menu, and be set back to 0.
        MainUI.do_index = 1;
        Host.Load(0);
        Assert.Equal(50, MainUI.total_meat_num);
        Assert.True(Host.Find("UpgradesUI").activeSelf);
        Assert.Null(Host.Find("MainMenu"));
        Assert.Equal(0, MainUI.do_index);

        Host.Load(2);
        Assert.InRange(Host.Player.cur_health_point, 129.9f, 130f);
        Assert.Equal(30, Host.Player.attack_power);
        Assert.Equal(12.5f, Host.Player.moveSpeed);
        UI.Instance.AddMeat(5);
        MainUI.hp_level = 3;
        MainUI.SaveGame();
        Assert.Equal(55, PlayerPrefs.GetInt("Triceratopstotal_meat_num"));
        Assert.Equal(3, PlayerPrefs.GetInt("Triceratopshp_level"));
    }

    [Fact]
    public void Ads() {
        Host.Reset();
        Host.Load(0);
        StringWriter log = Host.Log();
        Agent agent = Agent.Instance();
        agent.ShowBannerMB();
        agent.CloseBanner();
        agent.ShowMore();
        agent.ShowRate();
        agent.Share();
        agent.ShowGift();
        agent.ShowPauseAD();
        agent.ShowPassLevelAD();
        agent.ShowCustom();
        // Substring(9) strips the nine-character "RiseSdk: " prefix of each log line; Trim first
        // removes a carriage return left where the newline is two characters.
        Assert.Equal("ShowBanner MB,CloseBanner,ShowMore,Rate,Share False,GotoGooglePlay,ShowAd pause,ShowAd passlevel,ShowAd custom",
            string.Join(",", log.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim().Substring(9))));
        agent.ShowFreeView();
        agent.ShowFreeView();
        RiseSdk.Instance.ShowRewardAd();
        Assert.Equal(200, MainUI.total_meat_num);
    }

    [Fact]
    public void SceneLoading() {
        Host.Reset();
        Host.Load(0);
        Agent.LoadingScene(2);
        Host.Run(1);
        Assert.NotNull(Host.Find("Load"));
        Assert.Equal(2, Agent.scene_id);
        Host.Run(2);
        Assert.Null(Host.Find("Load"));
        Assert.NotNull(Host.Find("Player"));
        Agent.LoadScene(0);
        Host.Run(1);
        Assert.Equal(0, Agent.scene_id);
        Assert.NotNull(Host.Find("MainMenu"));
    }

    class Counter : MyTools.Singleton<Counter> {
        Counter() { }
    }

    [Fact]
    public void Helpers() {
        Assert.Equal(12, Agent.ParseInt("lv12", "lv"));
        Assert.Equal(-1, Agent.ParseInt(null, "lv"));
        Assert.Equal(-1, Agent.ParseInt("12", "lv"));
        Assert.True(Agent.CheckIntNum(5, 2));
        Assert.False(Agent.CheckIntNum(5, 1));
        // CheckIntNum behaves as a bit test counted from 0. 5 is 101 in binary, so bit 2 is set
        // and bit 1 is not. int.MinValue has bit 31 set, and index 32 gives false even for -1,
        // whose bits are all set.
        Assert.True(Agent.CheckIntNum(int.MinValue, 31));
        Assert.False(Agent.CheckIntNum(-1, 32));
        Assert.Same(Counter.Instance(), Counter.Instance());

        Host.Game();
        StringWriter log = Host.Log();
        MyTools.Print.Log("hello");
        Assert.Contains("hello", log.ToString());
        UI.Debug("seen");
        Assert.Equal("seen", UI.Instance.debug_txt.text);
        Transform root = UI.Instance.transform;
        UI.Instance.ShowForm("PauseUI");
        Assert.Equal(0f, Time.timeScale);
        // ShowForm is expected to stop time and leave only Camera and the named form active under
        // the UI root; ShowGameObject leaves only the named child, hiding Camera too.
        Assert.Equal(new[] { "Camera", "PauseUI" }, root.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Agent.ShowGameObject(root, "GameUI");
        Assert.Equal(new[] { "GameUI" }, root.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

        Transform player = Host.Player.transform;
        player.position = new Vector3(1f, 2f, 3f);
        player.eulerAngles = new Vector3(0f, 90f, 0f);
        // Keys are Triceratops plus the given name plus a suffix: n for the object's name, pz for
        // position z, ry for rotation y. The 90 survives the quaternion round trip only to three
        // decimals.
        Assert.True(Agent.SaveTransform(player, "p"));
        Assert.False(Agent.SaveTransform(null, "p"));
        Assert.Equal("Player", PlayerPrefs.GetString("Triceratopspn"));
        Assert.Equal(3f, PlayerPrefs.GetFloat("Triceratopsppz"));
        Assert.Equal(90f, PlayerPrefs.GetFloat("Triceratopspry"), 3);
    }

    [Fact]
    public void Bounce() {
        Host.Game();
        Transform player = Host.Player.transform;
        player.rotation = Quaternion.Euler(0f, 90f, 0f);
        player.position = new Vector3(0f, -1.5f, 0f);
        Host.Run(1);
        // Facing +x at y -1.5, one frame should move the player 0.5 back against its facing, to x
        // -0.5, with z unchanged.
        Assert.Equal(-0.5f, player.position.x, 3);
        Assert.Equal(0f, player.position.z, 3);
    }
}
