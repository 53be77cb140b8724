/*
 * Plays game audio through one persistent singleton: a looping music source, a one-shot effects
 * source and a voice source, all added at run time beside a SoundPool that caps overlapping copies
 * of each effect clip. Awake keeps the first instance and destroys later ones. Start then applies
 * the saved on/off settings and registers the default button clip, so the sources must exist
 * before any Setting_ method runs. An effect plays only after its clip has been registered through
 * AddSFXSoundPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    AudioSource m_AudioSource;
    AudioSource m_AudioSource_SFX;
    [HideInInspector]
    public AudioSource m_AudioSource_Voice;

    GameObject m_Soundsource;

    AudioClip m_bgmClipTemp;

    SoundPool m_SoundPool;
    /// <summary>
    /// The code only ever sets these MAX volumes to 1 or 0, so they act as an on/off mute. PlayBGM
    /// restores music to MAXBGMVOLUME and the fade scales by it, so muted music stays silent.
    /// </summary>
    float MAXBGMVOLUME = 1f;
    float MAXSFXVOLUME = 1f;
    float MAXVOICEVOLUME = 1f;

    public bool isBGM = true;
    public bool isSFX = true;
    public bool isVoice = true;

    public AudioClip mDefaultButtonSFXClip;
    


    public void Setting_BGM(bool isOn)
    {
        if (isOn)
        {
            MAXBGMVOLUME = 1.0f;
        }
        else
        {
            MAXBGMVOLUME = 0.0f;
        }

        isBGM = isOn;
        // Muting only zeroes the volume, so a playing clip keeps running silently.
        m_AudioSource.volume = MAXBGMVOLUME;
    }

    public void Setting_SFX(bool isOn)
    {
        if(isOn)
        {
            MAXSFXVOLUME = 1f;
        }
        else
        {
            MAXSFXVOLUME = 0.0f;
        }
        isSFX = isOn;
        m_AudioSource_SFX.volume = MAXSFXVOLUME;
    }

    public void Setting_Voice(bool isOn)
    {
        if (isOn)
        {
            MAXVOICEVOLUME = 1f;
        }
        else
        {
            MAXVOICEVOLUME = 0.0f;
        }
        isVoice = isOn;
        m_AudioSource_Voice.volume = MAXVOICEVOLUME;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            InitSoundManager();
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        Setting_BGM(SaveDataManager.instance.GetSetting_BGM());
        Setting_SFX(SaveDataManager.instance.GetSetting_SFX());
        Setting_Voice(SaveDataManager.instance.GetSetting_Voice());
        AddSFXSoundPool(mDefaultButtonSFXClip, 5);
    }

    public void InitSoundManager()
    {
        if (m_Soundsource == null)
        {
            m_bgmClipTemp = null;
            m_Soundsource = this.gameObject;
            m_AudioSource = m_Soundsource.AddComponent<AudioSource>();
            m_AudioSource_SFX = m_Soundsource.AddComponent<AudioSource>();
            m_AudioSource_Voice = m_Soundsource.AddComponent<AudioSource>();
            m_SoundPool = m_Soundsource.AddComponent<SoundPool>();

            m_AudioSource.playOnAwake = false;
            m_AudioSource.loop = true;
            m_AudioSource.volume = MAXBGMVOLUME;

            m_AudioSource_SFX.playOnAwake = false;
            m_AudioSource_SFX.loop = false;

            m_AudioSource_Voice.playOnAwake = false;
            m_AudioSource_Voice.loop = false;

            DontDestroyOnLoad(m_Soundsource);
        }
    }

    public void ResetSoundManager()
    {
        // The voice source is not stopped here. Clearing the pool drops every registration,
        // including the default button clip from Start, so PlaySFX stays silent until clips are
        // added again.
        m_AudioSource.Stop();
        m_AudioSource_SFX.Stop();
        
        if (m_Soundsource != null)
        {
            m_SoundPool.ResetSoundPool();
        }

        if (m_AudioSource.clip != null)
        {
            m_AudioSource.clip = null;
        }

        m_bgmClipTemp = null;
    }

    public void AddSFXSoundPool(AudioClip _clip, int _poolcount = 2)
    {
        m_SoundPool.AddSoundPool(_clip, _poolcount);
    }

    public void PlaySFX(AudioClip _clip)
    {
        if (m_SoundPool.PlaySoundCheck(_clip))
        {
            m_AudioSource_SFX.PlayOneShot(_clip);
        }
    }

    public void PlaySFX(AudioClip[] _clip)
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length - 1.
        // An empty array gives index 0, and the access throws.
        AudioClip _cliptemp = _clip[Random.Range(0, _clip.Length)];
        if (m_SoundPool.PlaySoundCheck(_cliptemp))
        {
            m_AudioSource_SFX.PlayOneShot(_cliptemp);
        }
    }

    public bool isPlaySFX(AudioClip _clip)
    {
        // This is not a pure query. On true, PlaySoundCheck has already added the clip's length to
        // a slot, so that slot is taken as if the clip had played.
        return m_SoundPool.PlaySoundCheck(_clip) ;
    }

    public void PlayBGM(AudioClip _clip)
    {
        // A new clip cancels any fade, because the coroutine loop exits once isFadeOutOn is false,
        // and it restores full volume. Passing the clip already set skips this, so a running fade
        // continues.
        if (m_bgmClipTemp != _clip)
        {
            isFadeOutOn = false;

            m_bgmClipTemp = _clip;
            m_AudioSource.Stop();
            m_AudioSource.volume = MAXBGMVOLUME;
            m_AudioSource.clip = _clip;
        }

        if(!GetIsPlayingBGM())
        {
            m_AudioSource.Play();
        }
        
    }

    bool isFadeOutOn = false; // 중복처리 방지

    public void FadeOutBGM(float fadeouttime)
    {
        isFadeOutOn = true;
        StartCoroutine(FadeOutBGM_Coroutine(fadeouttime));
    }

    IEnumerator FadeOutBGM_Coroutine(float fadeouttime)
    {
        float fadeouttimemax = fadeouttime;
        // Each step takes 0.02 off the remaining time and sets the volume to remaining over total.
        // With 1 second, the first step gives 0.98 of MAX, and about 50 steps reach 0. The source
        // is never stopped, and a time of 0 or less skips the loop and leaves the volume
        // unchanged.
        while (fadeouttime > 0 && isFadeOutOn)
        {
            fadeouttime -= 0.02f;
            var volume = fadeouttime / fadeouttimemax;
            m_AudioSource.volume = volume * MAXBGMVOLUME;

            yield return new WaitForSeconds(0.02f);
        }
    }


    public bool GetIsPlayingBGM()
    {
        return m_AudioSource.isPlaying;
    }

    public void StopBGM()
    {
        // Clearing the remembered clip makes the next PlayBGM take the reassign path and restore
        // the volume, even for the same clip.
        m_bgmClipTemp = null;
        m_AudioSource.Stop();
    }

    public void PauseBGM()
    {
        m_AudioSource.Pause();
    }

    public void ResumeBGM()
    {
        m_AudioSource.Play();
    }

    public void SetBGMVolume(float f)
    {
        // This writes the volume directly and bypasses MAXBGMVOLUME, so it can make muted music
        // audible.
        m_AudioSource.volume = f;
    }
    public void SetSFXVolume(float f)
    {
        m_AudioSource_SFX.volume = f;
    }

    public AudioClip GetBGMClip()
    {
        if(m_AudioSource.clip == null)
        {
            return null;
        }

        return m_AudioSource.clip;
    }

    public void PlayTriggerVoice(AudioClip clip)
    {
        if (m_AudioSource_Voice.isPlaying)
        {
            m_AudioSource_Voice.Stop();
        }
        m_AudioSource_Voice.loop = false;
        m_AudioSource_Voice.clip = clip;
        m_AudioSource_Voice.Play();
    }

    public void StopTriggerVoice()
    {
        if (m_AudioSource_Voice.isPlaying)
        {
            m_AudioSource_Voice.Stop();
        }
    }

    public void PlayDefaultBtnSound()
    {
        PlaySFX(mDefaultButtonSFXClip);
    }

}
