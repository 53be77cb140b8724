/*
 * Drives the inventory screen's item detail panel: it shows one item at a time, picks what its
 * action button does, and carries out selling, using, equipping, unequipping and discarding
 * through the inventory and player equipment. Two entry points fill the panel: OpenDetailPanel for
 * a bag slot and OpenDetailPanel_Equipments for a worn item. Both rebuild the Sell and Action
 * listeners on every open, so only the latest item's handlers stay attached. The panel text is
 * built in SetSpecDescription, which hands off to CanvasForceUpdate a frame later, using the
 * shared _setspecbuilder and the helpers at the end. Closing the detail panel always brings back
 * EquipPanel and clears mCurrentSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// A singleton MonoBehaviour that holds inspector references to the detail panel widgets. Many
/// methods read mCurrentSlot, so most actions assume OpenDetailPanel has run and the panel is still
/// open.
/// </summary>
public class InventoryUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the last awakened instance without holding a
    /// reference.
    /// </summary>
    public static InventoryUIManager instance;

    /// <summary>
    /// The bag the sell, use, equip and discard actions remove items from or add them to.
    /// </summary>
    public InventorySystem Inventory;

    public Canvas itCanvas;

    /// <summary>
    /// EquipPanel and DetailPanel take turns: opening a detail view hides EquipPanel, and
    /// CloseDetailPanel shows it again.
    /// </summary>
    public GameObject EquipPanel;
    public GameObject DetailPanel;

    public Button Btn_DetailClose;
    public Button Btn_Close;

    public Image Detail_Icon;
    public Image Detail_Panel;
    public Image Detail_Reinforce;

    public Text Detail_Count;
    public Text Detail_Dan;

    public Text Detail_ItemTitle;
    public Text Detail_ItemLeftSpec;
    public Text Detail_ItemRightSpec;
    public Text Detail_ItemUniqueOption;
    public Text Detail_ItemDescription;

    /// <summary>
    /// Listeners on Detail_Sell and Detail_Action are cleared and added again each time a detail
    /// view opens.
    /// </summary>
    public Button Detail_Sell;
    public Button Detail_Action;

    public Transform PlayerItemsParent_Expendability;

    [HideInInspector]
    public InventorySlot mCurrentSlot;

    /// <summary>
    /// Highlight frame that is moved under the selected slot's transform by SetSelectBox and hidden
    /// whenever the selection is cleared.
    /// </summary>
    public RectTransform SelectBox;

    public PotionUIBehaviour PotionUI;

    private SoundClipBehaviour mSoundClipBehaviour;

    /// <summary>
    /// Raised by OnScrollChanged and cleared only in Awake within this class; anything that reads
    /// it must reset it itself.
    /// </summary>
    public bool isScrollChanged;
    public ScrollRect mScrollRect;

    public RectTransform mSlotMoveObject;
    public Image mSlotMoveObject_Icon;
    public Image mSlotMoveObject_Panel;

    /// <summary>
    /// Source and target of a slot drag. Both are reset to null in Awake and are otherwise handled
    /// by other scripts.
    /// </summary>
    public InventorySlotInterface mCurrentSlotMoveInterface;
    public InventorySlotInterface mTargetSlotMoveInterface;
    /// <summary>
    /// Callback stored through SetInventoryMoveActionCheck_Exit.
    /// </summary>
    public Action mInventoryMoveActionCheck_Exit;

    /// <summary>
    /// Scratch builder that SetSpecDescription creates on first use and reuses. The stat helpers
    /// read its current Length to decide whether to put a line break before the line they return.
    /// </summary>
    private StringBuilder _setspecbuilder;

    /// <summary>
    /// Layout group whose child height control SetSpecDescription turns off before new text is set,
    /// and CanvasForceUpdate turns back on a frame after the text is in place.
    /// </summary>
    public VerticalLayoutGroup hlg;

    void Awake()
    {
        // Assigned in Awake rather than Start so that Start methods of other objects can already
        // use the instance.
        instance = this;
        isScrollChanged = false;
        mCurrentSlotMoveInterface = null;
        mTargetSlotMoveInterface = null;
    }

    // Use this for initialization
    void Start()
    {
        // Cached here and used later for every sound effect index this class plays.
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        mCurrentSlot = null;

        // The detail close button plays the default click itself. Btn_Close goes to
        // CloseInventoryUI, which plays its own click.
        Btn_DetailClose.onClick.AddListener(delegate ()
        {
            SoundManager.instance.PlayDefaultBtnSound();
            CloseDetailPanel();
        });

        Btn_Close.onClick.AddListener(CloseInventoryUI);

        // Starts the endless key polling loop in stai, which lives as long as this component is
        // active.
        StartCoroutine(stai());
    }

    void OnEnable()
    {
    }

    public void OnScrollChanged()
    {
        // Only sets the flag. Wiring this to the scroll view's change event is done outside this
        // class.
        isScrollChanged = true;
    }

    public void SetInventoryMoveActionCheck_Exit(Action action)
    {
        mInventoryMoveActionCheck_Exit = action;
    }

    public void InitEquipments()
    {
        // Passes the refresh on to the InventoryEquipments component on EquipPanel, then plays
        // effect 0.
        EquipPanel.GetComponent<InventoryEquipments>().InitEquipments();
        mSoundClipBehaviour.PlaySFX(0);
    }

    private IEnumerator stai()
    {
        // Checks the O key every 0.1 seconds. Debug.Break pauses the Unity editor while the key is
        // held.
        while (true)
        {
            if (Input.GetKey(KeyCode.O))
            {
                Debug.Break();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ThrowItem_All()
    {
        // Clears the whole bag and then resets the panel, because no shown slot survives the
        // clear.
        Inventory.RemoveItem_All();
        CloseDetailPanel();
    }

    /// <summary>
    /// Works out a price and asks for confirmation with a two-button popup. Gold is granted and the
    /// item removed only inside the confirm callback. The price is fixed before the popup appears.
    /// </summary>
    void SellItem(BaseItem item, bool isEquiped = false)
    {
        SoundManager.instance.PlayDefaultBtnSound();

        int sellcost = 0;
        BaseItem tempitem = item;
        // Only equipment with Dan above 15 gets a price, and every other item is offered for 0
        // gold. The multiplier grows with ItemType. Example: Dan 20, 레어아이템 (5), Reinforce 2 gives
        // 20 * 5 * 10 * (2 + 1) = 3000.
        if (tempitem.BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo itemInfo = (EquipItemInfo)tempitem;
            if ((int)itemInfo.Dan > 15)
            {
                int whatdan = 1;
                if (itemInfo.ItemType == EQUIPITEMTYPE.고급아이템)
                {
                    whatdan = 3;
                }
                if (itemInfo.ItemType == EQUIPITEMTYPE.레어아이템)
                {
                    whatdan = 5;
                }
                if (itemInfo.ItemType == EQUIPITEMTYPE.유니크아이템)
                {
                    whatdan = 7;
                }
                if (itemInfo.ItemType == EQUIPITEMTYPE.레전드아이템)
                {
                    whatdan = 9;
                }
                sellcost = (int)itemInfo.Dan * whatdan * 10 * ((int)itemInfo.Reinforce + 1);

                // A DateTime left at its default value has Year 1, so any item with an expiry date
                // set sells for 0.
                if (itemInfo.ExpiredDate.Year != 1)
                {
                    sellcost = 0;
                }
            }
        }

        string itsname = tempitem.ItemName;
        // The slot is captured now, because mCurrentSlot may point at a different slot or be null
        // by the time the player confirms.
        InventorySlot sellSlot = mCurrentSlot;
        DefaultPopupManager.instance.ShowPopup_Btn2Style(String.Format("{0}\r\n{1}골드에 판매하시겠습니까?", itsname, sellcost), delegate ()
        {
            mSoundClipBehaviour.PlaySFX(4);
            PlayerManager.getInstance().AddGold(sellcost);

            // isEquiped is true only when the sale comes from OpenDetailPanel_Equipments. In that
            // case the item is taken off the player and destroyed instead of removed from a bag
            // slot.
            if (isEquiped)
            {
                EquipItemInfo info = (EquipItemInfo)tempitem;
                ThrowItem_Equipments(info);
            }
            else
            {
                // Non-equipped sales go through the slot that was open when Sell was pressed,
                // even if a different item is opened while the popup is up.
                Inventory.ThrowItem(sellSlot);
                // The panel is closed only when the sold stack is used up and that same slot is
                // still the one on display.
                if (sellSlot.GetItemCount() <= 0 && mCurrentSlot == sellSlot)
                {
                    CloseDetailPanel();
                }
            }
        }, null);
    }

    /// <summary>
    /// A null slot is ignored. The panel closes once the slot's count reaches zero, whether or not
    /// that slot is the one on display.
    /// </summary>
    public void ThrowItem(InventorySlot slot)
    {
        if (slot != null)
        {
            Inventory.ThrowItem(slot);
            if (slot.GetItemCount() <= 0)
            {
                CloseDetailPanel();
            }
        }
    }

    public void ThrowItem_Equipments(EquipItemInfo info)
    {
        // Unequips first and then destroys the item's GameObject, so the equipment record no
        // longer points at the destroyed object. The equipment save is written afterwards.
        PlayerManager.getInstance().mPlayerEquipments.UnEquipItem(info.ItemParts, info);
        GameObject.DestroyObject(info.gameObject);

        CloseDetailPanel();
        SaveDataManager.instance.SetEquipItem();
    }

    void ActionItem_UnEquip()
    {
        // Assumes the open slot holds an EquipItemInfo; any other item type fails the cast. The
        // item is unequipped only and is not put into a bag slot.
        EquipItemInfo info = (EquipItemInfo)mCurrentSlot.GetItem();
        PlayerManager.getInstance().mPlayerEquipments.UnEquipItem(info.ItemParts, info);
    }

    void ActionItem_UnEquip_Equipments(EquipItemInfo info)
    {
        // Unequipping needs a free bag slot to put the item into. Without one, the item stays
        // equipped and a one-button popup is shown.
        if (Inventory.FindBlankSlot())
        {
            SoundManager.instance.PlayDefaultBtnSound();
            PlayerManager.getInstance().mPlayerEquipments.UnEquipItem(info.ItemParts, info);
            Inventory.AddItem(info);
            CloseDetailPanel();
            SaveDataManager.instance.SetEquipItem();
        }
        else
        {
            DefaultPopupManager.instance.ShowPopup_Btn1Style("장비를 해제할 인벤토리 공간이 없습니다.");
        }
    }

    /// <summary>
    /// Runs for the Action button on bag equipment. The click sound plays before the checks, so a
    /// refused equip still sounds.
    /// </summary>
    void ActionItem_Equip()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        EquipItemInfo info = (EquipItemInfo)mCurrentSlot.GetItem();

        // The level requirement is the item's Dan, lowered by 3 when that legend option is active.
        // Example: Dan 12 with the option becomes 9, so a level 9 player may equip it. A
        // requirement above the player's level returns without any message.
        int itemdan = (int)info.Dan;
        if (LegendOptionManager.instance.isLegendOption("#발터의 거짓말"))
        {
            itemdan -= 3;
        }

        int plvl = (int)PlayerManager.getInstance().GetLevel();
        if (itemdan > plvl)
        {
            return;
        }

        // Rings are refused when EquipDuplicateCheck reports a clash for this ring.
        if (info.ItemParts == EQUIPPARTS.반지 && PlayerManager.getInstance().mPlayerEquipments.EquipDuplicateCheck(info.ItemParts, info))
        {
            return;
        }

        {
            // EquipItem returns the item it displaced, or null. A displaced item is put back into
            // the bag after the equipped item's slot has been emptied.
            EquipItemInfo _info = PlayerManager.getInstance().mPlayerEquipments.EquipItem(info.ItemParts, info);

            // Picks the effect by part: weapon 2, jewellery parts 3, everything else 1.
            if (info.ItemParts == EQUIPPARTS.무기)
            {
                mSoundClipBehaviour.PlaySFX(2);
            }
            else if (info.ItemParts == EQUIPPARTS.반지 || info.ItemParts == EQUIPPARTS.아뮬렛 || info.ItemParts == EQUIPPARTS.팔찌)
            {
                mSoundClipBehaviour.PlaySFX(3);
            }
            else
            {
                mSoundClipBehaviour.PlaySFX(1);
            }

            Inventory.RemoveItem(mCurrentSlot);
            // The panel closes only when the stack is used up. A slot that still holds items stays
            // open, even though its label may now be out of date.
            if (mCurrentSlot.GetisEmpty())
            {
                CloseDetailPanel();
            }
            if (_info != null)
            {
                Inventory.AddItem(_info);
            }
            SaveDataManager.instance.SetEquipItem();
        }
    }

    /// <summary>
    /// Moves the highlight under the given slot. Zeroing anchoredPosition3D after reparenting puts
    /// it on that slot's anchor point.
    /// </summary>
    public void SetSelectBox(RectTransform transform)
    {
        if (!SelectBox.gameObject.activeInHierarchy)
        {
            SelectBox.gameObject.SetActive(true);
        }
        SelectBox.transform.SetParent(transform);
        SelectBox.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        Debug.Log("SelectBox");
    }

    /// <summary>
    /// Fallback action for item types that have no handler of their own. The item is consumed only
    /// when Use reports success. The panel is then refreshed with the remaining stack, or closed
    /// when nothing is left.
    /// </summary>
    void ActionItem_Use()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        BaseItem info = mCurrentSlot.GetItem();
        if (info.Use() == true)
        {
            Inventory.ThrowItem(mCurrentSlot);
        }
        if (mCurrentSlot.GetisEmpty())
        {
            CloseDetailPanel();
        }
        else
        {
            OpenDetailPanel(mCurrentSlot);
        }
    }

    /// <summary>
    /// First step of the 재부여기 flow: it only calls Use and hides the highlight. Nothing is consumed
    /// here; consuming happens in ActionItem재부여기_RealUse.
    /// </summary>
    void ActionItem재부여기_FirstUse()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        BaseItem info = mCurrentSlot.GetItem();
        info.Use();
        if (SelectBox.gameObject.activeInHierarchy)
        {
            SelectBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Consumes one item from the given slot and then redraws the panel for it, or closes the panel
    /// when the slot is empty. The return value tells the caller which of the two happened.
    /// </summary>
    public bool ActionItem재부여기_RealUse(InventorySlot slot) //true면 다시 사용, false면 아이템소진으로 상자를 치워야할것
    {
        BaseItem info = slot.GetItem();
        Inventory.ThrowItem(slot);
        if (slot.GetisEmpty())
        {
            CloseDetailPanel();
            return false;
        }
        else
        {
            OpenDetailPanel(slot);
            return true;
        }
    }

    /// <summary>
    /// Unlike ActionItem_Use, the potion is consumed even if Use reports nothing, because its
    /// return value is ignored here.
    /// </summary>
    void ActionItem_Use_Expendability()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        ExpendabilityItemInfo info = (ExpendabilityItemInfo)mCurrentSlot.GetItem();
        info.Use();
        Inventory.ThrowItem(mCurrentSlot);
        // The refresh runs before the cooldown below is set, so OpenDetailPanel still wires the
        // use handler. The branches below then remove it and change the label.
        if (mCurrentSlot.GetisEmpty())
        {
            CloseDetailPanel();
        }
        else
        {
            OpenDetailPanel(mCurrentSlot);
        }

        if (info.type == ExpendabilityType.HP물약)
        {
            // A 3 second cooldown blocks a second drink from the panel. OpenDetailPanel checks the
            // same value and shows the blocked label while it is above 0.
            PotionUIBehaviour.instance.HPRecovery_CoolTime = 3f;
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용불가";
            Detail_Action.onClick.RemoveAllListeners();
        }
        else if (info.type == ExpendabilityType.MP물약)
        {
            PotionUIBehaviour.instance.MPRecovery_CoolTime = 3f;
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용불가";
            Detail_Action.onClick.RemoveAllListeners();
        }
        else
        {

        }
    }

    void OpenInventoryUI()
    {
        // Shows the screen by enabling the Canvas on the parent object, the same Canvas that
        // CloseInventoryUI disables.
        transform.parent.GetComponent<Canvas>().enabled = (true);
    }

    /// <summary>
    /// Teardown runs in this order: hide the selection and detail view, hide the canvas, then
    /// recompute player stats, reset the animation and refresh potion data so that equipment
    /// changes made on this screen take effect.
    /// </summary>
    void CloseInventoryUI()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        if (SelectBox.gameObject.activeInHierarchy)
        {
            SelectBox.gameObject.SetActive(false);
        }

        CloseDetailPanel();
        transform.parent.GetComponent<Canvas>().enabled = (false);

        PlayerManager.getInstance().CalcedPlayerBase();
        PlayerManager.getInstance().GetComponent<PlayerAnimation>().InitAnimation();
        PotionUI.RefreshPotionData();

        // The player inventory object is moved under MainSystem and deactivated, so it stays alive
        // while this screen is hidden.
        InventorySystemManager.instance.mPlayerInventory.transform.SetParent(MainSystem.instance.transform);
        InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the screen to its resting state: equipment panel shown, detail panel hidden, nothing
    /// selected. Every path that ends a detail view calls this.
    /// </summary>
    void CloseDetailPanel()
    {
        if (!EquipPanel.activeInHierarchy)
        {
            EquipPanel.SetActive(true);
        }
        if (DetailPanel.activeInHierarchy)
        {
            DetailPanel.SetActive(false);
        }

        DeselectSlot();
    }

    /// <summary>
    /// Hides the highlight and clears mCurrentSlot. Actions that read mCurrentSlot afterwards will
    /// find null.
    /// </summary>
    public void DeselectSlot()
    {
        if (SelectBox.gameObject.activeInHierarchy)
        {
            SelectBox.gameObject.SetActive(false);
        }
        mCurrentSlot = null;
    }

    /// <summary>
    /// Fills the detail panel from a bag slot and chooses the Action button's label and handler by
    /// BaseItemType. The slot must hold an item, because GetItem's result is used without a null
    /// check.
    /// </summary>
    public void OpenDetailPanel(InventorySlot slot)
    {
        if (EquipPanel.activeInHierarchy)
        {
            EquipPanel.SetActive(false);
        }

        mCurrentSlot = slot;

        Detail_Sell.onClick.RemoveAllListeners();
        // This delegate reads mCurrentSlot when clicked, not the slot passed in here, so it sells
        // whatever slot is open at that moment.
        Detail_Sell.onClick.AddListener(delegate ()
        {
            SellItem(mCurrentSlot.GetItem());
        });

        Detail_Action.onClick.RemoveAllListeners();

        Detail_Icon.sprite = slot.m_MainSpr;
        Detail_Panel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[slot.m_ItemPanel];

        // Reinforce level N uses sprite N - 1. Example: +1 shows m_ItemReinforceSprites[0], and 0
        // hides the overlay.
        if (slot.m_ItemReinforce > 0)
        {
            Detail_Reinforce.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[slot.m_ItemReinforce - 1];
            Detail_Reinforce.enabled = true;
        }
        else
        {
            Detail_Reinforce.sprite = null;
            Detail_Reinforce.enabled = false;
        }
        Detail_Count.text = slot.m_ItemCountText;
        Detail_Dan.text = slot.m_ItemDan;

        // The text is filled a frame or more later by the coroutine. The button wiring below
        // happens at once.
        StartCoroutine(SetSpecDescription(slot.GetItem()));

        if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo info = (EquipItemInfo)mCurrentSlot.GetItem();
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "장착하기";
            Detail_Action.onClick.AddListener(ActionItem_Equip);
        }
        else if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.소비성_버프_아이템)
        {
            ExpendabilityItemInfo info = (ExpendabilityItemInfo)mCurrentSlot.GetItem();

            // While the matching cooldown is above 0, the label shows the blocked text and no
            // listener is attached. The listeners were cleared above, so the button does nothing.
            if (info.type == ExpendabilityType.HP물약)
            {
                if (PotionUIBehaviour.instance.HPRecovery_CoolTime > 0)
                {
                    Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용불가";
                }
                else
                {
                    Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용하기";
                    Detail_Action.onClick.AddListener(ActionItem_Use_Expendability);
                }
            }
            else if (info.type == ExpendabilityType.MP물약)
            {
                if (PotionUIBehaviour.instance.MPRecovery_CoolTime > 0)
                {
                    Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용불가";
                }
                else
                {
                    Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용하기";
                    Detail_Action.onClick.AddListener(ActionItem_Use_Expendability);
                }
            }
        }
        else if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.재부여기)
        {
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용하기";
            Detail_Action.onClick.AddListener(ActionItem재부여기_FirstUse);
        }
        else
        {
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "사용하기";
            Detail_Action.onClick.AddListener(ActionItem_Use);
        }

        if (!DetailPanel.activeInHierarchy)
        {
            DetailPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the same panel for an item currently worn, reading values from EquipItemInfo instead
    /// of a slot. mCurrentSlot is not set here, so it keeps whatever value it had.
    /// </summary>
    public void OpenDetailPanel_Equipments(EquipItemInfo info)
    {
        if (EquipPanel.activeInHierarchy)
        {
            EquipPanel.SetActive(false);
        }

        Detail_Sell.onClick.RemoveAllListeners();
        Detail_Sell.onClick.AddListener(delegate ()
        {
            SellItem(info, true);
        });

        Detail_Action.onClick.RemoveAllListeners();

        Detail_Icon.sprite = info.ItemImage;
        Detail_Panel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[info.GetPanelGrade()];
        if (info.Reinforce > 0)
        {
            Detail_Reinforce.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[info.Reinforce - 1];
            Detail_Reinforce.enabled = true;
        }
        else
        {
            Detail_Reinforce.sprite = null;
            Detail_Reinforce.enabled = false;
        }
        Detail_Count.text = string.Empty;
        // Items with Dan 0 or less show no Dan text.
        if (info.GetDan() > 0)
        {
            Detail_Dan.text = string.Format("{0}", info.GetDan());
        }
        else
        {
            Detail_Dan.text = string.Empty;
        }

        StartCoroutine(SetSpecDescription(info));

        EquipItemInfo item = info;

        // A ring gets the unequip button only when this exact instance is found in the equipped
        // ring array. If it is not found, the label is left as it was and no action is wired.
        if (item.ItemParts == EQUIPPARTS.반지)
        {
            for (int i = 0; i < PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[item.ItemParts].Length; i++)
            {
                if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[item.ItemParts][i] == item)
                {
                    Detail_Action.transform.Find("Text").GetComponent<Text>().text = "해제하기";
                    Detail_Action.onClick.AddListener(delegate ()
                    {
                        ActionItem_UnEquip_Equipments(info);
                    });
                    break;
                }
            }
        }
        else
        {
            Detail_Action.transform.Find("Text").GetComponent<Text>().text = "해제하기";
            Detail_Action.onClick.AddListener(delegate ()
            {
                ActionItem_UnEquip_Equipments(info);
            });
        }

        if (!DetailPanel.activeInHierarchy)
        {
            DetailPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the five detail texts. Fields are cleared and height control is turned off first.
    /// After one end-of-frame wait, the strings are assembled and passed to CanvasForceUpdate.
    /// Equipment gets full stat sections; any other item gets only a title and description.
    /// </summary>
    public IEnumerator SetSpecDescription(BaseItem infos)
    {
        string _ItemTitle = string.Empty;
        string _ItemLeftSpec = string.Empty;
        string _ItemRightSpec = string.Empty;
        string _ItemUniqueOption = string.Empty;
        string _ItemDescription = string.Empty;

        Detail_ItemTitle.text = string.Empty;
        Detail_ItemLeftSpec.text = string.Empty;
        Detail_ItemRightSpec.text = string.Empty;
        Detail_ItemUniqueOption.text = string.Empty;
        Detail_ItemDescription.text = string.Empty;

        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;

        yield return new WaitForEndOfFrame();

        if (infos.BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo item = (EquipItemInfo)infos;

            // Indexed by (int)ItemType, so ItemType must be between 0 and 5 or the lookup throws.
            string[] ColorItemType = new string[6] { "#ffffff", "#4368cf", "#4ae031", "#ef9a06", "#ed14bd", "#ef9a06" };
            string Color_start = string.Empty;
            string Color_end = "</color>";

            string ReinforceValue = string.Empty;
            if (item.Reinforce > 0)
            {
                ReinforceValue = string.Format(" (+{0})", item.Reinforce);
            }

            Color_start = string.Format("<color=\"{0}\">", ColorItemType[(int)item.ItemType]);

            string Limited = string.Empty;
            string LimitedTime = string.Empty;
            // The remaining time is rounded up to whole minutes. Example: 125.2 minutes becomes
            // 126, shown as 2 hours and 6 minutes. Values under 60, including negative ones, use
            // the minutes-only form clamped at 0.
            if (item.ExpiredDate.Year != 1)
            {
                Limited = "리미티드 ";
                int leftTime = Mathf.CeilToInt((float)item.ExpiredDate.Subtract(TorusTimeManager.instance.mCurrentTime).TotalMinutes);
                if (leftTime >= 60)
                {
                    LimitedTime = string.Format("({0}시간{1}분남음)", Mathf.Max(0, leftTime / 60), Mathf.Max(0, leftTime % 60));
                }
                else
                {
                    LimitedTime = string.Format("({0}분남음)", Mathf.Max(0, leftTime));
                }
            }

            // For weapons only, text up to and including the first " - " is dropped. Example: "A -
            // B" becomes "B" (IndexOf + 3 skips the separator).
            if (item.ItemName.IndexOf(" - ") != -1)
            {
                if (item.ItemParts == EQUIPPARTS.무기)
                {
                    string _withoutPrefix = item.ItemName.Substring(item.ItemName.IndexOf(" - ") + 3);
                    _ItemTitle = string.Format("{0}{1}{2}{3}{4}{5}", Color_start, Limited, _withoutPrefix, ReinforceValue, Color_end, LimitedTime);
                }
                else {
                    _ItemTitle = string.Format("{0}{1}{2}{3}{4}{5}", Color_start, Limited, item.ItemName, ReinforceValue, Color_end, LimitedTime);
                }
            }
            else
            {
                _ItemTitle = string.Format("{0}{1}{2}{3}{4}{5}", Color_start, Limited, item.ItemName, ReinforceValue, Color_end, LimitedTime);
            }
            // The builder is reused across calls, so it is emptied here before the left-hand stat
            // list is built.
            if (_setspecbuilder == null)
            {
                _setspecbuilder = new StringBuilder();
            }
            else
            {
                _setspecbuilder.Remove(0, _setspecbuilder.Length);
            }

            // Each helper returns an empty string for values of 0.001 or less. Only non-zero stats
            // produce lines, and the order of these calls sets the display order.
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", item.BaseStatsResult.ATK, item.BaseOptions_ReinforceResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", item.BaseStatsResult.DEF, item.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", item.BaseStatsResult.MagicDEF, item.BaseOptions_ReinforceResult.MagicDEF));
            // Attack speed labels match only the exact values 1, 1.2, 1.5, 1.8 and 2.2. Any other
            // positive value adds just the line break.
            if (item.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();
                if (item.BaseStatsResult.WeaponATKSpeed == 1d)
                {
                    _setspecbuilder.Append("매우느린 공격속도");
                }
                else if (item.BaseStatsResult.WeaponATKSpeed == 1.2)
                {
                    _setspecbuilder.Append("느린 공격속도");
                }
                else if (item.BaseStatsResult.WeaponATKSpeed == 1.5)
                {
                    _setspecbuilder.Append("보통 공격속도");
                }
                else if (item.BaseStatsResult.WeaponATKSpeed == 1.8)
                {
                    _setspecbuilder.Append("빠른 공격속도");
                }
                else if (item.BaseStatsResult.WeaponATKSpeed == 2.2)
                {
                    _setspecbuilder.Append("매우빠른 공격속도");
                }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", item.BaseStatsResult.ATKSpeedRate, false));

            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", item.BaseStatsResult.StumblePower, item.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", item.BaseStatsResult.Weight, false));
            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", item.BaseStatsResult.MPPerDan, false));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", item.BaseStatsResult.RecoveryMPPerDan_Rate, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", item.BaseStatsResult.RecoverySPPerDan_Rate, false));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", item.BaseStatsResult.RecoveryHPPerDan_Rate, false));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", item.SpecialStatsResult.STR, false));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", item.SpecialStatsResult.VIT, false));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", item.SpecialStatsResult.DEX, false));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", item.SpecialStatsResult.EVA, false));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", item.SpecialStatsResult.ACC, false));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", item.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", item.SpecialStatsResult.CriticalDamage, false));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", item.SpecialStatsResult.DEF, false));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", item.SpecialStatsResult.MagicDEF, false));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", item.SpecialStatsResult.HP, false));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", item.SpecialStatsResult.MP, false));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", item.SpecialStatsResult.ATK, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", item.SpecialStatsResult.SP, false));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", item.SpecialStatsResult.RecoveryMP, false));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", item.SpecialStatsResult.RecoveryHP, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", item.SpecialStatsResult.RecoverySP, false));

            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", item.SpecialStatsResult.MoveSpeedRate, true));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", item.SpecialStatsResult.ATKSpeedRate, true));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", item.LegendStatsResult.STR, false));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", item.LegendStatsResult.VIT, false));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", item.LegendStatsResult.DEX, false));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", item.LegendStatsResult.EVA, false));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", item.LegendStatsResult.ACC, false));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", item.LegendStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", item.LegendStatsResult.CriticalDamage, false));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", item.LegendStatsResult.DEF, false));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", item.LegendStatsResult.MagicDEF, false));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", item.LegendStatsResult.HP, false));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", item.LegendStatsResult.MP, false));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", item.LegendStatsResult.ATK, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", item.LegendStatsResult.SP, false));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", item.LegendStatsResult.RecoveryMP, false));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", item.LegendStatsResult.RecoveryHP, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", item.LegendStatsResult.RecoverySP, false));
            _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", item.LegendStatsResult.DrainHPperHit, false));
            _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", item.LegendStatsResult.DrainMPperHit, false));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", item.LegendStatsResult.DrainSPperHit, false));

            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", item.LegendStatsResult.ATKSpeedRate, true));

            // A builder with fewer than two characters is treated as having no left-hand stats.
            if (_setspecbuilder.Length < 2)
            {
                _ItemLeftSpec = string.Empty;
            }
            else
            {
                _ItemLeftSpec = _setspecbuilder.ToString();
            }

            // Cleared again so the right-hand column starts empty and the helpers' line-break
            // check sees zero length.
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            string[] ItemType = new string[6] { "일반", "고급", "레어", "유니크", "전설", "유니크" };
            Color_start = string.Format("<color=\"{0}\">", ColorItemType[(int)item.ItemType]);
            string text_itemType = string.Format("{0}{1}{2}", Color_start, ItemType[(int)item.ItemType], Color_end);
            _setspecbuilder.Append(text_itemType);

            // The Dan line is framed by line breaks so that the grade label, if any, lands on its
            // own line.
            if (item.Dan > 0)
            {
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append(string.Format("{0}단", item.Dan));
                _setspecbuilder.AppendLine();
            }

            System.Collections.Generic.List<double> _randomValues = new System.Collections.Generic.List<double>();
            // The grade is based on the random roll rates of this part's main base stats. Rings
            // add none, so no grade line is printed for them.
            switch (item.ItemParts)
            {
                case EQUIPPARTS.투구:
                    _randomValues.Add(item.BaseStatsRandomRate.DEF);
                    _randomValues.Add(item.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.상의:
                    _randomValues.Add(item.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.하의:
                    _randomValues.Add(item.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.신발:
                    _randomValues.Add(item.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.장갑:
                    _randomValues.Add(item.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.팔찌:
                    _randomValues.Add(item.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.아뮬렛:
                    _randomValues.Add(item.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.무기:
                    _randomValues.Add(item.BaseStatsRandomRate.ATK);
                    break;
                case EQUIPPARTS.반지:
                    break;
            }
            double _randomRateValue = 0;
            string[] _grades = new string[5] { "#ef9a06", "#ba934f", "#cdc7ba", "#809294", "#51676b" };
            // The average rate picks one of five bands: exactly 0, then 0 to -5, -5 to -10, -10 to
            // -15, and -15 to -20. Example: a helmet with DEF -4 and MagicDEF -8 averages -6 and
            // gets the third band, _grades[2]. Positive averages or averages below -20 print no
            // label, but the line break is still added.
            if (_randomValues.Count > 0)
            {
                for (int i = 0; i < _randomValues.Count; i++)
                {
                    _randomRateValue += _randomValues[i];
                }
                _randomRateValue /= _randomValues.Count;

                if (_randomRateValue == 0f)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _grades[0], "최상급", Color_end);
                }
                else if (_randomRateValue < 0f && _randomRateValue >= -5f)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _grades[1], "상급", Color_end);
                }
                else if (_randomRateValue < -5f && _randomRateValue >= -10f)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _grades[2], "중급", Color_end);
                }
                else if (_randomRateValue < -10f && _randomRateValue >= -15f)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _grades[3], "하급", Color_end);
                }
                else if (_randomRateValue < -15f && _randomRateValue >= -20f)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _grades[4], "최하급", Color_end);
                }
                _setspecbuilder.AppendLine();
            }


            _ItemRightSpec = _setspecbuilder.ToString();

            // With no unique option description the section stays empty. When the option key
            // starts with "$", its extra legend stats are listed in place of the description text.
            if (item.UniqueOption.UniqueOption_Description.Length > 0)
            {
                if (item.UniqueOption.UniqueOption.IndexOf("$") == 0)
                {
                    // The builder still holds the right column at this point; it was already
                    // copied to _ItemRightSpec, so clearing it loses nothing.
                    _setspecbuilder.Remove(0, _setspecbuilder.Length);

                    _setspecbuilder.Append(GetLeftStatValue("힘 : ", item.ExtraLegendStatsResult.STR, false));
                    _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", item.ExtraLegendStatsResult.VIT, false));
                    _setspecbuilder.Append(GetLeftStatValue("덱스 : ", item.ExtraLegendStatsResult.DEX, false));
                    _setspecbuilder.Append(GetLeftStatValue("회피율 : ", item.ExtraLegendStatsResult.EVA, false));
                    _setspecbuilder.Append(GetLeftStatValue("명중율 : ", item.ExtraLegendStatsResult.ACC, false));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", item.ExtraLegendStatsResult.CriticalChance, true));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", item.ExtraLegendStatsResult.CriticalDamage, false));
                    _setspecbuilder.Append(GetLeftStatValue("방어력 : ", item.ExtraLegendStatsResult.DEF, false));
                    _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", item.ExtraLegendStatsResult.MagicDEF, false));
                    _setspecbuilder.Append(GetLeftStatValue("체력 : ", item.ExtraLegendStatsResult.HP, false));
                    _setspecbuilder.Append(GetLeftStatValue("마나 : ", item.ExtraLegendStatsResult.MP, false));
                    _setspecbuilder.Append(GetLeftStatValue("공격력 : ", item.ExtraLegendStatsResult.ATK, false));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", item.ExtraLegendStatsResult.SP, false));
                    _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", item.ExtraLegendStatsResult.RecoveryMP, false));
                    _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", item.ExtraLegendStatsResult.RecoveryHP, false));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", item.ExtraLegendStatsResult.RecoverySP, false));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", item.ExtraLegendStatsResult.DrainHPperHit, false));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", item.ExtraLegendStatsResult.DrainMPperHit, false));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", item.ExtraLegendStatsResult.DrainSPperHit, false));

                    _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", item.ExtraLegendStatsResult.ATKSpeedRate, true));

                    _ItemUniqueOption = _setspecbuilder.ToString();
                }
                else {
                    _ItemUniqueOption = item.UniqueOption.UniqueOption_Description;   
                }
            }
            else
            {
                _ItemUniqueOption = string.Empty;
            }

            _ItemDescription = item.Description;
        }
        else
        {
            // Non-equipment leaves both spec strings empty, which makes CanvasForceUpdate hide the
            // spec container.
            _ItemTitle = infos.ItemName;
            _ItemDescription = infos.Description;
        }

        // Started as a separate coroutine, so SetSpecDescription ends as soon as the hand-off is
        // made.
        StartCoroutine(CanvasForceUpdate(_ItemTitle, _ItemLeftSpec, _ItemRightSpec, _ItemUniqueOption, _ItemDescription));
    }

    /// <summary>
    /// Writes the prepared strings into the UI and hides sections that have nothing to show. After
    /// the next end of frame, child height control is turned back on, which SetSpecDescription had
    /// turned off.
    /// </summary>
    IEnumerator CanvasForceUpdate(string _ItemTitle, string _ItemLeftSpec, string _ItemRightSpec, string _ItemUniqueOption, string _ItemDescription)
    {

        Detail_ItemTitle.text = _ItemTitle;

        Detail_ItemLeftSpec.text = _ItemLeftSpec;
        Detail_ItemRightSpec.text = _ItemRightSpec;
        // Both spec columns share one parent object, which is hidden only when both columns are
        // empty.
        if (_ItemLeftSpec.Length < 1 && _ItemRightSpec.Length < 1)
        {
            Detail_ItemLeftSpec.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Detail_ItemLeftSpec.transform.parent.gameObject.SetActive(true);
        }

        Detail_ItemUniqueOption.text = _ItemUniqueOption;
        if (_ItemUniqueOption.Length < 1)
        {
            Detail_ItemUniqueOption.gameObject.SetActive(false);
        }
        else
        {
            Detail_ItemUniqueOption.gameObject.SetActive(true);
        }

        Detail_ItemDescription.text = _ItemDescription;

        yield return new WaitForEndOfFrame();

        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
    }

    /// <summary>
    /// Formats one base stat line. The value shown is the total minus the reinforcement part, and
    /// the bonus follows in grey. Example: value 120, reinforce 20: "120.00" ends in 0, so F1 is
    /// used, giving "100.0(+20.0)".
    /// </summary>
    string GetLeftStatValue_Base(string title, double value, double reinforce)
    {
        string str = string.Empty;
        if (value > 0.001)
        {
            string _stringformat = "F2";
            // F2 is shortened to F1 when its last digit is 0. Example: 12.50 becomes "12.5" and
            // 3.456 stays "3.46", but 12.00 only becomes "12.0".
            if (value.ToString(_stringformat).Substring(value.ToString(_stringformat).Length - 1).CompareTo("0") == 0)
            {
                _stringformat = "F1";
            }
            // A line break is put in front only when the shared builder already holds text. This
            // depends on the caller appending each result right away.
            if (_setspecbuilder.Length > 0)
            {
                if (reinforce > 0)
                {
                    str = string.Format("\r\n{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(_stringformat), reinforce.ToString(_stringformat));
                }
                else {
                    str = string.Format("\r\n{0}{1}", title, value.ToString(_stringformat));
                }
            }
            else
            {
                if (reinforce > 0)
                {
                    str = string.Format("{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(_stringformat), reinforce.ToString(_stringformat));
                }
                else {
                    str = string.Format("{0}{1}", title, value.ToString(_stringformat));
                }
            }
        }

        return str;
    }

    /// <summary>
    /// Same threshold, formatting and line-break rule as GetLeftStatValue_Base, without the
    /// reinforcement split. When isPercent is true a "%" is added, for example 7.5 shows as "7.5%".
    /// </summary>
    string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        string str = string.Empty;
        if (value > 0.001)
        {
            string _aftervalue = string.Empty;
            if (isPercent)
            {
                _aftervalue = "%";
            }

            string _stringformat = "F2";
            if (value.ToString(_stringformat).Substring(value.ToString(_stringformat).Length - 1).CompareTo("0") == 0)
            {
                _stringformat = "F1";
            }

            if (_setspecbuilder.Length > 0)
            {
                str = string.Format("\r\n{0}{1}{2}", title, value.ToString(_stringformat), _aftervalue);
            }
            else
            {
                str = string.Format("{0}{1}{2}", title, value.ToString(_stringformat), _aftervalue);
            }
        }
        return str;
    }

}
