/*
 * Spawns a batch of up to maxCount enemies around this point, picking each kind by weighted
 * chance. It spawns only while the player is farther away than the player's vision range plus this
 * point's radius. Mode 2 turns spawning off. BornOneEnemy queues one more spawn, capped at
 * maxCount, for the next batch.
 */
using UnityEngine;

/// <summary>
/// 出生点脚本
/// </summary>
public class BornPoint : MonoBehaviour
{
    /// <summary>
    /// 玩家进入范围的距离
    /// </summary>
    public float range = 0f;

    /// <summary>
    /// 上限生成数量
    /// </summary>
    public int maxCount;
    /// <summary>
    /// 生成的种类和生成的概率
    /// </summary>
    public int[] enemiesRate = new int[Enemies.KIND_NUM];

    //玩家的Transform
    Transform player;

    //生成怪物的容器脚本
    Enemies enemies;

    //怪物种类的概率数组
    int[] enemy_rate_array;

    int max_rate = 0;//总的概率值

    int cur_count = 0;//当前的数量

	// Use this for initialization
	void Start ()
	{
        if (MainUI.selected_mode != 2)
        {
            player = GameObject.Find("Player").transform;
            enemies = GameObject.Find("Enemies").GetComponent<Enemies>();

            enemy_rate_array = new int[Enemies.KIND_NUM];
            max_rate = 0;
            // Builds running totals: weights {2, 0, 3} give {2, 0, 5} and max_rate 5. enemiesRate
            // needs at least KIND_NUM entries.
            for (int i = 0; i < enemy_rate_array.Length; ++i)
            {
                if (enemiesRate[i] > 0)
                {
                    max_rate += enemiesRate[i];
                    enemy_rate_array[i] = max_rate;
                }
            }

            // Starts full, so the first batch spawns all of maxCount.
            cur_count = maxCount;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (MainUI.selected_mode != 2 && cur_count > 0)
        {
            float dis = Vector3.Distance(transform.position, player.transform.position);
            if (dis > player.GetComponent<Player>().vision_range + range)
            {
                for (int i = 0; i < cur_count; ++i)
                {
                    CreatOne();
                }
                cur_count = 0;
            }
        }
	}

    void CreatOne()
    {
        if (max_rate <= 0)
        {
            return;
        }
        // rate runs from 1 to max_rate, so in that example 1–2 picks kind 0 and 3–5 picks kind 2.
        // A zero-weight kind keeps 0 and is never picked.
        int rate = Random.Range(1, max_rate + 1);
        for (int i = 0; i < enemy_rate_array.Length; ++i)
        {
            if (enemy_rate_array[i] >= rate)
            {
                Vector3 target_pos = Random.insideUnitSphere * range + transform.position;
                target_pos.y = Terrain.activeTerrain.SampleHeight(target_pos);//SampleHeight计算Terrain的高度
                enemies.CreatOneEnemy(this, target_pos, i);
                break;
            }
        }
    }

    public void BornOneEnemy()
    {
        if (cur_count >= maxCount)
        {
            return;
        }
        ++cur_count;
    }
}
