/*
 * Shows a floating damage number or a "Miss" label, set up by Init or InitMiss before Start runs.
 * Start places the text above the target's sprite and picks a random sideways drift. FixedUpdate
 * waits out an optional delay in state 0, then in state 1 moves the label along a short parabolic
 * hop and destroys it. Both phases stop while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageNumberText : MonoBehaviour
{
    private Text mText;
    private string NumberText;
    private Transform mTarget;
    private Vector3 mTargetPos;
    private float mElapsedTime;

    private Vector3 mPos;
    private float mMoveY;
    private Color mColor;
    private float mBojung;
    private float mBojungY;

    private int State;
    private float Scale;
    private Vector2 mMoveVec;
    private float mJumpElapsedTime;

    private float mJumpForce;
    private float mJumpSpeed;
    private float mGravity;

    // Start is called before the first frame update
    void Start()
    {
        mElapsedTime = 0;
        mText = GetComponent<Text>();
        mText.color = mColor;
        mText.text = NumberText.ToString();

        mPos = mTarget.position;
        // The label sits above the target by the height of the target's child "Sprite" renderer
        // plus mBojungY, so the target needs a child named Sprite that has a SpriteRenderer.
        mMoveY = (mTarget.Find("Sprite").GetComponent<SpriteRenderer>().size.y + mBojungY);
        mPos.y = mTarget.position.y + mMoveY;

        transform.position = mPos;

        State = 0;

        transform.localScale = transform.localScale * Scale;

        // Turning straight up by -45 to 45 degrees gives an x drift of about -0.71 to 0.71 per
        // scaled second.
        mMoveVec = Vector2Rotate(Vector2.up, Random.Range(-45f, 45f));
        mJumpElapsedTime = 0.0f;
        mJumpSpeed = 1.25f;
        mGravity = 5.3f;
        mJumpForce = 2.3f;
    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        if (State == 0)
        {
            mBojung -= Time.deltaTime;
            if (mBojung <= 0.0f)
            {
                mText.enabled = true;
                State = 1;

                // The target may have moved during the delay, so its position is read again before
                // the hop starts.
                mTargetPos = mTarget.position;
                mPos.x = mTargetPos.x;
                mPos.y = mTargetPos.y + mMoveY;
                transform.position = mPos;

            }
        }

        if (State == 1)
        {
            // The hop clock runs at 1.25 times real time, so the label lives 0.8 s. The rise speed
            // 2.3 - 5.3t turns negative at t ≈ 0.43, which is about 0.35 s in.
            mJumpElapsedTime += Time.deltaTime * mJumpSpeed;
            float Gravity = mGravity * mJumpElapsedTime;
            float Speed = mJumpForce - Gravity;

            mPos.y += Speed * Time.deltaTime * mJumpSpeed;
            mPos.x += mMoveVec.x * Time.deltaTime * mJumpSpeed;
            transform.position = mPos;

            if (mJumpElapsedTime > 1.0f)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Init(Transform target, int damage, Color color, float Bojung = 0.0f, float BojungY = 0.0f, float scale = 1.0f)
    {
        mTarget = target;
        NumberText = damage.ToString();
        mColor = color;
        // Each unit of Bojung adds 0.08 s of delay; for example, 3 gives a 0.24 s wait in state 0
        // before the text is enabled.
        mBojung = Bojung * 0.08f;
        mBojungY = BojungY;
        Scale = scale;
    }

    public void InitMiss(Transform target, Color color, float Bojung = 0.0f, float BojungY = 0.0f, float scale = 1.0f)
    {
        mTarget = target;

        NumberText = "Miss";
        mColor = color;
        mBojung = Bojung * 0.08f;
        mBojungY = BojungY;
        Scale = scale;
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
