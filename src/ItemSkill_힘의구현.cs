/*
 * Shockwave item skill that spawns one unit ahead of the player and a quarter unit up, picks one
 * of three shockwave sprites and moves horizontally in the player's facing direction at Speed. It
 * fades as it covers Distance and destroys itself once it has. Each monster on layer 10 it touches
 * gets a hit effect, a sound and a hit with 1.2 to 1.5 times TotalATK, the weapon's stumble power
 * and TotalACC.
 */
using UnityEngine;
using Torus;

public class ItemSkill_힘의구현 : MonoBehaviour
{
    public float Distance;
    public float Speed;
    private float MoveXElapsed;
    private BoxCollider2D mCollider;
    private Vector3 mPos;
    private float mArrow;
    private SpriteRenderer mRenderer;
    private float mAlpha;
    //============================================================
    private int mState;
    public GameObject mChildEffect;
    private float mElapsedTime;

    SoundClipBehaviour mSoundClipBehaviour;
    // Use this for initialization
    private void Awake()
    {
        mSoundClipBehaviour = this.GetComponent<SoundClipBehaviour>();
        mCollider = GetComponent<BoxCollider2D>();
        mRenderer = GetComponent<SpriteRenderer>();
        ObjectManager.instance.AddOtherObjects(this.transform);
    }
    void Start()
    {
        mState = 0;
        // The integer Random.Range excludes its upper bound, giving shockwave_0, 1 or 2.
        mRenderer.sprite = AssetsLoader.getInstance().LoadAsset<Sprite>(string.Format("ItemSkill/힘의구현/shockwave_{0}", Random.Range(0, 3)));
        mPos = PlayerManager.getInstance().transform.position;
        if(PlayerManager.getInstance().transform.localScale.x < 0)
        {
            mArrow = -1;
            mPos.x -= 1;
        }
        else
        {
            mArrow = 1;
            mPos.x += 1;
        }
        this.transform.localScale = new Vector3(mArrow, 1, 1);
        MoveXElapsed = 0;
        mAlpha = 0;
        mPos.y += 0.25f;
        transform.position = mPos;
        mElapsedTime = 0;
        mCollider.enabled = true;
        mSoundClipBehaviour.PlaySFX(0);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) { return; }
        float MoveX = 0;
        if (mState == 0)
        {
            MoveX = mArrow * Speed * Time.deltaTime;
        }
        
        MoveXElapsed += Mathf.Abs(MoveX);
        // Alpha falls from 1 to 0.3: halfway through Distance it is 0.65.
        mAlpha = 1 - (MoveXElapsed / Distance) * 0.7f;
        // Distance 5 at Speed 10 gives a flight of about 0.5 seconds.
        if ((MoveXElapsed / Distance) >= 1)
        {
            Destroy(this.gameObject);
        }
        mRenderer.color = new Color(1, 1, 1, mAlpha);
        // Position is driven from mPos each step, not from the physics body.
        mPos.x += MoveX;
        transform.position = mPos;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (mState == 0)
        {
            if (collision.gameObject.layer == 10)
            {
                //effect
                GameObject obj = Instantiate(mChildEffect);
                // The effect takes the monster's horizontal center but keeps the prefab's own
                // height and depth.
                obj.transform.position = new Vector3(
                    collision.collider.bounds.center.x,
                    mChildEffect.transform.position.y,
                    mChildEffect.transform.position.z);
                obj.transform.SetParent(null);
                if (this.transform.localScale.x < 0)
                {
                    obj.transform.localScale = new Vector3(-1, 1, 1);
                }
                ObjectManager.instance.AddOtherObjects(obj.transform);
                obj.SetActive(true);
                mSoundClipBehaviour.PlaySFX(1,2);
                // Reads the first item in the weapon slot, so a weapon must be equipped for this
                // to work.
                collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit(
                    (int)PlayerManager.getInstance().GetLevel(),
                    (double)PlayerManager.getInstance().TotalATK * Random.Range(1.2f,1.5f),
                    0.0f,
                    (double)PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0].BaseStatsResult.StumblePower,
                    (double)PlayerManager.getInstance().TotalACC,
                    false
                    );
            }
        }
    }
}
