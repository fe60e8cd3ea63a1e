/*
 * Runs the in-game interface: Start prepares the chosen mode (a level tips panel in mode 1, three
 * spawned enemies in mode 2), then picks sky, light and music at random and applies saved volumes.
 * Buttons report through ButtonLogic, which dispatches on the button's GameObject name to pause,
 * resume, replay or leave. GameUIEnable freezes or restarts time together with input, and
 * ShowGameOver picks the result panel from the mode and outcome, either at once or after a delay
 * counted down in Update. A static Instance lets other code write debug text.
 */
using UnityEngine;

public class UI : MonoBehaviour {
    /// <summary>
    /// Set by the first UI to wake; later instances leave it unchanged.
    /// </summary>
    public static UI Instance;
    public Player player;
    public GameObject game_ui;
    public GameObject black_bg;
    public GameObject attack_btn;
    public GameObject camera_btn;
    public GameObject pause_btn;
    public GameObject pause_ui;
    public GameObject tips_ui;
    public GameObject game_over_ui;
    public GameObject game_over;
    public GameObject adventrue_complete;
    public GameObject adventrue_complete_next;
    public GameObject adventrue_failed;
    public GameObject you_win;
    public GameObject you_lost;

    public GameObject easy_joystick_l;

    public UISlider hp_bar;
    public UILabel meat_txt;
    public UILabel debug_txt;
    public GameObject rain;
    public Light sunlight;
    public Skybox sky;
    public Material[] sky_boxes;
    public static Color color0 = new Color(0.8f, 0.8f, 0.8f, 1.0f);
    public static Color color1 = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Countdown for a delayed game over; it does nothing while at or below zero, which includes
    /// its default of 0.
    /// </summary>
    float delay_time;
    bool is_success;
    bool is_pause;
    int meat_num;

    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start() {
        this.meat_num = 0;
        // Adding zero refreshes the label to 0 without changing the global total.
        this.AddMeat(0);
        if (MainUI.selected_mode == 0) {
        } else if (MainUI.selected_mode == 1) {
            // Mode 1 opens paused on the tips panel, with only the child LevelN that matches the
            // selected level (1 to 9) shown.
            this.is_pause = true;
            this.tips_ui.SetActive(true);
            for (int i = 1; i <= 9; i++) {
                this.tips_ui.transform.Find("Level" + i).gameObject.SetActive(i == MainUI.selected_level);
            }

            this.GameUIEnable(false);
            TweenPosition.Begin(this.tips_ui, 0.15f, new Vector3(0f, 0f, 0f));

        } else if (MainUI.selected_mode == 2) {
            Enemies enemis_compoent = GameObject.Find("Enemies").GetComponent<Enemies>();
            int num = MainUI.selected_level;
            // Mode 2 spawns three enemies of the selected level, 38 units to the right of, to the
            // left of and behind the player, each 2 units above it.
            Vector3 org_vec1 = new Vector3(
                player.transform.position.x + 38f,
                player.transform.position.y + 2f,
                player.transform.position.z
            );
            Vector3 org_vec2 = new Vector3(
                player.transform.position.x - 38f,
                player.transform.position.y + 2f,
                player.transform.position.z
            );
            Vector3 org_vec3 = new Vector3(
                player.transform.position.x,
                player.transform.position.y + 2f,
                player.transform.position.z - 38f
            );


            enemis_compoent.CreatOneEnemy(null, org_vec1, num);
            enemis_compoent.CreatOneEnemy(null, org_vec2, num);
            enemis_compoent.CreatOneEnemy(null, org_vec3, num);

        }

        // A 30 percent chance plays music 3. Then, half the time, a dim sky from entry 0 or 1
        // comes with music 2, and otherwise a bright sky from entry 2 or 3 comes with music 1, so
        // sky_boxes needs at least four materials.
        if (Random.Range(0, 100) < 30) {
            Agent.Instance().PlayMusic(3);
        }
        if (Random.Range(0, 100) < 50) {
            this.sky.material = this.sky_boxes[Random.Range(0, 2)];
            this.sunlight.intensity = 0.2f;
            Agent.Instance().PlayMusic(2);
        } else {
            this.sky.material = this.sky_boxes[Random.Range(2, 4)];
            this.sunlight.intensity = 1f;
            Agent.Instance().PlayMusic(1);
        }
        // Saved volumes default to 1 when no value is stored.
        MyTools.MonoSingleton<AudioPlayer>.Instance().setSoundVolume(PlayerPrefs.GetFloat("Triceratopssound_volume",1));
        MyTools.MonoSingleton<AudioPlayer>.Instance().setMusicVolume(PlayerPrefs.GetFloat("Triceratopsmusic_volume", 1));
    }

    // Update is called once per frame
    void Update() {
        // Holding Space attacks every frame; Attack itself ignores calls while its animation
        // plays.
        if (Input.GetKey(KeyCode.Space)) {
            this.player.Attack();
        }

        // Scaled time drives this countdown, so it halts while the game is paused.
        if (this.delay_time > 0) {
            this.delay_time -= Time.deltaTime;
            if (this.delay_time <= 0) {
                this.delay_time = -1;
                this.ShowGameOver(this.is_success);
            }
        }
    }

    public void ShowForm(string form_name) {
        if (form_name == null) {
            return;
        }

        // Only the child named form_name stays active; cameras are skipped so they are never
        // switched off.
        foreach (Transform child in transform) {
            if (child.GetComponent<Camera>()) {
                continue;
            }

            child.gameObject.SetActive(child.name == form_name);
        }

        switch (form_name) {
            case "Cover":
            {
                break;
            }
            case "GameUI":
            {
                Time.timeScale = 1.0f;
                break;
            }
            case "PauseUI":
            {
                Time.timeScale = 0.0f;
                break;
            }
            case "GameOverUI":
            {
                Time.timeScale = 0.0f;
                break;
            }
        }
    }

