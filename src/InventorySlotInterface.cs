/*
 * Draws one inventory slot on screen and turns clicks on it into actions for whichever inventory
 * screen is active. SetSlotLink links it to an InventorySlot in both directions, and after that
 * the slot's RefreshUI calls back into RefreshUI here to copy its display fields into the text and
 * image components. Pointer enter and exit track which slot is under the cursor while
 * InventoryUIManager has a slot being moved. The click handler registered in Start sends the
 * linked slot to the detail panel or to the manager that matches ACTIVEUI, such as UpgradeDanUI,
 * ReinforceUI or the Inventory_ screens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventorySlotInterface : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    //UI 타겟 슬롯인덱스 (인벤토리 시스템의 Index 기반)
    public int InventorySlotIndex;
    /// <summary>
    /// Set at runtime by SetSlotLink, not in the Inspector.
    /// </summary>
    [HideInInspector]
    public InventorySlot LinkSlot;
    public Text m_CountText;
    public Image m_IconImage;
    public Text m_DanText;
    public Image m_IconPanelImage;
    public Button m_IconButton;
    public Image m_ReinforceImage;

    /// <summary>
    /// Supplies the click event that Start wires to ItemClick.
    /// </summary>
    public SlotIconClickHandler m_IconButtonHandler;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // This slot becomes the drop target only while a move is in progress; plain hovering
        // changes nothing.
        if (InventoryUIManager.instance.mCurrentSlotMoveInterface != null)
        {
            InventoryUIManager.instance.mTargetSlotMoveInterface = this;
            Debug.Log("SlotInterface Enter : " + InventoryUIManager.instance.mTargetSlotMoveInterface.name);
        }




    }

    public void OnPointerUp(PointerEventData eventData)
	{
        Debug.Log("SlotInterface Up");
        
    }

	public void OnPointerExit(PointerEventData eventData)
	{
        // The reset is handed to SetInventoryMoveActionCheck_Exit instead of running here, and it
        // clears the target only if the target is still this slot, so a slot entered since then
        // keeps its claim.
        InventoryUIManager.instance.SetInventoryMoveActionCheck_Exit(() => {
            if (InventoryUIManager.instance.mTargetSlotMoveInterface == this)
            {
                InventoryUIManager.instance.mTargetSlotMoveInterface = null;
                Debug.Log("SlotInterface Exit");
            }
        });

    }

    void Awake()
    {
		
    }
	
    // Use this for initialization
    void Start()
    {
        // RefreshUI reads LinkSlot, so SetSlotLink must have been called before Start runs.
        m_IconButtonHandler.AddClickListener(ItemClick);	// 클릭 이벤트 수신자 등록
        RefreshUI();									// UI자체 갱신
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}
	

    /// <summary>
    /// Dispatches on the active UI; in each equipment branch the item must be neither a ring nor an
    /// avatar, and its ExpiredDate must have the year 1 of a default DateTime. The Inventory_
    /// screens also move their selection box to this icon.
    /// </summary>
    private void ItemClick()
    {
        // 인벤토리 모드
        if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.INVENTORYUIMANAGER)
        {
            // Inventory mode accepts any slot: it only highlights the slot and opens its details.
            InventoryUIManager.instance.SetSelectBox(this.m_IconImage.rectTransform);
            InventoryUIManager.instance.OpenDetailPanel(LinkSlot);

        }
        // 승단관리자 모드
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.UPGRADEDANMANAGER)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                if(t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1)
                    UpgradeDanUI.instance.SetItem(LinkSlot);
            }
            else if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.승단보조아이템)
            {
                // Helper items for the same screen go to SetHelpItem instead of SetItem.
                UpgradeDanUI.instance.SetHelpItem(LinkSlot);
            }
            
        }
        // 강화관리자
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.REINFORCEMANAGER)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                if (t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1)
                    ReinforceUI.instance.SetItem(LinkSlot);
            }
            else if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.강화보조아이템)
            {
                ReinforceUI.instance.SetHelpItem(LinkSlot);
            }

        }
        // 기본옵션재부여기
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.기본옵션재부여기)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                if (t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1)
                {
                    Inventory_기본옵션재부여기.instance.SetItem(LinkSlot);
                    Inventory_기본옵션재부여기.instance.SetSelectBox(this.m_IconImage.rectTransform);
                }
                   
            }
        }
        // 특수옵션재부여기
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.특수옵션재부여기)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                // Only items whose type is above 일반아이템 qualify for the special option reroll.
                if (t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1 && t_Info.ItemType > EQUIPITEMTYPE.일반아이템)
                {
                    Inventory_특수옵션재부여기.instance.SetItem(LinkSlot);
                    Inventory_특수옵션재부여기.instance.SetSelectBox(this.m_IconImage.rectTransform);
                }
                   
            }
        }
        // 왕의인장
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.왕의인장)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                if (t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1)
                {
                    Inventory_왕의인장.instance.SetItem(LinkSlot);
                    Inventory_왕의인장.instance.SetSelectBox(this.m_IconImage.rectTransform);
                }
                    
            }
        }

        // 재구성주문서
        else if (InventorySystemManager.instance.mCurrentActiveUI == ACTIVEUI.재구성주문서)
        {
            if (LinkSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                // 반지나 아바타가 아닌 경우면
                EquipItemInfo t_Info = (EquipItemInfo)LinkSlot.GetItem();
                // Rebuild accepts only types at or above 유니크아이템 in the EQUIPITEMTYPE order.
                if (t_Info.ItemParts != EQUIPPARTS.반지 && t_Info.ItemParts != EQUIPPARTS.아바타 && t_Info.ExpiredDate.Year == 1 && t_Info.ItemType >= EQUIPITEMTYPE.유니크아이템)
                {
                    Inventory_재구성주문서.instance.SetItem(LinkSlot);
                    Inventory_재구성주문서.instance.SetSelectBox(this.m_IconImage.rectTransform);
                }

            }
        }
    }

    public void SetSlotLink(InventorySlot slot)
    {
        LinkSlot = slot;
        // The back-link lets InventorySlot.RefreshUI update this view directly.
        LinkSlot.SetLinkUIInterface(this);        
    }

	public void RefreshUI ()
	{
        m_CountText.text = LinkSlot.m_ItemCountText;
        m_IconImage.sprite = LinkSlot.m_MainSpr;
        // Resizes the icon to the sprite's own pixel size on every refresh.
        m_IconImage.SetNativeSize();
        if (m_IconImage.sprite == null)
        {
            m_IconImage.enabled = false;
        }
        else
        {
            m_IconImage.enabled = true;
        }

        // A tier of "0" shows blank; the slot already passes an empty string for tiers of 0 or
        // less.
        if (LinkSlot.m_ItemDan.CompareTo("0") == 0)
        {
            m_DanText.text = string.Empty;
        }
        else
        {
            m_DanText.text = LinkSlot.m_ItemDan;
        }
        
        // The -1 of an empty slot hides the frame; any other value indexes m_ItemPanelSprites.
        if(LinkSlot.m_ItemPanel >= 0)
        {
            m_IconPanelImage.enabled = true;
            m_IconPanelImage.sprite = InventorySystemManager.instance.m_ItemPanelSprites[LinkSlot.m_ItemPanel];
        }
        else
        {
            m_IconPanelImage.sprite = null;
            m_IconPanelImage.enabled = false;
        }

        // 강화 아이템 표시
        if (LinkSlot.m_ItemReinforce > 0)
        {
            // Level n uses sprite n-1, the same mapping as the equipment panel.
            m_ReinforceImage.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[LinkSlot.m_ItemReinforce - 1];
            m_ReinforceImage.enabled = true;
        }
        else
        {
            m_ReinforceImage.sprite = null;
            m_ReinforceImage.enabled = false;
        }
        
    }
}
