/*
 * Moves a monster projectile in a straight line toward where the player's collider was when it was
 * fired. Init snapshots the firing monster's level and attack stats and aims the sprite.
 * FixedUpdate moves the projectile, cycles its sprites and removes it after 50 units. A hit on the
 * player's Hitbox passes the stored stats to that object's MoveColliderChecker.
 */
using UnityEngine;

public class MonsterDistanceAttackBullet : MonoBehaviour
{
    public float Speed;
    public double Level;
    public double Atk;
    public double MagicAtk;
    public double Acc;

    public MonsterMoveColliderChecker mChecker;
    public Vector2 mMoveVec;
    public Vector2 mPos;
    public float mMoveDistance;
    float angle;

    public Sprite[] mAnimationSprite;
    SpriteRenderer mRenderer;

    // 애니메이션 양식이라면 몇초당 한번씩 애니메이션 변경
    public float mAnimationDelay;
    float mCurrentAnimationDelay;
    int mAnimationIndex;

    public void Init(MonsterInfo info, MonsterMoveColliderChecker checker)
    {
        // Stats are copied at fire time, so later changes to the monster do not alter a projectile
        // already in flight.
        Level = (int)info.Level;
        Atk = (double)info.MonsterStats.ATK;
        MagicAtk = (double)info.MonsterStats.MagicATK;
        Acc = (double)info.MonsterStats.ACC;
        mChecker = checker;
        mMoveVec = PlayerManager.getInstance().GetComponent<Collider2D>().bounds.center - transform.position;
        mMoveVec = mMoveVec.normalized;
        mPos = transform.position;
        float angle = 0.0f;
        // When heading left, the sprite is mirrored and the angle is measured from left with its
        // sign inverted. For example, (-0.707, 0.707) gives -45, which turns the mirrored sprite
        // up-left. When heading right, (0.6, -0.8) gives -53.13.
        if (mMoveVec.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            angle = Vector2.Angle(Vector2.left, mMoveVec);
            angle *= -1;
            if (mMoveVec.y < 0)
            {
                angle *= -1;
            }
        }
        else
        {
            angle = Vector2.Angle(Vector2.right, mMoveVec);
            if (mMoveVec.y < 0)
            {
                angle *= -1;
            }
        }
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

	void Start ()
    {
        mMoveDistance = 0.0f;
        // Inspector speed is in hundredths. For example, 300 moves 3 units per second.
        Speed *= 0.01f;

        if (mAnimationSprite.Length > 0)
        {
            mRenderer = GetComponent<SpriteRenderer>();
            mRenderer.sprite = mAnimationSprite[0];
            mCurrentAnimationDelay = 0.0f;
            mAnimationIndex = 0;
        }
	}

    void FixedUpdate()
    {

        if (MainSystem.instance.GamePaused)
        {
            return;
        }
        // mMoveVec has length 1, so this totals the distance travelled in world units.
        mMoveDistance += mMoveVec.magnitude * Time.deltaTime * Speed;
        mPos += mMoveVec * Time.deltaTime * Speed;

        transform.position = mPos;
        if (mMoveDistance > 50.0f)
        {
            Destroy(gameObject);
        }

        // 애니메이션이 있다면 설정한 값마다 교체한다.
        if (mAnimationSprite.Length > 0)
        {
            mCurrentAnimationDelay += Time.deltaTime;
            // The sprite advances once every mAnimationDelay seconds and wraps back to the first
            // frame.
            if (mCurrentAnimationDelay >= mAnimationDelay)
            {
                mCurrentAnimationDelay = 0.0f;
                mAnimationIndex++;
                if (mAnimationIndex >= mAnimationSprite.Length)
                {
                    mAnimationIndex = 0;
                }

                mRenderer.sprite = mAnimationSprite[mAnimationIndex];
            }
        }
    }
	public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.name.CompareTo("Hitbox") == 0)
        {
            // The Hitbox's parent must have a MoveColliderChecker. The firing monster's checker is
            // passed along with the stats.
            collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(Level, Atk, MagicAtk, Acc, mChecker);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Rotates counterclockwise by the given degrees and returns a unit vector. For example, (1,0)
    /// rotated by 90 gives (0,1), and a zero vector stays zero.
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
