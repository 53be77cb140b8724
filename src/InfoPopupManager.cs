/*
 * Shows queued one-line notices by sliding a banner in, holding it, then sliding it out, one
 * message at a time. EnterInfoText and EnterInfoTextDelayed add strings to a queue, and
 * FixedUpdate takes the next one only while the banner is idle, then drives a small state machine
 * over the banner's anchored y position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoPopupManager : MonoBehaviour
{
    public static InfoPopupManager instance;

    public RectTransform mTransformObj;
    public Text mInfoText;

    private float mElapsedTime;
    /// <summary>
    /// 0 is idle, 1 moves in toward y 0, 2 holds while mElapsedTime counts down, and 3 moves out
    /// until y reaches 470 before returning to 0.
    /// </summary>
    private int State;
    private float mYPosOrigin;
    private float mYPos;

    private Queue<string> mInfoTextQueue;
    private float mDelay;

    private void Awake()
    {
        instance = this;

        mElapsedTime = 0;
        State = 0;
        mDelay = 0;
        mInfoTextQueue = new Queue<string>();
    }

    // Use this for initialization
    void Start()
    {
        mYPosOrigin = mTransformObj.anchoredPosition.y;
    }

    void FixedUpdate()
    {
        if(Input.GetKeyDown(KeyCode.I))
        {
            EnterInfoText("이것은 테스트 입니다.");
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            EnterInfoText("이것은 테스트 입니다."+ TorusTimeManager.instance.mCurrentTime.Ticks);
        }


        if (State == 0)
        {
            UpdateInfoText();
        }

        if (State == 1)
        {
            // At 1200 units per second, an origin of -120 would reach 0 in 0.1 seconds.
            mYPos += Time.deltaTime * 1200f;

            if (mYPos >= 0f)
            {
                mYPos = 0f;
                State = 2;
            }
        }
        else if (State == 2)
        {
            mElapsedTime -= Time.deltaTime;

            if (mElapsedTime <= 0f)
            {
                mElapsedTime = 0;
                State = 3;
            }
        }
        else if (State == 3)
        {
            mYPos += Time.deltaTime * 1250f;

            // The position is reset and written here directly because the State > 0 block below no
            // longer runs once State is 0.
            if (mYPos >= 470f)
            {
                mYPos = mYPosOrigin;
                State = 0;
                mInfoText.text = string.Empty;
                mTransformObj.anchoredPosition = new Vector2(0f, mYPos);
            }
        }

        if (State > 0)
        {
            mTransformObj.anchoredPosition = new Vector2(0f, mYPos);
        }
    }

    private void UpdateInfoText()
    {
        if (mInfoTextQueue.Count > 0)
        {
            string text = mInfoTextQueue.Dequeue();

            mInfoText.text = text;
            mYPos = mYPosOrigin;
            State = 1;
            // Two-second hold before the banner moves out.
            mElapsedTime = 2;
        }
    }

    /// <summary>
    /// Only the text on screen is compared, so duplicates already waiting in the queue still get
    /// in; once a message finishes, the text is cleared and the same string can be queued again.
    /// </summary>
    public void EnterInfoText(string text)
    {
        // 같은게 나오면 걸러주자
        if (mInfoText.text.CompareTo(text) == 0) return;

        mInfoTextQueue.Enqueue(text);
    }

    /// <summary>
    /// The duplicate check happens now, not when the delay ends.
    /// </summary>
    public void EnterInfoTextDelayed(string text, float delay)
    {
        // 같은게 나오면 걸러주자
        if (mInfoText.text.CompareTo(text) == 0) return;

        StartCoroutine(EnqueueDelayed(text, delay));
    }

    IEnumerator EnqueueDelayed(string text, float delay)
    {
        yield return new WaitForSeconds(delay);

        mInfoTextQueue.Enqueue(text);
    }
}
