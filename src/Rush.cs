using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dash skill. It runs a charge state (State 0) until it hits a wall, loses ground or passes 0.6
/// seconds, then a finish state (State 1) that spawns the follow-up or returns to idle.
/// </summary>
public class Rush : SkillBase
{
    //전문적인 사운드 효과를 위한 클래스
    SoundClipBehaviour mSoundClipBehaviour;



    public float Speed;

    private Vector3 mPos;

    private Vector3 mPosBojung;

    private Vector3 mRayPos;

    private Vector3 mOriginPos;
    //이동할 수평 거리
    private float MoveX;
    //이동해야할 방향 백터 (돌진을 시작했을 때, 플레이어가 바라보고 있는 방향을 기준으로 한다.)
    private Vector2 MoveVec;
    //화살표
    private float Arrow;
    //애니메이션을 실행해줄 플레이어 애니메이션 클래스.
    private PlayerAnimation mAnimation;
    //수직으로 레이저발사
    private RaycastHit2D Ray;
    //전방 아래쪽으로 레이저발사
    private RaycastHit2D Ray_Monster;
    //정면방향으로 레이저발사
    private RaycastHit2D Ray_Foward;
    //하방체크 레이 방향 백터
    private Vector2 mDownVec;
    //레이캐스트로 체크할 때 검사할 오브젝트들
    public LayerMask RayMask;
    //스킬이 지금 어떤 상황인지 나타태는 변수.
    //0 = 돌진중
    //1 = 잠시대기
    int State;

    //돌진기에 피해를 입힐 몬스터 리스트
    //돌진기의 몬스터 기절을 위한 효과.
    List<Transform> mHitList;

    //돌진기 몬스터 기절 수치.
    int StumbleAdd;
    public override void Init()
    {
        //스킬별로 쿨다운을 다르게 해야함.
        mSkillInfo.CoolTime -= 0.5f * (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1);
        // The stumble value starts at 5 and adds 1 per level above 1, so level 3 gives 7.
        StumbleAdd = 5 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1);

        mHitList = new List<Transform>();

        State = 0;
        mDownVec = new Vector2(0, -1);
        mPos = PlayerManager.getInstance().transform.position;




