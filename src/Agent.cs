/*
 * Central hub for the game. It keeps the music and sound switches and the current scene id as
 * statics and stores them in PlayerPrefs. It sends audio requests to AudioPlayer, and banner,
 * interstitial, reward-video, share and rate requests to RiseSdk. Awake loads the switches and
 * registers the singleton, and Start sets the frame rate and initialises the SDK. The back or menu
 * key saves everything and then calls the SDK's exit handler. It also has static helpers for
 * parsing, bit tests, showing one child and writing a transform to PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// 全局脚本
/// </summary>
public class Agent : MonoBehaviour
{
 
    /// <summary>
    /// 项目名，用作存档Key前缀
    /// </summary>
    public const string PROJECT_NAME = "Triceratops";

    /// <summary>
    /// 每个种类的广告次数
    /// </summary>
    const int AD_TIMES = 1;
 

    /// <summary>
    /// 暂停时显示到的Agent视角
    /// </summary>
    public GameObject agent;
 
 
    //单例对象
    private static Agent instance;

    //每个广告显示的累计次数
    static int cur_ad_times;
    /// <summary>
    /// 是否开启背景音乐
    /// </summary>
    public static bool is_music_on = true;
    /// <summary>
    /// 是否开启音效音乐
    /// </summary>
    public static bool is_sound_on = true;
 	 
    /// <summary>
    /// 当前场景的Id
    /// </summary>
    public static int scene_id = 1;

	/// <summary>
	/// Writes the audio switches and MainUI's progress, then PlayerPrefs.Save writes every pending
	/// key to disk, including any written by SaveTransform, so it has to come last.
	/// </summary>
	public void SaveGame()
	{ 
		SaveMusicAndSound();

		MainUI.SaveGame(); 
 
		PlayerPrefs.Save(); 
	}



	/// <summary>
	/// Returns the cached singleton. If Awake has not run yet, it finds the scene object named
	/// "Agent" and takes its Agent component, so that object must exist.
	/// </summary>
	public static Agent Instance()
	{
		if (instance == null)
		{
			instance = GameObject.Find("Agent").GetComponent<Agent>();
		}
		return instance;
	}

	private void Awake()
	{
		// Each Awake overwrites the singleton, so the Agent that woke last wins. Missing keys
		// default to 1, so music and sound start on for a new install.
		instance = this;
		is_music_on = PlayerPrefs.GetInt("Triceratopsis_music_on", 1) == 1;
		is_sound_on = PlayerPrefs.GetInt("Triceratopsis_sound_on", 1) == 1;
	}

	void Start()
	{ 

        Application.targetFrameRate = 60;
	 
        RiseSdk.Instance.Init();
	 
	}
	// Update is called once per frame
	void Update()
	{
		// On Android the back button arrives as KeyCode.Escape. Progress is saved before
		// RiseSdk.OnExit runs.
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Menu))
		{ 
            SaveGame();
            RiseSdk.Instance.OnExit();
        }

    }

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="id">场景Id</param>
    public static void LoadScene(int id)
    {
        scene_id = id;
        Application.LoadLevel(id);
    }

    /// <summary>
    /// Stores the destination in scene_id but loads the scene named "Load", so scene_id still holds
    /// the destination while that scene is open.
    /// </summary>
    public static void LoadingScene(int id)
    {
        scene_id = id;
        Application.LoadLevel("Load");
    }


    /// <summary>
    /// 保存音效和音乐
    /// </summary>
    public static void SaveMusicAndSound()
    {
        PlayerPrefs.SetInt("Triceratopsis_sound_on", is_sound_on ? 1 : 0);
        PlayerPrefs.SetInt("Triceratopsis_music_on", is_music_on ? 1 : 0);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="index">音效Id</param>
    public void PlaySound(int index)
    {
        // Only playback checks the switches; StopSound and PauseMusic run whatever the switches
        // say.
        if (is_sound_on)
        { 
            AudioPlayer.Instance ().playSound(index);
        }
    }


    /// <summary>
    /// 停止音效
    /// </summary>
    /// <param name="index">音效Id</param>
    public void StopSound(int index)
    {
        AudioPlayer.Instance().stopSound(index);
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="index">音乐Id</param>
    public void PlayMusic(int index)
    {
        if (is_music_on)
        {
            AudioPlayer.Instance().playMusic(index);
        }
    }

    /// <summary>
    /// 暂停音乐
    /// </summary>
    /// <param name="index">音乐Id</param>
    public void PauseMusic(int index)
    {
        AudioPlayer.Instance().pauseMusic(index);
    }
 
 
	public void ShowBanner()
	{ 
	}
 
    public void ShowBannerMB()
	{ 
        RiseSdk.Instance.ShowBanner("MB");
	}

 
	public void CloseBanner()
	{
		RiseSdk.Instance.CloseBanner (); 
	}

	/// <summary>
	/// 跳转更多生屏
    /// 跳转好友应用
	/// </summary>
	public void ShowMore()
	{  
        RiseSdk.Instance.ShowMore ();
	}

	/// <summary>
	/// 显示暂停时插屏图片广告
	/// </summary>
	public void ShowPauseAD()
	{
        RiseSdk.Instance.ShowAd ("pause");        
	}

    /// <summary>
    /// 显示关卡完成后插屏图片广告
    /// </summary>
    public void ShowPassLevelAD()
    {        
        RiseSdk.Instance.ShowAd("passlevel");        
    }

    /// <summary>
    /// 显示自定义
    /// </summary>
    public void ShowCustom()
    {
        RiseSdk.Instance.ShowAd("custom");
    }

	public void ShowGift ()
	{
        RiseSdk.Instance.GotoGooglePlay();
    }

    public void Share()
    {
        RiseSdk.Instance.Share(false);
           
      }

	/// <summary>
	/// 播放激励视频广告
	/// 免费获得肉
	/// </summary>
	public void ShowFreeView ()
	{
		// Removing before adding keeps a single subscription, even if this is called twice before
		// a reward arrives.
		RiseSdkListener.GetRewardAdSuccessEvent -= GetFreeMeat;
		RiseSdkListener.GetRewardAdSuccessEvent += GetFreeMeat;
		RiseSdk.Instance.ShowRewardAd ();

	}

	private void GetFreeMeat(int gold)
	{
		// Unsubscribes itself, so each ShowFreeView grants at most one reward. The amount passed
		// in is not used.
		RiseSdkListener.GetRewardAdSuccessEvent -= GetFreeMeat;

		MainUI.Instance.GetFreeMeat ();		 
    }


	public void ShowRate()
	{
		RiseSdk.Instance.Rate();
    }

    /// <summary>
    /// 解析数字
    /// </summary>
    /// <param name="str">源字符串</param>
    /// <param name="str_pre">数字前缀</param>
    /// <returns></returns>
    public static int ParseInt(string str, string str_pre)
    {
        // Returns -1 when str is null or lacks the prefix. Otherwise it removes every occurrence
        // of the prefix and parses the rest, e.g. ("level12", "level") gives 12. int.Parse throws
        // if what remains is not a number.
        if (str == null || str.IndexOf(str_pre) == -1)
        {
            return -1;
        }
        return int.Parse(str.Replace(str_pre, string.Empty));
    }

    /// <summary>
    /// check_num 5 (binary 101) with index 2 masks 4 and returns true; with index 1 it masks 2 and
    /// returns false.
    /// </summary>
    public static bool CheckIntNum(int check_num, int index_num)
    {
        if (index_num > 31)
        {
            return false;
        }
        // Compared with zero, since for index 31 the mask is negative.
        return ((check_num & (1 << index_num)) != 0);
    }

    /// <summary>
    /// 显示游戏物体
    /// </summary>
    /// <param name="trans_parent">父容器</param>
    /// <param name="str_child">子容器名</param>
    public static void ShowGameObject(Transform trans_parent, string str_child)
    {
        if (trans_parent == null || str_child == null)
        {
            return;
        }

        // Iterates direct children only. The matching name is activated and every other child
        // deactivated, so a name that matches none hides them all.
        foreach (Transform trans_child in trans_parent)
        {
            trans_child.gameObject.SetActive(trans_child.name == str_child);
        }
    }

    /// <summary>
    /// 保存物体属性
    /// </summary>
    /// <param name="transf">物体</param>
    /// <param name="str_key">Key名</param>
    /// <returns>保存成功</returns>
    public static bool SaveTransform(Transform transf, string str_key)
    {
        if (transf == null || str_key == null)
        { 
            return false;
        }
        // Writes seven keys built as PROJECT_NAME + str_key + suffix, e.g. key "Cam" stores local
        // x under "TriceratopsCampx". Rotation is saved as local Euler angles.
        PlayerPrefs.SetString(PROJECT_NAME + str_key + "n", transf.name);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "px", transf.localPosition.x);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "py", transf.localPosition.y);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "pz", transf.localPosition.z);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "rx", transf.localEulerAngles.x);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "ry", transf.localEulerAngles.y);
        PlayerPrefs.SetFloat(PROJECT_NAME + str_key + "rz", transf.localEulerAngles.z);
        return true;
	}
	 
	 
}
