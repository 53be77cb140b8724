/*
 * Plays voice clips when its mType conditions occur: a tap on the collider, the player coming
 * near, the object being enabled or disabled, or an ExternalTriggerPlay call. One-time clips in
 * mTriggerAudioClips play in order, each once across saves: TriggerSave records a key per clip,
 * and TriggerCheck in Awake skips the recorded ones. Once all have played, mTriggerState becomes 1
 * and a random mRepeatAudioClips entry plays instead.
 */
using UnityEngine;
using System;

/// <summary>
/// Members are single bits starting at 1 &lt;&lt; 1, so mType can hold several at once; no member
/// has the value 0 or 1.
/// </summary>
public enum VOICETRIGGERTYPE
{
    클릭했을때 = (1 <<1),
    근처에_다가갈때 = (1 << 2),
    처치했을때 = (1 << 3),
    열릴때 = (1 << 4),
    외부트리거 = (1 << 5)
}
public class VoiceTrigger : MonoBehaviour
{
    /// <summary>
    /// Set on application quit so that OnDisable skips its sound and MainSystem access during
    /// shutdown.
    /// </summary>
    private bool isQuit;
    private AudioSource mAudioSource;
    public string mTriggerName;
    public VOICETRIGGERTYPE mType;
    public AudioClip[] mTriggerAudioClips;
    public AudioClip[] mRepeatAudioClips;

    private Collider2D mCollider;
    /// <summary>
    /// Index of the next one-time clip; TriggerCheck restores it from save data.
    /// </summary>
    private int mTriggerIndex;
    /// <summary>
    /// 0 while one-time clips remain, 1 once all of them have played.
    /// </summary>
    private int mTriggerState;
    /// <summary>
    /// Set to 1 after a proximity or disable play, so those modes play at most once until the next
    /// Awake resets it.
    /// </summary>
    private int mRepeatState;

    public void OnApplicationQuit()
    {
        isQuit = true;
    }

    private void Awake()
    {
        mTriggerState = 0;
        mRepeatState = 0;

        mTriggerIndex = 0;
        // Runs before OnEnable, so the enable mode already starts from the first clip not yet
        // saved as heard.
        TriggerCheck();
    }
    // Use this for initialization
    void Start()
    {
        if (TypeCheck(VOICETRIGGERTYPE.클릭했을때))
        {
            // Only click mode needs the collider; Update tests taps against it with OverlapPoint.
            mCollider = GetComponent<Collider2D>();
        }
        
        mAudioSource = SoundManager.instance.m_AudioSource_Voice;
    }

    private void OnEnable()
    {
        if (TypeCheck(VOICETRIGGERTYPE.열릴때))
        {
            if (mTriggerState == 0)
            {
                SoundManager.instance.PlayTriggerVoice(mTriggerAudioClips[mTriggerIndex]);
                TriggerSave();
                mTriggerIndex++;
                // After the last one-time clip, later enables pick a random repeat clip; an empty
                // repeat array plays nothing.
                if (mTriggerIndex >= mTriggerAudioClips.Length)
                {
                    mTriggerState = 1;
                }
            }
            else
            {
                if(mRepeatAudioClips.Length >0)
                SoundManager.instance.PlayTriggerVoice(mRepeatAudioClips[UnityEngine.Random.Range(0, mRepeatAudioClips.Length)]);
            }
        }
    }

