/*
 * Loops a sprite animation on a fixed timer, holding each sprite for its matching mDelay entry and
 * playing sound effects when frames 1 and 4 come up.
 */
using UnityEngine;

public class MiningAnimation : MonoBehaviour
{
    SoundClipBehaviour mSoundClipBehaviour;
    public Sprite[] mSprites;
    SpriteRenderer mRenderer;
    /// <summary>
    /// Hold time for each sprite index; it needs at least as many entries as mSprites.
    /// </summary>
    public float[] mDelay;
    float mElapsedTime;
    int mAniIndex;

    // Use this for initialization
    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mRenderer = GetComponent<SpriteRenderer>();
        mRenderer.sprite = mSprites[0];
        mElapsedTime = 0f;
        mAniIndex = 0;
    }

    void FixedUpdate()
    {
        mElapsedTime += Time.deltaTime;

        if (mElapsedTime >= mDelay[mAniIndex])
        {
            mAniIndex++;
            if (mAniIndex >= mSprites.Length)
            {
                mAniIndex = 0;
            }

            if (mAniIndex == 1)
            {
                mSoundClipBehaviour.PlaySFX(new int[] { 0, 1 });
            }

            if (mAniIndex == 4)
            {
                mSoundClipBehaviour.PlaySFX(new int[] { 2, 4 });
            }

            mRenderer.sprite = mSprites[mAniIndex];
            // Resetting to zero drops any overshoot, so each sprite lasts a whole number of fixed
            // steps.
            mElapsedTime = 0f;
        }
    }
}
