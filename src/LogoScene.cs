/*
 * Runs the startup checks in a fixed order before loading the next scene: server status, app
 * version, Google sign-in, then server time. CheckState records which step runs next. Each step,
 * on success, sets the next state and calls StartCheck, which starts the matching coroutine, so
 * the chain advances only through these calls. A failure shows one of three popups. Once state 5
 * is reached, FixedUpdate waits until at least 1.5 seconds have passed since Awake and then loads
 * build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoScene : MonoBehaviour
{
    public GameObject mUpdateAvailablePopup;
    public GameObject mNetworkRetryPopup;
    public GameObject mServerClosedPopup;

    public Text mUpdateAvailablePopup_Description;
    public Text mServerClosedPopup_Description;

    public Button mUpdateAvailablePopup_Btn_Yes;
    public Button mNetworkRetryPopup_Btn_Yes;
    public Button mNetworkRetryPopup_Btn_No;
    public Button mServerClosedPopup_Btn_Yes;

    /// <summary>
    /// 0 = server status, 1 = version, 2 = Google sign-in, 3 = server time, 4 = finishing, 5 =
    /// ready to load, 6 = load started.
    /// </summary>
    private int CheckState;

    private float mLogoElapsedTime;

    private bool isGoogleLoginFail;

    private void Awake()
    {
        byte[] test = new byte[1048576];
        // Sets a fixed 1280x720 windowed resolution and keeps the screen from sleeping while the
        // checks run.
        Screen.SetResolution(1280, 720, false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        mLogoElapsedTime = 0.0f;
        // Turns off Debug logging for the whole app, so the Debug.Log calls below and elsewhere
        // print nothing.
        Debug.unityLogger.logEnabled = false;
    }

    // Use this for initialization
    void Start()
    {
        mUpdateAvailablePopup_Btn_Yes.onClick.AddListener(Btn_GotoMarket);
        mNetworkRetryPopup_Btn_Yes.onClick.AddListener(Btn_NetworkRetry);
        mNetworkRetryPopup_Btn_No.onClick.AddListener(Btn_ExitApp);
        mServerClosedPopup_Btn_Yes.onClick.AddListener(Btn_ExitApp);

        CheckState = 0;
        isGoogleLoginFail = false;
        StartCheck();
    }

    void FixedUpdate()
    {
        mLogoElapsedTime += Time.deltaTime;
        // The time is measured from Awake, so the logo stays up for at least 1.5 seconds even when
        // the checks finish early; moving to 6 stops LoadScene from being called again on later
        // ticks.
        if (CheckState == 5 && mLogoElapsedTime >= 1.5f)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
            CheckState = 6;
        }
    }


    /// <summary>
    /// State 4 needs no request and goes straight to 5, which hands off to FixedUpdate; states 5
    /// and 6 do nothing here.
    /// </summary>
    private void StartCheck()
    {
        if (CheckState == 0)
        {
            StartCoroutine(ServerStateCheck(0));
        }
        else if (CheckState == 1)
        {
            StartCoroutine(VersionCheck(0));
        }
        else if (CheckState == 2)
        {
            StartCoroutine(GoogleLoginCheck());
        }
        else if (CheckState == 3)
        {
            // The success and failure callbacks go to GetCurrentTime_Result and
            // GetCurrentTime_Failed.
            StartCoroutine(TorusTimeManager.instance.GetCurrentTimeFromServer_Retry((r) => { this.GetCurrentTime_Result(r); }, () => { this.GetCurrentTime_Failed(); }, 0));
        }
        else if (CheckState == 4)
        {
            CheckState = 5;
        }
    }

    /// <summary>
    /// On an HTTP or network error it runs itself again as a nested coroutine with checkcount + 1.
    /// Counts 0 to 4 make five requests; the sixth call shows the retry popup without sending one.
    /// A state of 1 moves on to the version check, 0 and 2 show the closed-server popup, and a
    /// missing state shows the retry popup. Any other state value ends the coroutine with no popup
    /// and no change to CheckState.
    /// </summary>
    private IEnumerator ServerStateCheck(int checkcount)
    {
        if (checkcount >= 5)
        {
            mNetworkRetryPopup.SetActive(true);
        }
        else
        {
            string url = "http://game-server.example/info/server";
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    www.Dispose();
                    yield return ServerStateCheck(checkcount + 1);
                    yield break;
                }

                System.Text.StringBuilder strb = new System.Text.StringBuilder();

                string jsonresult = www.downloadHandler.text;
                JObject resultJson = ParseObject(jsonresult);
                if (resultJson == null)
                {
                    mNetworkRetryPopup.SetActive(true);
                    yield break;
                }

                if (resultJson["state"] != null)
                {
                    int state = resultJson["state"].Value<int>();
                    if (state == 0)
                    {
                        if (resultJson["title"] != null)
                        {
                            strb.Append(resultJson["title"].Value<string>());
                            strb.AppendLine();
                        }

                        if (resultJson["description"] != null)
                        {
                            string txt = resultJson["description"].Value<string>();
                            // Escaped line breaks that arrive as literal backslash sequences are
                            // turned into real ones, so "a\\r\\nb" shows on two lines.
                            if (txt.IndexOf("\\r\\n") != -1)
                            {
                                txt = txt.Replace("\\r\\n", "\r\n");
                            }
                            Debug.Log(txt);
                            strb.Append(txt);
                        }
                        else
                        {
                            strb.Append("서버 점검중에 있습니다.\r\n추후에 접속해주시기 바랍니다.");
                        }

                        if (resultJson["expectedTime"] != null)
                        {
                            strb.AppendLine();
                            strb.Append(resultJson["expectedTime"].Value<string>());
                        }

                        // The text shows the title on its own line, then the description or the
                        // default message, then expectedTime on a new line when present.
                        mServerClosedPopup_Description.text = strb.ToString();

                        mServerClosedPopup.SetActive(true);
                        yield break;
                    }
                    else if (state == 1)
                    {
                        CheckState = 1;
                        StartCheck();
                        yield break;
                    }
                    else if (state == 2)
                    {

                        strb.Append("서버 점검중에 있습니다.\r\n추후에 접속해주시기 바랍니다.");

                        mServerClosedPopup_Description.text = strb.ToString();

                        mServerClosedPopup.SetActive(true);
                        yield break;
                    }
                }
                else
                {
                    mNetworkRetryPopup.SetActive(true);
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same five-try retry pattern as ServerStateCheck. Both minimum_version and
    /// current_version must be present and not the text "null"; otherwise the retry popup shows. An
    /// update is required only when the app version is below minimum_version. current_version
    /// appears only in the popup text. With no update needed, it moves on to state 2.
    /// </summary>
    private IEnumerator VersionCheck(int checkcount)
    {
        if (checkcount >= 5)
        {
            mNetworkRetryPopup.SetActive(true);
        }
        else
        {
            string url = "http://game-server.example/version";
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    www.Dispose();
                    yield return VersionCheck(checkcount + 1);
                    yield break;
                }
                bool isUpdateNeed = false;
                string jsonresult = www.downloadHandler.text;
                string currentAppVersion = Application.version;
                Debug.Log("currentAppVersion : " + currentAppVersion);
                www.Dispose();
                JObject versionJson = ParseObject(jsonresult);
                if (versionJson == null)
                {
                    mNetworkRetryPopup.SetActive(true);
                    yield break;
                }

                string minversion_server = string.Empty;
                string currentversion_server = string.Empty;
                Debug.Log("versionJson : " + versionJson.ToString());
                Debug.Log("versionJson[\"minimum_version\"].ToString() : " + versionJson["minimum_version"]);

                if (versionJson["minimum_version"] != null)
                {
                    minversion_server = versionJson["minimum_version"].Value<string>();
                    Debug.Log("minversion_server : " + minversion_server);
                    if (minversion_server.CompareTo("null") == 0)
                    {
                        mNetworkRetryPopup.SetActive(true);
                        yield break;
                    }

                    // Versions are compared part by part as numbers, so 1.2.10 is older than
                    // 1.3.0. int.Parse throws on any non-digit characters.
                    if (CompareVersion(currentAppVersion, minversion_server) < 0) isUpdateNeed = true;
                }
                else
                {
                    mNetworkRetryPopup.SetActive(true);
                    yield break;
                }

                if (versionJson["current_version"] != null)
                {
                    currentversion_server = versionJson["current_version"].Value<string>();
                    if (currentversion_server.CompareTo("null") == 0)
                    {
                        mNetworkRetryPopup.SetActive(true);
                        yield break;
                    }
                }
                else
                {
                    mNetworkRetryPopup.SetActive(true);
                    yield break;
                }


                if (isUpdateNeed)
                {
                    // The store popup has only a Yes button, so once it shows, the app can only go
                    // to the store and quit.
                    mUpdateAvailablePopup_Description.text = string.Format("새로운 버전이 업데이트 되었습니다.\r\n마켓으로 이동합니다.\r\n\r\n<color=\"#00FF02FF\">현재버전[{0}]</color>\r\n<color=\"#FFD800FF\">최신버전[{1}]</color>", currentAppVersion, currentversion_server);
                    mUpdateAvailablePopup.SetActive(true);
                }
                else
                {
                    CheckState = 2;
                    StartCheck();
                }
            }
        }
    }

    /// <summary>The server's answer as a JSON object; null when it is not one.</summary>
    private static JObject ParseObject(string json)
    {
        try { return JObject.Parse(json); }
        catch (Newtonsoft.Json.JsonException) { return null; }
    }

    /// <summary>
    /// The shorter version is padded with zeros, so "1.2" equals "1.2.0"; for "1.2.10" against
    /// "1.3", the second parts 2 and 3 decide, giving a negative result.
    /// </summary>
    private static int CompareVersion(string a, string b)
    {
        string[] pa = a.Split('.');
        string[] pb = b.Split('.');
        for (int i = 0; i < Mathf.Max(pa.Length, pb.Length); i++)
        {
            int va = i < pa.Length ? int.Parse(pa[i]) : 0;
            int vb = i < pb.Length ? int.Parse(pb[i]) : 0;
            if (va != vb) return va.CompareTo(vb);
        }
        return 0;
    }

    /// <summary>
    /// Polls every 0.1 seconds until the user GUID is non-empty. After 100 polls, about 10 seconds,
    /// it gives up, but it counts this way only while TorusGoogleManager.instance exists. If the
    /// instance stays null, it keeps polling.
    /// </summary>
    private IEnumerator GoogleLoginCheck()
    {
        int checkcount = 0;
        bool isLoginSuccess = false;

        // After a failed attempt, a retry starts a fresh sign-in before polling again.
        if (isGoogleLoginFail)
        {
            TorusGoogleManager.instance.SignIn();
            isGoogleLoginFail = false;
        }


        while (true)
        {
            if (TorusGoogleManager.instance != null)
            {
                if (TorusGoogleManager.instance.GetUserGUID().Length > 0)
                {
                    isLoginSuccess = true;
                    break;
                }
                else if (checkcount >= 100)
                {
                    isLoginSuccess = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
            checkcount++;
        }


        if (isLoginSuccess)
        {
            CheckState = 3;
            StartCheck();
        }
        else
        {
            isGoogleLoginFail = true;
            mNetworkRetryPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Expects a "time" field in the form "yyyy-MM-dd HH:mm:ss". A body that is not a JSON object
    /// goes to the failure path. The parsed time is stored on TorusTimeManager before moving to
    /// state 4.
    /// </summary>
    private void GetCurrentTime_Result(UnityWebRequest www)
    {
        string jsonresult = www.downloadHandler.text;
        JObject timejson = ParseObject(jsonresult);
        if (timejson == null)
        {
            GetCurrentTime_Failed();
            return;
        }

        string time = timejson["time"].Value<string>();
        TorusTimeManager.instance.mCurrentTime = System.DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss", null);

        CheckState = 4;
        StartCheck();


    }

    private void GetCurrentTime_Failed()
    {
        mNetworkRetryPopup.SetActive(true);
    }

    /// <summary>
    /// Opens the store page for this app and then quits.
    /// </summary>
    public void Btn_GotoMarket()
    {
        Application.OpenURL("market://details?id=com.example.game");
        Application.Quit();
    }

    /// <summary>
    /// Reruns only the step that CheckState points to, because each step changes CheckState only
    /// when it succeeds.
    /// </summary>
    public void Btn_NetworkRetry()
    {
        mNetworkRetryPopup.SetActive(false);
        StartCheck();
    }

    /// <summary>
    /// Shared by the No button of the network-retry popup and the button of the closed-server
    /// popup.
    /// </summary>
    public void Btn_ExitApp()
    {
        Application.Quit();
    }
}
