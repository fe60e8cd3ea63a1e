using UnityEngine;

/// <summary>
/// An enemy creature: wanders like Animal, chases the living player within range and bites it, takes hurt
/// inside the player's attack cone and, at 0 hp, leaves its meat.
/// </summary>
public class Enemy : MonoBehaviour
{
    public const string ANIME_IDLE = "Idle";
    public const string ANIME_WALK = "Walk";
    public const string ANIME_RUN = "Run";
    public const string ANIME_ATTACK = "Attack";
    public const string ANIME_HURT = "Hurt";
    public const string ANIME_DEATH = "Death";
    protected const int STATE_IDLE = 0;
    protected const int STATE_FREE = 1;
    protected const int STATE_CHASE = 2;
    protected const int STATE_BITE = 3;

    /// <summary>
    /// 满血值
    /// </summary>
    public int full_hp = 60;
    /// <summary>
    /// 咬的攻击力
    /// </summary>
    public int bite_power = 5;
    /// <summary>
    /// 咬的距离
    /// </summary>
    public float bite_distance = 5f;
    /// <summary>
    /// 追击范围
    /// </summary>
    public float chase_range = 30f;
    /// <summary>
    /// 死后留下的肉
    /// </summary>
    public int meat = 10;

    [HideInInspector]
    public int index;//类型Id
    [HideInInspector]
    public BornPoint born_point;//出生点
    [HideInInspector]
    public bool is_active;
    [HideInInspector]
    public int cur_hp;

    const float BITE_CD = 1.5f;//两次咬之间的秒数
    const float REMOVE_TIME = 3f;//死后尸体保留的秒数

    Animation anim;
    Player player;
    UIFollowTarget hp_follow;//血条
    int cur_state;//当前状态

    float moveSpeed = 8f;
    float turnSpeed = 55f;
    Vector2 moveValue;//移动参数
    Vector2 turnValue;//转动参数
    float chang_time = 0;//漫游开始持续的时间
    float bite_time = 0;
    /// <summary>
    /// -1 turns left, 1 turns right, 0 steers as usual.
    /// </summary>
    float sidestep = 0;
    float remove_time;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animation>();
        player = GameObject.Find("Player").GetComponent<Player>();
        cur_hp = full_hp;
        is_active = true;

        if (Random.value < 0.2f)
        {
            SetState(STATE_IDLE);
        }
        else
        {
            SetState(STATE_FREE);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!is_active)
        {
            remove_time -= Time.deltaTime;
            if (remove_time < 0)
            {
                Destroy(gameObject);
            }
            return;
        }

        float dis = DistanceToPlayer();
        if (!player.is_death && dis < chase_range)
        {
            SetState(dis < bite_distance ? STATE_BITE : STATE_CHASE);
            if (sidestep == 0)
            {
                transform.LookAt(player.transform);
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
        }
        else if (cur_state >= STATE_CHASE)
        {
            SetState(STATE_FREE);
        }

        if (cur_state == STATE_BITE)
        {
            bite_time -= Time.deltaTime;
            if (bite_time < 0)
            {
                bite_time = BITE_CD;
                anim.Play(ANIME_ATTACK);
                player.AddHp(-bite_power);
                player.SetAnimState(Player.ANIME_HURT);
            }
        }

        // While a sensor touches the terrain the enemy turns that way instead of steering.
        if (sidestep != 0)
        {
            transform.localRotation *= Quaternion.Euler(0, turnSpeed * sidestep * Time.deltaTime, 0);
        }
        else if (turnValue.x != 0)
        {
            transform.localRotation *= Quaternion.Euler(0, turnSpeed * turnValue.x * Time.deltaTime, 0);
        }
        if (moveValue.y != 0)
        {
            transform.localPosition += transform.localRotation * Vector3.forward * (moveSpeed * moveValue.y * Time.deltaTime);
        }
        // Enemies pass through the terrain physically, so they keep to its height here.
        Vector3 pos = transform.position;
        pos.y = Terrain.activeTerrain.SampleHeight(pos);
        transform.position = pos;

        if (cur_state < STATE_CHASE && chang_time > 0)
        {
            chang_time -= Time.deltaTime;
            if (chang_time <= 0)
            {
                chang_time = -1;
                if (Random.value < 0.2f)
                {
                    SetState(STATE_IDLE);
                }
                else
                {
                    SetState(STATE_FREE);
                }
            }
        }
    }

    void SetState(int state)
    {
        // Chasing and biting go on; idling and wandering draw again.
        if (state == cur_state && state >= STATE_CHASE)
        {
            return;
        }
        chang_time = Random.Range(10, 20);
        switch (state)
        {
            case STATE_IDLE:
                moveValue = Vector2.zero;
                turnValue = Vector2.zero;
                anim.Stop();
                anim.Play(ANIME_IDLE);
                break;
            case STATE_FREE:
                moveValue.y = Random.Range(0.3f, 0.6f);
                turnValue.x = Random.Range(0.1f, 0.25f);
                anim.CrossFade(ANIME_WALK);
                break;
            case STATE_CHASE:
                moveValue.y = 1f;
                turnValue = Vector2.zero;
                anim.CrossFade(ANIME_RUN);
                break;
            case STATE_BITE:
                moveValue = Vector2.zero;
                turnValue = Vector2.zero;
                break;
        }
        cur_state = state;
    }

    /// <summary>
    /// Keeps the bar, hidden until the player comes near.
    /// </summary>
    public void SetFollowTarget(UIFollowTarget target)
    {
        hp_follow = target;
        HideHpBar();
    }

    /// <summary>
    /// The point above the enemy that its bar follows.
    /// </summary>
    public Transform GetHpTarget()
    {
        Transform hp_target = new GameObject("HpTarget").transform;
        hp_target.parent = transform;
        hp_target.localPosition = new Vector3(0, 4f, 0);
        return hp_target;
    }

    public void ShowHpBar()
    {
        if (hp_follow != null)
        {
            hp_follow.gameObject.SetActive(true);
        }
    }

    public void HideHpBar()
    {
        if (hp_follow != null)
        {
            hp_follow.gameObject.SetActive(false);
        }
    }

    public float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, player.transform.position);
    }

    /// <summary>
    /// Hurts only inside the player's attack cone. At 0 hp the kill is counted, the born point refilled, and the
    /// meat added and eaten; the bar goes now and the body a few seconds later.
    /// </summary>
    public void ReceiveHurt(int power, float angle)
    {
        if (!is_active || MyTool.AtMyForward(player.transform, transform) < angle)
        {
            return;
        }
        cur_hp -= power;
        if (cur_hp < 0)
        {
            cur_hp = 0;
        }
        if (hp_follow != null)
        {
            hp_follow.GetComponent<UISlider>().value = (float)cur_hp / full_hp;
        }
        anim.Play(ANIME_HURT);
        if (cur_hp > 0)
        {
            return;
        }

        is_active = false;
        remove_time = REMOVE_TIME;
        anim.Play(ANIME_DEATH);
        Enemies.Instance.KillOneEnemy(name);
        if (born_point != null)
        {
            born_point.BornOneEnemy();
        }
        UI.Instance.AddMeat(meat);
        player.AddHp(meat);
        if (hp_follow != null)
        {
            Destroy(hp_follow.gameObject);
        }
    }

    public void SidestepLeft()
    {
        sidestep = -1;
    }

    public void SidestepRight()
    {
        sidestep = 1;
    }

    public void StopSidestep()
    {
        sidestep = 0;
    }
}
