/*
 * Spawns enemy prefabs at positions given by spawn points, gives each a health bar that follows it
 * on screen and a minimap marker, and counts kills. Enemies are matched by prefab name, so each
 * instance is renamed to its prefab's name. In mode 2 the third kill shows the game-over screen.
 * In mode 1 the enemy at MainUI's target index gets its own marker.
 */
using UnityEngine;

public class Enemies : MonoBehaviour {
	
	public const int KIND_NUM = 9;
 
    public static Enemies Instance;

    /// <summary>
    /// 击杀数量
    /// </summary>
    int kill_num;

    //种类的人物
    public GameObject[] enemies_array = new GameObject[KIND_NUM];

    /// <summary>
    /// UI摄像机
    /// </summary>
    public Camera uiCamera;

    /// <summary>
    /// 血条预制
    /// </summary>
    public GameObject HpFollowPrefab;

    /// <summary>
    /// 血条父节点
    /// </summary>
    public GameObject hpParent;

    /// <summary>
    /// Holds the last spawned enemy and is used only inside CreatOneEnemy.
    /// </summary>
    Enemy enemy;
	
	// Use this for initialization
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

	void Start () {
        kill_num = 0;
    }

	/// <summary>
	/// 实例化怪物
    /// 增加血条
	/// </summary>
	/// <param name="bp">出生点</param>
	/// <param name="pos">位置</param>
	/// <param name="enemy_index">类型Id</param> 
	public void CreatOneEnemy(BornPoint bp, Vector3 pos, int enemy_index)
	{
        if (enemy_index < 0 || enemy_index >= enemies_array.Length)
        {
            return;
        }
		GameObject child = Instantiate(enemies_array[enemy_index]) as GameObject;
		child.transform.position = pos;
        child.transform.localRotation *= Quaternion.Euler (0, Random.Range (0f, 360f), 0);
        child.transform.parent = transform;

		// Drops the "(Clone)" suffix so KillOneEnemy and MarkTargetEnemies can match this instance
		// by prefab name, which is why MarkTargetEnemies runs after it.
		child.name = enemies_array [enemy_index].name;
		enemy = child.GetComponent<Enemy> ();
		enemy.index = enemy_index;
        enemy.born_point = bp;

        enemy.SetFollowTarget( CreatHpBar(enemy.GetHpTarget()));
        MarkTargetEnemies(child);
	}

    /// <summary>
    /// 创建血条并初始化参数
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    UIFollowTarget CreatHpBar(Transform target)
    {
        // NGUITools.AddChild parents the bar under hpParent. The UI and main cameras let
        // UIFollowTarget map the target's world position into UI space.
        GameObject child = NGUITools.AddChild(hpParent, HpFollowPrefab);
        UIFollowTarget fl_target = child.GetComponent<UIFollowTarget>();
        fl_target.uiCamera = uiCamera;
        fl_target.gameCamera = Camera.main;
        fl_target.target = target;
        return fl_target;
    }

    /// <summary>
    /// 击杀一个敌人
    /// </summary>
    /// <param name="enemy_name"></param>
    public void KillOneEnemy(string enemy_name)
    {
        if (enemy_name == null)
        {
            return;
        }
        // Records the kind of the first prefab with that name; kill_num still counts a name that
        // matches none.
        for (int i = 0; i < enemies_array.Length; i++)
        {
            if (enemies_array[i].name == enemy_name)
            {
                MainUI.AddKillNum(i);
                break;
            }
        }
        ++kill_num;
 
        // Uses ==, so the game-over screen is requested once, on exactly the third kill.
        if (kill_num == 3 && MainUI.selected_mode == 2)
        { 
            UI.Instance.ShowGameOver(true, 5.0f);
        }
    }

    /// <summary>
    /// 标记目标敌人
    /// 简单模式-击杀一头霸王龙
    /// </summary>
    /// <param name="gobj"></param>
    public void MarkTargetEnemies(GameObject gobj)
    {
        if (!gobj)
        {
            return;
        }
        // Type 2 is the default marker; in mode 1 the target kind is changed to type 4.
        gobj.GetComponent<NJGMapItem>().type = 2;
        if (MainUI.selected_mode == 1)
        {
            string targetEnemyName = TargetEnemyName();
            if (targetEnemyName != null && gobj.name == targetEnemyName)
            {
                gobj.GetComponent<NJGMapItem>().type = 4;
            }
        }

    }

    public string TargetEnemyName()
    {
        // A negative target index means there is no target, returned as null.
        if( MainUI.TargetEnemyIndex() < 0) {
            return null;
        }
        return enemies_array[MainUI.TargetEnemyIndex()].name;
    }
}
