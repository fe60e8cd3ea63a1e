using UnityEngine;

/// <summary>
/// The main menu's script. The game scene reads the chosen mode and level, the upgrade levels and the meat total
/// from its statics.
/// </summary>
public class MainUI : MonoBehaviour {
    public static MainUI Instance;

    /// <summary>
    /// 0 free roam, 1 adventure, 2 battle
    /// </summary>
    public static int selected_mode = 0;
    /// <summary>
    /// 1 to 9
    /// </summary>
    public static int selected_level = 1;
    public static int hp_level;
    public static int power_level;
    public static int speed_level;
    public static int total_meat_num;
    /// <summary>
    /// 1 opens the upgrades page when the menu loads.
    /// </summary>
    public static int do_index;

    /// <summary>
    /// 击杀数量
    /// </summary>
    static int kill_num;

    /// <summary>
    /// Meat given for one reward video.
    /// </summary>
    const int FREE_MEAT = 100;

    void Awake() {
        // The first instance wins, as in UI.
        if (Instance == null) {
            Instance = this;
        }
        total_meat_num = PlayerPrefs.GetInt(Agent.PROJECT_NAME + "total_meat_num", 0);
        hp_level = PlayerPrefs.GetInt(Agent.PROJECT_NAME + "hp_level", 0);
        power_level = PlayerPrefs.GetInt(Agent.PROJECT_NAME + "power_level", 0);
        speed_level = PlayerPrefs.GetInt(Agent.PROJECT_NAME + "speed_level", 0);
        if (do_index == 1) {
            Agent.ShowGameObject(transform, "UpgradesUI");
            do_index = 0;
        }
    }

    /// <summary>
    /// Sets the values only; Agent.SaveGame's PlayerPrefs.Save flushes them.
    /// </summary>
    public static void SaveGame() {
        PlayerPrefs.SetInt(Agent.PROJECT_NAME + "total_meat_num", total_meat_num);
        PlayerPrefs.SetInt(Agent.PROJECT_NAME + "hp_level", hp_level);
        PlayerPrefs.SetInt(Agent.PROJECT_NAME + "power_level", power_level);
        PlayerPrefs.SetInt(Agent.PROJECT_NAME + "speed_level", speed_level);
    }

    public static void NextLevel() {
        selected_level++;
        SaveGame();
        Agent.LoadScene(2);
    }

    /// <summary>
    /// In adventure mode a kill of the level's target kind completes the level, after the delay Enemies uses.
    /// </summary>
    public static void AddKillNum(int kind) {
        kill_num++;
        if (selected_mode == 1 && kind == TargetEnemyIndex()) {
            UI.Instance.ShowGameOver(true, 5f);
        }
    }

    /// <summary>
    /// Level n of adventure mode hunts kind n - 1; other modes have no target (-1).
    /// </summary>
    public static int TargetEnemyIndex() {
        if (selected_mode != 1) {
            return -1;
        }
        return selected_level - 1;
    }

    public void GetFreeMeat() {
        total_meat_num += FREE_MEAT;
        SaveGame();
    }
}
