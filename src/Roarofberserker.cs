/*
 * Plays a four-frame roar at the player and damages layer-10 monsters that touch a collider placed
 * at the camera's center, then grants an SP recovery and attack buff until MaintainTime runs out.
 * Only if the cast is allowed, Start enables the collider, links it through ColliderBridge, pays
 * MP, mirrors the effect to the player's facing and registers a legend condition. FixedUpdate
 * animates in state 0. On the last frame it switches to state 1, hides the sprite and adds the
 * buff, and shortly afterwards turns the collider off.
 */
using AssetBundles.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;
using Torus;
using UnityEngine;

public class Roarofberserker : SkillBase, IColliderListener
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public float MaintainTime;
    public float AnimDelay;

    private Sprite[] m_AnimSprites;
    private float AnimelapsedTime;
    private int mAniIndex;

    private float MaintainCurrentTime;
    private SpriteRenderer mRenderer;

    private BoxCollider2D mCollider;
        
    private int state;

    void Awake()
    {
        state = 0;

        mRenderer = GetComponent<SpriteRenderer>();
        mCollider = GetComponentInChildren<BoxCollider2D>();

        mAniIndex = 0;

        m_AnimSprites = new Sprite[4];

        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = AssetsLoader.getInstance().LoadAsset<Sprite>
                (string.Format("Skills/Roarofberserker/roarofberserker_{0}", i));
        }

        AnimelapsedTime = 0;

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
        // Each level above 1 takes one second off the cooldown, and mSkillInfo is changed in
        // place.
        mSkillInfo.CoolTime -= 1 * (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1);
    }

    public void Buff()
    {
        int level = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1;
        // At level 5 (index 4) this adds 70 to the SP recovery rate and 28 to the attack rate.
        PlayerManager.getInstance().mSkillManager.SkillBuffRecoverySP_Rate += (50 + level * 5);
        PlayerManager.getInstance().mSkillManager.SkillBuffATK_Rate += (20 + level * 2);
    }

    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        if (SkillCancelCheck() == false) return;

        // The collider stays on from the start of the animation until 0.15 s into state 1.
        mCollider.enabled = true;

        transform.GetComponentInChildren<ColliderBridge>(true).InitChildCollision(this);

        var skill_mp = NeedMp();
        PlayerManager.getInstance().AddMP(-skill_mp);
        transform.position = PlayerManager.getInstance().transform.position;

        if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            // Only the left-facing case is handled; otherwise the prefab's scale is kept.
            transform.localScale = new Vector3(-1, 1, 1);
        }

        // 유니크 지문 추가 - 일섬
        if (LegendOptionManager.instance.isLegendOption("#일섬"))
        {
            LegendOptionManager.instance.AddLegendConditionAdded("#일섬");
        }
        
        mCollider.transform.position = MainCameraManager.instance.transform.position;
        mSoundClipBehaviour.PlaySFX(0);
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;
        
        if (state == 0)
        {
            AnimelapsedTime += Time.deltaTime;
            if (AnimelapsedTime > AnimDelay)
            {
                mAniIndex++;
                if (mAniIndex >= m_AnimSprites.Length)
                {
                    mAniIndex = 0;
                    state = 1;
                    PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, Buff);
                    mRenderer.enabled = false;
                }

                mRenderer.sprite = m_AnimSprites[mAniIndex];

                AnimelapsedTime = 0;
            }
        }
        else if (state == 1)
        {
            // AnimelapsedTime was reset when state 1 began, so this measures the time since the
            // animation ended.
            AnimelapsedTime += Time.deltaTime;
            if (AnimelapsedTime > 0.15f)
            {
                mCollider.enabled = false;
            }

            MaintainCurrentTime -= Time.deltaTime;
            if (MaintainCurrentTime <= 0)
            {
                SkillDestroy();
            }
        }
        
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }

    public void OnChildCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            // TotalATK × 3 goes in the second argument, unlike the defense- and MP-based skills,
            // which use the third.
            collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int) PlayerManager.getInstance().GetLevel(), PlayerManager.getInstance().TotalATK * 3,
                    0, 0, PlayerManager.getInstance().TotalACC, false, 1);
        }
    }

    public void OnChildCollisionStay2D(Collision2D collision)
    {
    }
    public void OnChildCollisionExit2D(Collision2D collision)
    {
    }
}
