/*
 * Spawns a slash effect at the player's position, mirrored to match the player's facing, plays its
 * first sound, then steps through sprite frames on a timer and removes itself after the last
 * frame. While it is active, contacts reported by a child collider damage the objects they touch.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class ItemSkill_일섬 : MonoBehaviour, IColliderListener
{
    SoundClipBehaviour mSoundclipBehaviour;
    public Sprite[] mSprites;
    private SpriteRenderer mRenderer;
    private float mElapsedTime;
    public float mDelay;
    private int mAnimIndex;
    // Use this for initialization
    void Start()
    {
        mSoundclipBehaviour = GetComponent<SoundClipBehaviour>();
        // A negative x scale on the player means it faces left, so the effect is flipped to match.
        if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
        this.transform.position = PlayerManager.getInstance().transform.position;
        mElapsedTime = 0;
        // Hits come from a child collider through the bridge, which calls back into
        // OnChildCollisionEnter2D.
        this.transform.GetComponentInChildren<ColliderBridge>(true).InitChildCollision(this);
        mRenderer = GetComponentInChildren<SpriteRenderer>(true);
        mSoundclipBehaviour.PlaySFX(0);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) { return; }
        mElapsedTime += Time.deltaTime;
        // The timer pauses with the game, and each frame lasts mDelay seconds. With 5 sprites and
        // a 0.05 delay, the object is destroyed after about 0.25 seconds.
        if (mElapsedTime > mDelay)
        {
            mAnimIndex++;
            if (mAnimIndex >= mSprites.Length)
            {
                DestroyObject(this.gameObject);
                // Stepping the index back keeps the next line inside the array while destruction
                // is pending.
                mAnimIndex--;
            }
            mRenderer.sprite = mSprites[mAnimIndex];
            mElapsedTime = 0;
        }
    }

    public void OnChildCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            // Damage is 35 times total attack.
            bool die = collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit(
                (int)PlayerManager.getInstance().GetLevel(),
                (double)PlayerManager.getInstance().TotalATK * 35.0f,
                0.0f,
                (double)PlayerManager.getInstance().TotalStumblePower,
                (double)PlayerManager.getInstance().TotalACC,
                true
            );
        }
    }

    public void OnChildCollisionExit2D(Collision2D collision) { }
    public void OnChildCollisionStay2D(Collision2D collision) { }

}
