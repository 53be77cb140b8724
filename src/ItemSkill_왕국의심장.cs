/*
 * Item skill effect that spawns on the player, mirrored when the player faces left, and waits
 * hidden until the player's attack animation reaches frame 4. It then plays its sound, shows
 * itself, enables its collider and steps through mSprites every mDelay seconds before destroying
 * itself. Monsters on layer 10 it touches are hit with TotalDEF.
 */
using UnityEngine;

public class ItemSkill_왕국의심장 : MonoBehaviour
{
    SoundClipBehaviour mSoundClipBehaviour;
    public Sprite[] mSprites;
    private SpriteRenderer mRenderer;
    private BoxCollider2D mCollider;
    private float mElapsedTime;
    public float mDelay;
    private int mAnimIndex;

    private int State;
    private PlayerAnimation playeranim;
    // Use this for initialization
    void Start()
    {
        if (PlayerManager.getInstance().transform.localScale.x < 0)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Position is taken once here, so the effect stays where the player was at spawn.
        this.transform.position = PlayerManager.getInstance().transform.position;
        mElapsedTime = 0;
        mAnimIndex = 0;
        mRenderer = GetComponent<SpriteRenderer>();
        State = 0;
        playeranim = PlayerManager.getInstance().GetComponent<PlayerAnimation>();
        mCollider = GetComponent<BoxCollider2D>();
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) { return; }

        if(State == 0)
        {
            if(playeranim.mCurrentState == PLAYERSTATE.STATE_ATTACK && playeranim.mCurrentAnimIndex >= 4)
            {
                State = 1;
                mSoundClipBehaviour.PlaySFX(0);
                mRenderer.enabled = true;
                mCollider.enabled = true;
            }
        }
        else if (State == 1)
        {
            mElapsedTime += Time.deltaTime;
            if (mElapsedTime > mDelay)
            {
                // The first advance shows mSprites[1]; element 0 is never assigned here.
                mAnimIndex++;
                if (mAnimIndex >= mSprites.Length)
                {
                    DestroyObject(this.gameObject);
                    // Destroy takes effect later, so the index is stepped back to keep the next
                    // line in range and leave the last sprite shown.
                    mAnimIndex--;
                }
                mRenderer.sprite = mSprites[mAnimIndex];

                mElapsedTime = 0;
            }
        }
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            bool die = collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit(
                (int)PlayerManager.getInstance().GetLevel(),
                0.0f,
                (double)PlayerManager.getInstance().TotalDEF * 1.0f,
                0.0f,
                0.0f,
                false
            );
        }
    }
}
