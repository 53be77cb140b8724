/*
 * Pickup effect that floats its object upward at mSpeed while fading, and destroys it after it has
 * risen mMaxMoveRange; paused steps do nothing.
 */
using UnityEngine;

public class ItemObtainAnimation : MonoBehaviour
{
    public float mMaxMoveRange;
    public float mSpeed;
    private float mAlpha;
    private SpriteRenderer mRenderer;
    private float mMoveRange;
    // Use this for initialization
    void Awake()
    {
        mRenderer = GetComponentInChildren<SpriteRenderer>();
        mAlpha = 1;
        mMoveRange = mMaxMoveRange;
    }
    void Start()
    {
        // Kinematic, so physics does not pull against the manual upward motion.
        this.GetComponent<Rigidbody2D>().isKinematic = true;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) return;
        float MoveRange = mSpeed * Time.deltaTime;
        mMoveRange -= MoveRange;
        if (mMoveRange <= 0)
        {
            DestroyObject(this.gameObject);
        }
        // Alpha is the share of the rise left: max 2 with 1.5 already risen gives 0.25.
        mAlpha = mMoveRange / mMaxMoveRange;
        if (mAlpha < 0) { mAlpha = 0; }
        transform.position = new Vector3(transform.position.x, transform.position.y + MoveRange);
        mRenderer.color = new Color(1, 1, 1, mAlpha);
    }
}
