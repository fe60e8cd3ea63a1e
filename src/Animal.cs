/*
 * Drives one wandering animal. Every 10 to 19 seconds it picks idle (20%) or free roaming (80%),
 * and Update applies the chosen turn and move rates each frame, so a roaming animal walks or runs
 * in a slow circle. It destroys itself once it drops below world y = -10.
 */
using UnityEngine;

public class Animal : MonoBehaviour
{
    public const string ANIME_IDLE = "Idle";
    public const string ANIME_WALK = "Walk";
    public const string ANIME_RUN = "Run";
    protected const int STATE_IDLE = 0;
    protected const int STATE_FREE = 1;

    Animation anim;
    int cur_state;//当前状态

    float moveSpeed = 8f;
    float turnSpeed = 55f;

    /// <summary>
    /// 移动参数
    /// .y 靠前移动
    /// .x 靠右移动
    /// </summary>
    Vector2 moveValue;//移动参数
    /// <summary>
    /// 转动参数
    /// .x 靠左转动
    /// .y 靠上转动
    /// </summary>
    Vector2 turnValue;//转动参数

    float chang_time = 0;//漫游开始持续的时间

    // Use this for initialization
    void Start()
    {
        // Must be fetched before SetState runs, because SetState drives this Animation.
        anim = GetComponent<Animation>();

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
        if (turnValue.x != 0)
        {
            // The rotation is multiplied onto the current one each frame. A steady turnValue.x of
            // 0.5 yaws 55 × 0.5 = 27.5 degrees per second.
            transform.localRotation *= Quaternion.Euler(0, turnSpeed * turnValue.x * Time.deltaTime, 0);
        }
        if (turnValue.y != 0)
        {
            transform.localRotation *= Quaternion.Euler(turnSpeed * turnValue.y * Time.deltaTime, 0, 0);
        }
        if (moveValue.y != 0)
        {
            // Moves along the animal's current facing; moveValue.y of 0.5 gives 8 × 0.5 = 4 units
            // per second.
            transform.localPosition += transform.localRotation * Vector3.forward * (moveSpeed * moveValue.y * Time.deltaTime);
        }
        if (moveValue.x != 0)
        {
            transform.localPosition += transform.localRotation * Vector3.right * (moveSpeed * moveValue.y * Time.deltaTime);
        }
        if (chang_time > 0)
        {
            chang_time -= Time.deltaTime;
            if (chang_time <= 0)
            {
                // Set negative so the countdown stops, until SetState (called next) starts a new
                // one.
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

        if (transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    public void SetState(int state)
    {
        // The int overload of Random.Range excludes the upper bound, so each state lasts 10 to 19
        // whole seconds.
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
                // Half the time it walks (move 0.3–0.6, turn 0.1–0.25); otherwise it runs with
                // both between 0.5 and 1.0. CrossFade blends from the previous clip, while idle
                // switches instantly.
                if (Random.value < 0.5f)
                {
                    moveValue.y = Random.Range(0.3f, 0.6f);
                    turnValue.x = Random.Range(0.1f, 0.25f);
                    anim.CrossFade(ANIME_WALK);
                }
                else
                {
                    moveValue.y = Random.Range(0.5f, 1.0f);
                    turnValue.x = Random.Range(0.5f, 1.0f);
                    anim.CrossFade(ANIME_RUN);
                }
                break;
        }
        cur_state = state;
    }

	 
}
