/*
 * Spawns a short-lived hit box at the player that stuns and damages monsters it touches, then
 * removes itself. Init must be called right after instantiation, before Start runs, because Start
 * uses the animation component that Init fetches. FixedUpdate counts only unpaused time and
 * destroys the object once that passes 0.1 seconds.
 */
using UnityEngine;

public class Rushattack : SkillBase {
    //전문적인 사운드 효과를 위한 클래스
    SoundClipBehaviour mSoundClipBehaviour;

    //공격 판정 콜라이더
    BoxCollider2D Collider;

    float ElapsedTime;
    //애니메이션을 실행해줄 플레이어 애니메이션 클래스.
    private PlayerAnimation mAnimation;

    private double AtkAdd;
    public override void Init()
    {
        // The damage multiplier starts at 0.8 at level 1 and rises 0.1 per level, so level 3 gives
        // 0.8 + 2 * 0.1 = 1.0.
        AtkAdd = 0.8 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.1;
        ElapsedTime = 0.0f;
        this.transform.position = PlayerManager.getInstance().transform.position;


        Collider = GetComponent<BoxCollider2D>();
        Collider.size = new Vector2(StaticsSettings.ATTACKRANGE, 1.0f);


        if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }


        // Offsetting by half the width puts the box's back edge at the player, so it reaches
        // forward only. The mirrored scale set above flips it to the left.
        Collider.offset = new Vector2(StaticsSettings.ATTACKRANGE * 0.5f, 0.5f);
        Collider.enabled = true;

        mAnimation = PlayerManager.getInstance().GetComponent<PlayerAnimation>();


    }

    // Use this for initialization
    void Start () {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        //플레이어가 돌진공격 애니메이션
        mAnimation.SetState(PLAYERSTATE.STATE_RUSHATTACK);
        //사운드 출력
        mSoundClipBehaviour.PlaySFX(0);
    }
	
	void FixedUpdate () {
        if (MainSystem.instance.GamePaused)
            return;

        ElapsedTime += Time.deltaTime;

        if (ElapsedTime > 0.1f)
        {
            //0.1초 동안만 활성화된 이후 콜라이더 삭제
            Object.DestroyObject(gameObject);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            collision.gameObject.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블);
            // Damage passed in is the player's total attack times AtkAdd.
            collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit((int)PlayerManager.getInstance().GetLevel(),
                            (double)PlayerManager.getInstance().TotalATK * AtkAdd,
                            0,
                            (double)PlayerManager.getInstance().TotalStumblePower,
                            (double)PlayerManager.getInstance().TotalACC,
                            true,
                            1,
                            0);
        }
    }
}
