/*
 * Plays background music and pooled sound effects loaded from Resources. Awake adds one looping
 * AudioSource for music and sfxPoolSize non-looping sources to the same GameObject, then loads
 * saved volumes over the inspector defaults. A music change loads asynchronously and crossfades
 * through DOTween when something is already playing. Effects are cached by name and played on an
 * idle pool source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class Sound : Singleton<Sound>
{
    /// <summary>
    /// 音效大小
    /// </summary>
    [SerializeField]
    [Header("音效大小")]
    [Range(0, 1)]
    private float soundVolume = 0.5f;
    /// <summary>
    /// 音乐大小
    /// </summary>
    [SerializeField]
    [Header("音乐大小")]
    [Range(0, 1)]
    private float musicVolume = 1;

    private AudioSource m_bgMusic;
    private AudioSource[] m_effectSounds;
    private Dictionary<string, AudioClip> loadedSFX = new Dictionary<string, AudioClip>(); // 用于暂时缓冲音效的
    private Coroutine changemusicCoroutine;
    private Coroutine changeBGSoundCoroutine;

    [SerializeField] private int sfxPoolSize = 3;
    protected override void Awake()
    {
        base.Awake();
        m_bgMusic = gameObject.AddComponent<AudioSource>();
        m_bgMusic.playOnAwake = false;
        m_bgMusic.loop = true;
        m_effectSounds = new AudioSource[sfxPoolSize];
        for (int i = 0; i < sfxPoolSize; i++)
        {
            m_effectSounds[i] = gameObject.AddComponent<AudioSource>();
            m_effectSounds[i].playOnAwake = false;
            m_effectSounds[i].loop = false;
        }
        // Saved preferences override the serialized values, so inspector volumes matter only until
        // this line runs.
        this.musicVolume = PlayerPrefsManager.GetMusicVolume();
        this.soundVolume = PlayerPrefsManager.GetSFXVolume();
    }

    #region SFX Music Volumn
    /// <summary>
    /// Setting SFXVolume changes no source now and applies on the next PlayEffect, while
    /// MusicVolume applies to the music source immediately.
    /// </summary>
    public float SFXVolume { get => soundVolume; set => soundVolume = value; }
    public float MusicVolume
    {
        get => musicVolume;
        set
        {
            this.musicVolume = value;
            this.m_bgMusic.volume = value;
        }
    }
    #endregion

    #region BgMusic
    ///<summary>
    /// 播放背景音乐
    ///</summary>
    public void PlayBgMusic(string audioName)
    {
        // Compares the current clip's name to the request, so asking for the playing track does
        // nothing. A new request stops a load still in progress before starting another.
        string currentMusic = m_bgMusic.clip == null ? string.Empty : m_bgMusic.clip.name;
        if (currentMusic != audioName)
        {
            if (changemusicCoroutine != null)
            {
                StopCoroutine(changemusicCoroutine);
            }
            changemusicCoroutine = StartCoroutine(ChangeMusicCo(audioName));
        }
    }

    /// <summary>
    /// Polls the async load once per frame. If music is playing, it fades out over 2 s, swaps
    /// clips, fades back in to musicVolume over 2 s and unloads the previous clip. Otherwise the
    /// clip starts at once at musicVolume. A missing asset only logs.
    /// </summary>
    IEnumerator ChangeMusicCo(string audioName)
    {
        var request = Resources.LoadAsync("Music/" + audioName);
        while (!request.isDone)
        {
            yield return null;
        }
        AudioClip clip = request.asset as AudioClip;

        if (clip != null)
        {
            if (m_bgMusic.isPlaying)
            {
                //fade out the current music
                //then play, then fade in
                m_bgMusic.DOKill();
                m_bgMusic.DOFade(0, 2f).OnComplete(
                () =>
                {
                    AudioClip oriClip = m_bgMusic.clip;
                    // StopBgMusic also kills tweens on the source and clears its clip before the
                    // new clip is assigned.
                    this.StopBgMusic();
                    m_bgMusic.clip = clip;
                    m_bgMusic.Play();

                    m_bgMusic.DOFade(musicVolume, 2f);
                    //释放内存
                    Resources.UnloadAsset(oriClip);
                    oriClip = null;
                }
                );
            }
            else
            {
                m_bgMusic.clip = clip;
                m_bgMusic.Play();
                m_bgMusic.volume = musicVolume;
            }
        }
        else
        {
            Debug.Log("没找到音乐！");
        }
    }

    /// <summary>
    /// Killing tweens first stops a pending fade whose completion callback would otherwise swap in
    /// and play a new clip after this stop.
    /// </summary>
    public void StopBgMusic()
    {
        m_bgMusic.DOKill();
        m_bgMusic.Stop();
        m_bgMusic.clip = null;
    }

    #endregion

    /// <summary>
    /// The loop keeps overwriting sfxSource, so the highest-index idle source wins; when every
    /// source is busy the effect is dropped. tunePitch picks a pitch from 0.9 to 1.1, and otherwise
    /// pitch is reset to 1 because sources are reused.
    /// </summary>
    public void PlayEffect(string audioName, bool tunePitch = false)
    {
        AudioClip clip = GetSFX(audioName);
        AudioSource sfxSource = null;
        for (int i = 0; i < sfxPoolSize; i++)
        {
            if (!m_effectSounds[i].isPlaying)
            {
                sfxSource = m_effectSounds[i];
            }
        }

        if (sfxSource != null)
        {
            if (tunePitch)
            {
                sfxSource.pitch = Random.Range(0.9f, 1.1f);
            }
            else
            {
                sfxSource.pitch = 1;
            }

            if (sfxSource.clip != clip)
            {
                sfxSource.clip = clip;
            }
            sfxSource.volume = soundVolume;
            sfxSource.Play();
        }
    }

    ///<summary>
    ///获取音效，未加载过时从资源中读取
    ///</summary>
    private AudioClip GetSFX(string audioName)
    {
        // The first request for a name loads from Resources/Sound and caches the result, including
        // a null result when no asset exists.
        if (!loadedSFX.ContainsKey(audioName))
        {
            //从资源文件夹里直接读出该音效并加它到加载了的表中
            loadedSFX.Add(audioName, Resources.Load("Sound/" + audioName) as AudioClip);
        }
        return loadedSFX[audioName];
    }

    ///<summary>
    ///清空载入的音效资料
    ///</summary>
    public void ClearBuffer()
    {
        // Only forgets the cached references, so later requests load from Resources again.
        loadedSFX.Clear();
    }
}
