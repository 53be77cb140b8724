/*
 * A magic bolt skill that is itself the projectile. Init loads its sprites and sets damage from
 * total MP and this skill's level. Start pays the MP cost and places it beside the player, facing
 * the same way. FixedUpdate moves it horizontally at Speed while looping the flight frames, and
 * the first monster contact deals damage, stops it and plays the hit frames before SkillDestroy.
 * It is also removed after flying 100 units. Start uses the Renderer and sprites set up by Init,
 * so Init must run first.
 */
using UnityEngine;

public class Visionmissile : SkillBase {

    private SoundClipBehaviour mSoundClipBehaviour;
    private float Speed;

    private SpriteRenderer Renderer;

    private Sprite[] mThrowAnim;
    private Sprite[] mHitAnim;

    private float ElapsedTime;

    private int ThrowAnimIndex;
    private int HitAnimIndex;

    /// <summary>
    /// 0 while flying, 1 after a hit.
    /// </summary>
    private int State;
    private float mArrow;

    private Vector3 mPos;

    private double damage;

    private double stumble;

    float movedistance;

    public override PLAYERSTATE SetStartAnimation(MoveColliderChecker player)
    {
        player.mAnimation.SetState(PLAYERSTATE.STATE_IDLE, false, false, 0, 0);
        player.mAnimation.SetState(PLAYERSTATE.STATE_MAGICSHOT, false, false, 0, 0);

        return PLAYERSTATE.STATE_MAGICSHOT;
    }

    public override void Init()
    {
        int Level = PlayerManager.getInstance().mSkillManager.GetSkillLevel(mSkillInfo.SkillName) - 1;

        Speed = 14f;
        // Example: TotalMP 1000 at skill level 6 (Level 5) gives 1200 damage.
        damage = PlayerManager.getInstance().TotalMP * (1d + 0.04 * Level); // MP 공격

        stumble = 0;

        State = 0;
        Renderer = GetComponent<SpriteRenderer>();
        mThrowAnim = new Sprite[3];
        mHitAnim = new Sprite[3];

        // Sprites 0 to 2 are the flight loop and 3 to 5 the hit sequence of the same set.
        for (int i = 0; i < 3; i++)
        {
            mThrowAnim[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/visionmissile_" + i);
        }
        for (int i = 3; i < 6; i++)
        {
            mHitAnim[i - 3] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/visionmissile_" + i);
        }

        ElapsedTime = 0;
        ThrowAnimIndex = 0;
        HitAnimIndex = 0;
    }

    void Awake()
    {
    }

	// Use this for initialization
	void Start () {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        PlayerManager.getInstance().AddMP(-NeedMp());

        // The bolt starts half a unit ahead of the player on the facing side and 0.92 units up. A
        // zero x scale counts as facing right.
        mPos = PlayerManager.getInstance().transform.position;
        if(PlayerManager.getInstance().transform.localScale.x < 0.0f)
        {
            mArrow = -1f;
            mPos.x -= 0.5f;
        }
        else
        {
            mArrow = 1f;
            mPos.x += 0.5f;
        }
        transform.localScale =new Vector3(mArrow,1f,1f);
        mPos.y += 0.92f;
        transform.position = mPos;

        Renderer.sprite = mThrowAnim[0];

        mSoundClipBehaviour.PlaySFX(0);
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

        if(State == 0)
        {
            ElapsedTime += Time.deltaTime;
            if(ElapsedTime > 0.05f)
            {
                ElapsedTime = 0;
                ThrowAnimIndex++;
                if (ThrowAnimIndex >= mThrowAnim.Length)
                    ThrowAnimIndex = 0;
                Renderer.sprite = mThrowAnim[ThrowAnimIndex];
            }
            mPos.x += mArrow * Speed * Time.deltaTime;
            movedistance += Speed * Time.deltaTime;

            transform.position = mPos;
        }
        else if(State == 1)
        {
            ElapsedTime += Time.deltaTime;
            if (ElapsedTime > 0.05f)
            {

                ElapsedTime = 0;
                HitAnimIndex++;
                if(HitAnimIndex >= mHitAnim.Length)
                {
                    // End Skill...
                    HitAnimIndex = mHitAnim.Length - 1;
                    // After the last hit frame the index is clamped so the sprite line below stays
                    // in range.
                    SkillDestroy();
                }
                Renderer.sprite = mHitAnim[HitAnimIndex];

            }
            // In the hit state the bolt stays at the point where it stopped.
            transform.position = mPos;
        }

        // The distance only grows in flight, and at Speed 14 the limit is reached after about 7 s.
        if(movedistance > 100f)
        {
            SkillDestroy();
        }

	}

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // State changes at once, so this is the only hit even if more monsters touch the bolt
        // later.
        if(State == 0)
        {
            if(collision.gameObject.layer == Define.Layer.MONSTER)
            {
                State = 1;
                ElapsedTime = 0;
                Renderer.sprite = mHitAnim[HitAnimIndex];
                mSoundClipBehaviour.PlaySFX(1);
                // The stumble term is 0 here, because Init sets stumble to 0.
                collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int)PlayerManager.getInstance().GetLevel(), 0.0f, damage, PlayerManager.getInstance().TotalStumblePower * (stumble * 0.01), 0);
            }
        }
    }
}
