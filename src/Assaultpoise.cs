/*
 * A self-buff skill run by a four-state machine in FixedUpdate. The first unpaused tick adds the
 * player's TotalSP to SP. The next phase plays a four-frame animation once and, when it ends,
 * registers Buff in the active passive list; the sprite then fades out over half a second and is
 * hidden. The lifetime countdown runs only in the two states after the animation, and reaching
 * zero calls SkillDestroy. Start spends MP and moves the effect to the player, and Init lowers the
 * cooldown by the skill level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Assaultpoise : SkillBase
{
    SoundClipBehaviour mSoundClipBehaviour;
    public float MaintainTime;           //스킬 유지시간
    public float AnimDelay;              //애니메이션 딜레이

    private Sprite[] m_AnimSprites;     //스플 애니메이션 이미지
    private float AnimelapsedTime;       //애니메이션 딜레이 시간체크
    private int mAniIndex;              //현재 애니메이션 인덱스
    float MaintainCurrentTime;  //스킬 유지시간 체크

    private SpriteRenderer mRenderer;

    int state;
    float Alpha;
    float AlphaElapsed;

    void Awake()
    {
        // AlphaElapsed counts the fade down from 0.5 seconds, while Alpha keeps that starting
        // value as the divisor for the fade ratio.
        AlphaElapsed = 0.5f;
        Alpha = AlphaElapsed;
        
        state = 0;
        mRenderer = GetComponent<SpriteRenderer>();

        mAniIndex = 0;

        m_AnimSprites = new Sprite[4];
        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>(string.Format("Skills/Assaultpoise/assaultpoise_{0}", i));
        }

        AnimelapsedTime = 0;
        // MaintainTime is read here in Awake, so it must already hold its serialized value at this
        // point.
        MaintainCurrentTime = MaintainTime;
    }
    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE, false);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY1, false);
        return PLAYERSTATE.STATE_CRY1;
    }
    public override void Init()
    {
        // Each level above 1 takes one second off the cooldown: level 4 gives CoolTime - 3.
        mSkillInfo.CoolTime = mSkillInfo.CoolTime - (1 * (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName, false) - 1));
    }
    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        if (SkillCancelCheck() == false) return;     //시전중인 스킬 체크후 중복시 취소

        PlayerManager.getInstance().AddMP(-NeedMp());
        transform.position = PlayerManager.getInstance().transform.position;
        // When the legend option is active, the extra legend condition is added once per cast,
        // alongside the critical bonus that Buff applies.
        if (LegendOptionManager.instance.isLegendOption("#버팔로링"))
        {
            LegendOptionManager.instance.AddLegendConditionAdded("#버팔로링_치명타100");
        }
        mSoundClipBehaviour.PlaySFX(0);

    }

    public void Buff()
    {
        // The level is zero-based: level 1 adds 40 attack speed and level 6 adds 40 + 5 * 4 = 60;
        // the legend option adds a further 20 critical chance and 30 critical damage.
        int SkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName, false) - 1;
        PlayerManager.getInstance().mSkillManager.SkillBuffATKSpeed += (40 + SkillLevel * 4);
        if (LegendOptionManager.instance.isLegendOption("#버팔로링"))
        {
            PlayerManager.getInstance().mSkillManager.SkillBuffCriticalChance += 20;
            PlayerManager.getInstance().mSkillManager.SkillBuffCriticalDamage += 30;
        }
    }
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        // State 0 lasts one tick, so the SP grant happens exactly once per cast.
        if (state == 0)
        {
            PlayerManager.getInstance().AddSP(PlayerManager.getInstance().TotalSP);
            state = 1;
        }
        else if (state == 1)
        {
            AnimelapsedTime += Time.deltaTime;

            if (AnimelapsedTime > AnimDelay)
            {
                mAniIndex++;
                // Unlike a looping effect, the index stops on the last frame (3), and the buff is
                // registered at that moment, so it takes effect only after the cast animation.
                if (mAniIndex >= m_AnimSprites.Length)
                {
                    mAniIndex = m_AnimSprites.Length - 1;
                    state = 2;

                    PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, new System.Action(Buff));
                }
                mRenderer.sprite = m_AnimSprites[mAniIndex];

                AnimelapsedTime = 0f;
            }
        }
        else if(state == 2)
        {
            AlphaElapsed -= Time.deltaTime;
            if(AlphaElapsed <= 0)
            {
                mRenderer.enabled = false;
                state = 3;
            }
            else
            {
                // The alpha ratio falls from 1 toward 0; for example, 0.25 seconds left out of 0.5
                // gives alpha 0.5.
                mRenderer.color = new Color(1f, 1f, 1f, AlphaElapsed / Alpha);
            }

            // The countdown starts only after the animation, so the total lifetime is the
            // animation time plus MaintainTime.
            MaintainCurrentTime -= Time.deltaTime;

            if (MaintainCurrentTime <= 0)
            {
                SkillDestroy();
            }
        }
        else if(state == 3)
        {
            // With the sprite hidden, only the countdown remains until SkillDestroy.
            MaintainCurrentTime -= Time.deltaTime;

            if (MaintainCurrentTime <= 0)
            {
                SkillDestroy();
            }
        }

        // Both timers are mirrored on every unpaused tick, in every state.
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }




}
