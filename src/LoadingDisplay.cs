/*
 * Fades a full-screen black image in and out around map changes. StartFadeOut enables the canvas
 * and raises the alpha to opaque, then runs its callback. StartFadeIn lowers the alpha back to
 * clear, turns the image and canvas off, runs its callback, then clears the pause and map-change
 * flags on MainSystem.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingDisplay : MonoBehaviour
{
    public Canvas mCanvas;
    public Image mLoadingImage;

    Action<bool> EndAction;
    private float mAlpha;

    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update() { }

    public void StartFadeOut(Action AfterFunc)
    {
        StartCoroutine(FadeOut(AfterFunc));
    }

    IEnumerator FadeOut(Action AfterFunc)
    {
        mCanvas.enabled = true;

        mAlpha = 0;

        mLoadingImage.color = new Color(0, 0, 0, mAlpha);
        mLoadingImage.enabled = true;

        while (mAlpha < 1)
        {
            // Steps of 0.04 every 0.02 seconds take 25 steps, about half a second, and the last
            // value is clamped to exactly 1.
            mAlpha += 0.04f;

            if (mAlpha > 1f)
            {
                mAlpha = 1;
            }

            mLoadingImage.color = new Color(0, 0, 0, mAlpha);
            yield return new WaitForSeconds(0.02f);
        }

        if (AfterFunc != null)
        {
            // 맵 로딩을 해줘본다.
            AfterFunc();
        }
    }

    public void StartFadeIn(Action AfterFunc)
    {
        StartCoroutine(FadeIn(AfterFunc));
    }

    IEnumerator FadeIn(Action AfterFunc)
    {
        // Starts from opaque without enabling the canvas or image, so it relies on an earlier
        // FadeOut having left them on.
        mAlpha = 1;

        mLoadingImage.color = new Color(0, 0, 0, mAlpha);

        while (mAlpha > 0)
        {
            mAlpha -= 0.04f;

            if (mAlpha < 0f)
            {
                mAlpha = 0;
            }

            mLoadingImage.color = new Color(0, 0, 0, mAlpha);
            yield return new WaitForSeconds(0.02f);
        }

        mLoadingImage.enabled = false;
        mCanvas.enabled = false;

        if (AfterFunc != null)
        {
            AfterFunc();
        }

        // These flags are reset after AfterFunc, so the callback still runs while the game counts
        // as paused and changing map.
        MainSystem.instance.PauseButtonActive = true;
        MainSystem.instance.GamePaused = false;
        MainSystem.instance.ChangingMap = false;
    }
}