        // Arrow stays 0 when localScale.x is exactly 0, and then every ray below points straight
        // down or has no length.
        if (PlayerManager.getInstance().transform.localScale.x > 0)
        {
            mPosBojung = new Vector3(0.7f, 0, 0);
            Arrow = 1;
        }
        else if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            mPosBojung = new Vector3(-0.7f, 0, 0);
            Arrow = -1;
        }

        mAnimation = PlayerManager.getInstance().GetComponent<PlayerAnimation>();
        mOriginPos = mPos;
        // The skill object starts on the player. Later the player follows mPos and the skill sits
        // mPosBojung ahead of it.
        this.transform.position = mPos;
        MoveVec = Vector2.zero;
    }
    void Start()
    {
        // A repeat that isn't allowed destroys this copy here, before the MP cost below is charged.
        if (SkillCancelCheck() == false) return;

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        PlayerManager.getInstance().AddMP(-NeedMp());
        //사운드 출력
        mSoundClipBehaviour.PlaySFX(0);
    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_RUSH);
        return PLAYERSTATE.STATE_RUSH;
    }
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;

        //돌진기 발동중일 때
        if (State == 0)
        {
            // This is set again every physics step so other state changes can't end the dash
            // animation while it is charging.
            mAnimation.SetState(PLAYERSTATE.STATE_RUSH, true, true);
            //플레이어의 예정 좌표를 계산한다.
            mRayPos = mPos;
            // The ground ray starts 0.4 ahead and 0.75 up and is 1.0 long, so it only finds ground
            // down to 0.25 below the player's feet.
            mRayPos.x += 0.4f * Arrow;
            mRayPos.y = mPos.y + 0.75f;

            Ray = Physics2D.Raycast(mRayPos, Vector2.down, 1.0f, RayMask);//레이를 쏴보자.

            // The monster ray is 0.5 further ahead, at 0.9 in total, and is 1.5 long. That is
            // where dragged monsters get placed.
            mRayPos.x += 0.5f * Arrow;
            mRayPos.y = mPos.y + 0.75f;
            Ray_Monster = Physics2D.Raycast(mRayPos, Vector2.down, 1.5f, RayMask);//레이를 쏴보자.



            //정면 레이
            mRayPos.x = mPos.x;
            mRayPos.y = mPos.y + 0.5f;
            // The forward ray starts at the player's x, 0.5 up, and reaches 5 units in the facing
            // direction.
            Ray_Foward = Physics2D.Raycast(mRayPos, Vector2.right * Arrow, 5.0f, RayMask);//레이를 쏴보자.
            //체크해야하는 레이의 객체가 감지되었는지 체크한다.
            //제한거리는 임의로 지정함.
            //몬스터에게 돌진한다



            if (Ray_Foward.transform != null)
            {
                // A wall with a purely horizontal normal closer than 0.5 stops the dash. Slopes
                // have a nonzero y normal and don't stop it.
                if (Ray_Foward.normal.y == 0.0f && Ray_Foward.distance < 0.5f)
                {

                    MoveVec = Vector2.zero;
                    State = 1;
                    //충돌하면 멈추고 State =1
                }
            }







            if (Ray.transform != null)
            {
                // Ray.distance is always below 1.0 when the ray hits, because that is its length,
                // so this else branch never runs. A miss ends the dash in the outer else.
                if (Ray.distance < 1.0f)
                {
                    // The player moves toward the ground point ahead, so it follows slopes up or
                    // down.
                    MoveVec = new Vector2(Ray.point.x - mPos.x, Ray.point.y - mPos.y);
                }
                else
                {
                    MoveVec = Vector2.zero;
                    State = 1;

                }
            }
            else
            {
                MoveVec = Vector2.zero;
                State = 1;
            }


            // MoveX counts elapsed seconds, not distance. It uses Time.deltaTime inside
            // FixedUpdate, which is the fixed step.
            MoveX += Time.deltaTime;


            MoveVec = MoveVec.normalized;

            // The skill object is placed one unit ahead along the normalized move direction. When
            // stopped, that offset is zero.
            mPosBojung.x = MoveVec.x * 1;
            mPosBojung.y = MoveVec.y * 1;

            //0.6초가 지났으면 State = 1로 넘김.
            if (MoveX > 0.6f)
            {
                State = 1;
            }
            mPos.x += MoveVec.x * Time.deltaTime * Speed;
            mPos.y += MoveVec.y * Time.deltaTime * Speed;

            // Both positions are set directly, not through physics, so the player can only go
            // where the ray checks allowed.
            this.transform.position = mPos + mPosBojung;
            PlayerManager.getInstance().transform.position = mPos;

            //벽에 부딪히거나 착지할 곳이 없지 않는한 계속 돌진하도록 조정.
            //정면방향에 오브젝트가 없고 플레이어가 땅과 멀지 않으면 현재 이동 방향을 기준으로 이동한다.


            //맞힌 몬스터를 땅 위로 올려준다.
            if (mHitList.Count > 0)
            {

                for (int i = 0; i < mHitList.Count; i++)
                {
                    //만약 전방 아래로 쏜 레이에 바닥이 감지되고, 정면방향에 가까운 벽이 없을 시
                    if (Ray_Monster.transform != null && Ray_Monster.distance < 1.5f)
                    {

                        if (Ray_Foward.transform != null)
                        {

                            if (Ray_Foward.normal.y == 0.0f)
                            {
                                if (Ray_Foward.distance >= 1.0f)
                                {
                                    mHitList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블);
                                    mHitList[i].transform.position = Ray_Monster.point;
                                }
                            }
                            else
                            {
                                mHitList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블);
                                mHitList[i].transform.position = Ray_Monster.point;
                            }
                        }
                        else
                        {

                            mHitList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블);
                            mHitList[i].transform.position = Ray_Monster.point;
                        }

                    }
                }

            }

        }
        else if (State == 1)
        {

            //돌진기 끝났음을 알림.
            //보조기술이 배우는 단계라면 즉시 발동시킨다.
            if (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Rushattack") > 0)
            {
                // The follow-up strike is loaded by name from "Skills/Rushattack" and gets Init
                // before it starts, because Init sets the player reference and the collider that
                // Start and collisions use.
                SkillBase rushAttackPrefab = Torus.AssetsLoader.getInstance().LoadAsset<SkillBase>("Skills/" + "Rushattack");
                SkillBase rushAttack = Instantiate<SkillBase>(rushAttackPrefab);
                rushAttack.Init();
            }
            else
            {

                mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
            }
            // Runs in the same step as the spawn, which clears isSkillUsing and destroys this
            // dash.
            SkillDestroy();

        }



    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (State == 0)
        {
            // Layer 10 is the monster layer, as the MonsterInfo lookups above expect. Hits only
            // count while charging. The same monster can be added more than once if it collides
            // again.
            if (collision.gameObject.layer == 10)
            {

                mHitList.Add(collision.transform);

            }
        }
    }
}
