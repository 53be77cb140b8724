/*
 * Runs the click-through tutorial panels shown over gameplay. SetTutorial opens the panel for a
 * TUTORIALLIST value and notes whether the game was already paused. While a panel is open, Update
 * keeps the game paused and turns pages on each left click. The basic-UI panel chains into the
 * villager panel, and the villager and pause-menu panels save a completion key once their last
 * page is passed. OffTutorial hides the panel and lifts the pause only if the tutorial caused it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// The tutorial being shown; its int value indexes TutorialObjects, so that array must follow
    /// TUTORIALLIST's order.
    /// </summary>
    TUTORIALLIST Tutorialindex;

    public GameObject[] TutorialObjects;

    public Sprite[] Tutorial_마을사람설명_Sprites;
    [TextArea]
    public string[] Tutorial_마을사람설명_Text;

    /// <summary>
    /// Non-null only while a panel is open; Update does nothing while it is null.
    /// </summary>
    GameObject mCurrentOpenObject;
    /// <summary>
    /// One index is shared by the villager sprite and text arrays, so both need an entry for every
    /// page.
    /// </summary>
    int m_마을사람설명index;
    public Image m_마을사람Image;
    public Text m_마을사람설명Text;

    public Sprite[] Tutorial_일시정지설명_ArrowSprites;
    [TextArea]
    public string[] Tutorial_일시정지설명_Text;
    public Vector2[] Tutorial_일시정지설명_ArrowPos;
    /// <summary>
    /// Current pause-menu page; it indexes both the text array and the arrow position array.
    /// </summary>
    int m_일시정지설명index;
    int m_일시정지설명ArrowAnimindex;
    /// <summary>
    /// Time gathered toward the next arrow animation frame.
    /// </summary>
    float m_일시정지설명ArrowAnimElapsedTime;
    public Image m_일시정지설명Arrow;
    public Text m_일시정지설명Text;

    /// <summary>
    /// Value of GamePaused when SetTutorial ran, so that closing a panel unpauses only when the
    /// game was running before.
    /// </summary>
    bool isAlreadyPause;
    // Start is called before the first frame update
    void Start()
    {
        m_마을사람설명index = 0;

        m_일시정지설명index = 0;
        m_일시정지설명ArrowAnimindex = 0;
        m_일시정지설명ArrowAnimElapsedTime = 0.0f;

        // Start shows the first page of both panels, so each of these arrays needs at least one
        // element.
        m_마을사람Image.sprite = Tutorial_마을사람설명_Sprites[m_마을사람설명index];
        m_마을사람설명Text.text = Tutorial_마을사람설명_Text[m_마을사람설명index];

        m_일시정지설명Arrow.sprite = Tutorial_일시정지설명_ArrowSprites[m_일시정지설명ArrowAnimindex];
        m_일시정지설명Text.text = Tutorial_일시정지설명_Text[m_일시정지설명index];
        m_일시정지설명Arrow.rectTransform.anchoredPosition = Tutorial_일시정지설명_ArrowPos[m_일시정지설명index];
    }

    // Update is called once per frame
    void Update()
    {
        if(mCurrentOpenObject != null)
        {
            if (!isAlreadyPause)
            {
                // Set again on every frame while a panel is open, so the game stays paused until
                // OffTutorial.
                MainSystem.instance.GamePaused = true;
            }

            if (Tutorialindex == TUTORIALLIST.기본UI설명)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // OffTutorial runs first and may unpause, so SetTutorial then records the real
                    // pre-tutorial pause state for the villager panel.
                    OffTutorial();
                    SetTutorial(TUTORIALLIST.마을사람들설명);
                }
            }
            else if (Tutorialindex == TUTORIALLIST.마을사람들설명)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ++m_마을사람설명index;

                    // The page count comes from the sprite array, so the text array must be at
                    // least as long.
                    if (m_마을사람설명index >= Tutorial_마을사람설명_Sprites.Length)
                    {
                        MainSystem.instance.OffTutorial();

                        SaveDataManager.instance.SetTutorial("기본UI설명과마을사람");
                    }
                    else
                    {
                        m_마을사람Image.sprite = Tutorial_마을사람설명_Sprites[m_마을사람설명index];
                        m_마을사람Image.SetNativeSize();
                        m_마을사람설명Text.text = Tutorial_마을사람설명_Text[m_마을사람설명index];
                    }
                }
            }
            else if (Tutorialindex == TUTORIALLIST.일시정지설명)
            {
                m_일시정지설명ArrowAnimElapsedTime += Time.deltaTime;
                // A frame advances once more than 0.07 s has gathered, and the reset to 0 drops
                // any overshoot. For example, 0.05 s steps give 0.05 and then 0.10, so the frame
                // advances and the timer restarts at 0.
                if(m_일시정지설명ArrowAnimElapsedTime > 0.07f)
                {
                    ++m_일시정지설명ArrowAnimindex;
                    if(m_일시정지설명ArrowAnimindex >= Tutorial_일시정지설명_ArrowSprites.Length)
                    {
                        m_일시정지설명ArrowAnimindex = 0;
                    }
                    m_일시정지설명ArrowAnimElapsedTime = 0f;
                    m_일시정지설명Arrow.sprite = Tutorial_일시정지설명_ArrowSprites[m_일시정지설명ArrowAnimindex];
                }

                if (Input.GetMouseButtonDown(0))
                {
                    ++m_일시정지설명index;

                    // The end is measured by the text array, so the ArrowPos array needs a
                    // position for each text entry.
                    if (m_일시정지설명index >= Tutorial_일시정지설명_Text.Length)
                    {
                        SaveDataManager.instance.SetTutorial("일시정지메뉴설명");
                        MainSystem.instance.OffTutorial();
                    }
                    else
                    {
                        m_일시정지설명Text.text = Tutorial_일시정지설명_Text[m_일시정지설명index];
                        m_일시정지설명Arrow.rectTransform.anchoredPosition = Tutorial_일시정지설명_ArrowPos[m_일시정지설명index];
                    }
                }
            }
        }
    }

    public void SetTutorial(TUTORIALLIST _index)
    {
        // This must run before the panel opens, since Update sets GamePaused to true while a panel
        // is open.
        isAlreadyPause = MainSystem.instance.GamePaused;
        Tutorialindex = _index;
        TutorialObjects[(int)Tutorialindex].SetActive(true);
        mCurrentOpenObject = TutorialObjects[(int)Tutorialindex];
    }

    public void OffTutorial()
    {
        // If the game was paused before the tutorial opened, it stays paused.
        if (!isAlreadyPause)
        {
            MainSystem.instance.GamePaused = false;
        }     
        TutorialObjects[(int)Tutorialindex].SetActive(false);
        mCurrentOpenObject = null;
    }
}
