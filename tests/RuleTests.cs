/*
 * Exercises game rules through a shared test Host: each fact starts a fresh game or scene,
 * advances the simulation a set number of frames with Host.Run, then checks the state of spawners,
 * audio, player, enemies, UI or the console example program. Because Host holds one world for all
 * facts, each test resets it first, and the order of Run calls decides what has happened before
 * each assertion.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on.
/// </summary>
public class RuleTests {
    [Fact]
    public void BornPointDrawsWeightedKindsOutOfSightUpToItsCap() {
        Host.Game();
        BornPoint bp = new GameObject("Spawner").AddComponent<BornPoint>();
        bp.transform.position = new Vector3(0f, 0f, -300f);
        bp.range = 5f;
        bp.maxCount = 3;
        // Only indices 2 and 8 carry weight (4 and 2), so every spawned enemy must be one of those
        // two kinds.
        bp.enemiesRate = new[] { 0, 0, 4, 0, 0, 0, 0, 0, 2 };
        Host.Run(2);
        Enemy[] born = Host.Enemies.Where(e => e.born_point == bp).ToArray();
        // Two frames are enough to fill the spawner exactly to its cap of 3.
        Assert.Equal(3, born.Length);
        Assert.All(born, e => Assert.Contains(e.index, new[] { 2, 8 }));

        // With the player 10 units from the spawner, the test expects one killed enemy plus five
        // forced spawns to leave the count at 3. Once the player returns to the origin, the count
        // reaches 6, above the automatic cap.
        Host.Player.transform.position = new Vector3(0f, 0f, -290f);
        born[0].ReceiveHurt(999, -1f);
        for (int i = 0; i < 5; i++) {
            bp.BornOneEnemy();
        }
        Host.Run(1);
        Assert.Equal(3, Host.Enemies.Count(e => e.born_point == bp));
        Host.Player.transform.position = Vector3.zero;
        Host.Run(1);
        Assert.Equal(6, Host.Enemies.Count(e => e.born_point == bp));
    }

    [Fact]
    public void AudioPlayerKeepsToItsListsSwitchesMusicAndScalesVolumes() {
        Host.Reset();
        Host.Load(0);
        AudioPlayer audio = AudioPlayer.Instance();
        // These indices are outside the lists, and the test only requires that none of these calls
        // throws.
        audio.playSound(-1);
        audio.playSound(34);
        audio.stopSound(99);
        audio.playMusic(4);
        audio.pauseMusic(-1);
        audio.destroyMusic(9);
        audio.destroySound(-3);
        audio.pauseMusic(0);
        audio.playMusic(0);
        Assert.True(Host.Audio("music0").isPlaying);
        // Starting another track must stop the one already playing.
        audio.playMusic(2);
        Assert.True(Host.Audio("music2").isPlaying && !Host.Audio("music0").isPlaying);
        audio.sounds[3].volume = 0.8f;
        audio.setSoundVolume(0.5f);
        // The global volume multiplies each clip's own level: 0.8 × 0.5 = 0.4, compared to five
        // decimals.
        Assert.Equal(0.4f, Host.Audio("sound3").volume, 5);
        audio.destroyMusic(2);
        // One frame lets the destroyed object disappear. Replaying the destroyed index must then
        // be tolerated without stopping music1 from starting.
        Host.Run(1);
        Assert.Null(Host.Find("music2"));
        audio.playMusic(2);
        audio.playMusic(1);
        Assert.True(Host.Audio("music1").isPlaying);
    }

    [Fact]
    public void TurnBackCoolsDownForASecond() {
        Host.Game();
        Transform t = Host.Player.transform;
        // One frame of stick pulled back, then 40 frames to settle, before heading and position
        // are recorded.
        Host.Stick(0f, -1f, 1);
        Host.Run(40);
        float yaw = t.eulerAngles.y;
        Vector3 at = t.position;
        // A second pull back inside the cooldown must leave both heading and position unchanged.
        Host.Stick(0f, -1f, 10);
        Assert.Equal(0f, Host.Turned(yaw, t.eulerAngles.y), 1);
        Assert.Equal(at, t.position);
        Host.Run(10);
        // After ten more frames, a back-left pull turns the player a full 180 degrees.
        Host.Stick(-1f, -1f, 1);
        Host.Run(40);
        Assert.Equal(180f, Math.Abs(Host.Turned(yaw, t.eulerAngles.y)), 1);
    }

    [Fact]
    public void AttackFacesTheWeakestInRangeOnceInThreeSecondsAndNotWhenDead() {
        Host.Game(2);
        Player p = Host.Player;
        Enemy[] es = Host.Enemies.ToArray();
        Host.Place(es[0], 5f, 0f);
        Host.Place(es[1], 5f, 90f);
        // es[1] is the weakest in range, so the player must turn to face it.
        es[1].cur_hp = 5;
        p.Attack();
        // Damage is not applied at the moment Attack is called.
        Assert.Equal(5, es[1].cur_hp);
        Host.Run(30);
        Assert.True(MyTool.AtMyForward(p.transform, es[1].transform) > 0.99f);
        Host.Run(40);
        Host.Place(es[2], 5f, -90f);
        es[2].cur_hp = 1;
        // This attack falls inside the cooldown, so the player keeps facing es[1] even though
        // es[2] is weaker.
        p.Attack();
        Host.Run(30);
        Assert.True(MyTool.AtMyForward(p.transform, es[1].transform) > 0.99f);

        Host.Run(60);
        Host.Place(es[0], 5f, 0f);
        int hp = es[0].cur_hp;
        // A dead player's attack must leave the enemy's hp untouched.
        p.AddHp(-999f);
        p.Attack();
        Assert.Equal(hp, es[0].cur_hp);
    }

    [Fact]
    public void EnemyTakesHurtOnlyInsideTheConeAndDiesOnce() {
        Host.Game(2);
        Enemy e = Host.Enemies[0];
        // With the 0.5 cone value, a hit at 59 degrees lands and one at 61 degrees is refused.
        Host.Place(e, 5f, 59f);
        e.ReceiveHurt(10, 0.5f);
        Assert.Equal(e.full_hp - 10, e.cur_hp);
        Host.Place(e, 5f, 61f);
        e.ReceiveHurt(10, 0.5f);
        Assert.Equal(e.full_hp - 10, e.cur_hp);
        // A cone value of -1 lets the hit land from any side. The second lethal hit must neither
        // push hp below 0 nor count the meat twice.
        e.ReceiveHurt(999, -1f);
        e.ReceiveHurt(999, -1f);
        Assert.Equal(0, e.cur_hp);
        Assert.Equal(e.meat, MainUI.total_meat_num);
    }

    [Fact]
    public void EnemySidestepsWhileItsSensorsTouchTheTerrain() {
        Host.Game(2);
        Transform e = Host.Enemies[0].transform, points = e.Find("Points");
        Transform p1 = points.Find("Point1"), p2 = points.Find("Point2");
        Vector3 down = new Vector3(0f, -1.2f, 0f);
        float yaw = e.eulerAngles.y;
        // Lowering Point2 by 1.2 units for 31 frames should turn the enemy about 27 degrees the
        // other way.
        p2.localPosition += down;
        Host.Run(31);
        Assert.InRange(Host.Turned(yaw, e.eulerAngles.y), -27.8f, -27f);
        p2.localPosition -= down;
        // Point1 is dropped for a single frame. With both sensors restored, the next 30 frames
        // turn the enemy by at most 10 degrees.
        p1.localPosition += down;
        Host.Run(1);
        p1.localPosition -= down;
        Host.Run(1);
        yaw = e.eulerAngles.y;
        Host.Run(30);
        Assert.InRange(Host.Turned(yaw, e.eulerAngles.y), 0f, 10f);
    }

    [Fact]
    public void RoundEndsOnThePanelOfItsMode() {
        Host.Game(0);
        // A loss in mode 0 shows game_over and disables both the player and the pause button's
        // collider.
        UI.Instance.ShowGameOver(false);
        Assert.True(UI.Instance.game_over.activeSelf);
        Assert.False(Host.Player.enabled || UI.Instance.pause_btn.GetComponent<BoxCollider>().enabled);

        Host.Game(1, 9);
        Host.Click("ContinueBtn");
        Assert.Equal(8, MainUI.TargetEnemyIndex());
        MainUI.AddKillNum(7);
        // 301 frames give the completion check time to run; the panel appears only after the
        // second kill count is added.
        Host.Run(301);
        Assert.False(UI.Instance.adventrue_complete.activeSelf);
        MainUI.AddKillNum(8);
        Host.Run(301);
        Assert.True(UI.Instance.adventrue_complete.activeSelf);
        Assert.False(UI.Instance.adventrue_complete_next.activeSelf);
        UI.Instance.ShowGameOver(false);
        Assert.True(UI.Instance.adventrue_failed.activeSelf);
        // Mode 2 has no target enemy, reported as -1.
        MainUI.selected_mode = 2;
        Assert.Equal(-1, MainUI.TargetEnemyIndex());
    }

    [Fact]
    public void ExamplePlaysTypedCommandsUntilEscape() {
        Host.Reset();
        StringWriter log = Host.Log();
        // Each typed command yields one scene= status line. Escape ends the loop, after which the
        // SDK exit is logged.
        Console.SetIn(new StringReader("play 2 1\nstick 0 1 30\nclick PauseBtn\nwait 20\nclick ResumeBtn\nkey Escape 1\nwait 5\n"));
        Program.Main(new[] { "3" });
        string[] status = log.ToString().Split('\n').Where(l => l.StartsWith("scene=")).ToArray();
        Assert.Equal(7, status.Length);
        Assert.StartsWith("scene=menu", status[0]);
        Assert.Contains("mode=2 level=1", status[1]);
        Assert.Contains("enemies=3", status[1]);
        Assert.Contains("anim=Run", status[2]);
        Assert.Contains("timeScale=0", status[4]);
        Assert.Contains("panels=PauseUI", status[4]);
        Assert.Contains("RiseSdk: OnExit", log.ToString());
    }
}
