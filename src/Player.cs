/*
 * Drives the player character: each frame it drains health, reads the joystick into a move value
 * that turns and moves the body, and picks an idle, walk or run animation with matching sounds. An
 * attack hurts every active enemy in range and, when the turn cooldown allows, tweens the body
 * toward the weakest one. Health changes go through AddHp, which updates the UI bar and, at zero,
 * plays the death animation and starts a 3 second countdown to the game over screen. Start sets
 * the stats once from the upgrade levels held by MainUI.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour {
	
	[HideInInspector]
	public float vision_range;
	[HideInInspector]
	public int attack_power;

	public const string ANIME_WALK = "Walk";
	public const string ANIME_RUN = "Run";
	public const string ANIME_ATTACK = "Attack";
	public const string ANIME_HURT = "Hurt";
	public const string ANIME_DEATH = "Death";
	public const string ANIME_CIRCLE = "Circle";
	public const string ANIME_IDLE = "Idle";
	
	public float turnSpeed = 50.0f;
	public float moveSpeed = 12.0f;
	public float attackDistance = 9.0f;
	public float attackAngle = 0.5f;
	[HideInInspector]
	public float cur_health_point;

	public Vector2 walkAnimationSpeed;
	public Vector2 runAnimationSpeed;

	Animation anim;
	[HideInInspector]
	public Transform main_cam;
	Transform enemies;
	public GameObject easy_touch;
	
	float full_hp;
	[HideInInspector]
	public bool is_death;
	
	UI ui;
	
	Vector2 moveValue;
	Joystick joystick;
	float camera_view_state = 1.0f;
	/// <summary>
	/// Holds -1 while the low camera height is in use and 1 while the high one is; TurnCameraView
	/// only compares it against -1.
	/// </summary>
	float trun_camera_view_timer = -1.0f;
	string cur_state;
	
	int meat_point;
	[HideInInspector]
	public float turn_cd = -1.0f;
	const float TURN_CD = 3.0f;
	const float DELAY_TIME = 3f;
	float delay_time;

	void Start(){
		this.delay_time = -1f;
		// inital
		this.anim = GetComponent<Animation>();
		this.main_cam = Camera.main.transform;
		this.enemies = GameObject.Find("Enemies").transform;
		
		this.joystick = GetComponent<Joystick>();
		this.ui = GameObject.Find("UI Root").GetComponent<UI>();
		
		this.vision_range = this.main_cam.GetComponent<Camera>().farClipPlane;
		this.InitData();
		
		// Mode 2 keeps the rotation the player was placed with; every other mode starts facing a
		// random yaw.
		if(MainUI.selected_mode != 2) {
			transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
		}
		
		this.SetAnimState(ANIME_IDLE);
	}
	
	void Update(){
		// After death only this countdown runs, and once it passes zero the game over screen opens
		// as a failure; the cooldowns further down stop ticking as well.
		if(this.is_death) {
			this.delay_time -= Time.deltaTime;
			if(this.delay_time < 0f) {
				this.delay_time = -1f;
				this.ui.ShowGameOver(false);
			}
			return;
		}
		
		if(!this.is_death) {
			// Passive drain of 1 health per second, so an unupgraded 110 health bar lasts 110
			// seconds with nothing restoring it.
			this.AddHp(-Time.deltaTime);
			
			//UP and Down
			Input_AnimationLogic();
			
			// The x value turns the body at up to turnSpeed degrees per second (full right at 50
			// turns 50 degrees a second), and the y value then moves along the new facing.
			if(moveValue.x != 0f) {
				transform.localRotation *= Quaternion.Euler(0.0f, turnSpeed * moveValue.x * Time.deltaTime, 0.0f);
			}
			if(moveValue.y != 0f) {
				transform.localPosition += transform.localRotation * Vector3.forward * (moveSpeed * moveValue.y * Time.deltaTime);
			}
			
			// Falling below y -10 costs 120 more health per second, so a full 110 bar empties in
			// under a second.
			if(transform.position.y < -10f) {
				this.AddHp(-120f * Time.deltaTime);
			}
		}
		
		if(turn_cd > 0) {
			turn_cd -= Time.deltaTime;
			// Snapping to -1 makes IsTurnReady's strict below-zero test pass even when the
			// countdown lands on exactly 0.
			if(turn_cd <= 0f) {
				this.turn_cd = -1f;
			}
		}
		
		if(turn_back_cd > 0) {
			turn_back_cd -= Time.deltaTime;
			if(turn_back_cd < 0f) {
				this.turn_back_cd = -1f;
			}
		}
	}
	
	//Collision
	void OnTriggerEnter(Collider other){
		// Colliders named Terrian are ignored; any collider carrying an Enemy has its health bar
		// shown while inside the trigger and hidden on exit.
		if(other.name.Equals("Terrian")) {
			return;
		}
		
		if(other.GetComponent<Enemy>()) {
			other.GetComponent<Enemy>().ShowHpBar();
		}
	}
	
	void OnTriggerExit(Collider other){
		if(other.GetComponent<Enemy>()) {
			other.GetComponent<Enemy>().HideHpBar();
		}
	}
	
	//Handheld
	public void Input_AnimationLogic(){
		joystick.GetJoystickValue();
		
		// Movement stays frozen for the whole attack animation.
		if(this.anim.IsPlaying(ANIME_ATTACK)) {
			//锁定移动
			moveValue = Vector2.zero;
			return;
		}
		
		// While the turn-back cooldown runs, pulling back only zeroes the forward component and
		// skips the animation update.
		if(!IsTurnBackReady() && joystick.joystickValue.y < 0){
			moveValue.y = 0;
			return;
		}
		
		// A hard pull below -0.7 when ready spins 180 degrees toward the stick's side over 0.5
		// seconds and starts the 1 second cooldown; softer pulls fall through and move the player
		// backward.
		if(IsTurnBackReady() && joystick.joystickValue.y < -0.7f){
			ResetTurnBackCD();
			TurnBack(joystick.joystickValue.x >= 0f, 180f);
			moveValue = Vector2.zero;
			return;
		}
		
		moveValue.x = joystick.joystickValue.x;
		moveValue.y = joystick.joystickValue.y;
		
		// Animation speed follows stick deflection: y 0.4 walks at walkAnimationSpeed.x + 0.4 *
		// walkAnimationSpeed.y, and y -0.8 runs because the magnitude is used.
		if(moveValue.y == 0) {
			this.SetAnimState(ANIME_IDLE);
		} else if(Math.Abs(moveValue.y) <= 0.5f){
			this.anim[ANIME_WALK].speed = this.walkAnimationSpeed.x + Math.Abs(moveValue.y) * this.walkAnimationSpeed.y;
			this.SetAnimState(ANIME_WALK);
		} else if(Math.Abs(moveValue.y) <= 1f) {
			this.anim[ANIME_RUN].speed = this.runAnimationSpeed.x + Math.Abs(moveValue.y * this.runAnimationSpeed.y);
			this.SetAnimState(ANIME_RUN);
		}
	}

	public void SetAnimState(string str_state) {
		// Once dead, no further state change is accepted.
		if(str_state == null || this.is_death) {
			return;
		}
		
		switch(str_state) {
		case ANIME_WALK:
			// Walk, run and circle restart only on a change, so holding the stick does not replay
			// the fade or the sound every frame, whereas attack and hurt restart on every call.
			if(this.cur_state != str_state) {
				this.anim.CrossFade(ANIME_WALK);
				this.cur_state = str_state;
				Agent.Instance().PlaySound(27);
			}
			break;
		case ANIME_RUN:
			if(this.cur_state != str_state) {
				this.anim.CrossFade(ANIME_RUN);
				this.cur_state = str_state;
				Agent.Instance().PlaySound(28);
			}
			break;
		case ANIME_ATTACK:
			this.anim.Play(ANIME_ATTACK);
			this.cur_state = str_state;
			Agent.Instance().PlaySound(24);
			break;
		case ANIME_HURT:
			this.anim.Play(ANIME_HURT);
			this.cur_state = str_state;
			break;
		
		case ANIME_DEATH:
			if(!this.is_death) {
				this.is_death = true;
				this.anim.CrossFade(ANIME_DEATH);
				this.cur_state = str_state;
				Agent.Instance().StopSound(27);
				Agent.Instance().StopSound(28);
				Agent.Instance().PlaySound(26);
			}
			break;
		case ANIME_CIRCLE:
			if(this.cur_state != str_state) {
				this.anim.CrossFade(ANIME_CIRCLE);
				this.cur_state = str_state;
			}
			break;
		case ANIME_IDLE:
			// Idle takes over from walk or run at once, and otherwise only after the current clip
			// ends, so an attack or hurt clip is not cut short.
			if(this.cur_state == ANIME_WALK || this.cur_state == ANIME_RUN) {
				this.anim.Play(ANIME_IDLE);
				this.cur_state = str_state;
				Agent.Instance().StopSound(27);
				Agent.Instance().StopSound(28);
			} else if(!this.anim.isPlaying && !is_death) {
				this.anim.Play(ANIME_IDLE);
				this.cur_state = str_state;
				Agent.Instance().StopSound(27);
				Agent.Instance().StopSound(28);
			}
			break;
		}
	}
	
	public void TurnCameraView(){
		// Toggles the camera follow height between 11 and 2.
		if(this.trun_camera_view_timer == -1.0f) {
			this.trun_camera_view_timer = 1f;
			this.main_cam.GetComponent<SmoothFollow>().height = 11f;
		} else {
			this.trun_camera_view_timer = -1.0f;
			this.main_cam.GetComponent<SmoothFollow>().height = 2f;
		}
	}
	
	public void Attack(){
		if(this.anim.IsPlaying(ANIME_ATTACK) || this.is_death) {
			return;
		}
		
		Enemy weakest_enemy = null;
		Enemy enemy_compoent;
		for(int i=0; i<enemies.childCount; i++) {
			enemy_compoent = this.enemies.GetChild(i).GetComponent<Enemy>();
			
			// Every active enemy within attackDistance is hurt, but the lowest-health one is
			// tracked only when the auto-turn is ready.
			if(enemy_compoent != null && enemy_compoent.is_active && enemy_compoent.DistanceToPlayer() < attackDistance) {
				if(IsTurnReady()) {
					if(weakest_enemy == null || enemy_compoent.cur_hp < weakest_enemy.cur_hp) {
						weakest_enemy = enemy_compoent;
					}
				}
				
				if(enemy_compoent.gameObject.activeSelf && enemy_compoent != null)
					enemy_compoent.ReceiveHurt(this.attack_power, this.attackAngle);
			}
		}
		SetAnimState(ANIME_ATTACK);
		
		// The turn cooldown restarts even when no enemy was in range, because TurnToEnemy simply
		// returns on null.
		if(IsTurnReady()) {
			TurnToEnemy(weakest_enemy == null ? null : weakest_enemy.transform);
			ResetTurnCD();
		}
	}
	
	public void InitData() {
		// For example, hp level 2 gives 130 health and power level 3 gives 30 attack; move speed
		// grows by 0.5 per level on top of its current value, so each extra call stacks.
		this.full_hp = 110f + MainUI.hp_level * 10;
		this.cur_health_point = this.full_hp;
		this.attack_power = 15 + MainUI.power_level * 5;
		this.moveSpeed += MainUI.speed_level * 0.5f;
		this.moveValue = Vector2.zero;
	}
	
	public void AddHp(float num) {
		if(this.is_death) {
			return;
		}
		
		this.cur_health_point += num;
		
		// Death is checked before clamping, so health at or below zero triggers it once; later
		// calls return early.
		if(this.cur_health_point <= 0) {
			this.delay_time = DELAY_TIME;
			this.easy_touch.SetActive(false);
			SetAnimState(ANIME_DEATH);
		}
		
		this.cur_health_point = Mathf.Clamp(this.cur_health_point, 0f, this.full_hp);
		// The bar shows the fraction of full health, e.g. 55 of 110 is 0.5.
		this.ui.hp_bar.value = this.cur_health_point / this.full_hp;
	}
	
	public void ResetTurnCD() {
		this.turn_cd = TURN_CD;
	}
	
	public bool IsTurnReady(){
		return turn_cd < 0;
	}

	public void TurnToEnemy(Transform enemy) {
		if(enemy == null) {
			// 锁定转身
			return;
		}
		
		// AtMyForward's result is treated as a cosine, and the body turns at 360 degrees per
		// second, so a 90 degree gap takes 0.25 seconds.
		float vec_angle = Mathf.Acos(MyTool.AtMyForward(transform, enemy)) * Mathf.Rad2Deg;
		float rest_time = vec_angle / 360f; // 1s转360
		
		// Targets on the right add the angle to the yaw, and targets on the left subtract it.
		if(MyTool.AtMyRight(transform, enemy)){ // 在right
			TweenRotation.Begin(this.gameObject, rest_time, Quaternion.Euler(0f, (transform.eulerAngles.y + vec_angle) % 360, 0f));
		}else{ //在left
			TweenRotation.Begin(this.gameObject, rest_time, Quaternion.Euler(0f, (transform.eulerAngles.y - vec_angle) % 360, 0f));
		}
	}
	
	const float TURN_BACK_CD = 1f;
	float turn_back_cd;
	
	private void TurnBack(bool turn_right, float angle) {
		angle = Mathf.Abs(angle);
		
		if(turn_right){
			TweenRotation.Begin(this.gameObject, angle / 360, Quaternion.Euler(0f, transform.eulerAngles.y + angle, 0f));
		}else{
			TweenRotation.Begin(this.gameObject, angle / 360, Quaternion.Euler(0f, transform.eulerAngles.y - angle, 0f));
		}
	}
	
	public void ResetTurnBackCD() {
		this.turn_back_cd = TURN_BACK_CD;
	}
	
	public bool IsTurnBackReady(){
		// Starts at 0, so the first turn back is available immediately.
		return this.turn_back_cd <= 0f;
	}
	
	public void Resile() {
		// Moves 0.5 back from where it faces.
		transform.position -= transform.forward * 0.5f;
	}
}
