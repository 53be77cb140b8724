/*
 * Drives one monster in a 2D side-view scene: each unpaused FixedUpdate runs a state machine over
 * MONSTERPATTERN, then walks the body along the floor slope, keeps it off ledges and out of walls
 * with raycasts, and applies a capped falling acceleration. Incoming damage enters through Hit,
 * which rolls evasion, applies defense, level and critical modifiers plus many equipped-option
 * side effects, drains HP and stumble HP, switches the pattern to chase or stumble, and on death
 * hands out rewards and queues the object for removal. The collision callbacks move the pattern
 * between CATCH and ATTACK and deliver this monster's own hits to the player. AttackTrigger turns
 * animation frames into an active melee collider or a spawned projectile. Subclasses change
 * behaviour through the virtual ExtendAction hooks and AttackTrigger, and all these paths share
 * the Pattern, CatchPoint and timer fields.
 */
using UnityEngine;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class MonsterMoveColliderChecker : MonoBehaviour
{
    protected SoundClipBehaviour mSoundclipBehaviour;
    /// <summary>
    /// Awake overwrites any Inspector value with the MonsterInfo on this object; it holds the stats
    /// that Hit drains and the level, speed and attack values read every step.
    /// </summary>
    public MonsterInfo mMonsterInfo;
    /// <summary>
    /// mRenderingArrow.x is the facing, +1 or -1; it is copied to localScale each step, so it also
    /// mirrors child colliders such as AttackCollider.
    /// </summary>
    [HideInInspector] public MonsterAnimation mAnimation;

    /// <summary>
    /// Layers tested by all three raycasts: the short floor probe, the forward wall probe and the
    /// long drop probe.
    /// </summary>
    public LayerMask mRayhitMask;
    protected Vector3 mRayCastStartPos;
    /// <summary>
    /// Last floor point found by DropDown, used as the landing height.
    /// </summary>
    protected Vector2 mFloorPos;
    /// <summary>
    /// Wall contact from ForwardCheck, already pulled 0.1 back toward the monster; MOVE and CATCH
    /// clamp the next x to it.
    /// </summary>
    protected Vector2 mWallPos;
    protected RaycastHit2D mRayHit_Down;
    protected RaycastHit2D mRayHit_Forward;

    /// <summary>
    /// Candidate position for this step; FloorCheck may reset it to the current position before it
    /// is applied.
    /// </summary>
    protected Vector3 NextSideMovePos;
    /// <summary>
    /// Unit walking direction along the floor, derived from FloorNormal and facing; zero when
    /// FloorNormal is zero.
    /// </summary>
    protected Vector2 NextSideMoveVec;
    /// <summary>
    /// Surface normal from the last DropDown; zeroed while stumbled, which zeroes the walk
    /// direction for that step.
    /// </summary>
    protected Vector2 FloorNormal;
    protected Vector3 mForwardVec;

    /// <summary>
    /// Fall time scaled by mJumpSpeed; grows every step and drops to zero on each landing.
    /// </summary>
    protected float mDropDownElapsedTime;
    public float mJumpForce = 8f;
    public float mGravity = 10f;
    public float mJumpSpeed = 1.5f;

    private bool isInCollision = false;
    public enum MONSTERPATTERN
    {
        PATTERN_NONE,
        PATTERN_MOVE,
        PATTERN_CATCH,
        PATTERN_ATTACK,
        PATTERN_STUMBLED,
        PATTERN_FORCESTOP,
        // Older names the boss scripts pair with PATTERN_MOVE for the idle slot (the base tests PATTERN_NONE there).
        PATTERN_IDLE = PATTERN_NONE, PATTERN_CHASE = PATTERN_NONE, PATTERN_STEP = PATTERN_NONE
    }
    /// <summary>
    /// Read and written by FixedUpdate, Hit, SetNewPattern, FloorCheck and the collision callbacks;
    /// only NONE and MOVE are chosen at random.
    /// </summary>
    public MONSTERPATTERN Pattern;
    /// <summary>
    /// Countdown in seconds for NONE and MOVE; once it is below zero a new pattern is drawn.
    /// </summary>
    protected float PatternElapsedTime;
    protected bool isReveal;

    /// <summary>
    /// Transform the monster walks toward and faces while chasing or attacking; set to the player's
    /// transform when a chase starts.
    /// </summary>
    protected Transform CatchPoint;
    /// <summary>
    /// Seconds left of the red hit tint; Hit sets it to 0.5 and FixedUpdate fades it.
    /// </summary>
    protected float HitColorChangeTime;

    /// <summary>
    /// Child named AttackCollider: toggled on and off for melee, cloned as a projectile for ranged.
    /// </summary>
    protected Collider2D AttackCollider;
    protected float mStumbleElapsedTime;
    protected bool isDead = false;

    /// <summary>
    /// Animation frame seen on the last step, -1 when none; lets a ranged attack fire once per
    /// entry into frame 1.
    /// </summary>
    protected int mPrevIndex;

    /// <summary>
    /// Seconds waited in ATTACK before the first swing; the gate opens at 0.5.
    /// </summary>
    protected float AttackFirstDelayTime = 0f;
    /// <summary>
    /// Cooldown to the next swing, set to ATKSpeed after each swing and held there while stumbled.
    /// </summary>
    protected float AttackDelayTime = 0f;
    /// <summary>
    /// Replacement damage a subclass writes before returning true from ExtendAction_Hit.
    /// </summary>
    protected double realdamageExtend;
    protected double realmagicdamageExtend;
    /// <summary>
    /// Return true to replace the default swing; AttackDelayTime, the attack animation and
    /// AttackFirstDelayTime are then left to the override.
    /// </summary>
    protected virtual bool ExtendAction_Attack() { return false; }
    /// <summary>
    /// Called each step while in CATCH, ATTACK or STUMBLED; the result is ignored.
    /// </summary>
    protected virtual bool ExtendAction_Encount() { return false; }
    /// <summary>
    /// Called twice per strike, once with the physical value (magic 0) and once with the magic
    /// value (physical 0); returning true makes Hit take realdamageExtend or realmagicdamageExtend
    /// instead and mutes the hit sounds.
    /// </summary>
    protected virtual bool ExtendAction_Hit(double realdamage, double realmagicdamage, double _level, double _damage, double _magicdamage, double _stumble, double _acc,
        bool isNormalAttack = false, int multihit = 1, int delayedHit = 0) { return false ; }
    /// <summary>
    /// Called every unpaused step before any pattern logic; the result is ignored.
    /// </summary>
    protected virtual bool ExtendAction_Always() { return false; }


    protected void Awake()
    {
        isDead = false;
        mSoundclipBehaviour = GetComponent<SoundClipBehaviour>();
        mMonsterInfo = transform.GetComponent<MonsterInfo>();
        // transform.Find returns null if no child is named exactly AttackCollider, and the
        // GetComponent call then throws.
        AttackCollider = transform.Find("AttackCollider").GetComponent<Collider2D>();
        HitColorChangeTime = 0f;
        AttackDelayTime = 0f;
        AttackFirstDelayTime = 0f;
        isReveal = false;
        isInCollision = false;
        FloorNormal = Vector2.zero;
        NextSideMoveVec = Vector2.zero;
        NextSideMovePos = Vector3.zero;

        mAnimation = GetComponent<MonsterAnimation>();
        mRayHit_Down = new RaycastHit2D();
        mRayHit_Forward = new RaycastHit2D();
        mFloorPos = Vector2.zero;

        mDropDownElapsedTime = 0f;

        // The int overload of Random.Range excludes the max, so the roll is 0..99 and the 50 even
        // values face left.
        if (Random.Range(0, 100) % 2 == 0)
        {
            mAnimation.mRenderingArrow.x = -1;
        }
        else
        {
            mAnimation.mRenderingArrow.x = 1;
        }
        mPrevIndex = -1;
        mStumbleElapsedTime = 0f;
    }
    protected void Start()
    {
        // A 물리 monster keeps only ATK and a 마법 monster only MagicATK; other types keep both
        // values.
        if (mMonsterInfo.MonsterAttackType == MONSTERATTACKTYPE.물리)
        {
            mMonsterInfo.MonsterStats.MagicATK = 0;
        }
        else if (mMonsterInfo.MonsterAttackType == MONSTERATTACKTYPE.마법)
        {
            mMonsterInfo.MonsterStats.ATK = 0;
        }
    }

    /// <summary>
    /// Applies an attack of multihit strikes and returns true if the monster is dead afterwards,
    /// also when it already was. _level is the attacker's level and drives defense and level-gap
    /// scaling, _acc is rolled against EVA, and delayedHit offsets the damage-number slot so
    /// chained numbers stagger. Physical and magic halves are resolved separately in every strike,
    /// and several option effects call Hit again from inside it.
    /// </summary>
    public bool Hit(double _level, double _damage, double _magicdamage, double _stumble, double _acc, bool isNormalAttack = false, int multihit = 1, int delayedHit = 0)
    {
        // Once a hook replaced a value this stays true for all later strikes and mutes the hit
        // sounds.
        bool ExtendProc = false;
        // Set by the first evaded strike and kept for later strikes, so the normal-attack sound
        // stays muted after any miss.
        bool EVADidProc = false;

        double realdamage = 0;
        double realmagicdamage = 0;

        for (int i = 0; i < multihit; i++)
        {
            double myEva = 0f;
            float ran = 0f;


            // Example: _acc 150 against EVA 100 gives 0.5, about a 50% hit chance; _acc 200 gives
            // 1.0, a sure hit since the float range includes 1; _acc at or below EVA gives 0 or
            // less, hitting only on an exact 0 roll.
            myEva = (_acc - (double)mMonsterInfo.MonsterStats.EVA) / (double)mMonsterInfo.MonsterStats.EVA;

            ran = Random.Range(0f, 1f);
            double calstumble = _stumble;
            realdamage = 0;
            if (ran <= myEva)
            {
                // Example: _damage 100, DEF 20, _level 10 gives 20 / 5 = 4, so 100 * 4 * 0.01 = 4
                // is removed, leaving 96 before the 0.9 to 1.0 roll.
                realdamage = _damage - (_damage * ((double)mMonsterInfo.CalcedMonsterStats.DEF / (_level * 0.5))) * 0.01;
                realdamage *= Random.Range(0.9f, 1.0f);

                if (ExtendAction_Hit(realdamage, 0, _level, _damage, _magicdamage, _stumble, _acc, isNormalAttack, multihit,delayedHit))
                {
                    realdamage = realdamageExtend;
                    ExtendProc = true;
                }
                // Level-gap penalty, 12% per level capped at 7 levels: monster level 13 against
                // attacker 10 scales damage and stumble by 0.64; a gap of 7 or more scales by
                // 0.16.
                if ((int)mMonsterInfo.Level > _level)
                {
                    realdamage *= 1 - (Mathf.Min(7, (int)((int)mMonsterInfo.Level - _level)) * 0.12);
                    calstumble *= (1 - (Mathf.Min(7, (int)((int)mMonsterInfo.Level - _level)) * 0.12));
                }
                // A defended-to-zero strike shows a 0 number only when some physical damage was
                // attempted.
                if (realdamage <= 0)
                {
                    realdamage = 0;
                    if (_damage > 0)
                    {
                        MainCameraManager.instance.AddDamageNumberText(transform, (int)realdamage, new Color(1f, 0.7f, 0f), i + delayedHit, 0f, 2f);
                    }

                }
                else if (realdamage > 0)
                {
                    // Each option check below adds one effect of a landed physical strike: player
                    // HP, MP or SP gains, a timed condition on this monster, extra stumble, or a
                    // follow-up Hit.
                    if (LegendOptionManager.instance.isLegendOption("#흡혈반지"))
                    {
                        PlayerManager.getInstance().AddHP(3, false);
                    }

                    // These three are chained with else-if, so only the first held one pays out.
                    if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
                    {
                        PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                        PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                    }
                    else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
                    {
                        PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.1, false);
                        PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.1, false);
                    }
                    else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
                    {
                        PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                        PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                    }

                    // The follow-up passes _acc 0, so for a positive EVA myEva is -1 and its
                    // physical half always misses silently (its _damage is 0); only the magic
                    // half, TotalDEF * 0.1, can land.
                    if (LegendOptionManager.instance.isLegendOption("#가우트만의 약혼반지") && isNormalAttack)
                    {
                        Hit(_level, 0, (double)PlayerManager.getInstance().TotalDEF * 0.1d, 0, 0, false, 1);
                        PlayerManager.getInstance().AddSP(_level * 0.2d, false);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#피의서약") && isNormalAttack)
                    {
                        PlayerManager.getInstance().AddHP(8, false);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#팔치온 - 에메랄드 커터") && isNormalAttack)
                    {
                        mMonsterInfo.SetCondition(MONSTERCONTIDION.팔치온에메랄드커터_방어력3초간20퍼감소, 3f);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#레이피어 - 하트스트로우") && isNormalAttack)
                    {
                        Hit(_level, 0, (int)PlayerManager.getInstance().GetLevel(), 0, 0, false, 1);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#에스터크 - 다그바의 법칙") && isNormalAttack && Random.Range(0, 100) < 3)
                    {
                        Hit(_level, (double)PlayerManager.getInstance().TotalDEF, 0, 0, (double)PlayerManager.getInstance().TotalACC, false, 1);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#브로드 소드 - 골든엣지") && isNormalAttack)
                    {
                        Hit(_level, 0, (double)PlayerManager.getInstance().TotalMP * 0.3d, 0, 0, false, 1);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#공포의 반지") && isNormalAttack)
                    {
                        // Added before the stumble subtraction below, so it deepens the stumble
                        // from this strike.
                        calstumble += (double)PlayerManager.getInstance().TotalATK * 0.02d;
                    }                    
                    if (LegendOptionManager.instance.isLegendOption("#브로드 소드 - 소울이터"))
                    {
                        PlayerManager.getInstance().AddMP((double)PlayerManager.getInstance().TotalMP * 0.01d, false);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#게프탈 반지"))
                    {
                        PlayerManager.getInstance().AddSP((int)PlayerManager.getInstance().GetLevel() * 0.3d, false);
                    }
                    if (LegendOptionManager.instance.isLegendOption("#흡혼석"))
                    {
                        PlayerManager.getInstance().AddMP(5, false);
                    }
                    // Crit roll on a 0..100 scale compared directly to TotalCriticalChance as a
                    // percent.
                    ran = UnityEngine.Random.Range(0f, 100f);
                    // Forces the first strike of a normal attack to crit while this condition is
                    // active.
                    if (LegendOptionManager.instance.GetLegendConditionAdded("#버팔로링_치명타100", false, true) && isNormalAttack && i == 0)
                    {
                        ran = 0;
                    }
                    
                    if (ran <= PlayerManager.getInstance().TotalCriticalChance)
                    {
                        // Example: 100 damage with TotalCriticalDamage 50 becomes 100 + 100 * 0.5
                        // = 150.
                        realdamage += (realdamage * ((double)PlayerManager.getInstance().TotalCriticalDamage * 0.01d));
                        MainCameraManager.instance.AddDamageNumberText(transform, (int)realdamage, new Color(1f, 0.7f, 0f), i + delayedHit, 0f, 2f);
                    }
                    else
                    {                        
                        MainCameraManager.instance.AddDamageNumberText(transform, (int)realdamage, new Color(1f, 0.7f, 0f), i + delayedHit);
                    }
                    
                    HitColorChangeTime = 0.5f;
                    // Stumble HP falls only on strikes that dealt damage; the check that switches
                    // to STUMBLED comes later in the same iteration.
                    mMonsterInfo.MonsterStats.StumbleHP -= calstumble;

                    if (LegendOptionManager.instance.isLegendOption("#그레이트 소드 - 드라쿠르"))
                    {
                        PlayerManager.getInstance().AddHP(realdamage * 0.02d, false);
                    }
                    // The marker added below makes GetLegendConditionAdded return true, so the
                    // follow-up Hit, whose magic damage re-enters this path, does not start
                    // another follow-up.
                    if (LegendOptionManager.instance.isLegendOption("#글라디우스 - 검투사의 격식") && LegendOptionManager.instance.GetLegendConditionAdded("#글라디우스 - 검투사의 격식 - 중복체크",true,false) == false)
                    {
                        LegendOptionManager.instance.AddLegendConditionAdded("#글라디우스 - 검투사의 격식 - 중복체크",null);
                        // Passing i as delayedHit staggers the follow-up's number with this
                        // strike's number.
                        Hit(_level, 0, _level*2, 0, 0, false, 1,i);
                    }
                }
                // Subtracted on every landed strike, zero included; HP below zero is handled by
                // the death check.
                mMonsterInfo.MonsterStats.HP -= realdamage;
            }
            else
            {
                // A miss shows text only when physical damage was attempted, so magic-only
                // follow-ups stay silent here.
                EVADidProc = true;
                if (_damage > 0)
                {
                    MainCameraManager.instance.AddMissText(transform, new Color(0.909f, 0.38f, 0.38f), i + delayedHit);
                }
            }

            // Magic damage is computed on every strike, evaded or not, against
            // MonsterStats.MagicDEF with the same formula shape as the physical half.
            realmagicdamage = _magicdamage - (_magicdamage * ((double)mMonsterInfo.MonsterStats.MagicDEF / (_level * 0.5))) * 0.01;
            realmagicdamage *= Random.Range(0.9f, 1.0f);

            // Second hook call, this time with the physical argument 0.
            if (ExtendAction_Hit(0, realmagicdamage, _level, _damage, _magicdamage, _stumble, _acc, isNormalAttack, multihit,delayedHit))
            {
                realmagicdamage = realmagicdamageExtend;
                ExtendProc = true;
            }
            if ((int)mMonsterInfo.Level > _level)
            {
                realmagicdamage *= 1 - (Mathf.Min(7, (int)((int)mMonsterInfo.Level - _level)) * 0.12);
                calstumble *= (1 - (Mathf.Min(7, (int)((int)mMonsterInfo.Level - _level)) * 0.12));
            }
            // A zero magic result shows a 0 number only when magic damage was attempted.
            if (realmagicdamage <= 0)
            {
                realmagicdamage = 0;
                if (_magicdamage > 0)
                {
                    MainCameraManager.instance.AddDamageNumberText(transform, (int)realmagicdamage, new Color(0.78f, 0.313f, 0.78f), i + delayedHit);
                }

            }
            else if (realmagicdamage > 0)
            {
                // Magic strikes run a smaller set of the option effects; the three outfit options
                // are again exclusive.
                if (LegendOptionManager.instance.isLegendOption("#공명반지"))
                {
                    PlayerManager.getInstance().AddMP(2, false);
                }
                if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
                {
                    PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                    PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                }
                else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
                {
                    PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.1, false);
                    PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.1, false);
                }
                else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
                {
                    PlayerManager.getInstance().AddHP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                    PlayerManager.getInstance().AddMP((int)PlayerManager.getInstance().GetLevel() * 0.05, false);
                }

                if (LegendOptionManager.instance.isLegendOption("#흡혼석"))
                {
                    PlayerManager.getInstance().AddMP(5, false);
                }
                if (LegendOptionManager.instance.isLegendOption("#브로드 소드 - 소울이터"))
                {
                    PlayerManager.getInstance().AddMP((double)PlayerManager.getInstance().TotalMP * 0.01d, false);
                }

                HitColorChangeTime = 0.5f;

                MainCameraManager.instance.AddDamageNumberText(transform, (int)realmagicdamage, new Color(0.78f, 0.313f, 0.78f), i + delayedHit);
                // The stumble value, with any changes made in the physical half, is subtracted a
                // second time when the magic half lands too.
                mMonsterInfo.MonsterStats.StumbleHP -= calstumble;
                if (LegendOptionManager.instance.isLegendOption("#그레이트 소드 - 드라쿠르"))
                {
                    PlayerManager.getInstance().AddHP(realmagicdamage * 0.02d, false);
                }
                if (LegendOptionManager.instance.isLegendOption("#글라디우스 - 검투사의 격식") && LegendOptionManager.instance.GetLegendConditionAdded("#글라디우스 - 검투사의 격식 - 중복체크", true, false) == false)
                {
                    LegendOptionManager.instance.AddLegendConditionAdded("#글라디우스 - 검투사의 격식 - 중복체크",null);
                    // Unlike the physical-side follow-up, this one passes no delayedHit.
                    Hit(_level, 0, _level * 2, 0, 0, false, 1);
                }
            }
            mMonsterInfo.MonsterStats.HP -= realmagicdamage;

            // The swing sound plays only for a normal attack with physical damage where no strike
            // so far was evaded or hook-replaced.
            if (_damage > 0 && isNormalAttack && !ExtendProc && !EVADidProc)
            {
                mSoundclipBehaviour.PlaySFX(0, 1);
            }
            if (realdamage > 0 || realmagicdamage > 0)
            {
                if (ExtendProc == false)
                {
                    mSoundclipBehaviour.PlaySFX(2);
                }
            }

            // Any Hit, even a miss or zero damage, turns an idle or wandering monster into a
            // chaser of the player: the body collider is turned off and the catch collider on, as
            // in OnCollisionEnter2D.
            if (Pattern == MONSTERPATTERN.PATTERN_NONE || Pattern == MONSTERPATTERN.PATTERN_MOVE)
            {
                transform.Find("Sprite").GetComponent<BoxCollider2D>().enabled = false;
                transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                CatchPoint = PlayerManager.getInstance().transform;
                Pattern = MONSTERPATTERN.PATTERN_CATCH;
            }


            // Checked every strike, so stumble can start mid-combo; the follow-up option hits fire
            // once on entry since the pattern is then STUMBLED.
            if (Pattern != MONSTERPATTERN.PATTERN_STUMBLED)
            {
                if (mMonsterInfo.MonsterStats.StumbleHP <= 0)
                {
                    Pattern = MONSTERPATTERN.PATTERN_STUMBLED;
                    if (LegendOptionManager.instance.isLegendOption("#츠바이한더 - 저돌적인 즈라바"))
                    {
                        Hit(_level,0, (double)PlayerManager.getInstance().TotalATK * 2d, 0, 0, false,1);
                    }                    
                    if (LegendOptionManager.instance.isLegendOption("#공포의 반지"))
                    {
                        Hit(_level, (double)PlayerManager.getInstance().TotalATK * 5d, 0,0, (double)PlayerManager.getInstance().TotalACC, false,1);
                    }

                    // Starting the stumble timer at 0 gives a full 1 second of stumble, unlike the
                    // forced stumble in FixedUpdate.
                    mStumbleElapsedTime = 0f;
                    transform.Find("AttackCatchCollider").gameObject.SetActive(false);
                }
            }
            // The isDead guard keeps rewards to one payout across the remaining strikes and later
            // calls.
            if (mMonsterInfo.MonsterStats.HP <= 0 && isDead == false)
            {
                mSoundclipBehaviour.PlaySFX(3);
                mAnimation.MakeFragment();
                mMonsterInfo.ExpCalc();
                mMonsterInfo.AddExp();
                mMonsterInfo.MakeDropItem();
                mMonsterInfo.MakeDropMoney((int)mMonsterInfo.MoneyCount);
                mMonsterInfo.MakeDropCrystal();
                mMonsterInfo.MakeDropSoulStone();

                if (mMonsterInfo.MonsterType == MONSTERBASETYPE.보스)
                {
                    // A respawn time is stored only for bosses with a positive GenAddMinute, as
                    // the current game time plus that many minutes.
                    if (mMonsterInfo.GenAddMinute > 0)
                    {                        
                        SaveDataManager.instance.SetBossGenTime(mMonsterInfo.MonsterGUID,TorusTimeManager.instance.mCurrentTime.AddMinutes(mMonsterInfo.GenAddMinute));
                    }
                    QuestManager.instance.CheckBossMonsterDestroy(mMonsterInfo);
                }
                else
                {
                    QuestManager.instance.CheckMonsterDestroy(mMonsterInfo);
                }
                LinkPointUnlocker_Monster m = GetComponent<LinkPointUnlocker_Monster>();
                if (m != null)
                {
                    m.Unlock();
                }
                // 스토리 북 
                if (mMonsterInfo.MonsterName.CompareTo("고블린 버키") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("고블린 버키 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("고블린 중대장 더키") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("고블린 중대장 더키 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("스켈레톤 투사 고든") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("스켈레톤 투사 고든 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("영혼의 인도자 멜몽크") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("영혼의 인도자 멜몽크 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("크림슨데블") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("크림슨데블 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("겔두라스") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("겔두라스 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("나가 사령관 브로울러") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("나가 사령관 브로울러 처치후");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("난도질검귀") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("난도질검귀 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("백발백중명궁") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("백발백중명궁 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("붉은날검객") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("붉은날검객 처치");
                }
                else if (mMonsterInfo.MonsterName.CompareTo("해왕신넵투누스") == 0)
                {
                    SaveDataManager.instance.SetStoryBook("해왕신넵투누스 처치");
                }
                // Queued for removal rather than destroyed here, so this object stays valid for
                // the rest of the loop and the current frame.
                ObjectManager.instance.AddDestroyObject(transform);
                isDead = true;

                if (LegendOptionManager.instance.isLegendOption("#발키리소드 - 커드말리온"))
                {
                    PlayerManager.getInstance().AddMP((double)PlayerManager.getInstance().TotalMP * 0.03d, false);
                }
            }
        }
        // Reflects isDead at the end, so a monster killed by an earlier call also returns true.
        if (isDead == true) { return true; }
        return false;
    }
    /// <summary>
    /// forceStop parks the monster in FORCESTOP; otherwise it draws NONE or MOVE with a fresh
    /// timer, and leaves a chase untouched.
    /// </summary>
    private void SetNewPattern(bool forceStop = false)
    {
        if (forceStop)
        {
            Pattern = MONSTERPATTERN.PATTERN_FORCESTOP;
            mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);
        }
        else
        {
            if (Pattern == MONSTERPATTERN.PATTERN_CATCH) { return; }
            // The int range excludes PATTERN_CATCH (2), so the draw is 0 or 1, NONE or MOVE with
            // equal odds.
            Pattern = (MONSTERPATTERN)UnityEngine.Random.Range(0, (int)MONSTERPATTERN.PATTERN_CATCH);

            if (Pattern == MONSTERPATTERN.PATTERN_MOVE)
            {
                // Wander lasts 0.5 to 5 seconds in a freshly rolled direction.
                PatternElapsedTime = UnityEngine.Random.Range(0.5f, 5f);
                if (UnityEngine.Random.Range(0, 100) % 2 == 0)
                {
                    mAnimation.mRenderingArrow.x = -1;
                }
                else
                {
                    mAnimation.mRenderingArrow.x = 1;
                }
            }
            else if (Pattern == MONSTERPATTERN.PATTERN_NONE)
            {
                // Idle lasts 0.5 to 3 seconds, then the next draw happens.
                PatternElapsedTime = UnityEngine.Random.Range(0.5f, 3f);
            }
        }
    }

    /// <summary>
    /// Order each step: stats and the always-hook, forced stumble, pattern logic, attack frames,
    /// the horizontal step with wall and ledge checks, commit, falling, hit tint, then condition
    /// effects.
    /// </summary>
    void FixedUpdate()
    {        
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        mMonsterInfo.UpdateMonsetStatResult();
        if (ExtendAction_Always()) { }

        // The 강제스텀블 condition forces a stumble even with stumble HP left, and fires the same
        // option follow-ups as a stumble caused in Hit.
        if (mMonsterInfo.ConditionCheck(MONSTERCONTIDION.강제스텀블) && Pattern != MONSTERPATTERN.PATTERN_STUMBLED)
        {
            if (LegendOptionManager.instance.isLegendOption("#츠바이한더 - 저돌적인 즈라바"))
            {
                Hit((int)PlayerManager.getInstance().GetLevel(), 0, (double)PlayerManager.getInstance().TotalATK * 2d, 0, 0, false, 1);
            }
            if (LegendOptionManager.instance.isLegendOption("#공포의 반지"))
            {
                Hit((int)PlayerManager.getInstance().GetLevel(), (double)PlayerManager.getInstance().TotalATK * 5d, 0, 0, (double)PlayerManager.getInstance().TotalACC, false, 1);
            }

            // Starting at 1, already equal to StumbleTime, means the stumble ends on the first
            // step after the condition lifts.
            mStumbleElapsedTime = 1f;

            transform.Find("AttackCatchCollider").gameObject.SetActive(false);
            Pattern = MONSTERPATTERN.PATTERN_STUMBLED;
            mAnimation.SetState(MONSTERSTATE.STATE_STUMBLE, false);
        }
        // Returns before movement and falling, so a force-stopped monster stays where it is.
        if (Pattern == MONSTERPATTERN.PATTERN_FORCESTOP)
        {
            mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);
            return;
        }




        // A dead player puts the monster in FORCESTOP; only the stumble paths shown here set
        // another pattern after that.
        if (PlayerManager.getInstance().isDead == true)
        {
            SetNewPattern(true);
        }

        if (Pattern == MONSTERPATTERN.PATTERN_NONE)
        {            
            mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);
            PatternElapsedTime -= Time.deltaTime;
            if (PatternElapsedTime < 0)
            {
                SetNewPattern();
            }
        }
        else if (Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {
            mAnimation.SetState(MONSTERSTATE.STATE_MOVE, true);
            PatternElapsedTime -= Time.deltaTime;
            if (PatternElapsedTime < 0)
            {
                SetNewPattern();
            }
        }
        else if (Pattern == MONSTERPATTERN.PATTERN_CATCH)
        {
            // The attack cooldown keeps ticking during the chase, so a late swing can be ready on
            // reaching the target.
            AttackDelayTime -= Time.deltaTime;
            // Within 0.1 on x the monster stops walking and idles; beyond it, it turns to face the
            // target.
            if (Mathf.Abs(transform.position.x - CatchPoint.position.x) > 0.1f)
            {
                mAnimation.SetState(MONSTERSTATE.STATE_MOVE, true);
                if (transform.position.x > CatchPoint.position.x)
                {
                    mAnimation.mRenderingArrow.x = -1;
                }
                else
                {
                    mAnimation.mRenderingArrow.x = 1;
                }
            }
            else
            {
                mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);                    
            }
        }
        else if (Pattern == MONSTERPATTERN.PATTERN_ATTACK)
        {
            
            // The 0.5 second gate applies once: after the first swing it is set to 0.5 and nothing
            // in this class lowers it again.
            if (AttackFirstDelayTime >= 0.5)
            {
                if (AttackDelayTime <= 0)
                {
                    if (ExtendAction_Attack() == false)
                    {
                        AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
                        mAnimation.SetState(MONSTERSTATE.STATE_ATTACK, false, false, true);
                        AttackFirstDelayTime = 0.5f;
                    }
                }
                else
                {                    
                    // Between swings the monster keeps turning toward the target, but does not
                    // walk.
                    if (transform.position.x > CatchPoint.position.x)
                    {
                        mAnimation.mRenderingArrow.x = -1;
                    }
                    else
                    {
                        mAnimation.mRenderingArrow.x = 1;
                    }
                    AttackDelayTime -= Time.deltaTime;
                    mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);
                }
            }
            else
            {
                mAnimation.SetState(MONSTERSTATE.STATE_IDLE, true);                
                AttackFirstDelayTime += Time.deltaTime;
            }
            
        }
        else if (Pattern == MONSTERPATTERN.PATTERN_STUMBLED)
        {
            // A zero normal gives a zero walk vector below, so no side step on this step even if
            // the stumble ends now.
            FloorNormal = Vector2.zero;
            mAnimation.SetState(MONSTERSTATE.STATE_STUMBLE, false);            
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            float StumbleTime = 1f;
            // While the forced condition holds the timer is frozen, so the stumble lasts as long
            // as the condition.
            if (!mMonsterInfo.ConditionCheck(MONSTERCONTIDION.강제스텀블))
            {
                mStumbleElapsedTime += Time.deltaTime;                
                if (mStumbleElapsedTime >= StumbleTime)
                {                    
                    // Recovery refills stumble HP to its max and goes straight back to chasing the
                    // player.
                    mMonsterInfo.MonsterStats.StumbleHP = mMonsterInfo.MaxStumbleHP;
                    transform.Find("Sprite").GetComponent<BoxCollider2D>().enabled = false;
                    transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                    CatchPoint = PlayerManager.getInstance().transform;
                    Pattern = MONSTERPATTERN.PATTERN_CATCH;
                    mStumbleElapsedTime = 0f;
                }
            }
            
        }
        if (Pattern == MONSTERPATTERN.PATTERN_CATCH || Pattern == MONSTERPATTERN.PATTERN_ATTACK || Pattern == MONSTERPATTERN.PATTERN_STUMBLED)
        {
            if (ExtendAction_Encount()) { }
        }
        // Runs every step; it acts only while the attack animation plays.
        AttackTrigger();

        NextSideMovePos = transform.position;
        // Rotates the floor normal by -90 degrees times the facing. Example: normal (0,1) and
        // facing +1 give (1,0); normal (-0.6,0.8) and facing +1 give (0.8,0.6), walking up the
        // slope to the right.
        NextSideMoveVec = Vector2Rotate(FloorNormal, -90 * mAnimation.mRenderingArrow.x);
        if (Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {            
            // The step is the walk direction times MoveSpeed times deltaTime, so it follows the
            // slope on both axes.
            NextSideMovePos = new Vector3(transform.position.x + NextSideMoveVec.x * (float)mMonsterInfo.MoveSpeed * Time.deltaTime, transform.position.y + NextSideMoveVec.y * (float)mMonsterInfo.MoveSpeed * Time.deltaTime, transform.position.z);

            // If a wall lies ahead within 10 units, the step stops at the point 0.1 short of it.
            if (NextSideMovePos.x < transform.position.x)
            {
                if (ForwardCheck())
                {
                    if (NextSideMovePos.x <= mWallPos.x)
                    {
                        NextSideMovePos.x = mWallPos.x;
                    }
                }
            }
            else if (NextSideMovePos.x > transform.position.x)
            {
                if (ForwardCheck())
                {
                    if (NextSideMovePos.x >= mWallPos.x)
                    {
                        NextSideMovePos.x = mWallPos.x;
                    }
                }
            }
        }
        else if (Pattern == MONSTERPATTERN.PATTERN_CATCH)
        {
            // The chaser holds position while an attack or special attack animation plays.
            if (mAnimation.mCurrentState != MONSTERSTATE.STATE_ATTACK && mAnimation.mCurrentState != MONSTERSTATE.STATE_SPECIALATTACK)
            {
                if (Mathf.Abs(transform.position.x - CatchPoint.position.x) > 0.1f)
                {
                    NextSideMovePos = new Vector3(transform.position.x + NextSideMoveVec.x * (float)mMonsterInfo.MoveSpeed * Time.deltaTime, transform.position.y + NextSideMoveVec.y * (float)mMonsterInfo.MoveSpeed * Time.deltaTime, transform.position.z);
                    if (NextSideMovePos.x < transform.position.x)
                    {
                        if (ForwardCheck())
                        {
                            if (NextSideMovePos.x <= mWallPos.x)
                            {
                                NextSideMovePos.x = mWallPos.x;
                            }
                        }
                    }
                    else if (NextSideMovePos.x > transform.position.x)
                    {
                        if (ForwardCheck())
                        {
                            if (NextSideMovePos.x >= mWallPos.x)
                            {
                                NextSideMovePos.x = mWallPos.x;
                            }
                        }
                    }
                }
            }
            else
            {
                NextSideMovePos = transform.position;
            }
        }

        
        // Mirrors the whole object, child colliders included, to the facing before the probes run.
        transform.localScale = mAnimation.mRenderingArrow;
        // Must run before the commit: it can cancel the step by resetting NextSideMovePos when no
        // floor is under it.
        FloorCheck();
        transform.position = NextSideMovePos;
        // Runs on the committed position and sets FloorNormal for the next step.
        DropDown();
        // Example: at 0.5 seconds left green and blue are 1 - 0.75 = 0.25, a strong red; at 0.2
        // they are 0.7; once below zero the color is reset to white.
        if (HitColorChangeTime > 0)
        {
            HitColorChangeTime -= Time.deltaTime;
            if (HitColorChangeTime < 0)
            {
                mAnimation.mRenderer.color = new Color(1, 1, 1);
            }
            else
            {
                mAnimation.mRenderer.color = new Color(1, 1 - HitColorChangeTime * 1.5f, 1 - HitColorChangeTime * 1.5f);
            }
        }

        mMonsterInfo.ConditionBehavior();
    }
    /// <summary>
    /// Virtual so subclasses can replace how attack frames become hits; the base acts only in
    /// STATE_ATTACK and only for the two styles below.
    /// </summary>
    protected virtual void AttackTrigger()
    {
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            // Melee: the collider is live only during animation frame 1, with the sound played
            // once on switching it on.
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근접)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (AttackCollider.gameObject.activeInHierarchy == true)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                }
            }
            else if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                // Ranged: a copy of the AttackCollider object is spawned and registered on the
                // first step of each entry into frame 1; mPrevIndex blocks repeats until the frame
                // changes.
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {                        
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        GameObject bullet = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position, AttackCollider.transform.rotation);
                        ObjectManager.instance.AddOtherObjects(bullet.transform);
                        bullet.GetComponent<MonsterDistanceAttackBullet>().Init(mMonsterInfo,this);
                        bullet.SetActive(true);
                        mSoundclipBehaviour.PlaySFX(4);
                    }
                }
                else
                {
                    mPrevIndex = -1;
                }
            }

        }
    }

    /// <summary>
    /// Ledge probe: casts 1.1 down from 0.1 above the candidate position, so it finds floor up to
    /// 1.0 below the feet.
    /// </summary>
    private void FloorCheck()
    {
        mRayCastStartPos = NextSideMovePos;
        mRayCastStartPos.y += 0.1f;
        mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 1.1f, mRayhitMask);

        // With no floor there, the step is cancelled, and an idle or wandering monster draws a new
        // pattern, which may turn it around.
        if (mRayHit_Down.transform == null)
        {
            NextSideMovePos = transform.position;
            if (Pattern != MONSTERPATTERN.PATTERN_CATCH && Pattern != MONSTERPATTERN.PATTERN_STUMBLED && Pattern != MONSTERPATTERN.PATTERN_ATTACK)
            {
                SetNewPattern();
            }
        }
    }

    /// <summary>
    /// Casts 10 units along the facing from 0.5 above the feet; on a hit it stores the pulled-back
    /// wall x in mWallPos and returns true.
    /// </summary>
    private bool ForwardCheck()
    {
        mForwardVec = mAnimation.mRenderingArrow;
        mForwardVec.y = 0;
        mForwardVec.z = 0;
        mRayCastStartPos = transform.position;

        mRayCastStartPos.y += 0.5f;
        mRayHit_Forward = Physics2D.Raycast(mRayCastStartPos, mForwardVec, 10f, mRayhitMask);

        if (mRayHit_Forward.transform != null)
        {
            mWallPos = mRayHit_Forward.point;

            if (isInCollision == true && mRayHit_Forward.distance < 0.01f)
            {
                return false;
            }

            // Pulls the wall point 0.1 toward the monster so the clamped position stays off the
            // surface.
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
        return false;
    }

    /// <summary>
    /// Falls by gravity that grows with elapsed time up to three times mGravity, and snaps to the
    /// floor found by a 30-unit probe.
    /// </summary>
    private void DropDown()
    {
        mRayCastStartPos = transform.position;
        mRayCastStartPos.y += 0.1f;
        mRayHit_Down = Physics2D.Raycast(mRayCastStartPos, Vector3.down, 30f, mRayhitMask);


        if (mRayHit_Down.transform != null)
        {
            mFloorPos = mRayHit_Down.point;
            FloorNormal = mRayHit_Down.normal;
        }
        else
        {
            // With no floor within reach the normal is set to up, and the fall continues with
            // nothing to land on.
            FloorNormal = Vector2.up;
        }

        // Example: mGravity 10, mJumpSpeed 1.5, deltaTime 0.02 add 0.03 per step; after 10 steps
        // gravity is 3 and the step drops 3 * 0.03 = 0.09; the cap of 30 is reached after 100
        // steps, giving 0.9 per step.
        mDropDownElapsedTime += Time.deltaTime * mJumpSpeed;

        float gravity = mGravity * mDropDownElapsedTime;
        if (gravity > mGravity * 3)
        {
            gravity = mGravity * 3;
        }
        float velocity = -gravity * (Time.deltaTime * mJumpSpeed);
        // The two-argument Vector3 constructor sets z to 0.
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + velocity);

        // On the ground this runs every step too: the tiny drop puts pos below the floor point, so
        // it snaps back and the timer resets.
        if (mRayHit_Down.transform != null && pos.y < mFloorPos.y)
        {
            isReveal = true;
            pos.y = mFloorPos.y;
            mDropDownElapsedTime = 0f;
        }
        transform.position = pos;
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
    }

    /// <summary>
    /// otherCollider is this monster's collider and collider is the one it touched; names decide
    /// every branch.
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (Pattern == MONSTERPATTERN.PATTERN_NONE || Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {
            // Body contact with a Hitbox while idle or wandering starts a chase of the touched
            // object: the body collider is turned off so the catch collider takes over.
            if (collision.otherCollider.name.CompareTo("Sprite") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                collision.otherCollider.enabled = false;
                transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                CatchPoint = collision.transform;
                Pattern = MONSTERPATTERN.PATTERN_CATCH;
            }
        }
        else
        {
            // The catch collider reaching a Hitbox switches to ATTACK; OnCollisionExit2D switches
            // back.
            if (collision.otherCollider.name.CompareTo("AttackCatchCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                Pattern = MONSTERPATTERN.PATTERN_ATTACK;
            }

            if (collision.otherCollider.name.CompareTo("AttackCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                // Delivers this monster's hit to the MoveColliderChecker on the Hitbox's parent,
                // passing its level, ATK, MagicATK, ACC and itself; this runs on each new contact.
                collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit((int)mMonsterInfo.Level, (double)mMonsterInfo.MonsterStats.ATK, (double)mMonsterInfo.MonsterStats.MagicATK, (double)mMonsterInfo.MonsterStats.ACC, this);
            }
        }
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving the Hitbox with the catch collider returns an attacking monster to the chase.
        if (Pattern == MONSTERPATTERN.PATTERN_ATTACK)
        {
            if (collision.otherCollider.name.CompareTo("AttackCatchCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                Pattern = MONSTERPATTERN.PATTERN_CATCH;
            }
        }
    }

    /// <summary>
    /// Rotates counterclockwise by degrees with the standard 2D rotation matrix on the normalized
    /// input and returns a unit vector; a zero input stays zero.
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
}
