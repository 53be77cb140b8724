/*
 * Plays a sprite flipbook: FixedUpdate advances to the next sprite, wrapping to 0, once the time
 * spent on a frame reaches its mDelay entry, and it plays sounds on entering frames 1 and 4.
 * mDelay needs an entry per sprite.
 */
using UnityEngine;


public class TraningAnimation : MonoBehaviour {
	SoundClipBehaviour mSoundClipBehaviour;
	public Sprite[] mSprites;
	private SpriteRenderer mRenderer;
	public float[] mDelay;

	private float mElapsedTime;
	private int mAniIndex;


	// Use this for initialization
	void Start () {
		mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
		mRenderer = GetComponent<SpriteRenderer>();
		mRenderer.sprite = mSprites[0];
		mElapsedTime = 0;
		mAniIndex	= 0;
	}


	void FixedUpdate () {
		mElapsedTime += Time.deltaTime;
		if (mElapsedTime >= mDelay[mAniIndex]) {
			mAniIndex++;

			if (mAniIndex >= mSprites.Length) mAniIndex = 0;

			if (mAniIndex == 1) {
				mSoundClipBehaviour.PlaySFX(new int[] { 0, 1 });
			}

			if (mAniIndex == 4) {
				mSoundClipBehaviour.PlaySFX(new int[] { 2, 3 });
			}

			mRenderer.sprite = mSprites[mAniIndex];
			mElapsedTime = 0;
		}
	}
}
