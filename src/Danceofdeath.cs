/*
 * Plays a 15-frame cast animation at the player's position, then hides itself and, for
 * MaintainTime seconds, leaves fading copies of the player's current sprite every 0.07 seconds
 * before ending. Awake loads the frames and primes the countdown. Start pays the MP cost only if
 * SkillCancelCheck passes. FixedUpdate runs two states: 0 is the cast animation and 1 is the
 * afterimage phase. When the animation finishes, the empty Buff is added to the skill manager's
 * passive list, and each unpaused tick copies the timers into the base fields.
 */
using AssetBundles.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;
using Torus;
using UnityEngine;

public class Danceofdeath : SkillBase
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public float MaintainTime;
    public float AnimDelay;

    private Sprite[] m_AnimSprites;
    private float AnimelapsedTime;
    private int mAniIndex;

    private float MaintainCurrentTime;
    private SpriteRenderer mRenderer;

    /// <summary>
    /// 0 while the cast animation plays, 1 during the afterimage phase.
    /// </summary>
    private int state;

    public SpriteRenderer mAfterImage;
    private float mAfterImageElapsedTime;

    void Awake()
    {
        mAfterImageElapsedTime = 0;

        state = 0;

        mRenderer = GetComponent<SpriteRenderer>();


        mAniIndex = 0;

        m_AnimSprites = new Sprite[15];

        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = AssetsLoader.getInstance().LoadAsset<Sprite>
                (string.Format("Skills/Danceofdeath/danceofdeath_{0}", i));
        }

        AnimelapsedTime = 0;

        // Copied from the serialized MaintainTime; the countdown only runs in state 1.
        MaintainCurrentTime = MaintainTime;

    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_BUFF);
        return PLAYERSTATE.STATE_BUFF;
    }

    public override void Init()
    {
        // Each level above 1 takes one second off the cooldown, and mSkillInfo is changed in
        // place: level 4 turns a 20 s cooldown into 17 s.
        mSkillInfo.CoolTime = mSkillInfo.CoolTime -
                              1 * (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1);
    }

    public void Buff()
    {
    }

    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        // When the cast is rejected, no MP is spent and no sound plays.
        if (SkillCancelCheck() == false) return;

        var skill_mp = NeedMp();
        PlayerManager.getInstance().AddMP(-skill_mp);
        transform.position = PlayerManager.getInstance().transform.position;
        mSoundClipBehaviour.PlaySFX(0);
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;
        
        if (PlayerManager.getInstance().isDead)
        {
            SkillDestroy();
            return;
        }
        
        if (state == 0)
        {
            AnimelapsedTime += Time.deltaTime;
            if (AnimelapsedTime > AnimDelay)
            {
                mAniIndex++;
                // After frame 14 the index wraps to 0 and the effect is hidden; frame 0 is still
                // assigned below, but the renderer is off so it is not shown.
                if (mAniIndex >= m_AnimSprites.Length)
                {
                    mAniIndex = 0;
                    state = 1;
                    mRenderer.enabled = false;
                    PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, Buff);
                }

                mRenderer.sprite = m_AnimSprites[mAniIndex];

                AnimelapsedTime = 0;
            }
        }
        else if (state == 1)
        {
            AfterImageUpdate();

            MaintainCurrentTime -= Time.deltaTime;
            if (MaintainCurrentTime <= 0)
            {
                // The countdown started at MaintainTime, so the afterimage phase lasts that long
                // after the animation ends.
                SkillDestroy();
            }
        }
        
        // Republished on every unpaused tick, but not once the player is dead, since that branch
        // returns first.
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }

    void AfterImageUpdate()
    {
        // Starts at 0, so the first state-1 tick spawns an image at once; after that one appears
        // every 0.07 s, about 14 per second.
        mAfterImageElapsedTime -= Time.deltaTime;

        if (mAfterImageElapsedTime <= 0)
        {
            // The template takes the player's sprite of this moment before it is cloned, so each
            // clone freezes a different pose; the clone's x scale copies the player's, which keeps
            // the facing.
            mAfterImage.sprite = PlayerManager.getInstance().GetComponent<PlayerAnimation>().mRenderer.sprite;
            GameObject clone = Instantiate(mAfterImage.gameObject);
            ObjectManager.instance.AddOtherObjects(clone.transform);
            clone.transform.position = PlayerManager.getInstance().transform.position;
            clone.transform.localScale = new Vector3(PlayerManager.getInstance().transform.localScale.x, 1f, 1f);
            clone.SetActive(true);
            mAfterImageElapsedTime = 0.07f;
        }
    }
}