    void OnDisable()
    {
        if (isQuit)
            return;

        // Disables caused by a map change or a pause do not count as the disable event.
        if (MainSystem.instance.ChangingMap == true)
        {
            return;
        }

        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        if (TypeCheck(VOICETRIGGERTYPE.처치했을때))
        {
            if (mTriggerState == 0)
            {
                if (mRepeatState == 0)
                {
                    // This mode plays through the SFX pool rather than PlayTriggerVoice; the clip
                    // is added to the pool before it is played.
                    SoundManager.instance.AddSFXSoundPool(mTriggerAudioClips[mTriggerIndex], 2);
                    SoundManager.instance.PlaySFX(mTriggerAudioClips[mTriggerIndex]);
                    TriggerSave();
                    mTriggerIndex++;
                    // mTriggerState is not advanced here; with mRepeatState at 1 nothing more
                    // plays until a new Awake, whose TriggerCheck recomputes the state.
                    mRepeatState = 1;
                }
            }
            else
            {
                if (mRepeatState == 0)
                {
                    if (mRepeatAudioClips.Length > 0)
                    {
                        int audioIndex = UnityEngine.Random.Range(0, mRepeatAudioClips.Length);
                        SoundManager.instance.AddSFXSoundPool(mRepeatAudioClips[audioIndex], 2);
                        SoundManager.instance.PlaySFX(mRepeatAudioClips[audioIndex]);
                    }
                    mRepeatState = 1;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MainSystem.instance.ChangingMap == true)
        {
            return;
        }

        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        if (TypeCheck(VOICETRIGGERTYPE.클릭했을때))
        {
            if (Input.touchCount > 0)
            {
                bool isTouch = false;
                // If any touch began over a UI element this frame, the tap is left to the UI and
                // no voice plays.
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch  touch = Input.GetTouch(i);
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(i) && touch.phase == TouchPhase.Began)
                    {
                        isTouch = true;                       
                    }
                }
                if (isTouch == false)
                {
                    for (int i = 0; i < Input.touchCount; ++i)
                    {

                        if (Input.GetTouch(i).phase == TouchPhase.Began)
                        {

                            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            if (mCollider.OverlapPoint(pos))
                            {
                                if (mTriggerState == 0)
                                {
                                    SoundManager.instance.PlayTriggerVoice(mTriggerAudioClips[mTriggerIndex]);
                                    TriggerSave();
                                    mTriggerIndex++;
                                    if (mTriggerIndex >= mTriggerAudioClips.Length)
                                    {
                                        mTriggerState = 1;
                                    }
                                    else
                                    {
                                        mTriggerState = 0;
                                    }
                                }
                                else
                                {
                                    if(mRepeatAudioClips.Length >0)
                                    SoundManager.instance.PlayTriggerVoice(mRepeatAudioClips[UnityEngine.Random.Range(0, mRepeatAudioClips.Length)]);
                                }
                            }
                            // Only the first touch that began this frame is handled, so one tap
                            // plays at most one clip.
                            break;
                        }
                    }
                }
            }
        }
        else if (TypeCheck(VOICETRIGGERTYPE.근처에_다가갈때))
        {
            if (mTriggerState == 0)
            {
                // The one-time clip plays within 8 units of the player; repeat clips need the
                // player within 5 units.
                if (mRepeatState == 0 && Vector2.Distance(transform.position, PlayerManager.getInstance().transform.position) < 8.0f)
                {
                    SoundManager.instance.PlayTriggerVoice(mTriggerAudioClips[mTriggerIndex]);
                    TriggerSave();
                    mTriggerIndex++;
                    mRepeatState = 1;
                }
            }
            else
            {
                if (mRepeatState == 0 && Vector2.Distance(transform.position, PlayerManager.getInstance().transform.position) < 5.0f)
                {
                    if(mRepeatAudioClips.Length >0)
                    SoundManager.instance.PlayTriggerVoice(mRepeatAudioClips[UnityEngine.Random.Range(0, mRepeatAudioClips.Length)]);
                    mRepeatState = 1;
                }
            }
        }
    }
    
    private void TriggerSave()
    {
        // The key is mTriggerName plus the index of the clip just played, for example door and 0
        // give door_0; it is written before mTriggerIndex is incremented, so it matches
        // TriggerCheck's lookup.
        SaveDataManager.instance.SetVoiceTrigger(string.Format("{0}_{1}", mTriggerName, mTriggerIndex));
    }

    private void TriggerCheck()
    {

        // Steps past clips whose keys are saved and stops at the first unsaved one; with clips 0
        // and 1 saved out of 3, mTriggerIndex ends at 2 and mTriggerState at 0.
        while (mTriggerIndex < mTriggerAudioClips.Length)
        {
            if(SaveDataManager.instance.GetVoiceTrigger(string.Format("{0}_{1}", mTriggerName, mTriggerIndex)))
            {
                mTriggerIndex++;
            }
            else
            {
                break;
            }
        }


        if (mTriggerIndex >= mTriggerAudioClips.Length)
        {
            mTriggerState = 1;
        }
        else
        {
            mTriggerState = 0;
        }
    }

    /// <summary>
    /// True when mType shares any bit with condition.
    /// </summary>
    public bool TypeCheck(VOICETRIGGERTYPE condition)
    {
        // 각 조건을 & 연산하면, bool(1 or 0) 으로 표현된다.
        bool bResult = ((mType & condition) > 0) ? true : false;
        return bResult;
    }

    public void ExternalTriggerPlay()
    {
        // Plays only a random repeat clip; the one-time clips, their index and their saved keys
        // are left untouched.
        if (TypeCheck(VOICETRIGGERTYPE.외부트리거))
        {
            if (mRepeatAudioClips.Length > 0)
            SoundManager.instance.PlayTriggerVoice(mRepeatAudioClips[UnityEngine.Random.Range(0, mRepeatAudioClips.Length)]);
        }
    }
}
