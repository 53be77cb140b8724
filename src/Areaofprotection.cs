/*
 * A timed area skill: casting spends MP, moves the effect to the player and sets a defense bonus
 * from the skill level. While the player's hitbox is inside its collider, Buff is registered in
 * the skill manager's active passive list, and it is removed again on exit. FixedUpdate loops an
 * eight-frame sprite animation and counts down the remaining time, calling SkillDestroy at zero.
 * Each unpaused tick it also copies both timers into the base-class fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Areaofprotection : SkillBase
{
    SoundClipBehaviour mSoundClipBehaviour;
    public float MaintainTime;           //스킬 유지시간
    public float AnimDelay;              //애니메이션 딜레이

    private Sprite[] m_AnimSprites;     //스플 애니메이션 이미지
    private float AnimelapsedTime;       //애니메이션 딜레이 시간체크
    private int mAniIndex;              //현재 애니메이션 인덱스
    private float MaintainCurrentTime;  //스킬 유지시간 체크

    private SpriteRenderer mRenderer;
    private double defBuff;
    private double AddBuff;

    /// <summary>
    /// The idle and cry1 states are pushed onto the player only when Guardian is not in use; the
    /// returned state tells the caller which state was chosen.
    /// </summary>
    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {//**가디언은 계속 포스지 상태여야 함으로 상태를 미리 검사해야함
        if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Guardian"])
        {
            return PLAYERSTATE.STATE_GUARD;
        }
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE, false);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY1, false);
        return PLAYERSTATE.STATE_CRY1;
    }

    void Awake()
    {        
         mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mRenderer = GetComponent<SpriteRenderer>();

        mAniIndex = 0;

        // Frames are loaded once, as indices 0 to 7 from the Skills/Areaofprotection folder, and
        // FixedUpdate wraps mAniIndex over this length.
        m_AnimSprites = new Sprite[8];
        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>(string.Format("Skills/Areaofprotection/areaofprotection_{0}", i));
        }

        AnimelapsedTime = 0;
    }

    void Start()
    {
        // On a rejected cast, no MP is spent and defBuff keeps its default of 0, so Buff would add
        // nothing.
        if (SkillCancelCheck() == false) return;     //시전중인 스킬 체크후 중복시 취소

        PlayerManager.getInstance().AddMP(-NeedMp());
        transform.position = PlayerManager.getInstance().transform.position;

        AddBuff = 0;
        int SkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName, false) - 1;

        // The skill level is zero-based here: level 1 gives 15, and level 5 gives 15 + 4 * 0.5 =
        // 17.
        defBuff = 15 + SkillLevel * 0.5;
        mSoundClipBehaviour.PlaySFX(0);
    }

    /// <summary>
    /// Runs through the active passive list and adds defBuff, scaled up by AddBuff percent, to both
    /// the physical and the magic defense rate; with defBuff 17, AddBuff 0 adds 17 to each, while
    /// AddBuff 20 would add 17 + 3.4 = 20.4.
    /// </summary>
    public void Buff()
    {        
        PlayerManager.getInstance().mSkillManager.SkillBuffDEF_Rate += (defBuff + defBuff * (AddBuff * 0.01));
        PlayerManager.getInstance().mSkillManager.SkillBuffMagicDEF_Rate += (defBuff + defBuff * (AddBuff * 0.01));
    }

    public override void Init()
    {
        // Until this runs, MaintainCurrentTime is 0, so any FixedUpdate tick before it would end
        // the skill at once.
        MaintainCurrentTime = MaintainTime;
    }
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        AnimelapsedTime += Time.deltaTime;

        // A frame advances once per AnimDelay seconds of unpaused time, and the index wraps from 7
        // back to 0, so the area keeps looping for its whole duration.
        if (AnimelapsedTime > AnimDelay)
        {
            mAniIndex++;
            if (mAniIndex >= m_AnimSprites.Length)
            {
                mAniIndex = 0;
            }
            mRenderer.sprite = m_AnimSprites[mAniIndex];

            AnimelapsedTime = 0f;
        }

        MaintainCurrentTime -= Time.deltaTime;


        if (MaintainCurrentTime <= 0)
        {
            SkillDestroy();
        }

        // Both timers are copied after the destroy check, on every unpaused tick.
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Only a layer-8 object whose collider is named Hitbox counts; the ContainsKey check,
        // keyed by skill name, stops repeated enters from adding a second entry.
        if (collision.gameObject.layer == 8
            && collision.collider.name.CompareTo("Hitbox") == 0)
        {
            Debug.Log("보호의 영역 안에 있음");
            if (!PlayerManager.getInstance().mSkillManager.ActPassiveList.ContainsKey(mSkillInfo.SkillName))
            {
                PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, new System.Action(Buff));
            }
        }
    }
    public void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 8
            && collision.collider.name.CompareTo("Hitbox") == 0)
        {
            Debug.Log("보호의 영역에서 나갔음");
            // Removal is keyed by this instance, whereas the add check above is keyed by the skill
            // name.
            PlayerManager.getInstance().mSkillManager.RemoveActPassiveList(this);
        }
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
    }
}
