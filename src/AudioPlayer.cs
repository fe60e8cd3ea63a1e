/*
 * Plays a fixed set of sound effects and background tracks set in the inspector. Init creates a
 * child GameObject with a configured AudioSource for each clip, under "Sound" and "Music"
 * containers. soundSrcs and musicSrcs hold those sources at the same index as their entries in
 * sounds and musics, and callers address each clip by that index. Out-of-range or destroyed
 * indexes are ignored. One track at a time is current through curMusicId, and volume setters
 * rescale each clip from its configured base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyTools;

public class AudioPlayer : MonoSingleton<AudioPlayer>
{

    /// <summary>
    /// 音结构体
    /// </summary>
    [Serializable]
    public sealed class AudioSet
    {
        /// <summary>
        /// 音频
        /// </summary>
        public AudioClip clip;
        /// <summary>
        /// 是否循环
        /// </summary>
        public bool loop = false;
        /// <summary>
        /// 是否自动加载
        /// </summary>
        public bool playOnAwake = false;
        /// <summary>
        /// 音量
        /// </summary>
        public float volume = 1.0f;
        /// <summary>
        /// 音调
        /// </summary>
        public float pitch = 1.0f;
        /// <summary>
        /// 声音衰减
        /// </summary>
        public AudioRolloffMode mode = AudioRolloffMode.Linear;
    }

    /// <summary>
    /// 音效
    /// </summary>
    public List<AudioSet> sounds;
    /// <summary>
    /// 背景音
    /// </summary>
    public List<AudioSet> musics;

    /// <summary>
    /// soundSrcs[i] plays sounds[i].clip; slots stay null for entries with no clip or that were
    /// destroyed.
    /// </summary>
    AudioSource[] soundSrcs;
    AudioSource[] musicSrcs;

    Transform mtrans;

    /// <summary>
    /// -1 means no track is current.
    /// </summary>
    int curMusicId = -1;

    void Awake()
    {
        // Stops Unity's per-frame callbacks for this component; the public methods still work.
        enabled = false;
        mtrans = transform;
        // On a new component both private arrays are null here, so Init builds the child sources
        // from the lists.
        if (soundSrcs == null || musicSrcs == null)
            Init();
        // Runs only if Init left this array unset. It then fills the array by finding children
        // under "Sound" named after each clip.
        if (sounds != null && soundSrcs == null)
        {
            soundSrcs = new AudioSource[sounds.Count];
            Transform soundTrans = transform.Find("Sound");
            if (soundTrans != null)
            {
                for (int i = sounds.Count - 1; i >= 0; --i)
                {
                    if (sounds[i].clip != null)
                    {
                        soundSrcs[i] = soundTrans.Find(sounds[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }
        if (musics != null && musicSrcs == null)
        {
            musicSrcs = new AudioSource[musics.Count];
            Transform musicTrans = transform.Find("Music");
            if (musicTrans != null)
            {
                for (int i = musics.Count - 1; i >= 0; --i)
                {
                    if (musics[i].clip != null)
                    {
                        musicSrcs[i] = musicTrans.Find(musics[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }
        // Collects every track marked playOnAwake; one of them is started at random below.
        List<int> musicIndexs = new List<int>();
        for (int i = musics.Count - 1; i >= 0; --i)
        {
            if (musics[i].playOnAwake)
            {
                musicIndexs.Add(i);
            }
        }
        // Reads the music flag that Agent saves, so music stays off when it is turned off.
        if (PlayerPrefs.GetInt("Triceratopsis_music_on", 1) == 1 && musicIndexs.Count > 0)
        { 
            playMusic(musicIndexs[UnityEngine.Random.Range(0, musicIndexs.Count)]);
        }
    }


    void Init()
    {
        // Destroys any earlier container so a rebuild does not leave duplicate sources.
        // Object.Destroy takes effect at the end of the frame.
        if (mtrans.Find("Sound") != null)
        {
            UnityEngine.Object.Destroy(mtrans.Find("Sound").gameObject);
        }
        Transform audioTrans = new GameObject("Sound").transform;
        audioTrans.parent = mtrans;
        GameObject go = null;
        AudioSource audioSrc = null;
        AudioSet audioSet = null;
        soundSrcs = new AudioSource[sounds.Count];
        if (sounds != null)
        {
            // An entry with no AudioClip gets no child and keeps a null slot, which each play,
            // stop and volume method checks for.
            for (int i = sounds.Count - 1; i >= 0; --i)
            {
                audioSet = sounds[i];
                if (audioSet.clip != null)
                {
                    go = new GameObject(audioSet.clip.name);
                    go.transform.parent = audioTrans;
                    audioSrc = go.AddComponent<AudioSource>();
                    audioSrc.clip = audioSet.clip;
                    audioSrc.volume = audioSet.volume;
                    audioSrc.pitch = audioSet.pitch;
                    audioSrc.playOnAwake = audioSet.playOnAwake;
                    audioSrc.loop = audioSet.loop;
                    audioSrc.rolloffMode = audioSet.mode;
                    soundSrcs[i] = audioSrc;
                }
            }
        }
        if (mtrans.Find("Music") != null)
        {
            UnityEngine.Object.Destroy(mtrans.Find("Music").gameObject);
        }
        audioTrans = new GameObject("Music").transform;
        audioTrans.parent = mtrans;
        musicSrcs = new AudioSource[musics.Count];
        if (musics != null)
        {
            for (int i = musics.Count - 1; i >= 0; --i)
            {
                audioSet = musics[i];
                if (audioSet.clip != null)
                {
                    go = new GameObject(audioSet.clip.name);
                    go.transform.parent = audioTrans;
                    audioSrc = go.AddComponent<AudioSource>();
                    audioSrc.clip = audioSet.clip;
                    audioSrc.volume = audioSet.volume;
                    audioSrc.pitch = audioSet.pitch;
                    audioSrc.playOnAwake = audioSet.playOnAwake;
                    audioSrc.loop = audioSet.loop;
                    audioSrc.rolloffMode = audioSet.mode;
                    musicSrcs[i] = audioSrc;
                }
            }
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="soundId"></param>
    public void playSound(int soundId)
    {
        AudioSource src = null;
        // A non-looping effect that is already playing restarts from the start, so quick repeats
        // are heard. A looping one already playing is left alone so its loop is not cut.
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if ((src = soundSrcs[soundId]) != null)
            {
                if (src.isPlaying)
                {
                    if (!src.loop)
                    {
                        src.Stop();
                        src.Play();
                    }
                }
                else
                {
                    src.Play();
                }
            }
        }
    }
    /// <summary>
    /// 播放背景音
    /// 停止之前的背景音
    /// </summary>
    /// <param name="musicId"></param>
    public void playMusic(int musicId)
    {
        AudioSource src = null;
        // Invalid ids do nothing and leave the current track as it is.
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if (curMusicId >= 0 && curMusicId < musicSrcs.Length)
            {
                if ((src = musicSrcs[curMusicId]) != null)
                {
                    // Asking for the current track again only resumes it if it is not playing,
                    // never restarting it. With track 0 current, playMusic(1) stops 0, starts 1
                    // and sets curMusicId to 1.
                    if (curMusicId == musicId)
                    {
                        if (!src.isPlaying)
                        {
                            src.Play();
                        }
                        return;
                    }
                    else
                    {
                        src.Stop();
                    }
                }
            }
            if ((src = musicSrcs[musicId]) != null)
            {
                src.Play();
            }
            // Set even when the slot is null, so a later call with this id takes the same-track
            // path.
            curMusicId = musicId;
        }
    }
    /// <summary>
    /// Leaves curMusicId as it is, so a later playMusic with this id takes the same-track branch
    /// and calls Play, since the paused source is not playing.
    /// </summary>
    public void pauseMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if ((src = musicSrcs[musicId]) != null)
            {
                src.Pause();
            }
        }
    }
    public void stopSound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if ((src = soundSrcs[soundId]) != null)
            {
                src.Stop();
            }
        }
    }
    public void destroyMusic(int musicId)
    {
        AudioSource src = null;
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            if ((src = musicSrcs[musicId]) != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                    // curMusicId is cleared only when the destroyed track was playing.
                    curMusicId = -1;
                }
                // Nulling the slot and clip keeps both lengths, so other indexes stay valid; a
                // later Init skips this entry.
                musicSrcs[musicId] = null;
                musics[musicId].clip = null;
                UnityEngine.Object.Destroy(src.gameObject);
            }
        }
    }
    public void destroySound(int soundId)
    {
        AudioSource src = null;
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            if ((src = soundSrcs[soundId]) != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                }
                soundSrcs[soundId] = null;
                sounds[soundId].clip = null;
                UnityEngine.Object.Destroy(src.gameObject);
            }
        }
    }
    /// <summary>
    /// 设置声效音量
    /// </summary>
    /// <param name="volume"></param>
    public void setSoundVolume(float volume)
    {
        AudioSource src = null;
        for (int i = soundSrcs.Length - 1; i >= 0; --i)
        {
            src = soundSrcs[i];
            if (src != null)
            {
                // Scales from the configured base, not the current volume, so calls do not build
                // on each other: base 0.8 with volume 0.5 gives 0.4, and a later 1.0 restores 0.8.
                src.volume = sounds[i].volume * volume;
            }
        }
    }
    /// <summary>
    /// 设置背景音量
    /// </summary>
    /// <param name="volume"></param>
    public void setMusicVolume(float volume)
    {
        AudioSource src = null;
        for (int i = musicSrcs.Length - 1; i >= 0; --i)
        {
            src = musicSrcs[i];
            if (src != null)
            {
                src.volume = musics[i].volume * volume;
            }
        }
    }
}
