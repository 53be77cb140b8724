/*
 * Runs the title screen. On first launch it scrolls the opening text upward as a tutorial;
 * otherwise it goes straight to a random title image and a blinking start prompt. A warning popup
 * is shown until the player dismisses it once, and taps count only after that. The first counted
 * tap fades the screen to black, selects save slot 0 and loads the MainSystem scene. Update only
 * sets the flags that the two coroutines poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class TitleScene : MonoBehaviour
{
    public GameObject mWarningPopup;
    public Button mWarningPopup_Btn;
    public GameObject mTutorialObject;
    public RectTransform mTutorialTextTransform;

    public Sprite[] mTitleSprites; //	[0]=비, [1]=해, [2]=엘프

    public Image mTitleImage;
    public Image mTitleFont;
    public Image mBlackPanel;

    /// <summary>
    /// Set by the first press once taps are allowed, and not cleared in Update.
    /// </summary>
    private bool isTouch = false;
    private bool isTouchAvailable = false;
    /// <summary>
    /// Height of the tutorial text, re-read on every step of TutorialAnim.
    /// </summary>
    float TutorialHeight;
    bool isTutorial = false;
    bool isTutorialSkilTouch = false;
    void Awake()
    {
        
    }
    // Use this for initialization
    void Start()
    {
        if (SaveDataManager.instance.GetSetting_BGM() == true)
        {
            GetComponent<AudioSource>().Play();
        }

        isTutorial = false;
        isTutorialSkilTouch = false;
        // Dismissing the popup stores its tutorial key so the popup is not shown again, then
        // enables taps.
        mWarningPopup_Btn.onClick.AddListener(() => {
            mWarningPopup.SetActive(false);
            SaveDataManager.instance.SetTutorial("게임삭제주의팝업");
            isTouchAvailable = true;
        });
        isTouchAvailable = false;
        if (SaveDataManager.instance.GetTutorial("오프닝") == true)
        {
            mTutorialObject.SetActive(false);
            isTouch = false;
            mTitleImage.sprite = mTitleSprites[UnityEngine.Random.Range(0, mTitleSprites.Length)];
            mTitleImage.gameObject.SetActive(true);
            StartCoroutine(TouchToStartAnim());
        }
        else
        {
            isTutorial = true;
            StartCoroutine(TutorialAnim());
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (isTutorial == true)
        {
            // Holding the button, not only pressing it, speeds the scroll; releasing returns it to
            // normal speed.
            if (Input.GetMouseButton(0))
            {
                isTutorialSkilTouch = true;
            }
            else
                isTutorialSkilTouch = false;
        }

        if (isTouchAvailable == true)
        {
            if (Input.GetMouseButton(0))
            {
                isTouch = true;
            }
        }
    }

    IEnumerator TutorialAnim()
    {
        float moveY = 0;
        // The condition is checked before the height is read, so the first check compares against
        // 800 with a height of 0. Scrolling ends once moveY reaches the text height plus 800; for
        // example, a 1200-high text ends at 2000, about 2353 steps at normal speed.
        while (moveY < TutorialHeight + 800f)
        {
            TutorialHeight = mTutorialTextTransform.sizeDelta.y;
            if (isTutorialSkilTouch == true)
            {
                // Held speed is three times the normal 0.85 per frame.
                moveY += 2.5500002f;
            }
            else
                moveY += 0.85f;

            mTutorialTextTransform.anchoredPosition = new Vector2(0, moveY);
            yield return new WaitForEndOfFrame();
        }

        isTutorial = false;
        mTutorialObject.SetActive(false);
        isTouch = false;
        mTitleImage.sprite = mTitleSprites[UnityEngine.Random.Range(0, mTitleSprites.Length)];
        mTitleImage.gameObject.SetActive(true);
        StartCoroutine(TouchToStartAnim());
        // Stored only after the scroll completes, so leaving mid-tutorial replays it on the next
        // launch.
        SaveDataManager.instance.SetTutorial("오프닝");
    }

    IEnumerator TouchToStartAnim()
    {
        if(!SaveDataManager.instance.GetTutorial("게임삭제주의팝업"))
        {
            mWarningPopup.SetActive(true);
        }
        else
        {
            isTouchAvailable = true;
        }

        // Toggles the prompt every 0.5 seconds until a tap is latched.
        while (!isTouch)
        {
            if (mTitleFont.gameObject.activeInHierarchy == false)
            {
                mTitleFont.gameObject.SetActive(true);
            }
            else
            {
                mTitleFont.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(0.5f);
        }

        // The prompt is left visible during the fade.
        mTitleFont.gameObject.SetActive(true);

        float alpha = 0;

        // Adding 0.02 per frame reaches full black in about 50 frames.
        while (alpha < 1)
        {
            alpha += 0.02f;
            mBlackPanel.color = new Color(0, 0, 0, alpha);
            yield return new WaitForEndOfFrame();
        }

        SaveDataManager.instance.mSelectSlot = (ObscuredInt)0;
        LoadingSceneManager.LoadScene("MainSystem");
    }
}