    public void ButtonLogic(GameObject button) {
        if (button == null) {
            return;
        }

        // Every button except attack plays click sound 30.
        if (button.name != "AttackBtn") {
            Agent.Instance().PlaySound(30);
        }

        switch (button.name) {
            case "AttackBtn":
            {
                if (!player.is_death) {
                    this.player.Attack();
                }
                break;
            }
            case "CameraBtn":
            {
                this.player.TurnCameraView();
                break;
            }
            case "PauseBtn":
            {
                // Pausing freezes time and input, slides the pause panel to the centre and sets
                // the pause flag.
                this.GameUIEnable(false);
                this.is_pause = true;
                TweenPosition.Begin(this.pause_ui, 0.15f, new Vector3(0f, 0f, 0f)).animationCurve = MyTool.ANIMATIONCURVE_EASE_IN_OUT;
                Agent.Instance().ShowPauseAD();
                break;
            }
            case "MainBtn":
            {
                Time.timeScale = 1.0f;
                MainUI.SaveGame();
                // Leaving from the pause menu shows no ad and clears the flag, while leaving after
                // a result shows one.
                if (!this.is_pause) {
                    Agent.Instance().ShowPassLevelAD();
                }
                else {
                    this.is_pause = false;
                }
                Agent.LoadScene(0);
                break;
            }
            case "ReplayBtn":
            {
                Time.timeScale = 1.0f;
                if (!this.is_pause) {
                    Agent.Instance().ShowPassLevelAD();
                }
                else {
                    this.is_pause = false;
                }
                Agent.LoadScene(2);
                break;
            }
            case "NextLevelBtn":
            {
                Time.timeScale = 1.0f;
                // Advances the level and shows an ad without loading a scene here.
                MainUI.NextLevel();
                Agent.Instance().ShowPassLevelAD();
                break;
            }
            case "UpgradesBtn":
            {
                Time.timeScale = 1.0f;
                MainUI.do_index = 1;
                MainUI.SaveGame();
                Agent.Instance().ShowPassLevelAD();
                Agent.LoadScene(0);
                break;
            }
            case "ResumeBtn":
            {
                this.GameUIEnable(true);
                this.is_pause = false;
                // Slides the pause panel back to y 430 after restoring time and input.
                TweenPosition.Begin(this.pause_ui, 0.15f, new Vector3(0f, 430f, 0f)).animationCurve = MyTool.ANIMATIONCURVE_EASE_IN_OUT;
                break;
            }

            case "ContinueBtn":
            {
                this.GameUIEnable(true);
                TweenPosition.Begin(this.tips_ui, 0.15f, new Vector3(0f, 430f, 0f));
                // In mode 1, Start set the pause flag, so the first Continue clears it without
                // showing an ad.
                if (!this.is_pause) {
                    Agent.Instance().ShowPassLevelAD();
                }
                else {
                    this.is_pause = false;
                }
                break;
            }
        }
    }

    public void ShowGameOver(bool success) {
        // Freezes time and input first, then closes the pause panel if it is open.
        this.GameUIEnable(false);
        if (this.pause_ui.activeSelf) {
            this.pause_ui.SetActive(false);
        }
        switch (MainUI.selected_mode) {
            case 0:
            {
                this.game_over.SetActive(true);
                break;
            }

            case 1:
            {
                if (success) {
                    this.adventrue_complete.SetActive(true);
                    // After the last of the nine levels the next-level button is hidden.
                    if (MainUI.selected_level >= 9) {
                        this.adventrue_complete_next.SetActive(false);
                    }
                }
                else {
                    this.adventrue_failed.SetActive(true);
                }

                break;
            }

            case 2:
            {
                if (success) {
                    this.you_win.SetActive(true);
                }
                else {
                    this.you_lost.SetActive(true);
                }
                break;
            }
        }

        this.pause_btn.GetComponent<BoxCollider>().enabled = false;
        // Disabling Player stops its Update, so its death countdown cannot call this again.
        this.player.enabled = false;
        TweenPosition.Begin(this.game_over_ui, 0.15f, new Vector3(0f, -38f, 0f));
        // Plays sound 33 on success and 31 on failure.
        Agent.Instance().PlaySound(success ? 33 : 31);
    }

    /// <summary>
    /// Only schedules the result; Update shows it once delay_time seconds have passed.
    /// </summary>
    public void ShowGameOver(bool success, float delay_time) {
        this.is_success = success;
        this.delay_time = delay_time;
    }

    public void AddMeat(int num) {
        // Meat counts toward both this run and the global total.
        MainUI.total_meat_num += num;
        this.meat_num += num;
        this.meat_txt.text = this.meat_num.ToString();
    }

    void GameUIEnable(bool flag) {
        // False freezes time, shows the dark backdrop, disables the three button colliders and
        // hides the joystick; true reverses all of it.
        Time.timeScale = flag ? 1.0f : 0.0f;
        this.black_bg.SetActive(!flag);
        this.attack_btn.GetComponent<Collider>().enabled = flag;
        this.camera_btn.GetComponent<Collider>().enabled = flag;
        this.pause_btn.GetComponent<Collider>().enabled = flag;
        this.easy_joystick_l.SetActive(flag);
    }

    public static void Debug(string str) {
        // Does nothing until a UI has woken.
        if (Instance != null) {
            Instance.debug_txt.text = str;
        }
    }
}
