/*
 * Plays a monster's frame animation by swapping sprites on its "Sprite" child. Start loads every
 * sprite from the monster's Resources folder and sorts them into states by name prefix. It builds
 * a per-frame duration table for each state and starts an idle loop. SetState switches state with
 * loop, hold, lock and frame-range options. UpdateAnimation advances one frame whenever that
 * frame's time runs out. MakeFragment spawns death pieces from the same folder.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterAnimation : MonoBehaviour
{
    [Header("Idle")]
    public float mAnimationTime_Idle;

    [Header("Move")]
    public float mAnimationTime_Move;

    [Header("Attack")]
    public float[] mAnimationTime_Attack;

    [Header("Stumble")]
    public float mAnimationTime_Stumble;

    [Header("SpecialAttackSprites")]
    public Sprite[] mSpecialAttackSprites;
    [Header("SpecialAttackTime")]
    public float[] mAnimationTime_SpecialAttack;

    /// <summary>
    /// Per-frame durations keyed by state; each array is indexed by frame just like the matching
    /// sprite list.
    /// </summary>
    private Dictionary<MONSTERSTATE, float[]> mAnimationTime;
    private Dictionary<MONSTERSTATE, List<Sprite>> mAnimationsSpriteDic;
    [HideInInspector]
    public float mCurrentAnimTime;

    public MONSTERSTATE mCurrentState;
    public int mCurrentAnimIndex;
    public SpriteRenderer mRenderer;

    private bool isWaitAnimation;
    private float mAfterDelay;
    private float mCurrentAfterDelay;
    private int mEndFrame;
    /// <summary>
    /// Copied from localScale in Start. MonsterHPBarBehaviour reads it to flip its bar.
    /// </summary>
    public Vector2 mRenderingArrow;
    private bool isLoop;
    private bool isCompleteWait;

    public string MonsterName = "enemy1";

    private Sprite[] mFramgmentsSprite;

    void Start ()
    {
        isCompleteWait = false;

        mRenderingArrow = transform.localScale;

        mRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();

        mAnimationsSpriteDic = new Dictionary<MONSTERSTATE, List<Sprite>>();
        mAnimationsSpriteDic.Add(MONSTERSTATE.STATE_IDLE, new List<Sprite>());
        mAnimationsSpriteDic.Add(MONSTERSTATE.STATE_MOVE, new List<Sprite>());
        mAnimationsSpriteDic.Add(MONSTERSTATE.STATE_ATTACK, new List<Sprite>());
        mAnimationsSpriteDic.Add(MONSTERSTATE.STATE_STUMBLE, new List<Sprite>());

        string monstertype = string.Empty;

        // Normal and the 50%-experience normal type share the "일반" folder. Any other type leaves
        // the segment empty.
        if (GetComponent<MonsterInfo>().MonsterType == MONSTERBASETYPE.일반)
        {
            monstertype = "일반";
        }
        else if (GetComponent<MonsterInfo>().MonsterType == MONSTERBASETYPE.경험치50퍼일반)
        {
            monstertype = "일반";
        }
        else if (GetComponent<MonsterInfo>().MonsterType == MONSTERBASETYPE.보스)
        {
            monstertype = "보스";
        }


        string monsterPath = string.Format("{0}/{1}/{2}", StaticsSettings.MonsterPath, monstertype, MonsterName);
        Sprite[] monsterSprites = Resources.LoadAll<Sprite>(monsterPath);
        for (int i = 0; i < monsterSprites.Length; ++i)
        {
            // A sprite belongs to a state when its name begins with that state's prefix; names
            // matching no prefix are ignored.
            if (monsterSprites[i].name.IndexOf(StaticsSettings.Monster_Idle) == 0)
            {
                mAnimationsSpriteDic[MONSTERSTATE.STATE_IDLE].Add(monsterSprites[i]);
            }
            else if (monsterSprites[i].name.IndexOf(StaticsSettings.Monster_Move) == 0)
            {
                mAnimationsSpriteDic[MONSTERSTATE.STATE_MOVE].Add(monsterSprites[i]);
            }
            else if (monsterSprites[i].name.IndexOf(StaticsSettings.Monster_Attack) == 0)
            {
                mAnimationsSpriteDic[MONSTERSTATE.STATE_ATTACK].Add(monsterSprites[i]);
            }
            else if (monsterSprites[i].name.IndexOf(StaticsSettings.Monster_Stumble) == 0)
            {
                mAnimationsSpriteDic[MONSTERSTATE.STATE_STUMBLE].Add(monsterSprites[i]);
            }
        }

        // 사망시 생산될 조각들 불러오기
        mFramgmentsSprite = Resources.LoadAll<Sprite>(string.Format("{0}/{1}/{2}/{3}", StaticsSettings.MonsterPath, monstertype, MonsterName, "fragment"));
        

        mAnimationTime = new Dictionary<MONSTERSTATE, float[]>();

        // The special-attack state exists only when sprites were assigned in the Inspector. Its
        // timings are used per frame as given.
        if (mSpecialAttackSprites.Length > 0)
        {
            mAnimationsSpriteDic.Add(MONSTERSTATE.STATE_SPECIALATTACK, new List<Sprite>());
            for (int i = 0; i < mSpecialAttackSprites.Length; i++)
            {
                mAnimationsSpriteDic[MONSTERSTATE.STATE_SPECIALATTACK].Add(mSpecialAttackSprites[i]);
            }
            mAnimationTime.Add(MONSTERSTATE.STATE_SPECIALATTACK, mAnimationTime_SpecialAttack);
        }
        
        float[] tempAnimationTimes = new float[mAnimationsSpriteDic[MONSTERSTATE.STATE_IDLE].Count];
        for (int i = 0; i < tempAnimationTimes.Length; ++i)
        {
            // The state's total time is split evenly across its frames. For example, an idle time
            // of 1.0 with 4 sprites gives 0.25 s per frame.
            tempAnimationTimes[i] = mAnimationTime_Idle / mAnimationsSpriteDic[MONSTERSTATE.STATE_IDLE].Count;
        }
        mAnimationTime.Add(MONSTERSTATE.STATE_IDLE, tempAnimationTimes);

        tempAnimationTimes = new float[mAnimationsSpriteDic[MONSTERSTATE.STATE_MOVE].Count];
        for (int i = 0; i < tempAnimationTimes.Length; ++i)
        {
            tempAnimationTimes[i] = mAnimationTime_Move / mAnimationsSpriteDic[MONSTERSTATE.STATE_MOVE].Count;
        }
        mAnimationTime.Add(MONSTERSTATE.STATE_MOVE, tempAnimationTimes);

        // Attack timings are taken per frame as given, so mAnimationTime_Attack needs at least one
        // entry per attack sprite that is played.
        mAnimationTime.Add(MONSTERSTATE.STATE_ATTACK, mAnimationTime_Attack);

        tempAnimationTimes = new float[mAnimationsSpriteDic[MONSTERSTATE.STATE_STUMBLE].Count];
        for (int i = 0; i < tempAnimationTimes.Length; ++i)
        {
            tempAnimationTimes[i] = mAnimationTime_Stumble / mAnimationsSpriteDic[MONSTERSTATE.STATE_STUMBLE].Count;
        }
        mAnimationTime.Add(MONSTERSTATE.STATE_STUMBLE, tempAnimationTimes);


        // Setting NONE first makes the IDLE request count as a change, so SetState applies it.
        // This needs at least one idle sprite.
        mCurrentState = MONSTERSTATE.STATE_NONE;
        SetState(MONSTERSTATE.STATE_IDLE, true);
    }

    void FixedUpdate()
    {
        // While paused, the frame timer does not advance.
        if (MainSystem.instance.GamePaused)
        {
            return;
        }
        if (mCurrentState != MONSTERSTATE.STATE_NONE)
        {
            UpdateAnimation();
        }
    }

    // 조각 만들기
    public void MakeFragment()
    {
        Torus.AssetsLoader.getInstance().LoadAsset<FragmentBehavior>("Fragments/Fragment", (fragmentobj) =>
            {

                Vector3 pos = transform.position;
                // Pieces start at half the renderer height above the monster's pivot.
                pos.y += mRenderer.size.y * 0.5f;

                // The direction points from the player to the monster, so pieces fly away from the
                // player. An empty fragment folder spawns nothing.
                Vector3 arrow = transform.position - PlayerManager.getInstance().transform.position;
                for (int i = 0; i < mFramgmentsSprite.Length; i++)
                {
                    FragmentBehavior fragment = Instantiate<FragmentBehavior>(fragmentobj);
                    fragment.SetSprite(mFramgmentsSprite[i]);
                    fragment.SetArrow(arrow.normalized);
                    fragment.SetPosRotation(pos, mRenderer.size);
                    ObjectManager.instance.AddOtherObjects(fragment.transform);
                    fragment.gameObject.SetActive(true);
                }
            }
        );
    }

    public void SetState(MONSTERSTATE state, bool isLoop = false, bool isWait = false, bool isCompleteWait = false,  float afterDelay = 0.0f, int startframe = 0, int endframe = 0)
    {
        // A locking animation ignores every request until UpdateAnimation reaches its end frame
        // and clears the lock.
        if(this.isCompleteWait == true)
        {
            return;
        }
        // Requesting the state already playing does nothing, so repeated calls do not restart it.
        if (mCurrentState != state)
        {
            this.isCompleteWait = isCompleteWait;
            this.isLoop = isLoop;
            isWaitAnimation = isWait;
            mCurrentState = state;
            mCurrentAnimTime = mAnimationTime[mCurrentState][startframe];
            mCurrentAnimIndex = startframe;
            mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];
            mAfterDelay = afterDelay;
            mCurrentAfterDelay = 0.0f;

            // An endframe of 0 means play to the last sprite. Otherwise playback stops before
            // index endframe.
            if (endframe == 0)
            {
                endframe = mAnimationsSpriteDic[mCurrentState].Count;
            }
            mEndFrame = endframe;
        }
    }

    private void UpdateAnimation()
    {
        mCurrentAnimTime -= Time.deltaTime;

        if (mCurrentAnimTime <= 0.0f)
        {
            mCurrentAnimIndex++;
            // At the end of the range there are three outcomes. A held animation keeps its last
            // frame, and because its timer stays at or below zero this branch repeats each tick. A
            // looping one restarts from frame 0, not from startframe. Any other animation falls
            // back to an idle loop. For example, attack timings [0.1, 0.2, 0.1] without loop
            // return to idle after 0.4 s.
            if (mCurrentAnimIndex >= mEndFrame)
            {
                isCompleteWait = false;
                if (isWaitAnimation == true)
                {
                    mCurrentAnimIndex = mEndFrame - 1;
                }
                else if (isLoop == true)
                {
                    mCurrentAnimIndex = 0;
                    mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];
                    mCurrentAnimTime = mAnimationTime[mCurrentState][mCurrentAnimIndex];
                }
                else
                {
                    SetState(MONSTERSTATE.STATE_IDLE, true);
                }
            }
            else
            {
                mRenderer.sprite = mAnimationsSpriteDic[mCurrentState][mCurrentAnimIndex];
                mCurrentAnimTime = mAnimationTime[mCurrentState][mCurrentAnimIndex];
            }
        }
	}
}
