/*
 * Moves a missile in a straight line at 22 units per second along a direction chosen by Init, and
 * removes it once its vertical travel exceeds 20 units. Init picks an angle and sets the rotation.
 * Start turns Vector2.up by that angle into the move direction, so Init must run before Start.
 * Contact with a Hitbox deals only magic damage.
 */
using UnityEngine;

public class EnemySkill_해왕신넵투누스_Missile : MonoBehaviour
{
    private SoundClipBehaviour mSoundClipBehaviour;

    private MonsterMoveColliderChecker mChecker;
    private float mAtk;
    private float mLevel;

	private Vector2 mMoveVec;
    private float mMoveY;
    private float angle;

    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mMoveY = 0;
        // For example, an angle of 170 gives about (-0.17, -0.98), mostly downward and slightly
        // left; -170 gives the same path slightly to the right.
        mMoveVec = Vector2Rotate(Vector2.up, angle);
		Debug.Log("mMoveVec : " + mMoveVec);
        mSoundClipBehaviour.PlaySFX(0);
    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;

        float mMoveX = mMoveVec.x * Time.deltaTime * 22.0f;
        float mMoveYOribit = mMoveVec.y * Time.deltaTime * 22.0f;
        // Counts absolute vertical distance. At 22 units per second with a y component near 0.98,
        // the 20-unit limit is reached in under a second. Destroy is deferred, so the move below
        // still applies this frame.
        mMoveY = mMoveY + Mathf.Abs(mMoveYOribit);

        if (mMoveY > 20)
        {
            DestroyObject(gameObject);
        }
        transform.position = new Vector3(transform.position.x + mMoveX, transform.position.y + mMoveYOribit, 0);
    }

    public void Init(float level, float atk, MonsterMoveColliderChecker checker)
    {
        // An even coin flip between two angle ranges, 160 to 179 degrees and -160 to -179 degrees.
        // Both turn Vector2.up to point downward.
        if (Random.Range(0, 2) == 0)
        {
            angle = Random.Range(179f, 160f);
        }
        else
        {
            angle = Random.Range(-160f, -179f);
        }
        if (angle < 0)
        {
            transform.localRotation = Quaternion.Euler(0, 0, angle + 90);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0, 0 , angle + 90);
        }
        mChecker = checker;
        mAtk = atk;
        mLevel = level;
    }

    public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.name.CompareTo("Hitbox") == 0)
        {
            // Physical attack and accuracy are passed as 0; only mAtk is passed, as magic attack.
            collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mLevel, 0, mAtk, 0, mChecker);
        }
    }

    public Vector2 Vector2Rotate(Vector2 v, float degrees)
    {
        v = v.normalized;
        var sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        var cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        var tx = v.x;
        var ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v.normalized;
    }
}
