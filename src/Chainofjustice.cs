/*
 * Runs a chain-thrust skill as a FixedUpdate state machine. It starts at the player's position and
 * facing, winds up (state 0), slides the chain sprite forward (1), holds it (2), retracts it (3),
 * then runs two timed tails (4 and 5) before SkillDestroy. Layer-10 monsters touching the child
 * collider reach OnChildCollisionEnter2D through ColliderBridge and are collected in mGrabList.
 * While the chain is out, each monster the chain edge has passed is hit once. Without the "#복수의
 * 반지" legend option, grabbed monsters are kept in a forced stumble and dragged back with the chain
 * edge during retraction, clamped by raycasts against walls and floor. With the option they are
 * only hit, and the tail is shorter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chainofjustice : SkillBase, IColliderListener
{
    private SoundClipBehaviour mSoundClipBehaviour;

    //Raycast Mask
    public LayerMask mRayhitMask;

    //Hit된 적을 담을 List
    private List<Transform> mGrabList;
    //Hit된 적을 제트프락?으로 옮길때 일단 저장해뒀다가 옮기고 지우기 위한 List
    private List<Transform> mGrabListDelete;
    //넉다운 상태에서 반복 데미지 입히지 않기 위해 중복 체크용 List
    private Dictionary<Transform, bool> mGrabHitList;

    //복수의 반지 중첩 방지 List
    private List<MonsterInfo> mDefDownCondition;

    public Transform mCollider;

    /// <summary>
    /// Speeds in local units per second. They add to and subtract from MoveX in states 1 and 3.
    /// </summary>
    public float FowardChainSpeed;
    public float BackwardChainSpeed;
    
    private SpriteRenderer mRenderer;
    private Vector3 mOriginPos;
    /// <summary>
    /// The chain sprite's offset from mOriginPos along local x, kept between 0 and mMoveLen. The
    /// object is mirrored when the player faces left, so a positive offset always extends in the
    /// facing direction.
    /// </summary>
    private float MoveX;

    /// <summary>
    /// Phase of the skill: 0 wind-up, 1 throw, 2 hold, 3 retract, 4 and 5 tail timers before
    /// destruction.
    /// </summary>
    private int State;
    public float WaitTime;
    private float WaitCurrentTime;
    /// <summary>
    /// One countdown reused by three phases: the 0.15 s wind-up in state 0, then the state 4 tail,
    /// then the state 5 delay.
    /// </summary>
    private float PlayerAnimWaitTime;

    private float Arrrow;

    /// <summary>
    /// Fraction of TotalDEF used by the plain hit. Start sets it to 0.15 at skill level 1 plus 0.01
    /// per extra level, so level 6 gives 0.20.
    /// </summary>
    private double Damage;

    private float mMoveLen;

    private PlayerAnimation mAnimation;
    //적을 잡을 쇠사슬이 그려지는 좌표
    public Transform mChainEdge;
    //쇠사슬 최대 길이 알아내기 위한 창끝 좌표
    public Transform mLastPosX;

    private float test = 0;    
    // Use this for initialization

    void Awake()
    {
        // Creates the per-cast collections and starts the wind-up that state 0 counts down before
        // the chain is thrown.
        mDefDownCondition = new List<MonsterInfo>();
        mGrabList = new List<Transform>();
        mGrabListDelete = new List<Transform>();
        mGrabHitList = new Dictionary<Transform, bool>();
        PlayerAnimWaitTime = 0.15f;
        State = 0;

        mRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        
        // With the legend option only the chain sprite asset changes here. The rest of Awake is
        // the same for both variants.
        if(LegendOptionManager.instance.isLegendOption("#복수의 반지"))
        {
            mRenderer.sprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Chainofjustice/chainofjustice_1");
        }

        // The sprite's resting local position. States 1 and 3 place the sprite at this x plus
        // MoveX, so MoveX 0 returns it home.
        mOriginPos = mRenderer.transform.localPosition;
        MoveX = 0;
        // State 2 holds for the inspector WaitTime. A WaitTime of 0 lets state 2 pass on its first
        // step.
        WaitCurrentTime = WaitTime;
    }

    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mAnimation = PlayerManager.getInstance().GetComponent<PlayerAnimation>();
        // Registers this skill with the child collider's bridge so its contacts arrive at
        // OnChildCollisionEnter2D.
        mCollider.transform.GetComponent<ColliderBridge>().InitChildCollision(this);
        transform.position = PlayerManager.getInstance().transform.position;
        // Copies the player's facing. A negative player x-scale mirrors this object, which flips
        // the sprite's travel and the edge comparisons in FixedUpdate.
        if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            Arrrow = -1;
        }
        else Arrrow = 1;

        PlayerManager.getInstance().AddMP(-NeedMp(), false);

        // Example: skill level 1 gives 0.15 and level 11 gives 0.25, used as a multiple of
        // TotalDEF in AttackDamage.
        Damage = 0.15 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1) * 0.01;
    }

    /// <summary>
    /// Passes the player through STATE_IDLE, enters STATE_CHAINTHRUST, and returns that state to
    /// the caller.
    /// </summary>
    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {

        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_CHAINTHRUST);
        return PLAYERSTATE.STATE_CHAINTHRUST;
    }

    /// <summary>
    /// Applies one Hit to the monster with the player's level. With the legend option, the third
    /// argument is TotalDEF times skill level times 0.02 (level 5 gives 10% of DEF), the fourth is
    /// 1.5% of DEF, and the last is 6. Otherwise, the 정의의사슬방어력감소 condition is set for 5 first, the
    /// second argument is TotalDEF times Damage, TotalACC is passed, and the last is 3.
    /// </summary>
    private void AttackDamage(Transform monster)
    {
        //복수의 반지
        if(LegendOptionManager.instance.isLegendOption("#복수의 반지"))
        {
            int mSkillLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName);
            monster.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int)PlayerManager.getInstance().GetLevel(),
                    0,
                    PlayerManager.getInstance().TotalDEF * (mSkillLevel * 0.02),
                    PlayerManager.getInstance().TotalDEF * 0.015,
                    0,
                    false,
                    6
                    );
        }
        else //기존 연쇄처형
        {
            monster.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.정의의사슬방어력감소, 5);
            monster.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int)PlayerManager.getInstance().GetLevel(),
                    PlayerManager.getInstance().TotalDEF * Damage,
                    0,
                    0,
                    PlayerManager.getInstance().TotalACC,
                    false,
                    3
                    );

        }        
    }    

    void FixedUpdate()
    {
        // Paused steps return at once, so every timer and the chain position freeze.
        if (MainSystem.instance.GamePaused == true)
            return;

        // Contact effects for states 1 to 3 run before the state switch below, so a monster is
        // affected in the same step a state changes.
        if (State >= 1 && State < 4)
        {
            // During throw and hold, a monster counts as reached only after the chain edge has
            // passed it. Facing left that means edge x is at or left of the monster; facing right,
            // at or right of it.
            if (State <= 2)
            {
                if (transform.localScale.x < 0)
                {
                    for (int i = 0; i < mGrabList.Count; i++)
                    {
                        if (mChainEdge.position.x <= mGrabList[i].position.x)
                        {                            
                            // The 0.25 s stumble is renewed every fixed step, so it lasts as long
                            // as the chain edge stays past the monster.
                            if(!LegendOptionManager.instance.isLegendOption("#복수의 반지"))
                            {
                                //스턴 시도
                                mGrabList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블, 0.25f);
                            }

                            //데미지
                            if (!mGrabHitList.ContainsKey(mGrabList[i]))
                            {
                                // The ContainsKey check above limits this to one hit per monster
                                // per cast. The key is added right after the hit.
                                AttackDamage(mGrabList[i]);
                                mGrabHitList.Add(mGrabList[i], true);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < mGrabList.Count; i++)
                    {
                        if (mChainEdge.position.x >= mGrabList[i].position.x)
                        {
                            if(!LegendOptionManager.instance.isLegendOption("#복수의 반지"))
                            {
                                //스턴 시도
                                mGrabList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블, 0.25f);
                            }

                            //데미지
                            if (!mGrabHitList.ContainsKey(mGrabList[i]))
                            {
                                AttackDamage(mGrabList[i]);
                                mGrabHitList.Add(mGrabList[i], true);
                            }
                        }
                    }
                }
            }
            else if(!LegendOptionManager.instance.isLegendOption("#복수의 반지"))//스턴 상태 나머지
            {
                // During retraction, every grabbed monster is kept stumbled whatever its position,
                // because it is being dragged.
                for (int i = 0; i < mGrabList.Count; i++)
                {
                    //스턴 시도
                    mGrabList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블, 0.25f);
                }
            }
        }
        // The collider stays disabled in wind-up, so nothing can be grabbed before the throw.
        if (State == 0)
        {
            if (mCollider.GetComponent<BoxCollider2D>().enabled)
                mCollider.GetComponent<BoxCollider2D>().enabled = false;

            PlayerAnimWaitTime -= Time.deltaTime;
            // When the wind-up ends, the throw sound plays, the chain length is fixed and the
            // sprite is shown.
            if (0f >= PlayerAnimWaitTime)
            {
                State = 1;
                mSoundClipBehaviour.PlaySFX(0);
                test = 0;

                Vector2 dir = Vector2.right;
                Vector2 pos = transform.position;
                pos.y += 0.4f;

                if (transform.localScale.x < 0)
                {
                    dir.x = -1;
                }
                // Fixed reach in local units. With FowardChainSpeed 23, MoveX reaches it in 0.25 s
                // of steps.
                mMoveLen = 5.75f;
                mRenderer.gameObject.SetActive(true);
            }
        }
        else if (State == 1)
        {
            // Grabbing starts with the throw. OnChildCollisionEnter2D also ignores contacts while
            // State is 0.
            if (!mCollider.GetComponent<BoxCollider2D>().enabled)
                mCollider.GetComponent<BoxCollider2D>().enabled = true;

            // MoveX is clamped to mMoveLen. The step that reaches it switches to the hold state.
            MoveX += FowardChainSpeed * Time.deltaTime;
            if (MoveX >= mMoveLen)
            {
                MoveX = mMoveLen;
                State = 2;
            }
            mRenderer.transform.localPosition = new Vector3(mOriginPos.x + MoveX, mOriginPos.y, mOriginPos.z);


        }
        else if (State == 2) //쇠사슬 던진 상태, BackwardState전 유예 시간상태
        {            
            WaitCurrentTime -= Time.deltaTime;
            if (0f >= WaitCurrentTime)
            {
                State = 3;
            }
        }
        else if (State == 3) //쇠사슬 은퇴상태
        {
            // With the legend option the chain only retracts. At MoveX 0 the tail timer is 0, so
            // states 4 and 5 each pass after one step and the skill is destroyed.
            if (LegendOptionManager.instance.isLegendOption("#복수의 반지"))//복수의 반지
            {
                MoveX -= BackwardChainSpeed * Time.deltaTime;
                if (0f > MoveX)
                {

                    MoveX = 0f;
                    State = 4;
                    PlayerAnimWaitTime = 0.0f;
                    // Resets the player animation, then replays chain-thrust with the extra
                    // arguments shown.
                    mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                    mAnimation.SetState(PLAYERSTATE.STATE_CHAINTHRUST, false, false, 0, 3);
                }

                mRenderer.transform.localPosition = new Vector3(mOriginPos.x + MoveX, mOriginPos.y, mOriginPos.z);
            }
            else//원래 연쇄처형
            {
                MoveX -= BackwardChainSpeed * Time.deltaTime;
                if (0f > MoveX)
                {

                    MoveX = 0f;
                    State = 4;
                    // A 0.25 s tail in state 4, during which grabbed monsters stay stumbled before
                    // state 5 releases them.
                    PlayerAnimWaitTime = 0.25f;
                    mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                    mAnimation.SetState(PLAYERSTATE.STATE_CHAINTHRUST, false, false, 0, 3);

                    // The result includes this transform itself, which is skipped. Only the
                    // children (sprite and collider) are destroyed, and the skill object lives on
                    // through states 4 and 5.
                    Transform[] list = GetComponentsInChildren<Transform>();
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (transform.Equals(list[i]) == false)
                        {
                            DestroyObject(list[i].gameObject);
                            
                        }
                    }
                }

                mRenderer.transform.localPosition = new Vector3(mOriginPos.x + MoveX, mOriginPos.y, mOriginPos.z);
                // Each grabbed monster the retracting edge has passed is moved to the edge's x,
                // giving the drag effect.
                if (mGrabList.Count > 0)
                {
                    for (int i = 0; i < mGrabList.Count; i++)
                    {
                        if (transform.localScale.x > 0)//오른쪽 방향
                        {
                            if (mChainEdge.position.x <= mGrabList[i].position.x)
                            {
                                // A horizontal ray from 0.5 above the monster, pointing back
                                // toward the edge and as long as the gap, finds a wall between the
                                // monster and its target.
                                Vector2 dir = new Vector2(-1, 0);
                                Vector2 yOffsetdir = new Vector2(0, -1);
                                Vector2 offsetPos = mGrabList[i].position;
                                offsetPos.y += 0.5f;

                                float distance = offsetPos.x - mChainEdge.position.x;
                                RaycastHit2D yOffsetHit = Physics2D.Raycast(offsetPos, dir, distance, mRayhitMask);

                                float X = mChainEdge.position.x;
                                if (yOffsetHit.transform != null)
                                {
                                    Debug.Log("ForwardCheck Hit Name : " + yOffsetHit.transform.name);
                                    // Only a surface with a normal y of exactly 0 stops the
                                    // monster. It is then placed half its collider width in front
                                    // of the hit point: a hit at x 3 with width 1 gives X 3.5.
                                    if (yOffsetHit.normal.y == 0f)
                                    {
                                        X = yOffsetHit.point.x + mGrabList[i].GetComponent<Collider2D>().bounds.size.x * 0.5f;
                                    }
                                }

                                // A downward ray of length 1, from 0.25 above the monster at the
                                // edge's x, checks for floor under the target spot.
                                Vector2 yOffsetPos = mGrabList[i].position;
                                yOffsetPos.y += 0.25f;
                                yOffsetPos.x = mChainEdge.position.x;
                                RaycastHit2D yHit = Physics2D.Raycast(yOffsetPos, yOffsetdir, 1f, mRayhitMask);
                                float Y = mGrabList[i].position.y;
                                if (yHit.transform != null)
                                {
                                    Debug.Log("FloorCheck Hit Name : " + yHit.transform.name);
                                    // Only surfaces with a normal y above 0.3 count as floor. Y
                                    // snaps to the hit point; otherwise the monster keeps its own
                                    // y.
                                    if (yHit.normal.y > 0.3f)
                                    {
                                        Y = yHit.point.y;
                                    }
                                }
                                else//위치 조정 후 이동 못하는 상황일 경우
                                {
                                    // With no floor within 1 unit, the monster stays where it is
                                    // and leaves mGrabList. It is no longer dragged, stumbled or
                                    // released by later loops.
                                    X = mGrabList[i].position.x;
                                    mGrabListDelete.Add(mGrabList[i]);
                                }
                                // z is forced to 0 for the moved monster.
                                mGrabList[i].transform.position = new Vector3(X, Y, 0);
                            }
                        }
                        else if (transform.localScale.x < 0)
                        {
                            // The mirror of the right-facing case: the ray points +x, the gap is
                            // edge minus monster, and the half width is subtracted.
                            if (mChainEdge.position.x >= mGrabList[i].position.x)//왼쪽 방향
                            {
                                Vector2 dir = new Vector2(1, 0);
                                Vector2 yOffsetdir = new Vector2(0, -1);
                                Vector2 offsetPos = mGrabList[i].position;
                                offsetPos.y += 0.5f;


                                float distance = mChainEdge.position.x - offsetPos.x;
                                RaycastHit2D yOffsetHit = Physics2D.Raycast(offsetPos, dir, distance, mRayhitMask);

                                float X = mChainEdge.position.x;
                                if (yOffsetHit.transform != null)
                                {
                                    Debug.Log("ForwardCheck Hit Name : " + yOffsetHit.transform.name);
                                    if (yOffsetHit.normal.y == 0f)
                                    {
                                        X = yOffsetHit.point.x - mGrabList[i].GetComponent<Collider2D>().bounds.size.x * 0.5f;
                                    }
                                }
                                Vector2 yOffsetPos = mGrabList[i].position;
                                yOffsetPos.y += 0.25f;
                                yOffsetPos.x = mChainEdge.position.x;
                                RaycastHit2D yHit = Physics2D.Raycast(yOffsetPos, yOffsetdir, 1f, mRayhitMask);
                                float Y = mGrabList[i].position.y;
                                if (yHit.transform != null)
                                {
                                    Debug.Log("FloorCheck Hit Name : " + yHit.transform.name);
                                    if (yHit.normal.y > 0.3f)
                                    {
                                        Y = yHit.point.y;
                                    }
                                }
                                else//위치 조정 후 이동 못하는 상황일 경우
                                {
                                    X = mGrabList[i].position.x;
                                    mGrabListDelete.Add(mGrabList[i]);
                                }
                                mGrabList[i].transform.position = new Vector3(X, Y, 0);
                            }
                        }                        
                    }
                    // Deferred removal, so the drag loop above could index mGrabList without
                    // shifting entries.
                    for (int i = 0; i < mGrabListDelete.Count; i++)
                    {
                        mGrabList.Remove(mGrabListDelete[i]);
                    }
                    mGrabListDelete.Clear();
                }
            }
        }
        else if (State == 4)
        {
            PlayerAnimWaitTime -= Time.deltaTime;
            if (0f >= PlayerAnimWaitTime)
            {
                // With the legend option, state 5 starts with 0 s left and ends on its next step.
                if(LegendOptionManager.instance.isLegendOption("#복수의 반지"))
                {
                    PlayerAnimWaitTime = 0.0f;
                }
                else
                {
                    // Without the option, the stumble is released on the remaining grabbed
                    // monsters, and state 5 waits another 5 s.
                    PlayerAnimWaitTime = 5f;
                    if (mGrabList.Count > 0)
                    {
                        for (int i = 0; i < mGrabList.Count; i++)
                        {
                            //스턴 상태 푸는거
                            mGrabList[i].transform.GetComponent<MonsterInfo>().ReleaseCondition(MONSTERCONTIDION.강제스텀블);
                        }
                    }
                }
                State = 5;
            }
            else if (!LegendOptionManager.instance.isLegendOption("#복수의 반지"))//스턴 상태 나머지            
            {
                // Until the tail ends, the stumble is renewed each step on every grabbed monster.
                if (mGrabList.Count > 0)
                {
                    for (int i = 0; i < mGrabList.Count; i++)
                    {
                        //스턴 유지
                        mGrabList[i].transform.GetComponent<MonsterInfo>().SetCondition(MONSTERCONTIDION.강제스텀블, 0.25f);
                    }
                }
            }
        }
        else if (State == 5)
        {
            PlayerAnimWaitTime -= Time.deltaTime;
            if (0f >= PlayerAnimWaitTime)
            {
                // Called every step until the object is gone, once the final countdown is used up.
                SkillDestroy();
            }
        }

        if (State >= 1)
        {
            test += Time.deltaTime;
        }
    }
        
    /// <summary>
    /// Both branches add the same layer-10 transform; only the debug log differs.
    /// </summary>
    public void OnChildCollisionEnter2D(Collision2D collision)
    {        
        if (State >= 1)
        {
            if (LegendOptionManager.instance.isLegendOption("#복수의 반지"))
            {
                if (collision.gameObject.layer == 10)
                {
                    mGrabList.Add(collision.transform);
                }
            }
            else
            {
                if (collision.gameObject.layer == 10)
                {
                    mGrabList.Add(collision.transform);                    
                    Debug.Log("Chain Stay : " + mGrabList.Count);
                }
            }
        }
    }
    /// <summary>
    /// Stay and exit contacts are ignored, so a monster stays in mGrabList after it leaves the
    /// collider.
    /// </summary>
    public void OnChildCollisionStay2D(Collision2D collision)
    {

    }
    public void OnChildCollisionExit2D(Collision2D collision)
    {

    }
}
