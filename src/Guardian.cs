/*
 * Keeps the player in a guarding pose while draining SP once per second. It reacts to blows
 * through an Attack callback that other code calls via the skill manager's SkillExternalAction
 * map. If the cast is allowed, Start registers that callback and a passive buff that lowers
 * evasion, and places the effect above the player. FixedUpdate waits 0.3 s, then holds the guard
 * until SP falls below the total weight or the player's animation leaves the guard states; it then
 * moves to state 5 and ends. SkillDestroy removes the callback, the buff and the in-use flag
 * before destroying the object.
 */
using AssetBundles.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Torus;
using UnityEngine;
using UnityEngine.Serialization;

public class Guardian : SkillBase
{
    private SoundClipBehaviour mSoundClipBehaviour;

    public SpriteRenderer mGuardEffectRenderer;
    
    public Sprite[] mGuardEffectSprites;
    private int mGuardEffectAnimationIndex;
    public float mGuardEffectAnimationDelay;
    private float mGuardEffectAnimationElapsedTime;

    /// <summary>
    /// 0 is the lead-in, 1 holds the guard and 5 ends the skill.
    /// </summary>
    private int State;
    
    private PlayerAnimation mAnimation;

    private double AddDamage;
    private Dictionary<MonsterMoveColliderChecker, MonsterMoveColliderChecker> mMonsterDamge;

    public GameObject mAttackEffectPrefab;

    private float mSPElapsedTime;

    private float mMotionElapsedTime;
    
    public override void Init()
    {
        // Cached here because Attack and FixedUpdate both read and set the player's animation.
        mAnimation = PlayerManager.getInstance().GetComponent<PlayerAnimation>();
    }

    void Start()
    {
        if (SkillCancelCheck() == false)
        {
            return;
        }

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        
        PlayerManager.getInstance().mSkillManager.SkillExternalAction.Add(mSkillInfo.SkillName, Attack);

        var playerpos = PlayerManager.getInstance().transform.position;
        playerpos.y += 0.5f;
        transform.position = playerpos;
        
        var scale = PlayerManager.getInstance().transform.localScale;
        // A left-facing player forces x to -1; otherwise the player's own x scale is kept.
        if (scale.x < 0)
        {
            scale.x = -1;
        }

        scale.y = 1;
        scale.z = 1;

        transform.localScale = scale;

        mMonsterDamge = new Dictionary<MonsterMoveColliderChecker, MonsterMoveColliderChecker>();
        
        mGuardEffectRenderer.sprite = mGuardEffectSprites[0];
        
        mSPElapsedTime = 0;
        mMotionElapsedTime = 0;
        
        // Avoids adding a second passive entry when one for this skill already exists.
        if (PlayerManager.getInstance().mSkillManager.ActPassiveList.ContainsKey(mSkillInfo.SkillName) == false)
        {
            PlayerManager.getInstance().mSkillManager.AddActPassiveList(this, Buff);
        }
    }

    public void Buff()
    {
        var mgr = PlayerManager.getInstance().mSkillManager;
        // Lowers the evasion rate by 100 while the guard holds.
        mgr.SkillBuffEVA_Rate -= 100;
    }


    private void Attack()
    {        
        // 유니크 지문 추가 - 왕국의 심장
        if (LegendOptionManager.instance.isLegendOption("#왕국의 심장"))
        {
            LegendOptionManager.instance.AddLegendConditionAdded("#왕국의 심장_폭발");
        }
        
        // Shows the hit reaction; FixedUpdate leaves this state in place instead of replacing it
        // with the plain guard.
        mAnimation.SetState(PLAYERSTATE.STATE_GUARD_BY_HIT);
        mSoundClipBehaviour.PlaySFX(new int[] { 0, 1, 2 });

        // Restarts the guard effect from its first frame; FixedUpdate plays it through once and
        // then hides it.
        mGuardEffectAnimationIndex = 0;
        mGuardEffectAnimationElapsedTime = 0;
        mGuardEffectRenderer.enabled = true;
        mGuardEffectRenderer.sprite = mGuardEffectSprites[0];
        // Spawned as a child of this object, so it follows the shield's position and facing.
        var clone = Instantiate(mAttackEffectPrefab, transform);
        clone.SetActive(true);
    }

    public override void SkillDestroy()
    {
        PlayerManager.getInstance().mSkillManager.RemoveActPassiveList(this);
        PlayerManager.getInstance().mSkillManager.isSkillUsing[mSkillInfo.SkillName] = false;
        // Unregistering before the object is destroyed keeps the callback from reaching a
        // destroyed component.
        PlayerManager.getInstance().mSkillManager.SkillExternalAction.Remove(mSkillInfo.SkillName);
        DestroyObject(gameObject);
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }
        
        // 연결 동작
        if (State == 0)
        {
            mMotionElapsedTime += Time.deltaTime;
            
            // There is no else, so on the tick this check passes, the state-1 block also runs.
            if (mMotionElapsedTime >= 0.3f)
            {
                State = 1;
            }
        }

        // 방패 유지
        if (State == 1)
        {
            // Example: with TotalWeight 20 and SP 45, the drain leaves 25 after one second and 5
            // after two, and the next tick ends the guard.
            if (PlayerManager.getInstance().CurrentSP < PlayerManager.getInstance().TotalWeight)
            {
                State = 5;
                mAnimation.SetState(PLAYERSTATE.STATE_IDLE, true);
                return;
            }

            mSPElapsedTime += Time.deltaTime;

            if (mSPElapsedTime >= 1)
            {
                // 1초에 한번 SP를 감소시킨다
                mSPElapsedTime = 0;
                PlayerManager.getInstance().AddSP(-PlayerManager.getInstance().TotalWeight);
            }

            // Idle is tolerated and turned into the guard below; any state other than the two
            // guard states ends the skill.
            if (mAnimation.mCurrentState == PLAYERSTATE.STATE_IDLE)
            {
                
            }
            else if (mAnimation.mCurrentState != PLAYERSTATE.STATE_GUARD  && mAnimation.mCurrentState != PLAYERSTATE.STATE_GUARD_BY_HIT)
            {
                // Returning here means SkillDestroy runs on the next unpaused tick.
                State = 5;
                return;
            }

            if (mAnimation.mCurrentState != PLAYERSTATE.STATE_GUARD_BY_HIT)
            {
                mAnimation.SetState(PLAYERSTATE.STATE_GUARD, false, true);
            }

            if (mGuardEffectRenderer.enabled)
            {
                mGuardEffectAnimationElapsedTime += Time.deltaTime;
                if (mGuardEffectAnimationElapsedTime >= mGuardEffectAnimationDelay)
                {
                    mGuardEffectAnimationElapsedTime = 0;
                    mGuardEffectAnimationIndex++;
                    if (mGuardEffectAnimationIndex >= mGuardEffectSprites.Length)
                    {
                        mGuardEffectRenderer.enabled = false;
                    }
                    else
                    {
                        mGuardEffectRenderer.sprite = mGuardEffectSprites[mGuardEffectAnimationIndex];
                    }
                }
            }
        }

        // 사라짐
        if (State == 5)
        {
            SkillDestroy();
        }
    }

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE);
        player.mAnimation.SetState(PLAYERSTATE.STATE_GUARD_STOP);
        return PLAYERSTATE.STATE_GUARD_STOP;
    }
}
