/*
 * Runs a shout skill that moves its child box collider to the camera position and enables it. For
 * 0.35 s, each layer-10 monster touching the collider is added to mHitList; then the collider is
 * disabled, and the listed monsters are held in forced stumble until 2 s have passed. Meanwhile
 * the 7-frame sprite plays once. On wrapping, the renderer hides, Buff is registered in the skill
 * manager's active passive list, and MaintainTime counts down to SkillDestroy. Buff adds
 * level-scaled amounts to skill-manager rate values on every call and grants SP from its second
 * call on.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Cryofdetermination : SkillBase, IColliderListener
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public float MaintainTime;
    public float AnimDelay;
    private Sprite[] m_AnimSprites;
    private float AnimelapsedTime;
    private int mAniIndex;
    private float MaintainCurrentTime;

    private SpriteRenderer mRenderer;
    private int state;
    private int stumblestate;
    /// <summary>
    /// Counts the 0.35 s collection window, then the 1.65 s hold, restarting at 0 between them.
    /// </summary>
    private float stumblechecktime; //반복해서 때리기 전에 잠시 유예시간(정예 스킬 이펙트 충돌하여 스턴 해제 될 정도는 아님)
    public List<MonsterInfo> mHitList;
    private BoxCollider2D mCollider;

    private int mBuffFrameCount;
    
    void Awake()
    {
        state = 0;
        stumblestate = 0;
        stumblechecktime = 0.0f;
        mCollider = GetComponentInChildren<BoxCollider2D>();
        mRenderer = GetComponent<SpriteRenderer>();
        mAniIndex = 0;
        m_AnimSprites = new Sprite[7];
        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>(string.Format("Skills/Cryofdetermination/cryofdetermination_{0}", i));
        }
        AnimelapsedTime = 0f;
        MaintainCurrentTime = MaintainTime;
    }
    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY);
        return PLAYERSTATE.STATE_CRY;
    }
    public override void Init()
    {
        // Cooldown drops 0.5 s per level above 1, so level 5 takes 2 s off. Each Init call
        // subtracts again from mSkillInfo.CoolTime.
        mSkillInfo.CoolTime -= 0.5f * (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1);
    }
    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        // When SkillCancelCheck fails, Start stops: no MP is spent and the collider keeps its
        // prefab state.
        if (SkillCancelCheck() == false) return;
        mHitList = new List<MonsterInfo>();
        transform.GetComponentInChildren<ColliderBridge>(true).InitChildCollision(this);
        PlayerManager.getInstance().AddMP(-NeedMp(), false);
        transform.position = PlayerManager.getInstance().transform.position;
        // The collider is centered on the camera position, not on the player.
        mCollider.transform.position = MainCameraManager.instance.transform.position;
        mCollider.enabled = true;
        mSoundClipBehaviour.PlaySFX(0);
        mBuffFrameCount = 0;
    }
    public void Buff()
    {
        // Level-based step: skill level 3 gives 2, so SP is 56% of TotalSP, the SP rates rise by
        // 56 and EVA and ACC by 22.
        int mSkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1;
        if (mBuffFrameCount >= 1)
            PlayerManager.getInstance().AddSP(PlayerManager.getInstance().TotalSP * ((50 + mSkillLevel * 3) * 0.01),false);
        {
            PlayerManager.getInstance().mSkillManager.SkillBuffSP_Rate += (50f + mSkillLevel * 3f);
            PlayerManager.getInstance().mSkillManager.SkillBuffRecoverySP_Rate += (50f + mSkillLevel * 3f);
            PlayerManager.getInstance().mSkillManager.SkillBuffEVA_Rate += (20f + mSkillLevel);
            PlayerManager.getInstance().mSkillManager.SkillBuffACC_Rate += (20f + mSkillLevel);
        }
        if (LegendOptionManager.instance.isLegendOption("#힘의 구현"))
        {
            LegendOptionManager.instance.AddLegendConditionAdded("#힘의 구현_스테미너",null);
            LegendOptionManager.instance.AddLegendConditionAdded("#힘의 구현_검기", null);
        }

        // The counter stops at 1, so the SP grant is skipped only on the first call.
        if (mBuffFrameCount == 0)
            mBuffFrameCount++;
    }
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true)
            return;

        // During the 0.35 s window, listed monsters get the stumble with duration 0 on every step.
        if (stumblestate == 0 )
        {
            stumblechecktime += Time.deltaTime;
            if(stumblechecktime >= 0.35f) //0.35초 동안(팝업 이펙트 시간) 유예시간. 스턴 시도 후 0.35초뒤 콜라이더 꺼줌
            {
                stumblechecktime = 0.0f;
                stumblestate = 1;
                mCollider.enabled = false;
            }
            for (int i = 0; i < mHitList.Count; i++)
            {
                mHitList[i].SetCondition(MONSTERCONTIDION.강제스텀블, 0);
            }
        }
        else if (stumblestate == 1)
        {
            stumblechecktime += Time.deltaTime;
            // The hold ends 1.65 s after the collider turns off, 2 s after start. In state 2,
            // nothing renews the stumble.
            if(stumblechecktime >= 1.65f) // 콜라이더 꺼진 뒤 1.65초 동안 스턴 유지 후 stumblestate = 2로 변경, 여기서 스턴 종료
                stumblestate = 2; 
            else
            {
                for (int i = 0; i < mHitList.Count; i++)
                {
                    mHitList[i].SetCondition(MONSTERCONTIDION.강제스텀블, 0);
                }
            }
        }
        if (state == 0)
        {
            AnimelapsedTime += Time.deltaTime;
            // Each frame change resets the timer to 0, dropping any remainder. After the last
            // frame the index wraps to 0 while the renderer is hidden.
            if (AnimelapsedTime > AnimDelay)
            {
                mAniIndex++;
                if (mAniIndex >= m_AnimSprites.Length)
                {
                    mAniIndex = 0;
                    state = 1;
                    mRenderer.enabled = false;
                    PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, new System.Action(Buff));
                }
                mRenderer.sprite = m_AnimSprites[mAniIndex];
                AnimelapsedTime = 0f;
            }
        }
        else if (state == 1)
        {
            // The lifetime counts down only after the animation has finished.
            MaintainCurrentTime -= Time.deltaTime;
            if (0f >= MaintainCurrentTime)
                SkillDestroy();
        }

        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }

    public void OnChildCollisionEnter2D(Collision2D collision)
    {
        // Monsters are gathered only during the 0.35 s window. There is no duplicate check, so a
        // monster touching again is listed again.
        if (stumblestate == 0)
        {
            if (collision.gameObject.layer == 10)
            {
                mHitList.Add(collision.transform.GetComponent<MonsterInfo>());
            }
        }
    }
    public void OnChildCollisionStay2D(Collision2D collision)
    {
    }
    public void OnChildCollisionExit2D(Collision2D collision)
    {
    }
    
}
