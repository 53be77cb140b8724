/*
 * Shows an 11-frame effect. On the last frame it enables a collider centered on the camera that
 * damages layer-10 monsters by the player's defense, shakes the camera, and applies a defense-rate
 * buff that scales with the stack count. After the first animation the skill can be recast:
 * ReiterationSkill raises the stack (capped at 3), pays MP again and calls Init to restart the
 * animation and timers. FixedUpdate walks three states: 0 animates, 1 fades the effect while the
 * collider is live, and 2 waits hidden until the maintain countdown ends. A map change jumps
 * straight to state 2 and freezes the countdown.
 */
using AssetBundles.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;
using Torus;
using UnityEngine;

public class Greatsacrifice : SkillBase, IColliderListener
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

    private float Alpha;
    public float AlphaElapsed;
    private float AlphaElapsedCurrent;

    public float DamageAdd;
    
    private BoxCollider2D mCollider;
    
    void Awake()
    {
        mCollider = GetComponentInChildren<BoxCollider2D>();
        mRenderer = GetComponent<SpriteRenderer>();
        m_AnimSprites = new Sprite[11];
        for (int i = 0; i < m_AnimSprites.Length; i++)
        {
            m_AnimSprites[i] = AssetsLoader.getInstance().LoadAsset<Sprite>
                (string.Format("Skills/Greatsacrifice/greatsacrifice_{0}", i));
        }

        // 카메라 위치에 이펙트 출력(카메라에 붙여둠)
        transform.position = MainCameraManager.instance.transform.position;
        
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        // While Guardian is in use, the player's animation is left unchanged and the guard state
        // is reported instead.
        if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Guardian"])
            return PLAYERSTATE.STATE_GUARD;

        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CRY1);
        return PLAYERSTATE.STATE_CRY1;
    }

    public override void Init()
    {
        if (mCollider != null)
        {    
            mCollider.enabled = false;
        }

        if (mRenderer != null)
        {    
            mRenderer.sprite = m_AnimSprites[0];
            mRenderer.enabled = true;
            mRenderer.color = new Color(1,1,1,1);
        }
        
        state = 0;
        transform.position = PlayerManager.getInstance().transform.position;
        // The effect sits on the player, but the hit collider is moved to the camera's center.
        mCollider.transform.position = MainCameraManager.instance.transform.position;

        // Level 1 gives 2.0 and each further level adds 0.1, so level 11 gives 3.0.
        DamageAdd = 2f + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.1f;
        AlphaElapsedCurrent = AlphaElapsed;
        // Both start at AlphaElapsed, so the fade ratio in state 1 runs from 1 down to 0.
        Alpha = AlphaElapsed;
        mAniIndex = 0;
        AnimelapsedTime = 0;
        MaintainCurrentTime = MaintainTime;
    }

    void Start()
    {
        transform.GetComponentInChildren<ColliderBridge>(true).InitChildCollision(this);
        PlayerManager.getInstance().AddMP(-NeedMp());
        // 플레이어 위치에 이펙트 출력
        transform.position = PlayerManager.getInstance().transform.position;
        // 모션 쓰레드 이슈로 화면 가운데에 콜라이더 생성 - mCollider는 프라이빗 변수
        mCollider.transform.position = MainCameraManager.instance.transform.position;
        // The first cast starts the stack at 1, and ReiterationSkill raises it from there.
        Reiteration = 1;
        mSoundClipBehaviour.PlaySFX(0);
    }

    public void Buff()
    {
        int level = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1;
        // The defense rate grows with the stack: 5, 10 or 15.
        PlayerManager.getInstance().mSkillManager.SkillBuffDEF_Rate += 5 * Reiteration;
    }


    // 재사용 함수 - 파티클 쪽에서 호출
    public override bool ReiterationSkill()
    {
        // Recasting is refused until the first animation has finished.
        if (state == 0)
            return false;

        // MP is paid on every accepted recast, even when the stack is already 3: it goes to 4 and
        // is then clamped back to 3.
        Reiteration++;
        PlayerManager.getInstance().AddMP(-NeedMp());
        if (Reiteration > 3)
            Reiteration = 3;
        // Init resets the state to 0, so the animation replays and the buff icon number is
        // refreshed when it ends.
        Init();
        mSoundClipBehaviour.PlaySFX(0);
        return true;
    }

    void FixedUpdate()
    {
        // This is checked before the pause flag, and while the map changes the whole tick returns,
        // so no timer runs.
        if (MainSystem.instance.ChangingMap)
        {
            if (Reiteration > 0 && state < 2)
            {
                mCollider.enabled = false;
                mRenderer.enabled = false;
                state = 2;
            }

            return;
        }
        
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
                    mAniIndex = m_AnimSprites.Length - 1;
                    state = 1;
                    mCollider.enabled = true;

                    // The buff is registered only on the first stack; later stacks change what
                    // Buff adds through Reiteration rather than adding a second entry.
                    if (Reiteration < 2)
                    {
                        PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, Buff);
                    }

                    mBuffIcon.SetNumber(Reiteration);

                    MainCameraManager.instance.CameraShake(0.2f, 0.5f);
                }

                mRenderer.sprite = m_AnimSprites[mAniIndex];

                AnimelapsedTime = 0;
            }
        }
        else if (state == 1)
        {
            // With AlphaElapsed at 0.5, alpha is 0.5 after 0.25 s, and the effect and collider are
            // gone after 0.5 s.
            AlphaElapsedCurrent -= Time.deltaTime;
            if (AlphaElapsedCurrent <= 0)
            {
                mCollider.enabled = false;
                mRenderer.enabled = false;
                state = 2;
            }
            else
            {
                mRenderer.color = new Color(1, 1, 1, AlphaElapsedCurrent / Alpha);
            }
            
            // The maintain countdown runs in both states 1 and 2, so its length is measured from
            // the end of the animation, not from the fade.
            MaintainCurrentTime -= Time.deltaTime;
            if (MaintainCurrentTime <= 0)
            {
                SkillDestroy();
            }
        }
        else if (state == 2)
        {
            MaintainCurrentTime -= Time.deltaTime;
            if (MaintainCurrentTime <= 0)
            {
                SkillDestroy();
            }
        }
        
        MaintainTime_Base = MaintainTime;
        MaintainCurrentTime_Base = MaintainCurrentTime;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
    }
    
    public void OnChildCollisionEnter2D(Collision2D collision)
    {
        //알파값만큼 활성화 되는 충돌체 콜라이더
        if (state == 1 && AlphaElapsed > 0.1f)
            if (collision.gameObject.layer == 10)
            {
                // Hits only in state 1 and only when the configured fade time AlphaElapsed exceeds
                // 0.1 s; damage is TotalDEF × DamageAdd, for example 500 × 2.5 = 1250.
                collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                    .Hit((int) PlayerManager.getInstance().GetLevel(), 0,
                        (double) PlayerManager.getInstance().TotalDEF * DamageAdd, 0, (double) PlayerManager.getInstance().TotalACC, false, 1);
            }
    }
    
    public void OnChildCollisionStay2D(Collision2D collision)
    {
    }
    
    public void OnChildCollisionExit2D(Collision2D collision)
    {
    }
}
