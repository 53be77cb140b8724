/*
 * Drives the player's frame-by-frame sprite animation and its footstep and swing sounds.
 * InitAnimation picks a skin and sorts that skin's sprites into per-state frame lists by name
 * prefix. It also builds matching per-frame duration arrays from the inspector timings. SetState
 * only queues a state change; the next MyUpdate applies it through SetState_Delegate and then
 * advances frames in UpdateAnimation. MyUpdate must be called every frame from outside, because
 * FixedUpdate is empty and there is no Update. The MakeFragment methods spawn one fragment object
 * per sprite in the skin's fragment folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Signature matches SetState, so the queued call in onSetState can replay the exact arguments
    /// that SetState stored.
    /// </summary>
    public delegate void onSetStateMethod(PLAYERSTATE state, bool isLoop = false, bool isWait = false, float afterDelay = 0f, int startframe = 0);

    private SoundClipBehaviour mSoundclipBehaviour;

    /// <summary>
    /// Idle, Move and Jump times are a total cycle length that InitAnimation splits evenly over the
    /// frames. Attack, JumpAttack, MagicShot and Rush are a per-frame length. The array fields give
    /// one duration per frame and are used as is.
    /// </summary>
    [Header("Idle")]
    public float mAnimationTime_Idle;

    [Header("Move")]
    public float mAnimationTime_Move;

    [Header("Jump")]
    public float mAnimationTime_Jump;

    [Header("Attack")]
    public float mAnimationTime_Attack;

    [Header("Attack2")]
    public float[] mAnimationTime_Attack2;

    [Header("JumpAttack")]
    public float mAnimationTime_JumpAttack;

    [Header("Cry")]
    public float[] mAnimationTime_Cry;
    [Header("Cry1")]
    public float[] mAnimationTime_Cry1;

    [Header("ChainThrust")]
    public float[] mAnimationTime_ChainThrust;

    [Header("MagicShot")]
    public float mAnimationTime_MagicShot;

    [Header("Buff")]
    public float[] mAnimationTime_Buff;

    [Header("Rush")]
    public float mAnimationTime_Rush;

    [Header("RushAttack")]
    public float[] mAnimationTime_RushAttack;

    [Header("VisionBow")]
    public float[] mAnimationTime_VisionBow;

    [Header("Guard")]
    public float[] mAnimationTime_Guard;

    [Header("GuardByHit")]
    public float[] mAnimationTime_Guard_By_Hit;

    [Header("GuardStop")]
    public float[] mAnimationTime_GuardStop;

    /// <summary>
    /// Per-state frame durations; each array must have at least as many entries as that state's
    /// sprite list, since the same index reads both.
    /// </summary>
    private Dictionary<PLAYERSTATE, float[]> mAnimationTime;
    private Dictionary<PLAYERSTATE, List<Sprite>> mAnimationsSpriteDic;

    /// <summary>
    /// Countdown for the current frame; the next frame is shown when it reaches zero or below.
    /// </summary>
    private float mCurrentAnimTime;
    public PLAYERSTATE mCurrentState;
    /// <summary>
    /// Index of the shown frame inside mAnimationsSpriteDic[mCurrentState].
    /// </summary>
    public int mCurrentAnimIndex;

    public SpriteRenderer mRenderer;

    /// <summary>
    /// When set, a non-looping animation freezes on its last frame instead of looping or falling
    /// back to idle.
    /// </summary>
    private bool isWaitAnimation;

    /// <summary>
    /// Stored and reset on every state change but read nowhere in this class.
    /// </summary>
    private float mAfterDelay;
    private float mCurrentAfterDelay;

    public Vector2 mRenderingArrow;
    private bool isLoop;
    public bool isAttack;
    /// <summary>
    /// Holds a pending state change; MyUpdate invokes it once and clears it.
    /// </summary>
    public onSetStateMethod onSetState;
    /// <summary>
    /// Last frame index that triggered SoundCheck; -1 forces the next frame change to count as new.
    /// </summary>
    private int mPrevIndex;

    /// <summary>
    /// Fragment sprites for the current skin; MakeFragment spawns one object per entry.
    /// </summary>
    private Sprite[] mFramgmentsSprite;

    private float fuck;

    // Use this for initialization
    private void Awake()
    {
        isAttack = false;
        onSetState = null;

        // Keeps the starting local scale, whose sign is the facing direction.
        mRenderingArrow = transform.localScale;
        // Requires a child object named "Sprite" carrying a SpriteRenderer.
        mRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        mAnimationTime = new Dictionary<PLAYERSTATE, float[]>();
        mAnimationsSpriteDic = new Dictionary<PLAYERSTATE, List<Sprite>>();
        mSoundclipBehaviour = GetComponent<SoundClipBehaviour>();

        mPrevIndex = -1;
    }

    /// <summary>
    /// Can be called again, for example after equipment changes, because both dictionaries are
    /// cleared before being filled; Dictionary.Add would otherwise throw on the repeated keys.
    /// </summary>
    public void InitAnimation()
    {
        //스킨 불러오기
        CheckSkin();
        mAnimationTime.Clear();
        mAnimationsSpriteDic.Clear();

        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_IDLE, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_MOVE, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_JUMP, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_ATTACK, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_ATTACK2, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_JUMPATTACK, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_CRY, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_CRY1, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_CHAINTHRUST, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_MAGICSHOT, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_BUFF, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_RUSH, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_RUSHATTACK, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_VISIONBOW, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_GUARD, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_GUARD_BY_HIT, new List<Sprite>());
        mAnimationsSpriteDic.Add(PLAYERSTATE.STATE_GUARD_STOP, new List<Sprite>());

        // Frame order in each list is the order in which LoadAll returns the sprites.
        Sprite[] sprites = Resources.LoadAll<Sprite>(string.Format("Player/{0}", StaticsSettings.SkinPath));
        for (int i = 0; i < sprites.Length; i++)
        {
            // A sprite joins a state when its name starts with that state's prefix. The else-if
            // chain stops at the first match, so a name fitting several prefixes goes only to the
            // earliest branch, and reordering branches can move sprites.
            if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Idle) == 0)
            {
                // With-weapon and NoW variants share the same state list. Only one set is kept,
                // decided by whether slot 0 of EQUIPPARTS.무기 holds an item.
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] != null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_IDLE].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Idle_NoW) == 0)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] == null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_IDLE].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Move) == 0)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] != null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_MOVE].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Move_NoW) == 0)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] == null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_MOVE].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Jump) == 0)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] != null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMP].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Jump_NoW) == 0)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] == null)
                    mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMP].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Attack) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_ATTACK].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Attack2) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_ATTACK2].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_JumpAttack) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMPATTACK].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Cry) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_CRY].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Cry1) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_CRY1].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_ChainThrust) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_CHAINTHRUST].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_MagicShot) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_MAGICSHOT].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Buff) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_BUFF].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Rush) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_RUSH].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_RushAttack) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_RUSHATTACK].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_VisionBow) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_VISIONBOW].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Guard) == 0)
            {
                // Guard frames fill both the GUARD and GUARD_STOP lists; only their timing arrays
                // differ.
                mAnimationsSpriteDic[PLAYERSTATE.STATE_GUARD].Add(sprites[i]);
                mAnimationsSpriteDic[PLAYERSTATE.STATE_GUARD_STOP].Add(sprites[i]);
            }
            else if (sprites[i].name.IndexOf(StaticsSettings.Skin_State_Guard_By_Hit) == 0)
            {
                mAnimationsSpriteDic[PLAYERSTATE.STATE_GUARD_BY_HIT].Add(sprites[i]);
            }
        }

        // Even split, for example: mAnimationTime_Idle of 1.2 with 6 idle sprites gives 0.2 s per
        // frame. An empty list gives an empty array, so the division never runs.
        float[] array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_IDLE].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_Idle / mAnimationsSpriteDic[PLAYERSTATE.STATE_IDLE].Count;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_IDLE, array);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_MOVE].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_Move / mAnimationsSpriteDic[PLAYERSTATE.STATE_MOVE].Count;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_MOVE, array);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMP].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_Jump / mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMP].Count;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_JUMP, array);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_ATTACK].Count];
        for (int i = 0; i < array.Length; i++)
        {
            // Placeholder values; SetState_Delegate overwrites frames 0, 4 and 6 from the attack
            // speed on each attack.
            array[i] = mAnimationTime_Attack;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_ATTACK, array);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_ATTACK2].Count];
        // ATTACK2 uses the inspector array directly, so its length must match the ATTACK2 sprite
        // count.
        mAnimationTime.Add(PLAYERSTATE.STATE_ATTACK2, mAnimationTime_Attack2);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_JUMPATTACK].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_JumpAttack;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_JUMPATTACK, array);

        mAnimationTime.Add(PLAYERSTATE.STATE_CRY, mAnimationTime_Cry);
        mAnimationTime.Add(PLAYERSTATE.STATE_CRY1, mAnimationTime_Cry1);
        mAnimationTime.Add(PLAYERSTATE.STATE_CHAINTHRUST, mAnimationTime_ChainThrust);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_MAGICSHOT].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_MagicShot;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_MAGICSHOT, array);

        mAnimationTime.Add(PLAYERSTATE.STATE_BUFF, mAnimationTime_Buff);

        array = new float[mAnimationsSpriteDic[PLAYERSTATE.STATE_RUSH].Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = mAnimationTime_Rush;
        }
        mAnimationTime.Add(PLAYERSTATE.STATE_RUSH, array);

        mAnimationTime.Add(PLAYERSTATE.STATE_RUSHATTACK, mAnimationTime_RushAttack);
        mAnimationTime.Add(PLAYERSTATE.STATE_VISIONBOW, mAnimationTime_VisionBow);
        mAnimationTime.Add(PLAYERSTATE.STATE_GUARD, mAnimationTime_Guard);
        mAnimationTime.Add(PLAYERSTATE.STATE_GUARD_BY_HIT, mAnimationTime_Guard_By_Hit);
        mAnimationTime.Add(PLAYERSTATE.STATE_GUARD_STOP, mAnimationTime_GuardStop);


        // Resets the state so the SetState call below is not skipped by its same-state check.
        mCurrentState = PLAYERSTATE.STATE_NONE;

        mFramgmentsSprite = Resources.LoadAll<Sprite>(string.Format("Player/{0}/fragment", StaticsSettings.SkinPath));

        // Initial state is a looping idle, applied on the next MyUpdate.
        SetState(PLAYERSTATE.STATE_IDLE, true);
    }

    private void Start()
    {
        InitAnimation();
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// The spawn point is half the renderer height above this object. Fragments fly along the
    /// normalized direction from the PlayerManager's position to this object, i.e. away from the
    /// player.
    /// </summary>
    public void MakeFragment()
    {

        Torus.AssetsLoader.getInstance().LoadAsset<FragmentBehavior>("Fragments/Fragment", (fragmentobj) =>
        {
            Vector3 pos = transform.position;
            pos.y += mRenderer.size.y * 0.5f;

            // If this object sits exactly on the PlayerManager position, the vector is zero and
            // normalizes to zero.
            Vector3 arrow = (transform.position - PlayerManager.getInstance().transform.position);
            for (int i = 0; i < mFramgmentsSprite.Length; i++)
            {
                FragmentBehavior fragmentClone = GameObject.Instantiate(fragmentobj);
                fragmentClone.SetSprite(mFramgmentsSprite[i]);
                fragmentClone.SetArrow(arrow.normalized);
                fragmentClone.SetPosRotation(pos, mRenderer.size);
                ObjectManager.instance.AddOtherObjects(fragmentClone.transform);
                fragmentClone.gameObject.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Same spawning as MakeFragment, but the direction runs from _target toward the
    /// PlayerManager's position.
    /// </summary>
    public void MakeFragmentPlayer(Transform _target)
    {
        Torus.AssetsLoader.getInstance().LoadAsset<FragmentBehavior>("Fragments/Fragment", (fragmentobj) =>
        {
            Vector3 pos = transform.position;
            pos.y += mRenderer.size.y * 0.5f;

            Vector3 arrow = (PlayerManager.getInstance().transform.position - _target.transform.position);
            for (int i = 0; i < mFramgmentsSprite.Length; i++)
            {
                FragmentBehavior fragmentClone = GameObject.Instantiate(fragmentobj);
                fragmentClone.SetSprite(mFramgmentsSprite[i]);
                fragmentClone.SetArrow(arrow.normalized);
                fragmentClone.SetPosRotation(pos, mRenderer.size);
                ObjectManager.instance.AddOtherObjects(fragmentClone.transform);
                fragmentClone.gameObject.SetActive(true);
            }
        });
    }
    /// <summary>
    /// Applying the queued change before UpdateAnimation means a change requested by SetState is
    /// visible in the same call that first advances its frames.
    /// </summary>
    public void MyUpdate()
    {
        if (onSetState != null)
        {
            onSetState(SetState_state, SetState_isLoop, SetState_isWait, SetState_afterDelay, SetState_startframe);
            onSetState = null;
        }

        // STATE_NONE only exists between InitAnimation's reset and its SetState call.
        if (mCurrentState != PLAYERSTATE.STATE_NONE)
        {
            UpdateAnimation();
        }
    }

    /// <summary>
    /// Applies a queued change. It sets the loop and wait flags, shows startframe, and restarts the
    /// frame countdown, the sound tracking and the after-delay counter.
    /// </summary>
    public void SetState_Delegate(PLAYERSTATE state, bool isLoop = false, bool isWait = false, float afterDelay = 0f, int startframe = 0)
    {
        mCurrentState = state;

        if (state == PLAYERSTATE.STATE_ATTACK || state == PLAYERSTATE.STATE_JUMPATTACK)
        {
            isAttack = true;
            // Attack frames are fitted to one attack interval of 1 / TotalATKSpeed. Frames 1, 2, 3
            // and 5 keep their durations, and the remainder goes 25% to frame 0, 50% to frame 4
            // and 25% to frame 6. Example: speed 2 gives 0.5 s. Four fixed frames of 0.05 leave
            // 0.3, which becomes 0.075, 0.15 and 0.075. These states therefore need at least 7
            // duration entries.
            double Sum = 1d / PlayerManager.getInstance().TotalATKSpeed;

            Sum -= mAnimationTime[state][1];
            Sum -= mAnimationTime[state][2];
            Sum -= mAnimationTime[state][3];
            Sum -= mAnimationTime[state][5];

            // The values are written into the stored array, so they persist until the next attack
            // or InitAnimation.
            mAnimationTime[state][0] = (float)(Sum * 0.25f);
            mAnimationTime[state][4] = (float)(Sum * 0.5f);
            mAnimationTime[state][6] = (float)(Sum * 0.25f);
        }
        else
        {
            isAttack = false;
        }

        this.isLoop = isLoop;
        isWaitAnimation = isWait;

        // The first countdown always uses frame 0's duration, even when startframe is not 0.
        mCurrentAnimTime = mAnimationTime[mCurrentState][0];

        mCurrentAnimIndex = startframe;
        // With -1, the first frame advance always plays its sound; the start frame itself plays
        // none.
        mPrevIndex = -1;
        // startframe must be below the state's sprite count.
        mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];

        mAfterDelay = afterDelay;
        mCurrentAfterDelay = 0;
    }

    /// <summary>
    /// Arguments saved by SetState for the deferred SetState_Delegate call; a later SetState before
    /// the next MyUpdate overwrites them.
    /// </summary>
    private PLAYERSTATE SetState_state;
    private bool SetState_isLoop;
    private bool SetState_isWait;
    private float SetState_afterDelay;
    private int SetState_startframe;

    /// <summary>
    /// Ignored when the requested state is already current. Attack and jump attack cost SP equal to
    /// TotalWeight, times 1.3 under the checked legend condition. Without enough SP, the request is
    /// dropped with nothing changed.
    /// </summary>
    public void SetState(PLAYERSTATE state, bool isLoop = false, bool isWait = false, float afterDelay = 0f, int startframe = 0)
    {
        if (mCurrentState != state)
        {
            if (state == PLAYERSTATE.STATE_ATTACK || state == PLAYERSTATE.STATE_JUMPATTACK)
            {
                double st = PlayerManager.getInstance().TotalWeight;
                if (LegendOptionManager.instance.GetLegendConditionAdded("#힘의 구현_스테미너", true))
                    st *= 1.3;

                if (PlayerManager.getInstance().CurrentSP >= st)
                    PlayerManager.getInstance().AddSP(-st);
                else
                    return;
            }

            // mCurrentState is set now, so repeated requests for the same state before MyUpdate
            // are ignored. ATTACK2 is excluded, so it keeps the old state until the delegate runs,
            // and repeated ATTACK2 requests each queue again.
            if (state != PLAYERSTATE.STATE_ATTACK2)
                mCurrentState = state;

            SetState_state = state;
            SetState_isLoop = isLoop;
            SetState_isWait = isWait;
            SetState_afterDelay = afterDelay;
            SetState_startframe = startframe;

            onSetState = SetState_Delegate;
        }
    }

    /// <summary>
    /// Counts down the frame time and steps one frame per expiry. Past the last frame it holds,
    /// loops, or queues the next state. It triggers SoundCheck whenever the shown index changes.
    /// </summary>
    private void UpdateAnimation()
    {
        mCurrentAnimTime -= Time.deltaTime;
        if (mCurrentAnimTime <= 0f)
        {
            mCurrentAnimIndex++;

            if (mCurrentAnimIndex >= mAnimationsSpriteDic[mCurrentState].Count)
            {
                // Holding re-clamps on every call, because the countdown stays at or below zero.
                // mPrevIndex already equals the index, so no sound repeats.
                if (isWaitAnimation)
                {
                    mCurrentAnimIndex = mAnimationsSpriteDic[mCurrentState].Count - 1;
                }
                else
                {
                    if (isLoop)
                    {
                        mCurrentAnimIndex = 0;
                        mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];
                        mCurrentAnimTime = mAnimationTime[mCurrentState][mCurrentAnimIndex];
                    }
                    else if (mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
                    {
                        SetState(PLAYERSTATE.STATE_JUMP, false, true, 0f, 1);
                    }
                    else
                    {
                        SetState(PLAYERSTATE.STATE_IDLE, true, false, 0f, 0);
                    }
                }
            }
            else
            {
                mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];
                mCurrentAnimTime = mAnimationTime[mCurrentState][mCurrentAnimIndex];
            }

            if (mPrevIndex != mCurrentAnimIndex)
            {
                mPrevIndex = mCurrentAnimIndex;
                SoundCheck();
            }
        }
    }

    /// <summary>
    /// Sounds are keyed to state and frame index: move frames 0 and 4 use clip set 0–3, attack and
    /// jump attack frame 1 use 5–6, and jump frame 1 uses clip 4. ATTACK2 plays nothing.
    /// </summary>
    private void SoundCheck()
    {
        if (mCurrentState == PLAYERSTATE.STATE_MOVE)
        {
            if (mCurrentAnimIndex == 0)
            {
                mSoundclipBehaviour.PlaySFX(new int[] { 0, 1, 2, 3 });
            }
            else if (mCurrentAnimIndex == 4)
            {
                mSoundclipBehaviour.PlaySFX(new int[] { 0, 1, 2, 3 });
            }
        }
        else if (mCurrentState == PLAYERSTATE.STATE_ATTACK)
        {
            if (mCurrentAnimIndex == 1)
            {
                mSoundclipBehaviour.PlaySFX(new int[] { 5, 6 });
            }
        }
        else if (mCurrentState == PLAYERSTATE.STATE_ATTACK2)
        {
        }
        else if (mCurrentState == PLAYERSTATE.STATE_JUMPATTACK)
        {
            if (mCurrentAnimIndex == 1)
            {
                mSoundclipBehaviour.PlaySFX(new int[] { 5, 6 });
            }
        }
        else if (mCurrentState == PLAYERSTATE.STATE_JUMP)
        {
            if (mCurrentAnimIndex == 1)
            {
                mSoundclipBehaviour.PlaySFX(4);
            }
        }
    }

    /// <summary>
    /// Picks the skin folder and attack reach. With no avatar equipped, the default skin and 1.8
    /// are used. With an avatar, the first matching legend option wins. If none matches, the
    /// previous SkinPath and ATTACKRANGE stay as they were.
    /// </summary>
    void CheckSkin()
    {
        if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.아바타][0] == null)
        {
            StaticsSettings.SkinPath = "skin_default";
            StaticsSettings.ATTACKRANGE = 1.8f;
        }
        else if (LegendOptionManager.instance.isLegendOption("#선발대의 전투복장"))
        {
            StaticsSettings.SkinPath = "아바타1";
            StaticsSettings.ATTACKRANGE = 2f;
        }

        else if (LegendOptionManager.instance.isLegendOption("#선발대의 황금 전투복장"))
        {
            StaticsSettings.SkinPath = "아바타2";
            StaticsSettings.ATTACKRANGE = 2f;
        }

        else if (LegendOptionManager.instance.isLegendOption("#특공대의 황금 전투복장"))
        {
            StaticsSettings.SkinPath = "아바타3";
            StaticsSettings.ATTACKRANGE = 2f;
        }

        // The offset is half the size, so the box starts at the local origin and reaches forward.
        // For a range of 2, the offset (1, 0.5) and size (2, 1) cover x from 0 to 2 and y from 0
        // to 1.
        GetComponent<MoveColliderChecker>().AttackCollider.offset = new Vector2(StaticsSettings.ATTACKRANGE * 0.5f, 0.5f);
        GetComponent<MoveColliderChecker>().AttackCollider.size = new Vector2(StaticsSettings.ATTACKRANGE, 1f);

    }
}
