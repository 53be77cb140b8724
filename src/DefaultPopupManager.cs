/*
 * Shows reusable modal popups that already exist in the scene, each kept in PopupObjects and
 * picked by casting a DEFAULTPOPUP_TYPE member to an int index. Every Show method follows the same
 * path: it finds the ResultPanel child, optionally writes the message into its Text, rebinds Btn_0
 * and, for the two-button kinds, Btn_1, then activates the popup. Each button's new listener plays
 * the default button sound, runs the caller's action if one was given, and deactivates the popup,
 * so one press both answers and closes it. Other code reaches the scene copy through the static
 * instance set in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DefaultPopupManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null before this component has woken, and if several copies
    /// exist the last one to wake wins.
    /// </summary>
    public static DefaultPopupManager instance;

    /// <summary>
    /// Indexed by (int)DEFAULTPOPUP_TYPE, so the array order set in the Inspector must match the
    /// enum's member order; each entry needs a ResultPanel child holding Text and Btn_0, plus Btn_1
    /// for the two-button and network_retry kinds.
    /// </summary>
    public GameObject[] PopupObjects;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// 흔히 볼수있는 버튼1개 팝업창 띄우기
    /// </summary>
    /// <param name="_description">팝업창 설명</param>
    /// <param name="btnAction">버튼 눌렸을~ 떄 액션</param>
    public void ShowPopup_Btn1Style(string _description, Action btnAction = null)
    {
        // The lambdas below capture this index, so pressing the button hides the same popup object
        // that was shown.
        int Idx = (int)DEFAULTPOPUP_TYPE.버튼1개스타일;

        // 버튼 1개짜리 팝업은 0번 인덱스에 있으니께
        PopupObjects[Idx].transform.Find("ResultPanel").Find("Text").GetComponent<Text>().text = _description;
        // Both branches rebind Btn_0 and differ only in whether the caller's action runs before
        // the popup closes.
        if (btnAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            // Clears the listeners added by the previous call, so they do not stack up and one
            // press does not run every earlier action; persistent listeners set in the Inspector
            // are not removed by this call.
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                // The action runs before the popup is hidden, so a callback that reopens this same
                // popup would have it closed again by the next line.
                btnAction();
                PopupObjects[Idx].gameObject.SetActive(false);
                
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }

        // Activated only after the text and listeners are set; calling again while it is already
        // open just overwrites both and keeps it visible.
        PopupObjects[Idx].gameObject.SetActive(true);
    }

    /// <summary>
    /// 흔히 볼수있는 버튼2개짜리 팝업창 띄우기
    /// </summary>
    /// <param name="_description">팝업창 설명</param>
    /// <param name="btnYesAction">왼쪽 버튼 눌렸을~ 떄 액션</param>
    /// <param name="btnNoAction">오른쪽 버튼 눌렸을~ 떄 액션</param>
    public void ShowPopup_Btn2Style(string _description, Action btnYesAction = null, Action btnNoAction = null)
    {
        // Btn_0 gets btnYesAction and Btn_1 gets btnNoAction, each bound on its own, so passing
        // only one action still leaves the other button able to close the popup.
        int Idx = (int)DEFAULTPOPUP_TYPE.버튼2개스타일;
        PopupObjects[Idx].transform.Find("ResultPanel").Find("Text").GetComponent<Text>().text = _description;
        if (btnYesAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                btnYesAction();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }

        if (btnNoAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_1").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                btnNoAction();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_1").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }

        PopupObjects[Idx].gameObject.SetActive(true);
    }

    /// <summary>
    /// 네트워크 다시시도 팝업창 띄우기
    /// </summary>
    public void ShowPopup_NetworkRetry(Action btnRetryAction = null, Action btnCancelAction = null)
    {
        // No text is written here, so the message shown is whatever this popup's Text already
        // holds.
        int Idx = (int)DEFAULTPOPUP_TYPE.network_retry;
        if (btnRetryAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                btnRetryAction();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }

        if (btnCancelAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_1").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                btnCancelAction();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_1").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }

        PopupObjects[Idx].gameObject.SetActive(true);
    }

    /// <summary>
    /// 서버 종료 팝업창 띄우기
    /// </summary>
    public void ShowPopup_ServerClosed(string _description, Action btnAction = null)
    {
        // Same single-button flow as ShowPopup_Btn1Style, but on the server_closed entry with its
        // own Text and Btn_0.
        int Idx = (int)DEFAULTPOPUP_TYPE.server_closed;
        PopupObjects[Idx].transform.Find("ResultPanel").Find("Text").GetComponent<Text>().text = _description;
        if (btnAction != null)
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                btnAction();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        else
        {
            Button openButton = PopupObjects[Idx].transform.Find("ResultPanel").Find("Btn_0").GetComponent<Button>();
            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayDefaultBtnSound();
                PopupObjects[Idx].gameObject.SetActive(false);
            });
        }
        PopupObjects[Idx].gameObject.SetActive(true);
    }

}
