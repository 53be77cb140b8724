/*
 * Plays a four-frame explosion at the player's position and damages layer-10 monsters that collide
 * with it. Init fixes the damage from the player's total MP and from two skill levels before the
 * blast. If the cast is allowed, Start pays the MP, shakes the camera and plays two sounds.
 * FixedUpdate ends the skill once the last frame has passed.
 */
using AssetBundles.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;
using Torus;
using UnityEngine;

public class Extinctionexplosion : SkillBase
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public float AnimDelay;

    private Sprite[] m_AnimSprites;
    private float AnimelapsedTime;
    private int mAniIndex;

    private SpriteRenderer mRenderer;

    private int state;

    private double damage;
    private double stumble;

    void Awake()
    {
        state = 0;

        mRenderer = GetComponent<SpriteRenderer>();


        mAniIndex = 0;

        m_AnimSprites = new Sprite[4];

        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = AssetsLoader.getInstance().LoadAsset<Sprite>
                (string.Format("Skills/Extinctionexplosion/extinctionexplosion_{0}", i));
        }

        AnimelapsedTime = 0;
    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY);
        return PLAYERSTATE.STATE_CRY;
    }

    public override void Init()
    {
        var visionmissile_lv = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionmissile") - 1;
        // Worked example: TotalMP 1000 with Visionmissile at level 6 gives 1000 × 1.2 = 1200; this
        // skill at level 6 then multiplies by 2 + 5 × 0.2 = 3 for 3600, and the legend option
        // below raises that by half to 5400.
        damage = (double) PlayerManager.getInstance().TotalMP * (1 + 0.04 * visionmissile_lv);
        var add = 2d + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.2;
        damage *= add;

        // 장비, 유니크 지문 추가 - 불안정 마석의 반지 체크
        if (LegendOptionManager.instance.isLegendOption("#불안정 마석의 반지"))
        {
            damage = damage + damage * 0.5;
        }
        
        // With zero stumble, the stumble argument of every hit is 0.
        stumble = 0;
    }

    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        if (SkillCancelCheck() == false) return;

        var number_needMp = NeedMp();
        PlayerManager.getInstance().AddMP(-number_needMp);
        transform.position = PlayerManager.getInstance().transform.position;
        MainCameraManager.instance.CameraShake(0.5f, 0.15f);
        mSoundClipBehaviour.PlaySFX(0);
        mSoundClipBehaviour.PlaySFX(1);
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
                    // The index is set back to 0 first, so the sprite assignment that still
                    // follows stays in range.
                    SkillDestroy();
                }

                mRenderer.sprite = m_AnimSprites[mAniIndex];

                AnimelapsedTime = 0;
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            // Uses the damage fixed in Init, passed as the third argument; each collision that
            // enters counts as one hit.
            collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int) PlayerManager.getInstance().GetLevel(), 0,
                    damage, PlayerManager.getInstance().TotalStumblePower * (stumble * 0.01),
                    0, false, 6);
        }
    }
}
