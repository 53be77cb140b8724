/*
 * Lets a tap on this object's 2D collider open the mine entrance UI and sends the player into the
 * mining map. Start rebinds the shared entrance UI's Enter and Close buttons to this instance.
 * Update ignores input while the game is paused, and for the whole frame if any touch beginning
 * that frame is over a UI element. Otherwise it tests only the first touch that began this frame.
 * Enter requires gold of at least level times 10 and a blank inventory slot. It then stores this
 * object's position as the town return point and loads mMiningCampMap, which Leave in MiningCamp
 * later uses to return the player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class MiningCampRaycaster : MonoBehaviour
{

    public MapData mMiningCampMap;
    Collider2D mCollider;
    MineEntranceUI EntranceUI; 

    void Awake()
    {
        mCollider = GetComponent<Collider2D>();
    }

    void Start()
    {
        EntranceUI = TownManager.instance.mMineEntranceUI.GetComponent<MineEntranceUI>();
        // Listeners are cleared first so the buttons call only this instance's handlers, not ones
        // left by earlier bindings.
        EntranceUI.mEnterButton.onClick.RemoveAllListeners();
        EntranceUI.mEnterButton.onClick.AddListener(Enter);

        EntranceUI.mCloseButton.onClick.RemoveAllListeners();
        EntranceUI.mCloseButton.onClick.AddListener(CloseEnterCanvas);
    }
    
    void Update()
    {
        if (MainSystem.instance.GamePaused == true)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            bool isCheck = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (EventSystem.current.IsPointerOverGameObject(i))
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        isCheck = true;
                    }
                }
            }
            if (!isCheck)
            {

                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        // The screen point comes from Input.mousePosition and is converted to
                        // world space by the main camera before the collider test.
                        Vector2 vTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        if (mCollider.OverlapPoint(vTouchPos))
                        {
                            if (EnterConditionCheck())
                            {
                                TownManager.instance.OnMineEntranceUI();
                                SetEnterText();
                            }
                        }
                        // Stops after the first touch that began this frame, whether or not it hit
                        // the collider.
                        break;
                    }
                }
            }
        }

        return;
    }

    public void SetEnterText()
    {
        // Shows the per-minute cost as the truncated level times 10; level 12 shows 120.
        EntranceUI.DescriptionText.text = string.Format("광산입장\r\n10분당\r\n골드,크리스탈,소울스톤 획득\r\n1분당 {0}골드 소모", (int)PlayerManager.getInstance().GetLevel() * 10);
    }

    public bool EnterConditionCheck()
    {
        // Always allows entry, so tapping the collider always opens the UI.
        return true;
    }

    public void Enter()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        if (PlayerManager.getInstance().Gold < (int)PlayerManager.getInstance().GetLevel() * 10)
        {
            InfoPopupManager.instance.EnterInfoText("보유 골드가 부족합니다.");
            return;
        }

        if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot())
        {
            InfoPopupManager.instance.EnterInfoText("인벤토리 슬롯을 비워야합니다.");
            return;
        }

        TownManager.instance.mMineEntranceUI.gameObject.SetActive(false);
        // Saved before the scene change so that leaving the mine returns the player to this spot.
        TownManager.instance.SetLastPos(transform.position);
        SceneManager.instance.ChangeNextScene(mMiningCampMap,()=>
        {
           // Places the player at the map's first link point, so mLinkPointArr must have at least
           // one element.
           Vector2 LinkPoint =  mMiningCampMap.mLinkPointArr[0].transform.position;
           PlayerManager.getInstance().transform.position = LinkPoint;
        }, ()=>
        {
            if (PlayerManager.getInstance() != null)
            {
                PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
            }
        });

    }

    public void CloseEnterCanvas()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        TownManager.instance.mMineEntranceUI.gameObject.SetActive(false);
    }
}
