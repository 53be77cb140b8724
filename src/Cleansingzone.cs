/*
 * Places a zone at the player's position that loops a 10-frame sprite animation and calls
 * SkillDestroy when MaintainCurrentTime, set from MaintainTime in Init, runs out. If Init has not
 * run, the counter starts at 0 and the first unpaused FixedUpdate destroys the zone. Layer-10
 * monsters touching the child collider stay in mMonsterDotDamge until they leave, and every 0.5 s
 * each is hit for a share of TotalDEF. The player's layer-8 "Hitbox" entering the zone registers
 * Buff in the skill manager's active passive list, healing part of TotalHP each second, and
 * leaving removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cleansingzone : SkillBase, IColliderListener
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public float MaintainTime;
    public float AnimDelay;
    private Sprite[] m_AnimSprites;
    private float AnimelapsedTime;
    private int mAniIndex;
    private float MaintainCurrentTime;

    private SpriteRenderer mRenderer;

    private float BuffElapsedTime;
    private float DotElapsedTime;

    /// <summary>
    /// Share of TotalDEF per damage tick: 0.08 at skill level 1 plus 0.008 per extra level, so
    /// level 6 gives 0.12.
    /// </summary>
    private double AddDamage;
    private double BonusDamage;

    /// <summary>
    /// Share of TotalHP healed per second: 0.01 at level 1 plus 0.002 per extra level, so level 6
    /// gives 0.02.
    /// </summary>
    private double RecoveryHP;

    private GameObject mDamageObject;

    private float mBuffSoundElapsed;
    
    void Awake()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mDamageObject = transform.Find("Damage").gameObject;
        mRenderer = GetComponent<SpriteRenderer>();


        mAniIndex = 0;
        m_AnimSprites = new Sprite[10];

        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>(string.Format("Skills/Cleansingzone/cleansingzone_{0}", i));
        }

        AnimelapsedTime = 0;
    }
    void Start()
    {
        // When SkillCancelCheck fails, Start stops here: no MP is spent, and the bridge, timers
        // and monster dictionary are left unset.
        if (SkillCancelCheck() == false) return;
        BonusDamage = 1f;
        AddDamage = 0.08 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.008;
        RecoveryHP = 0.01 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.002;

        PlayerManager.getInstance().AddMP(-NeedMp(), false);
        transform.GetComponentInChildren<ColliderBridge>(true).InitChildCollision(this);
        BuffElapsedTime = 0;
        DotElapsedTime = 0;
        mMonsterDotDamge = new Dictionary<MonsterMoveColliderChecker, MonsterMoveColliderChecker>();

        transform.position = PlayerManager.getInstance().transform.position;

        mSoundClipBehaviour.PlaySFX(0);
        mBuffSoundElapsed = 0.0f;
    }

   
    /// <summary>
    /// Heals once per full second of accumulated time and carries the remainder over. Example:
    /// TotalHP 2000 with RecoveryHP 0.02 shows 40 and adds 40 HP.
    /// </summary>
    public void Buff()
    {
        BuffElapsedTime += Time.deltaTime;
        if (BuffElapsedTime >= 1)
        {
            double RecoveryHP = PlayerManager.getInstance().TotalHP * this.RecoveryHP;
            MainCameraManager.instance.AddDamageNumberText(PlayerManager.getInstance().transform, (int)RecoveryHP, new Color(0.392f,0.862f,0.117f), 0.0f, -0.5f, 1.0f);
            PlayerManager.getInstance().AddHP(RecoveryHP, false);
            BuffElapsedTime -= 1;
        }
    }
    public void Damage()
    {
        DotElapsedTime += Time.deltaTime;

        // The child "Damage" object is switched on only after 0.1 s of ticks have elapsed.
        if(!mDamageObject.activeInHierarchy && DotElapsedTime > 0.1f)
            mDamageObject.SetActive(true);

        if (DotElapsedTime >= 0.5f)
        {
            if(mMonsterDotDamge.Count > 0)
            {
                // Hits a copy of the current monsters rather than the dictionary itself.
                var list = new List<MonsterMoveColliderChecker>(mMonsterDotDamge.Values);

                // BonusDamage stays 1. Example: DEF 500 with AddDamage 0.1 gives 50 per tick, or
                // 150 with "#꺼지지않는 빛".
                double Damage = PlayerManager.getInstance().TotalDEF * AddDamage * BonusDamage;

                if(LegendOptionManager.instance.isLegendOption("#꺼지지않는 빛"))
                {
                    Damage *= 3.0;
                }

                double StumblePower = 0;
                if(LegendOptionManager.instance.isLegendOption("#플랑베르쥬 - 베일 웨이브"))
                {
                    // With that option, each tick also carries 70% of the first equipped weapon's
                    // StumblePower.
                    StumblePower = PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0].BaseStatsResult.StumblePower * 0.7;
                }

                for (var i = 0; i < list.Count; i++)
                {
                    list[i].Hit((int)PlayerManager.getInstance().GetLevel(),
                        0,
                        Damage,
                        StumblePower,
                        0,
                        false,
                        1
                        );
                }
            }
            
            // Subtracting 0.5 keeps the remainder, so ticks stay on a 0.5 s rhythm.
            DotElapsedTime -= 0.5f;

        }
    }

    /// <summary>
    /// While "Guardian" is in use, returns STATE_GUARD and leaves the player animation untouched.
    /// </summary>
    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Guardian"])
            return PLAYERSTATE.STATE_GUARD;

        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_BUFF);
        return PLAYERSTATE.STATE_BUFF;
    }
    public override void Init()
    {
        MaintainCurrentTime = MaintainTime;
    }
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true)
            return;

        AnimelapsedTime += Time.deltaTime;
        if (AnimelapsedTime >= AnimDelay)
        {
            mAniIndex++;
            if (mAniIndex >= m_AnimSprites.Length)
            {
                mAniIndex = 0;
            }
            mRenderer.sprite = m_AnimSprites[mAniIndex];
            AnimelapsedTime -= AnimDelay;
        }

        mBuffSoundElapsed += Time.deltaTime;
        // The loop sound plays after more than 0.4 s, and the timer resets to 0, dropping the
        // remainder.
        if(mBuffSoundElapsed > 0.4f)
        {
            mBuffSoundElapsed = 0.0f;
            mSoundClipBehaviour.PlaySFX(1);
        }

        // Only the damage tick runs here. Buff is driven by the skill manager list while the
        // player is inside.
        Damage();

        MaintainCurrentTime -= Time.deltaTime;
        if (0 >= MaintainCurrentTime)
        {
            SkillDestroy();
        }

        // Copies both timers to the base class fields on every unpaused step.
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (collision.gameObject.layer == 8 && collision.collider.name.CompareTo("Hitbox") == 0)
        {
            Debug.Log("보호의 영역 안에 있음");
            // Keyed by skill name, so the heal is registered once however often the hitbox enters.
            if (PlayerManager.getInstance().mSkillManager.ActPassiveList.ContainsKey(mSkillInfo.SkillName) == false)
            {
                PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, new System.Action(Buff));
            }
        }
    }
    public void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 8 && collision.collider.name.CompareTo("Hitbox") == 0)
        {
            Debug.Log("보호의 영역에서 나갔음");
            PlayerManager.getInstance().mSkillManager.RemoveActPassiveList(this);
        }
    }
    Dictionary<MonsterMoveColliderChecker, MonsterMoveColliderChecker> mMonsterDotDamge;
    public void OnChildCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            // The monster's checker is both key and value. The exit handler removes it, so a
            // monster is hit only while in contact.
            mMonsterDotDamge.Add(collision.gameObject.GetComponent<MonsterMoveColliderChecker>(), collision.gameObject.GetComponent<MonsterMoveColliderChecker>());
        }

    }
    public void OnChildCollisionStay2D(Collision2D collision)
    {
    }
    public void OnChildCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            mMonsterDotDamge.Remove(collision.gameObject.GetComponent<MonsterMoveColliderChecker>());
        }

    }
}
