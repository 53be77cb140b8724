/*
 * Shows a storybook panel whose pages come from a text resource, which Awake parses once into a
 * name-to-text dictionary and an index-to-name map. Enabling the object replays a page-flip sprite
 * animation in FixedUpdate and then reveals two text columns. TextSplitCheck fills the left column
 * until its measured height passes 500 and puts the remaining lines in the right column. The Prev
 * and Next buttons jump to the nearest page that the save data reports as open, and mPageIndex
 * keeps its value across enable cycles.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoryBookUIManager : MonoBehaviour
{
    private SoundClipBehaviour mSoundClipBehaviour = null;

    [TextArea]
    public string Testtext;
    public GameObject mStoryBookObject = null;
    public Sprite[] mBookPanelSprites = null;
    public Image mBookPanelImage = null;
    public Button mCloseBtn = null;

    /// <summary>
    /// The value 0 means the opening animation is still running and 1 means it has finished, so
    /// FixedUpdate does nothing once this is 1.
    /// </summary>
    private int State = 0;
    private int mBookPanelSpriteIndex = 0;
    private float mBookPanelAnimElapsedTime = 0.0f;

    public Text mLeftText = null;
    public Text mRightText = null;


    public Button mPrevBtn = null;
    public Button mNextBtn = null;
    /// <summary>
    /// Key into mStoryBookPageIndexDic that is not reset on enable or disable, so the book reopens
    /// at the last page viewed.
    /// </summary>
    int mPageIndex = 0;
    private void OnPrevBtn()
    {
        if (mPageIndex <= 0)
        {
            return;
        }
        // Walks backward past locked pages, so from page 3 with page 2 locked and page 1 open it
        // lands on page 1; if no earlier page is open, the index, the text and the sound all stay
        // unchanged.
        for (int i = mPageIndex - 1; i >= 0; i--)
        {
            string pageName = mStoryBookPageIndexDic[i];
            bool blnOpen = SaveDataManager.instance.GetStoryBook(pageName);
            if(blnOpen)
            {
                mPageIndex = i;
                // Testtext holds the raw text of the current page, which TextSplitCheck reads.
                Testtext = mStoryBookDic[pageName];
                TextSplitCheck();
                //소리추가
                mSoundClipBehaviour.PlaySFX(0);
                break;
            }
        }
    }

    private void OnNextBtn()
    {
        // Page indices run from 0 to Count-1 with no gaps because Awake numbers the pages in
        // order.
        int iMaxPage = mStoryBookPageIndexDic.Count - 1;
        if (mPageIndex >= iMaxPage)
        {
            return;
        }
        for (int i = mPageIndex + 1; i <= iMaxPage; i++)
        {
            string pageName = mStoryBookPageIndexDic[i];
            bool blnOpen = SaveDataManager.instance.GetStoryBook(pageName);
            if (blnOpen)
            {
                mPageIndex = i;
                Testtext = mStoryBookDic[pageName];
                TextSplitCheck();
                //소리추가
                mSoundClipBehaviour.PlaySFX(0);
                break;
            }
        }
    }

    void OnEnable()
    {
        State = 0;
        mBookPanelSpriteIndex = 0;
        mBookPanelAnimElapsedTime = 0.0f;

        // Resets to the first animation frame before FixedUpdate starts advancing through the
        // sprites.
        mBookPanelImage.sprite = mBookPanelSprites[mBookPanelSpriteIndex];
        mBookPanelImage.SetNativeSize();
        mStoryBookObject.SetActive(true);
        mLeftText.text = string.Empty;
        mRightText.text = string.Empty;
        mLeftText.gameObject.SetActive(false);
        mRightText.gameObject.SetActive(false);

        // Needs the resource to contain at least one page so that this index has a key; if the
        // page is locked, both columns stay empty.
        string pageName = mStoryBookPageIndexDic[mPageIndex];
        bool blnOpen = SaveDataManager.instance.GetStoryBook(pageName);
        if (blnOpen)
        {
            Testtext = mStoryBookDic[pageName];
            TextSplitCheck();
        }
    }

    void Awake()
    {
        mPageIndex = (int)0;
        // Marks these two page names as open on every Awake.
        SaveDataManager.instance.SetStoryBook("기본1");
        SaveDataManager.instance.SetStoryBook("기본2");

        TextAsset pTxtData = (TextAsset)Resources.Load("UI/StoryBook/storybooktext", typeof(TextAsset));
        Debug.Log("txt : " + pTxtData.text);

        mStoryBookPageIndexDic = new Dictionary<int, string>();
        mStoryBookDic = new Dictionary<string, string>();
        // Splits only on CRLF, and each stored line gets CRLF appended again so TextSplitCheck can
        // split the page text the same way.
        string[] lineData = pTxtData.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
        string name = string.Empty;
        StringBuilder sb = new StringBuilder();
        int pageCount = 0;
        for (int i = 0; i < lineData.Length; i++)
        {
            //페이지 시작하는 부분
            if (lineData[i].IndexOf("#") == 0)
            {
                // The previous page is stored when the next "#" header arrives (the last page
                // after the loop); index numbers follow file order of pages.
                if (name.Length > 0)
                {
                    mStoryBookDic.Add(name, sb.ToString());
                    mStoryBookPageIndexDic.Add(pageCount, name);
                    pageCount++;
                    sb.Remove(0, sb.Length);
                }
                // A header starts with "#" and must contain "----"; for "#Title(p1)----" the first
                // "----" is at index 10, so the text from index 1 of length 9 is "Title(p1)",
                // which becomes the page's first line.
                sb.Append(lineData[i].Substring(1, lineData[i].IndexOf("----") - 1));
                sb.Append("\r\n");
                
                //페이지명 추출
                if (lineData[i].IndexOf("(") != -1)
                {
                    // The name runs from after the first "(" to before the last ")": for
                    // "#Title(p1)----" that is index 7 with length 2, giving "p1"; a header
                    // without "(" leaves the name unchanged.
                    int str = lineData[i].IndexOf("(") + 1;
                    int end = lineData[i].LastIndexOf(")");
                    end -= str;
                    string itemName = lineData[i].Substring(str, end);
                    name = itemName;
                }
            }
            else
            {
                sb.Append(lineData[i]);
                sb.Append("\r\n");
            }
        }
        // The last page has no following header to store it, so it is added here.
        if (name.Length > 0)
        {
            mStoryBookDic.Add(name, sb.ToString());
            mStoryBookPageIndexDic.Add(pageCount, name);
        }

        //페이지를 순회한다
        foreach (string key in mStoryBookDic.Keys)
        {
            Debug.Log(mStoryBookDic[key].ToString());
        }
    }

    void Start()
    {
        // Listeners are added in Start, which runs once, so enabling the object again does not add
        // them twice.
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mPrevBtn.onClick.AddListener(OnPrevBtn);
        mNextBtn.onClick.AddListener(OnNextBtn);

        mCloseBtn.onClick.AddListener(OnCloseBtn);
    }

    /// <summary>
    /// Deactivating the object triggers OnDisable, which resets the animation and clears the text.
    /// </summary>
    void OnCloseBtn()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        gameObject.SetActive(false);
    }

    void TextSplitCheck()
    {
        mLeftText.text = string.Empty;
        mRightText.text = string.Empty;
        TextGenerator generator = new TextGenerator();
        // Only the left column's size and font settings are used for measuring, and only while the
        // left column is being filled.
        TextGenerationSettings settings = mLeftText.GetGenerationSettings(mLeftText.rectTransform.rect.size);

        string[] lineData = Testtext.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
        StringBuilder sb = new StringBuilder();
        int dataIndex = 0;
        for (int i = 0; i < lineData.Length; i++)
        {
            // A dataIndex of 0 fills the left column and 1 fills the right column, with no way
            // back to 0.
            if (dataIndex == 0)
            {
                string backupString = sb.ToString();
                sb.Append(lineData[i]);
                // Measures the text with the candidate line added but without its trailing line
                // break.
                float maxHeight = generator.GetPreferredHeight(sb.ToString(), settings);
                Debug.Log("PreferredHeight : " + maxHeight);
                // On overflow, the left column keeps the text from before this line, and this line
                // starts the right column.
                if (maxHeight > 500)
                {
                    mLeftText.text = backupString;
                    sb.Remove(0, sb.Length);
                    sb.Append(lineData[i]);
                    sb.Append("\r\n");
                    dataIndex = 1;
                }
                else
                {
                    mLeftText.text = sb.ToString();
                    sb.Append("\r\n");
                }
            }
            else if (dataIndex == 1)
            {
                // The right column takes every remaining line with no height check.
                sb.Append(lineData[i]);
                mRightText.text = sb.ToString();
                sb.Append("\r\n");
            }
        }
    }


    public Dictionary<string, string> mStoryBookDic;
    public Dictionary<int, string> mStoryBookPageIndexDic;

    void FixedUpdate()
    {
        if(State == 0)
        {
            // The text is hidden until the animation ends, and each frame lasts a little over 0.1
            // s of accumulated time.
            mBookPanelAnimElapsedTime += Time.deltaTime;
            if(mBookPanelAnimElapsedTime > 0.1f)
            {
                mBookPanelSpriteIndex++;
                // With 5 sprites, the index reaches 4, which equals Length-1, so the last frame is
                // shown, State becomes 1 and both columns appear.
                if(mBookPanelSpriteIndex >= mBookPanelSprites.Length-1)
                {
                    mBookPanelSpriteIndex = mBookPanelSprites.Length - 1;
                    State = 1;
                    mLeftText.gameObject.SetActive(true);
                    mRightText.gameObject.SetActive(true);
                }
                mBookPanelImage.sprite = mBookPanelSprites[mBookPanelSpriteIndex];
                mBookPanelImage.SetNativeSize();
                mBookPanelAnimElapsedTime = 0.0f;
            }
        }
    }

    void OnDisable()
    {
        // Restores the first frame and hides the columns so the next enable replays the animation
        // from the start.
        State = 0;
        mBookPanelSpriteIndex = 0;
        mBookPanelAnimElapsedTime = 0.0f;
        mBookPanelImage.sprite = mBookPanelSprites[mBookPanelSpriteIndex];
        mBookPanelImage.SetNativeSize();
        mStoryBookObject.SetActive(false);
        mLeftText.text = string.Empty;
        mRightText.text = string.Empty;
        mLeftText.gameObject.SetActive(false);
        mRightText.gameObject.SetActive(false);
    }


}
