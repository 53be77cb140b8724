/*
 * One bow arrow. It flies horizontally at Speed in the player's facing, and on touching a monster
 * it stops at the contact point and plays a hit animation. That first contact deals no damage:
 * damage comes from the child "Effect" collider, whose contacts arrive through
 * OnChildCollisionEnter2D while the arrow is in the hit state. SetTransforms and the public values
 * must be set before the object becomes active, because Start places it at the stored position. It
 * destroys itself after the last hit frame or after flying 100 units.
 */
using UnityEngine;

public class Visionbow_arrow : MonoBehaviour, IColliderListener{

    private SoundClipBehaviour mSoundClipBehaviour;
    private SpriteRenderer mRenderer;
    private BoxCollider2D ThisBoxCollider;
    private Vector3 mPos;
    private GameObject EffectBox;
    /// <summary>
    /// Frames 0 to 3 of the visionarrow set loop while flying, and frames 4 to 6 play once on a
    /// hit.
    /// </summary>
    private Sprite[] mThrowAnim;
    private Sprite[] mHitAnim;

    /// <summary>
    /// +1 or -1, used both as the x scale and as the sign of the movement.
    /// </summary>
    private float mArrow;

    private int ThrowAnimIndex;
    private int HitAnimIndex;

    private float ElapsedTime;

    [HideInInspector]
    public float Speed;
    float movedistance;
    /// <summary>
    /// 0 while flying, 1 after hitting a monster.
    /// </summary>
    private int State;
    [HideInInspector]
    public double damage;
    [HideInInspector]
    public double stumble;

    // Use this for initialization
    void Awake () {

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        EffectBox = transform.Find("Effect").gameObject;
        EffectBox.GetComponent<ColliderBridge>().InitChildCollision(this);
        State = 0;
        ElapsedTime = 0;
        ThisBoxCollider = GetComponent<BoxCollider2D>();
        mRenderer = GetComponent<SpriteRenderer>();

        mThrowAnim = new Sprite[4];
        mHitAnim = new Sprite[3];

        // Under "#핏빛 욕망" the same frame numbers are loaded from the red folder instead.
        if (LegendOptionManager.instance.isLegendOption("#핏빛 욕망"))
        {
            for (int i = 0; i < 4; i++)
                mThrowAnim[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/red/visionarrow_" + i);
            for (int i = 4; i < 7; i++)
                mHitAnim[i - 4] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/red/visionarrow_" + i);
        }
        else
        {
            for (int i = 0; i < 4; i++)
                mThrowAnim[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/visionarrow_" + i);
            for (int i = 4; i < 7; i++)
                mHitAnim[i - 4] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/visionarrow_" + i);
        }
    }

    public void SetTransforms()
    {
        // The start point is one unit ahead of the player on the facing side and 0.85 units up.
        // FixedUpdate keeps moving mPos from there.
        mPos = PlayerManager.getInstance().transform.position;
        if (PlayerManager.getInstance().transform.localScale.x < 0.0f)
        {
            mArrow = -1f;
            mPos.x -= 1;
        }
        else
        {
            mArrow = 1f;
            mPos.x += 1;
        }
        transform.localScale = new Vector3(mArrow, 1, 1);
        mPos.y += 0.85f;
    }

    void Start()
    {
        transform.position = mPos;
        mRenderer.sprite = mThrowAnim[0];
        mSoundClipBehaviour.PlaySFX(0);
    }

    // Update is called once per frame
    void FixedUpdate()
    {

        if (MainSystem.instance.GamePaused)
            return;

        if (State == 0)
        {
            ElapsedTime += Time.deltaTime;
            // A frame changes only after more than 0.05 s, and the remainder is dropped on reset,
            // so each frame lasts at least that long.
            if (ElapsedTime > 0.05f)
            {
                ElapsedTime = 0;
                ThrowAnimIndex++;
                if (ThrowAnimIndex >= mThrowAnim.Length)
                    ThrowAnimIndex = 0;
                mRenderer.sprite = mThrowAnim[ThrowAnimIndex];
            }
            mPos.x += mArrow * Speed * Time.deltaTime;
            // Distance is counted without sign, so the 100-unit limit holds in both directions. At
            // Speed 14 that is a little over 7 s of flight.
            movedistance += Speed * Time.deltaTime;

            transform.position = mPos;
        }
        else if (State == 1)
        {
            ElapsedTime += Time.deltaTime;
            if (ElapsedTime > 0.05f)
            {

                ElapsedTime = 0;
                HitAnimIndex++;
                // Clamping keeps the sprite assignment below in range on the step where
                // destruction is requested.
                if (HitAnimIndex >= mHitAnim.Length)
                {
                    // End Skill...
                    HitAnimIndex = mHitAnim.Length - 1;
                    GameObject.DestroyObject(gameObject);
                }
                mRenderer.sprite = mHitAnim[HitAnimIndex];

            }
        }

        // This is checked in both states, but the distance only grows while flying.
        if (movedistance > 100f)
        {
            GameObject.DestroyObject(gameObject);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first monster contact in flight counts, because State is 1 afterwards.
        if (State == 0)
        {
            if (collision.gameObject.layer == Define.Layer.MONSTER)
            {
                // Only the first contact point is used. It moves the arrow and its effect to that
                // x and keeps their heights.
                foreach(ContactPoint2D p in collision.contacts)
                {
                    transform.position = new Vector3(p.point.x, transform.position.y,0f);
                    EffectBox.transform.position = new Vector3(p.point.x, EffectBox.transform.position.y, 0f);
                    Debug.Log(p.point);
                    break;
                }

                EffectBox.SetActive(true);

                State = 1;
                ElapsedTime = 0;
                // HitAnimIndex is still 0 here, so this shows the first hit frame.
                mRenderer.sprite = mHitAnim[HitAnimIndex];
            }
        }
        else if (State == 1)
        {
        }
    }

    public void OnChildCollisionEnter2D(Collision2D collision) //To Monster
    {
        // Every monster the effect collider starts touching during the hit state is struck, so one
        // arrow can damage several monsters.
        if (State == 1)
        {
            if (collision.gameObject.layer == Define.Layer.MONSTER)
            {
                mSoundClipBehaviour.PlaySFX(1);
                bool critical = collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int)PlayerManager.getInstance().GetLevel(), 0.0f, damage, 0, 0,false,1,0);

                // If Hit returns true and "#핏빛 욕망" is active, the player regains 10 percent of
                // TotalHP, for example 200 out of 2000.
                if (critical && LegendOptionManager.instance.isLegendOption("#핏빛 욕망")) //핏빛 욕망
                    PlayerManager.getInstance().AddHP(PlayerManager.getInstance().TotalHP * 0.1);
            }
        }
    }

    public void OnChildCollisionStay2D(Collision2D collision) //To Monster
    {
    }

    public void OnChildCollisionExit2D(Collision2D collision) //To Monster
    {
    }
}
