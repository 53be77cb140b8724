/*
 * Hit effect that steps through mSprites once every mAnimDelay seconds, pausing with the game, and
 * destroys itself after the last frame.
 */
using UnityEngine;

public class ItemSkill_제사장반지_effect : MonoBehaviour {
    public Sprite[] mSprites;
    private SpriteRenderer mRenderer;
    private int mIndex;
    public float mAnimDelay;
    private float mElapsedTime;
	// Use this for initialization
	void Start () {
        mRenderer = GetComponent<SpriteRenderer>();
        mElapsedTime = 0;
        mIndex = 0;
        mRenderer.sprite = mSprites[0];
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        if (MainSystem.instance.GamePaused == true) { return; }
        mElapsedTime += Time.deltaTime;
        if(mElapsedTime >= mAnimDelay)
        {
            mIndex++;
            if(mIndex >= mSprites.Length)
            {
                DestroyObject(this.gameObject);
                // Stepped back because Destroy is deferred, keeping the index valid.
                mIndex--;
            }
            mRenderer.sprite = mSprites[mIndex];
            // Subtracting the delay instead of zeroing carries leftover time into the next frame's
            // timing.
            mElapsedTime -= mAnimDelay;
        }
    }
}
