/*
 * Drives a 2D side-view player character on each physics step. It reads keyboard and on-screen
 * joystick input, turns it into animation states and a movement vector, and moves the transform
 * itself with raycasts instead of physics forces. FixedUpdate runs a fixed pipeline: floor probe,
 * input, fall or jump velocity, wall probe and clamp, floor snap, camera clamp, then one position
 * write and the hit tint. The vertical state (mJumpState), floor height (MinYPos) and wall limit
 * (MaxXPos) are fields that the probe methods rewrite in the same frame before they are read. Hit
 * applies incoming monster damage to the player, while OnCollisionEnter2D applies the player's
 * melee hits through a child attack collider that is switched on only during the strike frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torus;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;

/// <summary>
/// Needs a SoundClipBehaviour, a PlayerAnimation and a CapsuleCollider2D on the same object, plus a
/// child named "AttackCollider" with a BoxCollider2D.
/// </summary>
public class MoveColliderChecker : MonoBehaviour
{
    /// <summary>
    /// NONE is grounded. UP and DOWN are the two halves of a jump and share mJumpElapsedTime.
    /// DROPDOWN is a fall after walking off an edge and uses its own timer, mDropDownElapsedTime.
    /// </summary>
    public enum JUMPSTATE { JUMP_NONE, JUMP_UP, JUMP_DOWN, JUMP_DROPDOWN };

    /// <summary>
    /// Upward speed at the start of a jump. With the defaults the rise lasts until mGravity times
    /// the scaled time passes 2.25, which is at scaled time 0.45.
    /// </summary>
    public float mJumpForce = 2.25f;
    /// <summary>
    /// Speed lost per unit of scaled time. Falling speed is capped at 1.5 times this value in Jump2
    /// and DropDownCheck, which is 7.5 with the default.
    /// </summary>
    public float mGravity = 5;
    /// <summary>
    /// Scales both how fast the timers advance and the resulting velocity. The peak height is
    /// therefore about mJumpForce²/(2·mGravity), roughly 0.51 units with the defaults, whatever
    /// this value is; only the duration changes.
    /// </summary>
    public float mJumpSpeed = 1.0f;

    public PlayerAnimation mAnimation;
    /// <summary>
    /// Layers that every floor and wall raycast in this class can hit.
    /// </summary>
    public LayerMask mRayhitMask;
    public AnimationCurve mJumpCurve;

    /// <summary>
    /// Scaled time since the jump began. It is not reset when UP turns into DOWN, so the fall
    /// continues on the same velocity curve.
    /// </summary>
    float mJumpElapsedTime;
    float mDropDownElapsedTime;
    public JUMPSTATE mJumpState;
    /// <summary>
    /// Scratch origin shared by every probe; each raycast method overwrites it before use.
    /// </summary>
    Vector3 mRayCastStartPos;
    /// <summary>
    /// Written only by Jump, DropDown and ForwardCheck; the FixedUpdate path keeps its floor height
    /// in MinYPos instead.
    /// </summary>
    Vector2 mFloorPos, mWallPos;
    Vector3 mForwardVec;
    RaycastHit2D mRayHit_Down, mRayHit_Forward;
    /// <summary>
    /// Candidate position for this frame. Each step reads it and adjusts it, and transform.position
    /// is assigned from it once near the end of FixedUpdate.
    /// </summary>
    Vector3 NextSideMovePos;
    Vector2 NextSideMoveVec;
    /// <summary>
    /// Normal of the floor under the player from the last floor ray, or Vector2.up when nothing was
    /// hit. Vector2Rotate turns it into the walking direction.
    /// </summary>
    Vector2 FloorNormal;

    /// <summary>
    /// True between entering and leaving a collision with a layer 9 object; ForwardCheck reads it.
    /// </summary>
    bool isInCollision;

    Vector3 PrevPos;

    private Vector3 gizmo1, gizmo2;

    [HideInInspector]
    public BoxCollider2D AttackCollider;

    /// <summary>
    /// Seconds of red hit tint remaining. Hit sets it to 0.5, and the end of FixedUpdate fades it.
    /// </summary>
    float HitColorChangeTime;


    SoundClipBehaviour mSoundclipBehaviour;

    /// <summary>
    /// X coordinate the player may not pass toward the facing side. A negative value (ForwardCheck2
    /// writes -10000) turns the clamp off.
    /// </summary>
    float MaxXPos;
    /// <summary>
    /// Y of the floor under the destination column, or -1000 when no floor lies within 50 units
    /// below.
    /// </summary>
    float MinYPos;
    /// <summary>
    /// Per-frame movement direction, zeroed at the start of each FixedUpdate. X is always scaled by
    /// MoveSpeed; y is scaled by MoveSpeed only while grounded.
    /// </summary>
    Vector2 mMoveVec;
    float jumpnonelapsed;

    private void Awake()
    {
        mSoundclipBehaviour = GetComponent<SoundClipBehaviour>();

        // Created here because both FixedUpdate and OnCollisionEnter2D clear or add to it.
        mIsAlreadyHit = new Dictionary<GameObject, bool>();
        
        mMoveVec = Vector2.zero;

        MinYPos = 0;

        HitColorChangeTime = 0;

        // transform.Find returns null when no child has this exact name, and GetComponent would
        // then throw, so the child is required.
        AttackCollider = transform.Find("AttackCollider").GetComponent<BoxCollider2D>();
        // An offset of half the size puts the box from local x 0 to ATTACKRANGE and y 0 to 1.
        // Because FixedUpdate flips localScale.x with the facing, the box always sits in front of
        // the player.
        AttackCollider.offset = new Vector2(StaticsSettings.ATTACKRANGE*0.5f, 0.5f);
        AttackCollider.size = new Vector2(StaticsSettings.ATTACKRANGE, 1);


        CapsuleCollider2D cldr = GetComponent<CapsuleCollider2D>();



        gizmo1 = Vector3.zero;
        gizmo2 = Vector3.zero;

        FloorNormal = Vector2.zero;
        NextSideMoveVec = Vector2.zero;
        NextSideMovePos = Vector3.zero;

        // Assigned from the component at runtime, so any value set in the inspector is replaced.
        mAnimation = GetComponent<PlayerAnimation>();
        mRayHit_Down = new RaycastHit2D();
        mRayHit_Forward = new RaycastHit2D();
        mFloorPos = new Vector2(0, 0);

        mJumpElapsedTime = 0;
        mDropDownElapsedTime = 0;
        mJumpState = JUMPSTATE.JUMP_NONE;

        PrevPos = transform.position;
    }

    /// <summary>
    /// Applies one monster attack to the player. The physical part must pass an evasion roll; the
    /// magic part is always applied. Both parts use the same defense formula and the same Guardian
    /// reduction. Returns true when either part's damage after defense, before Guardian, is above
    /// zero.
    /// </summary>
    public bool Hit(double _level, double _damage, double _magicdamage, double _acc, MonsterMoveColliderChecker monster)
    {   
        bool check = false;
        
        // Hit chance is the relative margin of accuracy over evasion. For example, _acc 150
        // against TotalEVA 100 gives 0.5, so about half of the attacks land. If _acc does not
        // exceed TotalEVA the margin is zero or negative, and the roll below almost never
        // succeeds.
        double diff = (_acc - (double)PlayerManager.getInstance().TotalEVA) / (double)PlayerManager.getInstance().TotalEVA;
        float rand = UnityEngine.Random.Range(0f, 1f);
        // Random.Range with floats can return both 0 and 1, so a margin of 1 or more always hits.
        if (rand <= diff)
        {
            mSoundclipBehaviour.PlaySFX(7, 8);

            // _damage : 공격력
            // TotalDEF : 방어력
            // _level : 레벨

            // 피해량 계산 (대미지 공식)
            double outputdmg = _damage - _damage * ((double)PlayerManager.getInstance().TotalDEF / (_level * 0.5)) * 0.01;
            // Worked example: _damage 100, TotalDEF 50 and _level 10 give 50/(10·0.5) = 10, so 100
            // − 100·10·0.01 = 90. The roll then scales this to between 81 and 90.
            outputdmg *= UnityEngine.Random.Range(0.9f, 1.0f);
            
            // The result goes negative once TotalDEF/(_level·0.5) exceeds 100, for example DEF 600
            // at level 10 gives 120. Such a hit clamps to 0, sets no tint and triggers no counter.
            if (outputdmg<0)
            {
                outputdmg = 0;

            }else if(outputdmg>0)
            {
                // 데미지가 1이상일 시 붉은색 및 반격스킬 발동
                HitColorChangeTime = 0.5f;

                // Counter-hit worth 30% of the player's TotalDEF, sent back only when an attacking
                // monster was passed in. A null monster skips every counter and the death effect.
                if (LegendOptionManager.instance.isLegendOption("#수호신장의 징표") && monster != null)
                {
                    monster.Hit((int)PlayerManager.getInstance().GetLevel(), (double)PlayerManager.getInstance().TotalDEF * 0.3, 0, 0, (double)PlayerManager.getInstance().TotalACC, false, 1);
                }

                check = true;
            }
            
            // 피해량이 0보다 클 시 숫자 출력
            if (_damage > 0)
            {
                // The display check uses the raw _damage, so a hit reduced to 0 by defense still
                // shows a number. Guardian example: skill level 3 gives guardianLevel 2, so the
                // damage is cut by 0.5 + 0.04 = 54%, and 90 becomes 41.4.
                if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Guardian"])
                {
                    PlayerManager.getInstance().mSkillManager.SkillExternalAction["Guardian"].Invoke();
                    int guardianLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Guardian") - 1;
                    outputdmg -= outputdmg * (0.5 + 0.02 * guardianLevel);
                }
                PlayerManager.getInstance().mSkillManager.Greatsacrifice();
                // The shown number is the final damage cut to an int, so 41.4 shows as 41, while
                // AddHP below receives the full 41.4.
                MainCameraManager.instance.AddDamageNumberText(transform, (int)outputdmg, new Color(0.647f, 0.156f, 0.156f));
            }            
            // Damage is passed negated, so HP is always reduced by the post-Guardian amount.
            PlayerManager.getInstance().AddHP(-outputdmg);
        }
        else
        {
            // 회피            
            if (_damage > 0)
            {
                MainCameraManager.instance.AddMissText(transform, new Color(0.909f, 0.38f, 0.38f));

                // Counter on a successful evasion, worth three times the player's TotalATK.
                if (LegendOptionManager.instance.isLegendOption("#롱소드 - 트윈벡터") && monster != null)
                {
                    monster.Hit((int)PlayerManager.getInstance().GetLevel(), (double)PlayerManager.getInstance().TotalATK * 3, 0, 0, (double)PlayerManager.getInstance().TotalACC, false, 1);
                }
            }
        }
        // 마법공격 피해량 계산
        double outputmagicdamage = _magicdamage - _magicdamage * ((double)PlayerManager.getInstance().TotalMagicDEF / (_level * 0.5)) * 0.01;
        // Unlike the physical part, magic damage has no evasion roll and no random spread. It uses
        // TotalMagicDEF in the same formula, so _magicdamage 100, TotalMagicDEF 50 and _level 10
        // always give 90.
        if (outputmagicdamage < 0)
        {
            outputmagicdamage = 0;
        }
        else if (outputmagicdamage > 0)
        {
            // 데미지가 1이상일 시 붉은색 표현
            HitColorChangeTime = 0.5f;
            // The tint, sound and counter repeat here, so a blow that carries both physical and
            // magic damage can trigger the counter-hit twice.
            mSoundclipBehaviour.PlaySFX(7, 8);
            if (LegendOptionManager.instance.isLegendOption("#수호신장의 징표") && monster != null)
            {
                monster.Hit((int)PlayerManager.getInstance().GetLevel(), (double)PlayerManager.getInstance().TotalDEF * 0.3, 0, 0, (double)PlayerManager.getInstance().TotalACC, false, 1);
            }

            check = true;
        }
        // 마법공격 데미지가 0보다 클 시 숫자 출력
        if (_magicdamage > 0)
        {
            // The same Guardian reduction as the physical part, with its own skill action
            // invocation.
            if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Guardian"])
            {
                PlayerManager.getInstance().mSkillManager.SkillExternalAction["Guardian"].Invoke();
                int guardianLevel = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Guardian") - 1;
                outputmagicdamage -= outputmagicdamage * (0.5 + 0.02 * guardianLevel);
            }
            PlayerManager.getInstance().mSkillManager.Greatsacrifice();
            MainCameraManager.instance.AddDamageNumberText(transform, (int)outputmagicdamage, new Color(0.647f, 0.156f, 0.156f));
        }        
        // Applied even when the physical part was evaded.
        PlayerManager.getInstance().AddHP(-outputmagicdamage);

        // Checked after both HP changes, so a killing blow from either part spawns the fragment
        // effect toward the attacking monster.
        if (PlayerManager.getInstance().isDead && monster != null)
        {   
            mAnimation.MakeFragmentPlayer(monster.transform);
        }
        
        return check;
    }


    void Start()
    {
        // Unity runs Start before this object's first FixedUpdate, so isActionOn exists by the
        // time Update_UIActions reads it.
        UIButtonInit();
    }

    /// <summary>
    /// Under the FORCESTOP behavior, clears movement and any jump or fall, puts the animation into
    /// idle and refreshes it right away.
    /// </summary>
    private void ForceState()
    {
        if (PlayerManager.getInstance().FORCESTATE == PLAYERFORCEBEHAVIOR.FORCESTOP)
        {
            mMoveVec = Vector2.zero;
            mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
            mJumpState = JUMPSTATE.JUMP_NONE;
            mAnimation.MyUpdate();
            return;
        }
    }

    private void FixedUpdate()
    {
        // Death hides the renderer and clears the tint only once, because the check on enabled
        // skips later frames; nothing moves while dead.
        if (PlayerManager.getInstance().isDead)
        {
            if (mAnimation.mRenderer.enabled)
            {
                mAnimation.mRenderer.enabled = false;

                HitColorChangeTime = 0;
                mAnimation.mRenderer.color = new Color(1,1,1);
            }
            return;
        }

        // During a map change only the forced-state reset runs and the tint is cleared, so the
        // player does not keep its red tint into the new map.
        if (MainSystem.instance.ChangingMap)
        {
            HitColorChangeTime = 0;
            mAnimation.mRenderer.color = new Color(1, 1, 1);
            ForceState();            
            return;
        }

        // While paused nothing runs, which also freezes the tint and the jump timers because they
        // only advance here.
        if (MainSystem.instance.GamePaused)
        {
            return;
        }
        ForceState();
        PlayerManager.getInstance().ConditionBehavior();

        // Movement comes only from this frame's input, so releasing a key stops horizontal motion
        // on the next step.
        mMoveVec = Vector2.zero;

        // The candidate starts at the current position, so the first FloorCheck probes directly
        // below where the player stands.
        NextSideMovePos = this.transform.position;

        // Refreshes FloorNormal before the MOVE branch below rotates it into a walking direction.
        FloorCheck();

        // Joystick actions run before the keyboard checks, so both feed the same state and
        // movement fields in one frame.
        Update_UIActions();
        // From idle or guard, D or A only switch to MOVE and set the facing; the MOVE branch adds
        // the actual displacement from the next step on.
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT  )
        {
            // D is checked first, so it wins when both D and A are held.
            if (Input.GetKey(KeyCode.D))
            {
                mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                mAnimation.mRenderingArrow.x = 1;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                mAnimation.mRenderingArrow.x = -1;
            }

            // Held LeftAlt starts a new jump on the first grounded step after each landing.
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                mJumpElapsedTime = 0;
                mJumpState = MoveColliderChecker.JUMPSTATE.JUMP_UP;
                mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true);
            }
            else if (Input.GetKey(KeyCode.C))
            {
                Action_Attack(null);
            }
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            bool isIdle = false;

            if (Input.GetKey(KeyCode.D))
            {
                mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                mAnimation.mRenderingArrow.x = 1;

                // Rotating the floor normal by −90° gives the uphill or downhill tangent. A flat
                // floor (0,1) becomes (1,0). A slope normal of (−0.707, 0.707) becomes (0.707,
                // 0.707), so only 0.707 of the speed is horizontal, and the height comes from the
                // floor snap in MinYCheck.
                NextSideMoveVec = Vector2Rotate(FloorNormal, -90);
                mMoveVec.x = NextSideMoveVec.x;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                mAnimation.SetState(PLAYERSTATE.STATE_MOVE);

                mAnimation.mRenderingArrow.x = -1;

                NextSideMoveVec = Vector2Rotate(FloorNormal, 90);
                mMoveVec.x = NextSideMoveVec.x;
            }
            else
            {
                isIdle = true;
            }


            if (Input.GetKey(KeyCode.LeftAlt))
            {
                isIdle = false;
                mJumpElapsedTime = 0;
                mJumpState = MoveColliderChecker.JUMPSTATE.JUMP_UP;
                mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true);
            }
            else
                if (Input.GetKey(KeyCode.C))
            {
                // Action_Attack returns true whenever a weapon is equipped, which keeps the state
                // from being forced back to idle below.
                if (Action_Attack(null))
                {
                    isIdle = false;
                }
            }

            // Returns to idle only when no key is held and neither the left nor the right joystick
            // button is held.
            if (isIdle && isActionOn[1] == null && isActionOn[2] == null)
            {
                mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
            }
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP)
        {
            // In the air the horizontal direction is flat, whatever the floor under the player.
            if (Input.GetKey(KeyCode.D))
            {
                mAnimation.mRenderingArrow.x = 1;

                NextSideMoveVec = new Vector2(1, 0);
                mMoveVec.x = NextSideMoveVec.x;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                mAnimation.mRenderingArrow.x = -1;

                NextSideMoveVec = new Vector2(-1, 0);
                mMoveVec.x = NextSideMoveVec.x;
            }

            if (Input.GetKey(KeyCode.C))
            {
                Action_Attack(null);
            }
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
        {
            if (Input.GetKey(KeyCode.D))
            {
                mAnimation.mRenderingArrow.x = 1;

                NextSideMoveVec = new Vector2(1, 0);
                mMoveVec.x = NextSideMoveVec.x;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                mAnimation.mRenderingArrow.x = -1;

                NextSideMoveVec = new Vector2(-1, 0);
                mMoveVec.x = NextSideMoveVec.x;
            }
            Debug.Log("isAttack : " + mAnimation.isAttack);
            Debug.Log("mAnimation.mCurrentAnimIndex : " + mAnimation.mCurrentAnimIndex);
            Debug.Log("isAttackColliderActivate : " + AttackCollider.gameObject.activeInHierarchy);


            // The attack handling matches the ground attack below except for the HP cost (10 here,
            // 12 there).
            if (mAnimation.isAttack)
            {                   
                          
                if (mAnimation.mCurrentAnimIndex == 4) //공격 타격 프레임(콜라이더 활동)
                {
                    // The active check makes the effects below run once per swing, even when the
                    // strike frame lasts several physics steps.
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        // Clearing before activation lets monsters hit by the previous swing be
                        // hit again.
                        if (mIsAlreadyHit.Count > 0)
                        {
                            mIsAlreadyHit.Clear();
                        }

                        if (LegendOptionManager.instance.isLegendOption("#제사장 반지"))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_제사장반지>("ItemSkill/제사장반지/ItemSkill_제사장반지"));
                        }

                        if (LegendOptionManager.instance.isLegendOption("#공포의 반지"))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_공포의반지>("ItemSkill/공포의반지/ItemSkill_공포의반지"));
                        }

                        if (LegendOptionManager.instance.GetLegendConditionAdded("#힘의 구현_검기", true, false))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_힘의구현>("ItemSkill/힘의구현/ItemSkill_힘의구현"));
                        }

                        if (LegendOptionManager.instance.isLegendOption("#피의서약"))
                        {
                            PlayerManager.getInstance().AddHP(-10);
                        }




                        // Activated last, after the hit list is cleared and the item effects are
                        // spawned.
                        AttackCollider.gameObject.SetActive(true);
                    }
                    
                }
                else // 공격 타격프레임 아님(콜라이더 비활동)
                {
                    // Any non-strike frame turns the collider off and forgets which targets were
                    // hit.
                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                    if (mIsAlreadyHit.Count > 0)
                    {
                        mIsAlreadyHit.Clear();
                    }
                }
            }
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_ATTACK)
        {             
            // Ground-attack version of the strike-frame handling above; its only difference is the
            // 12 HP cost.
            if (mAnimation.isAttack)
            {
                if (mAnimation.mCurrentAnimIndex == 4) //공격 타격 프레임(콜라이더 활동)
                {
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        if (mIsAlreadyHit.Count > 0)
                        {
                            mIsAlreadyHit.Clear();
                        }

                        if (LegendOptionManager.instance.isLegendOption("#제사장 반지"))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_제사장반지>("ItemSkill/제사장반지/ItemSkill_제사장반지"));
                        }

                        if (LegendOptionManager.instance.isLegendOption("#공포의 반지"))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_공포의반지>("ItemSkill/공포의반지/ItemSkill_공포의반지"));
                        }

                        if (LegendOptionManager.instance.GetLegendConditionAdded("#힘의 구현_검기", true, false))
                        {
                            GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_힘의구현>("ItemSkill/힘의구현/ItemSkill_힘의구현"));
                        }

                        if (LegendOptionManager.instance.isLegendOption("#피의서약"))
                        {
                            PlayerManager.getInstance().AddHP(-12);
                        }



                        AttackCollider.gameObject.SetActive(true);
                    }

                }
                else // 공격 타격프레임 아님(콜라이더 비활동)
                {
                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                    if (mIsAlreadyHit.Count > 0)
                    {
                        mIsAlreadyHit.Clear();
                    }
                }
            }
        }
        else if(mAnimation.mCurrentState == PLAYERSTATE.STATE_ATTACK2)
        {
            // Second half of a two-step hand-off: Action_Attack adds the "#일섬_검기" condition and
            // enters ATTACK2, and at animation index 1 that condition is checked here before the
            // item skill is spawned and registered with ObjectManager.
            if (mAnimation.mCurrentAnimIndex == 1)
            {
                if (LegendOptionManager.instance.GetLegendConditionAdded("#일섬_검기", true, false))
                {
                    Debug.Log("일섬 사용");
                    LegendOptionManager.instance.GetLegendConditionAdded("#일섬", true, false);
                    ItemSkill_일섬 SkillToActivate = GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_일섬>("ItemSkill/일섬/ItemSkill_일섬"));
                    ObjectManager.instance.AddOtherObjects(SkillToActivate.transform);

                }

            }
               
        }

        //20210311 캐릭터 방향
        transform.localScale = mAnimation.mRenderingArrow;
        // On the ground the candidate is built first from the horizontal move, so DropDownCheck
        // probes below the destination and not below the current spot.
        if ((mJumpState == JUMPSTATE.JUMP_NONE))
        {
            NextSideMovePos = new Vector3(transform.position.x + mMoveVec.x * (float)PlayerManager.getInstance().MoveSpeed * Time.deltaTime, transform.position.y + mMoveVec.y * (float)PlayerManager.getInstance().MoveSpeed * Time.deltaTime, 0);

            DropDownCheck();
        }
        else
        {
            // In the air DropDownCheck still runs, because in DROPDOWN it is the step that writes
            // the falling velocity.
            DropDownCheck();
        }

        // Writes mMoveVec.y for UP and DOWN; in DROPDOWN it leaves the value DropDownCheck just
        // set.
        Jump2();

        if ((mJumpState == JUMPSTATE.JUMP_NONE))
        {
            NextSideMovePos = new Vector3(transform.position.x + mMoveVec.x * (float)PlayerManager.getInstance().MoveSpeed * Time.deltaTime, transform.position.y + mMoveVec.y * (float)PlayerManager.getInstance().MoveSpeed * Time.deltaTime, 0);
        }
        else
        {
            // In the air vertical speed is not scaled by MoveSpeed, so jump height does not depend
            // on movement speed.
            NextSideMovePos = new Vector3(transform.position.x + mMoveVec.x * (float)PlayerManager.getInstance().MoveSpeed * Time.deltaTime, transform.position.y + mMoveVec.y * Time.deltaTime, 0);
        }


       
        // Must run after localScale is assigned above, because it casts along the facing taken
        // from the scale.
        ForwardCheck2();

        //20210311 벽 확인 후 캐릭터 위치 결정
        if (MaxXPos >= 0)
        {   
            // Worked example: facing right, with a wall hit at x 5, MaxXPos becomes 4.9, and a
            // candidate x of 4.95 is pulled back to 4.9. Facing left the comparison is reversed.
            if (transform.localScale.x > 0)
            {
                
                if (NextSideMovePos.x >= MaxXPos)
                {
                    NextSideMovePos.x = MaxXPos;
                }
            }
            else if (transform.localScale.x < 0)
            {
                
                if (NextSideMovePos.x <= MaxXPos)
                {
                    NextSideMovePos.x = MaxXPos;
                }
            }
        }
               
        //20210311 floorcheck가 캐릭터의 x축 이동을 감지할 수 있도록
        FloorCheck(true);
        // Runs after FloorCheck(true) so that MinYPos belongs to the column at the clamped
        // destination x.
        MinYCheck();

        // 카메라를 키운 이후에 실행
        if (MainCameraManager.instance != null)
        {
            // Keeps the player 0.3 units inside the camera bounds. With a minimum x of −10, the
            // candidate cannot go below −9.7.
            if (NextSideMovePos.x <= MainCameraManager.instance.GetBounds().min.x + 0.3f)
            {
                NextSideMovePos.x = MainCameraManager.instance.GetBounds().min.x + 0.3f;
            }
            if (NextSideMovePos.x >= MainCameraManager.instance.GetBounds().max.x - 0.3f)
            {
                NextSideMovePos.x = MainCameraManager.instance.GetBounds().max.x - 0.3f;
            }
        }

        // The only position write on this path; every earlier step adjusted NextSideMovePos only.
        transform.position = NextSideMovePos;
        


        mAnimation.MyUpdate();

        if (HitColorChangeTime > 0)
        {
            HitColorChangeTime -= Time.deltaTime;
            if (HitColorChangeTime < 0)
            {
                mAnimation.mRenderer.color = new Color(1, 1, 1);
            }
            else
            {
                // The tint fades from (1, 0.25, 0.25) at 0.5 seconds toward white; with 0.2
                // seconds left the green and blue channels are 0.7.
                mAnimation.mRenderer.color = new Color(1, 1 - (HitColorChangeTime * 1.5f), 1 - (HitColorChangeTime * 1.5f));
            }
        }
    }

    
    /// <summary>
    /// Resolves landing against MinYPos. While falling (DOWN or DROPDOWN), the candidate y at or
    /// below the floor is treated as a landing: the state goes back to NONE, the animation becomes
    /// MOVE or IDLE depending on A or D, and the attack collider is turned off. Grounded frames are
    /// always snapped to the floor, and rising frames are never snapped.
    /// </summary>
    void MinYCheck()
    {
        if (mJumpState == JUMPSTATE.JUMP_DROPDOWN)
        {
            jumpnonelapsed = 0;
           
            // Landing also resets the drop timer, so the next fall starts again at zero speed.
            if (NextSideMovePos.y <= MinYPos)
            {
                mDropDownElapsedTime = 0;
                mJumpState = JUMPSTATE.JUMP_NONE;

                if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP || mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
                {
                    if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                    }
                    else
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                    }

                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                }

                // Runs in any animation state, so an attack swing that was active at landing also
                // loses its hit list.
                if (AttackCollider.gameObject.activeInHierarchy)
                {
                    AttackCollider.gameObject.SetActive(false);
                    mIsAlreadyHit.Clear();
                }

                NextSideMovePos.y = MinYPos;
            }
        }else if (mJumpState == JUMPSTATE.JUMP_DOWN) {
            jumpnonelapsed = 0;
           
            if (NextSideMovePos.y <= MinYPos)
            {
                // The jump timer is cleared here and not at the UP to DOWN switch, so a new jump
                // always starts at zero.
                mJumpElapsedTime = 0;
                mJumpState = JUMPSTATE.JUMP_NONE;

                if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP || mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
                {
                    if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                    }
                    else
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                    }

                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                }

                if (AttackCollider.gameObject.activeInHierarchy)
                {
                    AttackCollider.gameObject.SetActive(false);
                    mIsAlreadyHit.Clear();
                }

                NextSideMovePos.y = MinYPos;
            }
            
        } else if (mJumpState == JUMPSTATE.JUMP_UP) {
            jumpnonelapsed = 0;
            
        }
        else if (mJumpState == JUMPSTATE.JUMP_NONE)
        {
            // On the ground y always follows the floor height below the destination, which is how
            // the player climbs and descends slopes.
            NextSideMovePos.y = MinYPos;
        }
    }
    
    /// <summary>
    /// Sets the vertical velocity for a jump: v = (mJumpForce − mGravity·t)·mJumpSpeed. With the
    /// defaults it starts at 2.25 and switches to DOWN once t passes 0.45. In DOWN the lost speed
    /// is capped at 1.5·mGravity, so the fastest fall is (2.25 − 7.5) = −5.25, reached at t = 1.5.
    /// </summary>
    void Jump2()
    {
        if (mJumpState == JUMPSTATE.JUMP_UP)
        {
            mJumpElapsedTime += Time.deltaTime * mJumpSpeed;
            float gravityplus = mGravity * mJumpElapsedTime;
            
            if (gravityplus > mJumpForce)
            {
                mJumpState = JUMPSTATE.JUMP_DOWN;
            }
            
            // This 3× cap can only take effect while rising if mJumpForce exceeds 3·mGravity; with
            // the defaults the switch to DOWN comes first.
            if (gravityplus > (mGravity * 3.0f))
            {
                gravityplus = (mGravity * 3.0f);
            }

            float _totalgravity = (mJumpForce - gravityplus) * mJumpSpeed;
            mMoveVec.y = _totalgravity;
        }

        if (mJumpState == JUMPSTATE.JUMP_DOWN)
        {
            {
                mJumpElapsedTime += Time.deltaTime * mJumpSpeed;
                float gravityplus = mGravity * mJumpElapsedTime;
               
                if (gravityplus > (mGravity * 1.5f))
                {
                    gravityplus = (mGravity * 1.5f);
                }

                float _totalgravity = (mJumpForce - gravityplus) * mJumpSpeed;
                mMoveVec.y = _totalgravity;
            }
        }
    }

    /// <summary>
    /// Handles leaving a ledge. While grounded it casts 1 unit down from 0.25 above the candidate,
    /// so when no floor lies within 0.75 below the player the state becomes DROPDOWN and the jump
    /// animation starts. In DROPDOWN it writes a falling velocity of −min(mGravity·t,
    /// 1.5·mGravity)·mJumpSpeed: −2.5 at t 0.5, with the defaults.
    /// </summary>
    void DropDownCheck()
    {
        if (mJumpState == JUMPSTATE.JUMP_NONE)
        {
            mRayCastStartPos = NextSideMovePos;
            mRayCastStartPos.y += 0.25f;

            mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 1f, mRayhitMask);
            if (mRayHit_Down.transform == null)
            {
                mJumpState = JUMPSTATE.JUMP_DROPDOWN;
                mDropDownElapsedTime = 0;
                mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true, 0.0f, 1);
            }
            else
            {
                mDropDownElapsedTime = 0;
            }
        }
        else if (mJumpState == JUMPSTATE.JUMP_DROPDOWN)
        {
            mDropDownElapsedTime += Time.deltaTime * mJumpSpeed;

            float gravity = mGravity * mDropDownElapsedTime;
            if (gravity > (mGravity * 1.5f))
            {
                gravity = (mGravity * 1.5f);
            }

            float _totalgravity = (0 - gravity) * mJumpSpeed;
            mMoveVec.y = _totalgravity;
        }
    }

   
    /// <summary>
    /// Casts 50 units down from 0.25 above a probe point and stores the floor height and normal.
    /// The extra 0.25 lets the ray start above a floor the player stands on.
    /// </summary>
    void FloorCheck(bool ispositioncheck=false)
    {
        mRayCastStartPos = NextSideMovePos;
        
        if (ispositioncheck)
        {
            // The position check keeps the destination x but casts from the current height, so a
            // candidate y that has already dropped below the surface does not set the ray origin.
            mRayCastStartPos = new Vector3(NextSideMovePos.x, transform.position.y, 0);
        }


        mRayCastStartPos.y += 0.25f;

        mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 50f, mRayhitMask);
        if (mRayHit_Down.transform != null)
        {   
            MinYPos = mRayHit_Down.point.y;
            FloorNormal = mRayHit_Down.normal;
        }
        else
        {   
            
            // This far-below sentinel means a fall never lands until a floor appears within range.
            MinYPos = -1000;
            FloorNormal = Vector2.up;
        }
        
    }

    /// <summary>
    /// 모든 캐릭터의 벽 감지를 ForwardCheck2로
    /// </summary>
    void ForwardCheck2()
    {
        //20210311 캐릭터의 전방 방향
        mForwardVec = transform.localScale.normalized;
        // Only the sign of x is kept, so the ray is horizontal toward the facing.
        mForwardVec.y = 0.0f;
        mForwardVec.z = 0.0f;
        //20210311 캐릭터의 위치
        mRayCastStartPos = this.transform.position;
        mRayCastStartPos.y += 0.25f;

        // The ray reaches 50 units ahead, so MaxXPos is usually set well before the wall is
        // reached and only matters when the candidate crosses it.
        mRayHit_Forward = Physics2D.Raycast(mRayCastStartPos, mForwardVec, 50f, mRayhitMask);
        if (mRayHit_Forward.transform != null)
        {   
            // On the ground any surface ahead limits movement, including a slope the player could
            // walk up.
            if (mJumpState == JUMPSTATE.JUMP_NONE)
            {   
                if (transform.localScale.x > 0)
                {
                    MaxXPos = mRayHit_Forward.point.x - 0.1f;
                }
                else if (transform.localScale.x < 0)
                {
                    MaxXPos = mRayHit_Forward.point.x + 0.1f;
                }
            }
            else
            {
                //20210311 -135 , -45
                float currentangle = GetAngle( Vector3.up,mRayHit_Forward.normal);

                // GetAngle(up, normal) takes the direction of normal − up. A wall facing left,
                // with normal (−1,0), gives atan2(−1,−1) = −135°, and a wall facing right gives
                // −45°. In the air only such vertical walls, within about one degree, block
                // movement.
                if ((currentangle > -136 && currentangle < -134) ||(currentangle > -46 && currentangle < -44))
                {   
                    if (transform.localScale.x > 0)
                    {
                        MaxXPos = mRayHit_Forward.point.x - 0.1f;
                    }
                    else if (transform.localScale.x < 0)
                    {
                        MaxXPos = mRayHit_Forward.point.x + 0.1f;
                    }
                }
                else
                {
                    // Slopes and ceilings hit in the air do not limit x.
                    MaxXPos = -10000;
                }
            } 
        }
        else
        {   
            MaxXPos = -10000;
        }
        
    }

    /// <summary>
    /// Casts 1 unit along the rendering arrow from 0.1 above the feet and reports a near-vertical
    /// wall (|normal.y| below 0.1). mWallPos is set 0.1 back from the contact. Returns false when
    /// the player already touches a layer 9 object and the wall is closer than 0.01.
    /// </summary>
    bool ForwardCheck()
    {
        mForwardVec = (Vector3)mAnimation.mRenderingArrow;
        mForwardVec.y = 0.0f;
        mForwardVec.z = 0.0f;

        mRayCastStartPos = this.transform.position;
        mRayCastStartPos.y += 0.1f;

        mRayHit_Forward = Physics2D.Raycast(mRayCastStartPos, mForwardVec, 1f, mRayhitMask);
        if (mRayHit_Forward.transform != null)
        {
            if (Mathf.Abs(mRayHit_Forward.normal.y) < 0.1f)
            {
                Debug.Log("WallPos : " + mRayHit_Forward.normal);
                Debug.Log("WallPos : " + mRayHit_Forward.point);
                mWallPos = mRayHit_Forward.point;
                if (isInCollision)
                {
                    if (mRayHit_Forward.distance < 0.01f)
                    {
                        return false;
                    }
                }
                if (mForwardVec.x > 0)
                {
                    mWallPos.x -= 0.1f;
                }
                else if (mForwardVec.x < 0)
                {
                    mWallPos.x += 0.1f;
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Older jump step that moves the transform directly. Per call it adds (mJumpForce − capped
    /// gravity)·deltaTime·mJumpSpeed to y, and in DOWN it lands on the floor found by a 30-unit
    /// ray.
    /// </summary>
    void Jump()
    {
        mJumpElapsedTime += Time.deltaTime * mJumpSpeed;

        float gravityplus = mGravity * mJumpElapsedTime;

        switch (mJumpState)
        {
            case MoveColliderChecker.JUMPSTATE.JUMP_UP:
                {
                    if (gravityplus > mJumpForce)
                    {
                        mJumpState = JUMPSTATE.JUMP_DOWN;
                    }
                }

                break;

            case MoveColliderChecker.JUMPSTATE.JUMP_DOWN:
                {
                    // Floor height is sampled only while descending; the result is kept in
                    // mFloorPos for the landing test below.
                    mRayCastStartPos = this.transform.position;
                    mRayCastStartPos.y += 0.1f;

                    mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 30f, mRayhitMask);
                    if (mRayHit_Down.transform != null)
                    {
                        Tilemap _tilemap = mRayHit_Down.transform.GetComponent<Tilemap>();
                        mFloorPos = mRayHit_Down.point;
                    }
                }
                break;
        }

        if (gravityplus > (mGravity * 3.0f))
        {
            gravityplus = (mGravity * 3.0f);
        }

        float _totalgravity = (mJumpForce - gravityplus) * (Time.deltaTime * mJumpSpeed);

        Vector3 _currentpos = new Vector3(this.transform.position.x, this.transform.position.y + _totalgravity);

        if (mJumpState == JUMPSTATE.JUMP_DOWN)
        {
            if (mRayHit_Down.transform != null)
            {
                // Landing snaps y onto the floor and returns the animation to MOVE or IDLE as in
                // MinYCheck, but leaves mJumpElapsedTime unchanged.
                if (_currentpos.y < mFloorPos.y)
                {
                    _currentpos.y = mFloorPos.y;
                    mJumpState = JUMPSTATE.JUMP_NONE;

                    if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP || mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
                    {
                        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
                        {
                            mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                        }
                        else
                        {
                            mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                        }

                        if (AttackCollider.gameObject.activeInHierarchy)
                        {
                            AttackCollider.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        this.transform.position = _currentpos;
    }

    /// <summary>
    /// Older falling step that moves the transform directly, using a 3× gravity cap where
    /// DropDownCheck uses 1.5×. On reaching the floor it resets the drop timer and returns to NONE.
    /// </summary>
    void DropDown()
    {
        mRayCastStartPos = this.transform.position;
        mRayCastStartPos.y += 0.1f;

        mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 30f, mRayhitMask);
        if (mRayHit_Down.transform != null)
        {
            Tilemap _tilemap = mRayHit_Down.transform.GetComponent<Tilemap>();
            mFloorPos = mRayHit_Down.point;
            FloorNormal = mRayHit_Down.normal;
        }
        else
        {
            FloorNormal = Vector2.up;
        }

        mDropDownElapsedTime += Time.deltaTime * mJumpSpeed;

        float gravity = mGravity * mDropDownElapsedTime;
        if (gravity > (mGravity * 3.0f))
        {
            gravity = (mGravity * 3.0f);
        }

        float _totalgravity = (0 - gravity) * (Time.deltaTime * mJumpSpeed);

        Vector3 _currentpos = new Vector3(this.transform.position.x, this.transform.position.y + _totalgravity);

        if (mRayHit_Down.transform != null)
        {
            if (_currentpos.y < mFloorPos.y)
            {
                _currentpos.y = mFloorPos.y;
                mDropDownElapsedTime = 0;
                mJumpState = JUMPSTATE.JUMP_NONE;

                if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP || mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
                {
                    if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
                    }
                    else
                    {
                        mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
                    }

                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (mJumpState == JUMPSTATE.JUMP_NONE)
        {
            // Switches back to falling when the state is NONE while the drop timer is still above
            // 0.1, which only happens when no landing reset occurred on this call.
            if (mDropDownElapsedTime > 0.1f)
            {
                mJumpState = JUMPSTATE.JUMP_DROPDOWN;
                mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true, 0.0f, 1);
            }
        }

        this.transform.position = _currentpos;
    }

    /// <summary>
    /// Objects already damaged during the current strike window. It is cleared when the attack
    /// collider is turned on or off, so each swing damages each object at most once.
    /// </summary>
    Dictionary<GameObject, bool> mIsAlreadyHit;
    /// <summary>
    /// Deals the player's melee hit only while in an attack state, and tracks contact with layer 9
    /// for ForwardCheck.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_ATTACK ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK
            )
        {
            // otherCollider is the collider on this object's side of the contact, so only contacts
            // made through the child attack box count; body contacts are ignored.
            if (collision.otherCollider.name.CompareTo("AttackCollider") == 0)
            {
                if (!mIsAlreadyHit.ContainsKey(collision.gameObject))
                {
                    // 몬스터인가
                    if (collision.gameObject.layer == 10)
                    {
                        double totalatk = (double)PlayerManager.getInstance().TotalATK;

                        MonsterMoveColliderChecker _tempchecker = collision.gameObject.GetComponent<MonsterMoveColliderChecker>();
                        // Passes TotalStumblePower as the fourth argument, and true as the last
                        // one, which the follow-up hit below passes as false.
                        _tempchecker.Hit((int)PlayerManager.getInstance().GetLevel(), totalatk,
                            0, (double)PlayerManager.getInstance().TotalStumblePower, (double)PlayerManager.getInstance().TotalACC,true);
                        if (PlayerManager.getInstance().mSkillManager.isSkillUsing["Danceofdeath"])
                        {
                            // The follow-up is a coroutine on this component; it stops if this
                            // object is disabled before the 0.2 seconds pass.
                            StartCoroutine(DanceofdeathHit(_tempchecker));
                        }

                        PlayerManager.getInstance().mSkillManager.Lastwarrior();

                        // Recorded only for layer 10 objects, so other objects are re-checked on
                        // every contact.
                        mIsAlreadyHit.Add(collision.gameObject, true);
                    }


                }
            }
        }

        // Layer 9 contact is tracked whatever the animation state.
        if(collision.gameObject.layer == (9))
        {
            isInCollision = true;
        }

    }
    /// <summary>
    /// The follow-up hit uses 40% of stumble power. It reads stats and skill level when it fires,
    /// not when it was scheduled.
    /// </summary>
    IEnumerator DanceofdeathHit(MonsterMoveColliderChecker monster)
    {
        yield return new WaitForSeconds(0.2f);
        // The follow-up hit 0.2s later deals 40% of ATK plus 5% of ATK for each skill level above 1.
        monster.Hit((int)PlayerManager.getInstance().GetLevel(),(double) PlayerManager.getInstance().TotalATK * (0.4 + (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Danceofdeath") - 1) * 0.05)
            , 0, (double)PlayerManager.getInstance().TotalStumblePower * 0.4, (double)PlayerManager.getInstance().TotalACC, false);
    }


    public void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer ==(9) )
        {
            isInCollision = false;
        }
    }

    /// <summary>
    /// Standard 2D rotation; positive degrees turn counterclockwise. The input is normalized first,
    /// so a zero vector stays zero. Example: (0,1) rotated by 90 gives (−1,0), and by −90 gives
    /// (1,0).
    /// </summary>
    public Vector2 Vector2Rotate(Vector2 v, float degrees)
    {
        v = v.normalized;
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        float tx = v.x;
        float ty = v.y;

        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v.normalized;
    }

    /// <summary>
    /// Per-button press state: 0 jump, 1 left, 2 right, 3 attack. A slot holds the press event
    /// while the button is down and null after release.
    /// </summary>
    PointerEventData[] isActionOn;
    private void UIButtonInit()
    {
        isActionOn = new PointerEventData[5];
        for (int i = 0; i < isActionOn.Length; i++)
        {
            isActionOn[i] = null;
        }
        // Push stores the event and pop clears it, so Update_UIActions repeats the action on every
        // step while the button is held.
        JoyStickManager.instance.AddJumpBtnPushAction((BaseEventData e) => isActionOn[0] = e as PointerEventData);
        JoyStickManager.instance.AddJumpBtnPopAction((BaseEventData e) => isActionOn[0] = null);

        JoyStickManager.instance.AddLeftBtnPushAction((BaseEventData e) => isActionOn[1] = e as PointerEventData);
        JoyStickManager.instance.AddLeftBtnPopAction((BaseEventData e) => isActionOn[1] = null);

        JoyStickManager.instance.AddRightBtnPushAction((BaseEventData e) => isActionOn[2] = e as PointerEventData);
        JoyStickManager.instance.AddRightBtnPopAction((BaseEventData e) => isActionOn[2] = null);

        JoyStickManager.instance.AddAttackBtnPushAction((BaseEventData e) => isActionOn[3] = e as PointerEventData);
        JoyStickManager.instance.AddAttackBtnPopAction((BaseEventData e) => isActionOn[3] = null);

        for (int i = 0; i < 5; i++)
        {
            // The lambda captures this per-iteration copy; capturing i directly would share one
            // variable, and every button would then see 5.
            int slot = i;
            JoyStickManager.instance.AddSkillBtnPushAction(slot, () =>
            {
                // A skill fires from idle, move or guard, or from the state that its own button
                // requires, and only while that button still reports being pushed.
                if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
                mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE ||
                mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
                mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT ||
                mAnimation.mCurrentState == JoyStickManager.instance.Btn_Skills[slot].NeedState)
                {
                    if (JoyStickManager.instance.Btn_Skills[slot].isPush)
                    {
                        JoyStickManager.instance.Btn_Skills[slot].SkillTrigger(this);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Called once per step, before the keyboard checks in FixedUpdate.
    /// </summary>
    private void Update_UIActions()
    {
        if (isActionOn[0] != null)
        {
            Action_Jump(isActionOn[0]);
        }

        if (isActionOn[1] != null)
        {
            Action_Left(isActionOn[1]);
        }

        if (isActionOn[2] != null)
        {
            Action_Right(isActionOn[2]);
        }

        if (isActionOn[3] != null)
        {
            Action_Attack(isActionOn[3]);
        }

        JoyStickManager.instance.UpdateSkillBtn();
    }

    /// <summary>
    /// Starts an attack that fits the current state: from the ground it enters ATTACK or ATTACK2,
    /// and from a jump it enters JUMPATTACK. Returns false only when the first weapon slot is
    /// empty; otherwise it returns true even when the state allowed no attack.
    /// </summary>
    bool Action_Attack(PointerEventData e)
    {
        if(PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] == null)
        {
            return false;
        }
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT)
        {
            // When the "#일섬" condition check passes, the attack becomes ATTACK2 and adds "#일섬_검기",
            // which the ATTACK2 branch of FixedUpdate consumes at animation index 1.
            if (LegendOptionManager.instance.GetLegendConditionAdded("#일섬", false, false))
            {
                Debug.Log("일섬 사용 시작");
                LegendOptionManager.instance.AddLegendConditionAdded("#일섬_검기");
                mAnimation.SetState(PLAYERSTATE.STATE_ATTACK2, false);
            }
            else if (LegendOptionManager.instance.isLegendOption("#왕국의 심장"))
            {
                // With this legend option, the item skill is spawned only when its condition check
                // passes; the plain attack starts either way.
                if (LegendOptionManager.instance.GetLegendConditionAdded("#왕국의 심장_폭발", true, false))
                {
                    ItemSkill_왕국의심장 SkillToActivate = GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_왕국의심장>("ItemSkill/왕국의심장/ItemSkill_왕국의심장"));
                    ObjectManager.instance.AddOtherObjects(SkillToActivate.transform);
                    mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
                }
                else
                {
                    mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
                }
            }
            else
            {
                mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
            }
            
            
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            if (LegendOptionManager.instance.GetLegendConditionAdded("#일섬", false, false))
            {
                LegendOptionManager.instance.AddLegendConditionAdded("#일섬_검기");
                mAnimation.SetState(PLAYERSTATE.STATE_ATTACK2, false);
            }
            else if (LegendOptionManager.instance.isLegendOption("#왕국의 심장"))
            {
                if (LegendOptionManager.instance.GetLegendConditionAdded("#왕국의 심장_폭발", true, false))
                {
                    ItemSkill_왕국의심장 SkillToActivate = GameObject.Instantiate(AssetsLoader.getInstance().LoadAsset<ItemSkill_왕국의심장>("ItemSkill/왕국의심장/ItemSkill_왕국의심장"));
                    ObjectManager.instance.AddOtherObjects(SkillToActivate.transform);
                    mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
                }
                else
                {
                    mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
                }
            }
            else
            {
                mAnimation.SetState(PLAYERSTATE.STATE_ATTACK, false);
            }
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP)
        {
            // A jump attack only changes the animation; the jump timers and mJumpState go on
            // unchanged.
            mAnimation.SetState(PLAYERSTATE.STATE_JUMPATTACK, false);
        }

        return true;
    }

    /// <summary>
    /// Jumps only from grounded states. Holding the button does nothing mid-air, but it starts a
    /// new jump on the first step after landing.
    /// </summary>
    void Action_Jump(PointerEventData e)
    {
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT)
        {
            mJumpElapsedTime = 0;
            mJumpState = MoveColliderChecker.JUMPSTATE.JUMP_UP;
            mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true);
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            mJumpElapsedTime = 0;
            mJumpState = MoveColliderChecker.JUMPSTATE.JUMP_UP;
            mAnimation.SetState(PLAYERSTATE.STATE_JUMP, false, true);
        }
    }

    /// <summary>
    /// Mirrors the keyboard A handling: from idle or guard it only turns and switches to MOVE,
    /// while in MOVE it adds the floor tangent rotated by 90°.
    /// </summary>
    private void Action_Left(PointerEventData e)
    {
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT)
        {
            mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
            mAnimation.mRenderingArrow.x = -1;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            mAnimation.mRenderingArrow.x = -1;
            mAnimation.SetState(PLAYERSTATE.STATE_MOVE);

            NextSideMoveVec = Vector2Rotate(FloorNormal, 90);
            mMoveVec.x = NextSideMoveVec.x;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP)
        {
            mAnimation.mRenderingArrow.x = -1;

            NextSideMoveVec = new Vector2(-1, 0);
            mMoveVec.x = NextSideMoveVec.x;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
        {
            mAnimation.mRenderingArrow.x = -1;

            NextSideMoveVec = new Vector2(-1, 0);
            mMoveVec.x = NextSideMoveVec.x;
        }
    }

    /// <summary>
    /// Mirrors Action_Left with the facing and the rotation reversed (−90°).
    /// </summary>
    void Action_Right(PointerEventData e)
    {
        if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD ||
            mAnimation.mCurrentState == PLAYERSTATE.STATE_GUARD_BY_HIT)
        {
            mAnimation.SetState(PLAYERSTATE.STATE_MOVE);
            mAnimation.mRenderingArrow.x = 1;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            mAnimation.mRenderingArrow.x = 1;
            mAnimation.SetState(PLAYERSTATE.STATE_MOVE);

            NextSideMoveVec = Vector2Rotate(FloorNormal, -90);
            mMoveVec.x = NextSideMoveVec.x;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMP)
        {
            mAnimation.mRenderingArrow.x = 1;

            NextSideMoveVec = new Vector2(1, 0);
            mMoveVec.x = NextSideMoveVec.x;
        }
        else if (mAnimation.mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
        {
            mAnimation.mRenderingArrow.x = 1;

            NextSideMoveVec = new Vector2(1, 0);
            mMoveVec.x = NextSideMoveVec.x;
        }
    }

    /// <summary>
    /// Angle in degrees, from −180 to 180, of the vector from vStart to vEnd. ForwardCheck2
    /// compares the result against −135 and −45.
    /// </summary>
    public float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
}
