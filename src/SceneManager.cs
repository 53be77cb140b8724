/*
 * Drives map changes and server status checks through a single scene-wide instance.
 * ChangeNextScene pauses play, fades out music when needed, and hands the rest of the work to the
 * loading display's fade-out callback. That callback tears down the old map, installs the new one,
 * resets camera, sound and quests, then fades back in and starts the title animation. Every
 * completed map change also launches ServerStateCheck, which can force the game into a paused
 * state through isForceStop; Update reasserts that pause each frame until a later check reports
 * the server open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Set when the server is closed or unreachable; while true, Update keeps the game paused, and
    /// only a state 1 response in ServerStateCheck clears it.
    /// </summary>
    bool isForceStop = false;
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static SceneManager instance;
    /// <summary>
    /// Looked up by tag in Awake, so an object tagged LoadingUICanvas with a LoadingDisplay must
    /// exist when this component wakes.
    /// </summary>
    private LoadingDisplay LoadingUICanvas;
    /// <summary>
    /// Map currently shown; null until the first ChangeNextScene fade-out completes, and
    /// GetMapLevel treats that as level 1.
    /// </summary>
    MapData mCurrentMap;
    /// <summary>
    /// Pending target, held only between ChangeNextScene and its fade-out callback, which clears
    /// it.
    /// </summary>
    MapData mNextMap;
    #region Map TITLE TEXT 속성
    public Canvas mMapTitleCanvas;
    public RectTransform mMapTitlePanel;
    public Text mMapTitleText;
    #endregion
    /// <summary>
    /// Handle of the running title animation, kept so a new map change can stop it and reset the
    /// panel before starting another.
    /// </summary>
    System.Collections.IEnumerator MapAnim;
    private void Awake()
    {
        instance = this;

        LoadingUICanvas = GameObject.FindGameObjectWithTag("LoadingUICanvas").GetComponent<LoadingDisplay>();
        MapAnim = null;
    }
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
        }
    }
    void Start()
    {
        isForceStop = false;
    }
    /// <summary>
    /// Handed to the network retry popup; starts a fresh check with the failure count back at zero.
    /// </summary>
    void Btn_Retry()
    {
        StartCoroutine(ServerStateCheck());
    }
    public void Btn_ExitApp()
    {
        Application.Quit();
    }
    void Update()
    {
        // Reasserts the pause every frame, so anything else that unpauses the game while the
        // server is down is overridden on the next frame.
        if (isForceStop)
        {
            MainSystem.instance.GamePaused = true;
        }
    }

    /// <summary>
    /// Falls back to 1 before any map has been loaded.
    /// </summary>
    public int GetMapLevel()
    {
        int returnvalue = 1;
        if (mCurrentMap == null)
        {
            returnvalue = 1;
        }
        else
        {
            returnvalue = mCurrentMap.MapLevel;
        }
        return returnvalue;
    }
    public MapData GetCurrentMap()
    {
        return mCurrentMap;
    }
    /// <summary>
    /// Does nothing when nextMap is null. AfterFunc runs inside the fade-out callback after the new
    /// map is in place but before camera setup and music; FadeInAfterFunc is passed on to the
    /// fade-in that follows.
    /// </summary>
    public void ChangeNextScene(MapData nextMap, System.Action AfterFunc = null, System.Action FadeInAfterFunc = null)
    {
        mNextMap = nextMap;
        if (mNextMap != null)
        {
            // Stops a title animation still running from the previous map and puts the panel back
            // off-screen and transparent, the starting pose MapTitleTextAnimation sets up.
            if (MapAnim != null)
            {
                mMapTitlePanel.anchoredPosition = new Vector2(500, 0);
                mMapTitleText.color = new Color(1, 1, 1, 0);
                StopCoroutine(MapAnim);
                MapAnim = null;
            }

            // Play is frozen and the player forced to stop for the whole transition, set before
            // the fade begins so nothing moves while the screen darkens.
            MainSystem.instance.GamePaused = true;
            MainSystem.instance.ChangingMap = true;
            MainSystem.instance.PauseButtonActive = false;
            if (PlayerManager.getInstance() != null)
            {
                PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.FORCESTOP;
            }

            // 기존에 Bgm이 있을 경우.
            if (mCurrentMap != null)
            {
                // 현재 진행될 맵에서 배경음악이 존재할 경우.
                if (mNextMap.mMapBGM != null)
                {
                    // 기존 배경음악과 현재 진행될 맵의 배경음악이 다를 경우.
                    if (mCurrentMap.mMapBGM != null && mNextMap.mMapBGM.name.CompareTo(mCurrentMap.mMapBGM.name) != 0)
                    {
                        // The fade-out happens only when a map is already loaded and the next map
                        // either has no music or has a clip with a different name; matching names
                        // skip it.
                        SoundManager.instance.FadeOutBGM(0.5f);
                    }
                }
                else
                {
                    SoundManager.instance.FadeOutBGM(0.5f);
                }
            }
            SoundManager.instance.StopTriggerVoice();
            
            // Everything in this callback runs only once the fade-out completes, so the old map is
            // removed and the new one built while the screen is dark.
            LoadingUICanvas.StartFadeOut(() =>
            {
                if (mCurrentMap != null)
                {
                    // Tearing down the previous map also clears the monsters, other spawned
                    // objects and skills tracked by ObjectManager, and zeroes any camera shake.
                    DestroyObject(mCurrentMap.gameObject);
                    ObjectManager.instance.RemoveMonsterObjects();
                    ObjectManager.instance.RemoveOtherObjects();
                    ObjectManager.instance.RemoveAllDestroyObjects();
                    ObjectManager.instance.RemoveAllDestroyTypeSkill();
                    MainCameraManager.instance.CameraShake(0, 0);
                }
                // A map not active in the hierarchy, such as a prefab asset, is cloned into the
                // scene; an active one is adopted as is. For towns, TownManager gets the prefab
                // either way, loaded by path in the second case.
                if (!mNextMap.gameObject.activeInHierarchy)
                {
                    mCurrentMap = Instantiate<MapData>(mNextMap);
                    if (mNextMap.mMapType == MAPTYPE.TOWN)
                    {
                        TownManager.instance.SetLastTown(mNextMap);
                    }
                }
                else
                {
                    mCurrentMap = mNextMap;
                    if (mNextMap.mMapType == MAPTYPE.TOWN)
                    {
                        Debug.Log("mNextMap.GetPrefabPath() : " + mNextMap.GetPrefabPath());
                        TownManager.instance.SetLastTown(Resources.Load<MapData>(mNextMap.GetPrefabPath()));
                    }
                }
                mNextMap = null;
                if (AfterFunc != null)
                    AfterFunc();
                // Expired equipment is refreshed on every map change, both in the inventory and on
                // the player.
                InventorySystemManager.instance.mPlayerInventory.RefreshEquipItemExpiredItem();
                PlayerManager.getInstance().mPlayerEquipments.RefreshEquipItemExpiredItem();
                MainCameraManager.instance.Init(mCurrentMap);
                MainCameraManager.instance.RemoveAllDamageNumberText();
                // Quest data is fetched only on the first map change; the flag keeps later changes
                // from reloading it.
                if (!QuestManager.instance.isFirstQuestLoad)
                {
                    SaveDataManager.instance.GetQuestData();
                    QuestManager.instance.isFirstQuestLoad = true;
                }
                TorusPrefs.Save(true);

                // 현재 맵에 배경음악이 존재할 경우.
                if (mCurrentMap.mMapBGM != null)
                {
                    SoundManager.instance.PlayBGM(mCurrentMap.mMapBGM);
                }
                else
                {
                    SoundManager.instance.StopBGM();
                }
                // Each map change starts a new server check, so a shutdown is noticed at the next
                // transition.
                StartCoroutine(ServerStateCheck());
                LoadingUICanvas.StartFadeIn(FadeInAfterFunc);

                // 보스, 던전, 일반 맵, 마을에 대한 맵 타이틀 텍스트 알려줌.
                if (mCurrentMap.mMapType != MAPTYPE.ETC)
                {
                    // ETC maps get no title; the coroutine handle is stored so the next
                    // ChangeNextScene can stop it.
                    MapAnim = MapTitleTextAnimation(mCurrentMap.mMapName);
                    StartCoroutine(MapAnim);
                }
                

            });
        }
        
    }
    // 맵 타이틀 텍스트 출력.
    IEnumerator MapTitleTextAnimation(string mapname)
    {
        // Starts the panel 500 units to the right with transparent text, waits half a second,
        // slides in, fades the text in, holds 1.5 s, then slides back out.
        mMapTitleText.text = mapname;
        mMapTitlePanel.anchoredPosition = new Vector2(500, 0);
        mMapTitleText.color = new Color(1, 1, 1, 0);
        yield return new WaitForSeconds(0.5f);
        mMapTitleCanvas.gameObject.SetActive(true);
        float moveX = 500.0f;
        while (moveX > 0)
        {
            // Steps of 13.6 units every 0.017 s: 500 / 13.6 needs 37 steps, about 0.63 s, with the
            // clamp landing the panel exactly at 0.
            moveX -= (8.5f * 1.6f);
            if (moveX < 0)
            {
                moveX = 0;
            }
            mMapTitlePanel.anchoredPosition = new Vector2(moveX, 0);
            yield return new WaitForSeconds(0.017f);
        }
        float mAlpha = 0;
        while (mAlpha < 1)
        {
            // Alpha rises by 0.0306 per step and reaches 1 after 33 steps, about 0.56 s.
            mAlpha += (0.017f * 1.8f);
            if (mAlpha > 1)
            {
                mAlpha = 1;
            }
            mMapTitleText.color = new Color(1, 1, 1, mAlpha);
            yield return new WaitForSeconds(0.017f);
        }
        yield return new WaitForSeconds(1.5f);
        // Slides back out with the same 13.6 step until 500, then hides the text and canvas so the
        // next run starts hidden.
        while (moveX < 500)
        {
            moveX += (8.5f * 1.6f);
            if (moveX > 500)
            {
                moveX = 500;
            }
            mMapTitlePanel.anchoredPosition = new Vector2(moveX, 0);
            yield return new WaitForSeconds(0.017f);
        }
        mMapTitleText.color = new Color(1, 1, 1, 0);
        mMapTitleCanvas.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Asks the server for its state and acts on the JSON state field. checkcount counts failed
    /// requests: requests run with counts 0 to 4, and the call with count 5 sends nothing,
    /// force-stops the game and shows the retry popup.
    /// </summary>
    IEnumerator ServerStateCheck(int checkcount = 0)
    {
        if (checkcount >= 5)
        {
            isForceStop = true;
            DefaultPopupManager.instance.ShowPopup_NetworkRetry(Btn_Retry, Btn_ExitApp);
            yield break;
        }
        string url = "http://game-api.example/info/server";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isHttpError || www.isNetworkError)
            {
                www.Dispose();
                // Retries at once as a nested coroutine with the count raised by one; this
                // coroutine resumes only after that chain finishes.
                yield return ServerStateCheck(checkcount + 1);
            }
            else
            {
                StringBuilder errormsg = new StringBuilder();
                string json = www.downloadHandler.text;
                JObject parsedResult = null;
                // Malformed JSON leaves parsedResult null, which is then handled like a missing
                // state field.
                try { parsedResult = JObject.Parse(json); }
                catch (Newtonsoft.Json.JsonException) { }
                JToken token = parsedResult == null ? null : (JToken)parsedResult["state"];
                if (token != null)
                {
                    int state = parsedResult["state"].Value<int>();
                    if (state == 0)
                    {
                        // State 0: closed, with a notice built from the optional title,
                        // description and expectedTime fields, each on its own line; the game
                        // stays paused until a later check returns state 1.
                        isForceStop = true;
                        MainSystem.instance.GamePaused = true;
                        token = (JToken)parsedResult["title"];
                        if (token != null)
                        {
                            errormsg.Append(parsedResult["title"].Value<string>());
                            errormsg.AppendLine();
                        }
                        token = (JToken)parsedResult["description"];
                        if (token != null)
                        {
                            string mString = parsedResult["description"].Value<string>();
                            // Escape 문자 처리.
                            if (mString.IndexOf("\\r\\n") != -1)
                            {
                                // The literal escape text backslash-r-backslash-n becomes a real
                                // line break, so a description sent as A\r\nB shows on two lines.
                                mString = mString.Replace("\\r\\n", "\r\n");
                            }
                            Debug.Log(mString);
                            errormsg.Append(mString);
                        }
                        else
                        {
                            // Without a description, a fixed notice is used instead.
                            errormsg.Append("서버 점검중에 있습니다.\r\n추후에 접속해주시기 바랍니다.");
                        }
                        token = (JToken)parsedResult["expectedTime"];
                        if (token != null)
                        {
                            errormsg.AppendLine();
                            errormsg.Append(parsedResult["expectedTime"].Value<string>());
                        }
                        DefaultPopupManager.instance.ShowPopup_ServerClosed(errormsg.ToString(), Btn_ExitApp);
                        yield break;
                    }
                    else if (state == 1)
                    {
                        // State 1: open. The game is unpaused only if this manager forced the
                        // pause, so pauses set elsewhere are left alone.
                        if (isForceStop)
                        {
                            isForceStop = false;
                            MainSystem.instance.GamePaused = false;
                        }
                        yield break;
                    }
                    else if (state == 2)
                    {
                        // State 2 shows only the fixed notice and ignores any server text. Any
                        // other state value ends the check with no change.
                        isForceStop = true;
                        MainSystem.instance.GamePaused = true;
                        errormsg.Append("서버 점검중에 있습니다.\r\n추후에 접속해주시기 바랍니다.");
                        DefaultPopupManager.instance.ShowPopup_ServerClosed(errormsg.ToString(), Btn_ExitApp);
                        yield break;
                    }
                }
                else
                {
                    // A reply with no state field offers a retry without setting isForceStop, so
                    // Update does not hold the pause.
                    DefaultPopupManager.instance.ShowPopup_NetworkRetry(Btn_Retry, Btn_ExitApp);
                    yield break;
                }
                
            }
        }
    }
}
