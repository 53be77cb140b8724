/*
 * Models one inventory slot as a representative item on a stack plus a separate count, so a pile
 * of identical items is one object and a number. AddItem, UseItem, RemoveItem, ThrowItem and
 * SwapSlot change the count or the contents, and each ends with RefreshUI. RefreshUI turns the top
 * item into display fields (count text, tier text, panel grade, reinforcement, sprite) and pushes
 * them to the linked InventorySlotInterface when one is set. The removing paths also write the
 * slot to SaveDataManager under m_SlotIndex before refreshing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventorySlot
{
    private InventorySystem m_Parent;
    /// <summary>
    /// AddItem pushes only into an empty slot; later additions raise m_ItemCount instead, so Peek
    /// returns the item that stands for the whole pile.
    /// </summary>
    public Stack<BaseItem> m_ItemList;  // 스택으로 적재
	/// <summary>
	/// The actual quantity; emptiness is judged from this value, not from the stack.
	/// </summary>
	public int m_ItemCount;
    public Sprite m_MainSpr;            // 인벤토리 슬롯에서 표시될 스프라이트
    public string m_ItemCountText;
    public string m_ItemDan;
    public int m_ItemReinforce;
    /// <summary>
    /// Index into the panel sprite array, or -1 when the slot is empty.
    /// </summary>
    public int m_ItemPanel;
    public int m_SlotIndex;             // 자신이 속한 슬롯의 인덱스 값

    private InventorySlotInterface m_Interface; // 연결된 인벤토리 UI 인터페이스

    public InventorySlot(InventorySystem parent, int index)
    {
        m_Parent = parent;
        m_ItemList = new Stack<BaseItem>();
        m_MainSpr = null;

        m_ItemCountText = string.Empty;
		m_ItemDan = string.Empty;
        // -1 means no panel, so the UI hides the frame.
        m_ItemPanel = -1;
        m_ItemCount = 0;

        m_SlotIndex = index;
    }


    public InventorySystem GetParentSystem()
    {
        return m_Parent;
    }

    public void SetParentSystem(InventorySystem parent)
    {
        m_Parent = parent;
    }

    public bool GetisEmpty()
    {//해당 슬롯이 비어있는지 아닌지
        if (m_ItemCount == 0)
        {
            return true;
        }

        return false;
    }

    public BaseItem GetItem()
    {
        if (m_ItemCount == 0)
            return null;
        return m_ItemList.Peek();
    }


    public string GetItemHashkey()
    {
        if (m_ItemCount == 0)
            return null;
        // Null for an empty slot; otherwise the GUID of the representative item.
        return m_ItemList.Peek().ItemGUID;
    }

	public int GetItemCount ()
	{
        return m_ItemCount;
	}

    public BaseItem GetItem(int index)
    {
        return m_ItemList.Peek();
    }

    public void RefreshUI()
    {//해당 슬롯이 타겟하고있는 UI 
        if (m_ItemCount == 0)
        {
            //아무것도 없을때 처리
            m_ItemCountText = string.Empty;
			m_ItemDan = string.Empty;
            m_MainSpr = null;
            m_ItemPanel = -1;
            m_ItemReinforce = 0;
        }
        else
        {
            //스프라이트 변경
            if (m_ItemCount > 1)
                m_ItemCountText = string.Format("{0}", m_ItemCount);
            else
                m_ItemCountText = string.Empty;

            // The sprite is filled only when unset, so a sprite already held survives refreshes;
            // this is why SwapSlot moves m_MainSpr along with the stack.
            if (m_MainSpr == null)
                m_MainSpr = m_ItemList.Peek().ItemImage;

            int t_Dan = m_ItemList.Peek().GetDan();
            // A tier of 0 or less shows as blank.
            if (t_Dan > 0)
                m_ItemDan = string.Format("{0}", t_Dan);
            else
                m_ItemDan = string.Empty;
            // 장비 패널 처리
            int t_Panel = m_ItemList.Peek().GetPanelGrade();
            m_ItemPanel = t_Panel;

            // 강화 처리
            int t_Reinforce = m_ItemList.Peek().GetReinforce();
            m_ItemReinforce = t_Reinforce;
        }

        // Without a linked interface, the fields are only stored until an interface reads them in
        // its own RefreshUI.
        if (m_Interface != null)
            m_Interface.RefreshUI();	// 연결되어있으면 곧바로 갱신작업
    }

    /// <summary>
    /// Swaps only the stack, the sprite and the count; tier, panel and reinforcement are recomputed
    /// from the new top items by the two RefreshUI calls.
    /// </summary>
    public void SwapSlot(InventorySlot target)
    {//해당 슬롯과 target 슬롯을 스왑
        Stack<BaseItem> t_ItemList = target.m_ItemList;
        Sprite t_Spr = target.m_MainSpr;
        int t_Count = target.m_ItemCount;
        //target자리에 해당 슬롯을 넣고
        target.m_ItemList = m_ItemList;
        target.m_MainSpr = m_MainSpr;
        target.m_ItemCount = m_ItemCount;
        target.RefreshUI();

        m_ItemList = t_ItemList;
        m_MainSpr = t_Spr;
        m_ItemCount = t_Count;
        RefreshUI();


    }

    public void UseItem()
    {
        if (GetisEmpty())
            return;

        // Only 소비성_버프_아이템 (potions) can be used; any other type does nothing here.
        if (m_ItemList.Peek().BaseItemType == BASEITEMTYPE.소비성_버프_아이템)
        {
            BaseItem t_Item = m_ItemList.Peek();
            // One use takes one unit, and at zero the stack is cleared so the slot reads as empty;
            // t_Item was taken first, so it can still be used below.
            m_ItemCount--;

            if (m_ItemCount <= 0)
            {
                m_ItemList.Clear();
            }

            t_Item.Use();
            // The saved state already holds the reduced count, and the save happens before the
            // refresh.
            SaveDataManager.instance.SetItemSlot(m_SlotIndex, this);
            RefreshUI();
        }
    }

    /// <summary>
    /// Takes removecount units one at a time and clears the stack when the count reaches zero; for
    /// example, 3 items with removecount 2 leave 1.
    /// </summary>
    public void RemoveItem (int removecount = 1)
	{
		for(int i = 0; i < removecount; ++i)
		{
			m_ItemCount--;
			
			if (m_ItemCount <= 0)
			{
				m_ItemList.Clear();
			}
		}

        SaveDataManager.instance.SetItemSlot(m_SlotIndex, this);
		RefreshUI();
	}

    public void ThrowItem(int removecount = 1)
    {
        for (int i = 0; i < removecount; ++i)
        {
            BaseItem t_Item = m_ItemList.Peek();
            m_ItemCount--;

            if (m_ItemCount <= 0)
            { 
                m_ItemList.Clear();
                // Unlike RemoveItem, removing the last unit also destroys the representative
                // item's GameObject.
                Object.DestroyObject(t_Item.gameObject);
            }
        }

        SaveDataManager.instance.SetItemSlot(m_SlotIndex, this);
        RefreshUI();
    }

	public bool AddItem(BaseItem _item, int count = 1)
	{
        //가득차있으면 다른 아이템 넣기
		if (m_ItemCount >= _item.ItemMaxCount)
			return false;

        if (m_ItemCount == 0)
        {
            m_ItemList.Push(_item);
            _item.isNeedRemove = false;
        }
        else
        {
            // When the slot already holds a pile, the incoming object is not stored, only counted,
            // and it is flagged with isNeedRemove.
            _item.isNeedRemove = true;
        }

		m_ItemCount += count;
		//넣고 혹시 초과될경우 초과된 부분 빼고
		if (m_ItemCount > _item.ItemMaxCount)
		{
			m_ItemCount = _item.ItemMaxCount;
			RefreshUI();
			return false;
		}
		RefreshUI();
		return true;
	}

    public InventorySlotInterface getInterface()
    {
        return m_Interface;
    }

    public void SetLinkUIInterface(InventorySlotInterface _interface)
    {
        m_Interface = _interface;
    }

}
