/*
 * Plays mSprite as a one-shot frame animation, advancing one frame every mAnimDelay seconds while
 * the game is not paused, and destroys its own GameObject once it steps past the last frame.
 */
using UnityEngine;

public class ItemSkill_힘의구현_effect : MonoBehaviour {

    public Sprite[] mSprite;

    private SpriteRenderer mRenderer;

    private int mAnimIndex;
    public float mAnimDelay;
    private float mElapsedTime;
    // Use this for initialization
    void Awake () {
        mRenderer = GetComponent<SpriteRenderer>();
        mElapsedTime = 0.0f;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	void FixedUpdate () {
        if (MainSystem.instance.GamePaused) return;
        

        mElapsedTime += Time.deltaTime;
        if (mElapsedTime >= mAnimDelay) {
            mAnimIndex++;
            // Stepping back keeps the index below in range, because Destroy only takes effect at
            // the end of the frame.
            if (mAnimIndex >= mSprite.Length) {
                mAnimIndex--;
                Destroy(gameObject);
            }
            // Subtracting keeps the leftover time; with a delay of 0.1 and 0.13 elapsed, 0.03
            // carries toward the next frame.
            mElapsedTime -= mAnimDelay;
            mRenderer.sprite = mSprite[mAnimIndex];
        }

	}
}
