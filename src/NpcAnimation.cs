/*
 * Loops a sprite sequence on a SpriteRenderer forever from Start, holding each frame AnimationTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcAnimation : MonoBehaviour
{
    public SpriteRenderer mRenderer;
    public Sprite[] AnimationSprite;
    public float AnimationTime;

    void Start ()
    {
        StartCoroutine(AnimationCoroutine());
	}

    void Update()
    {

    }

    IEnumerator AnimationCoroutine()
    {
        int AnimationCount = 0;
        while(true)
        {
            mRenderer.sprite = AnimationSprite[AnimationCount];
            yield return new WaitForSeconds(AnimationTime);

            ++AnimationCount;
            // Wrapping to 0 after the last frame keeps the index in range: with 4 sprites it runs
            // 0, 1, 2, 3, 0.
            if(AnimationCount >= AnimationSprite.Length)
            {
                AnimationCount = 0;
            }
        }
    }
}
