using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;

public class InventorySystem : MonoBehaviour 
{
    public List<EquipItemInfo> mRings;
    private int mRings_index;

    private int Weapons_Unique_index;
    private int 가죽_Unique_index;
    private int 사슬_Unique_index;
    private int 판금_Unique_index;
    private int 악세_Unique_index;
    public List<EquipItemInfo> Weapons_Unique;
    public List<EquipItemInfo> 가죽_Unique;
    public List<EquipItemInfo> 사슬_Unique;
    public List<EquipItemInfo> 판금_Unique;
    public List<EquipItemInfo> 악세_Unique;

    public List<BaseItem> 물약들;
    public List<UpgradeDanCrystalItemInfo> 크리스탈들;
    private int 물약들_index;
    private int 크리스탈들_index;

    public List<ReinforceSoulStoneItemInfo> 소울스톤들;
    private int 소울스톤들_index;

    public List<EquipItemInfo> 아바타들;
    private int 아바타들_index;

    public int m_SlotCount;
    public List<InventorySlot> m_SlotsList;
    private Queue<BaseItem> m_AddItemQueue;
    private Thread thread_AddItem;
    private bool isThreadRun = false;
    private Queue<InventorySlot> m_RefreshUIQueue;

    public int randomdan;

    public void OnApplicationQuit()
    {
        // Clearing the flag lets the worker loop end on its next pass, and Join waits for it, at
        // most about one 50 ms sleep plus one addition.
        isThreadRun = false;
        if( thread_AddItem != null )
            thread_AddItem.Join();
    }
    void Awake()
    {
        // The slot count must be read before InitSlot, because it sets how many slots and save
        // entries are built.
        m_SlotCount = (int)PlayerManager.getInstance().mTotalSlotCount;

        //슬롯 프리팹 생성
        InitSlot(m_SlotCount);

        //시스템매니저에 플레이어 인벤토리 넘김
        InventorySystemManager.instance.SetPlayerInventory(this);

        //추가될 아이템 관리 용
        m_AddItemQueue = new System.Collections.Generic.Queue<BaseItem>();
    }

    // Use this for initialization
    void Start () 
    {
        // Logs which object holds this inventory.
        Debug.Log(this.gameObject.name);
        // 슬롯정보 읽기
        
        SaveDataManager.instance.GetAllItem();

        // Created in Start, while Update reads it on every frame; Unity calls Start before the
        // first Update.
        m_RefreshUIQueue = new System.Collections.Generic.Queue<InventorySlot>();
    }


    /// <summary>
    /// Worker loop: takes one queued item per pass and sleeps 50 ms, so at most about 20 items a
    /// second are placed. It exits once isThreadRun is false.
    /// </summary>
    void RunAddItemThread()
    {
        while( isThreadRun )
        {
            if( m_AddItemQueue.Count > 0 )
            {
                // Queue<T> is not thread-safe; m_AddItemQueue and m_RefreshUIQueue are shared
                // between this thread and the main thread.
                AddItemQueued(m_AddItemQueue.Dequeue(), (slot) =>
                {
                    m_RefreshUIQueue.Enqueue(slot);
                });
            }

            Thread.Sleep(50);
        }
    }

    // Update is called once per frame
    void Update () 
    {
        // Applies at most one queued slot refresh per frame, so a burst of additions updates the
        // UI over several frames.
        if( m_RefreshUIQueue.Count > 0 )
        {
            m_RefreshUIQueue.Dequeue().RefreshUI();
        }
    }


    //드랍용
    public bool ObtainItem( BaseItem item, int dan = 0 )
    {
        //프리팹은 메모리 에 올릴수 없기때문에...
        BaseItem setitem = Instantiate(item) as BaseItem;

        //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
        setitem.ObtainInit(dan);
        setitem.PrintAll();

        //여기부터 실제 아이템 적용
        if( AddItem(setitem) )
        {
            // Only an item that was kept is moved under the shared player-items parent.
            setitem.transform.SetParent( ItemDropManager.instance.PlayerItemsParent );
        }
        else
        {
            // On failure the copy is removed, so the prefab is never left as a stray instance in
            // the scene.
            DestroyObject(setitem.gameObject);
            return false;
        }
        
        return true;
    }

    public bool ObtainEquipItem( BaseItem item, EQUIPITEMTYPE type, int dan = 0 )
    {
        //프리팹은 메모리 에 올릴수 없기때문에...
        BaseItem setitem = Instantiate(item) as BaseItem;

        //파츠 적용
        EquipItemInfo equip = setitem as EquipItemInfo;
        // The part type must be set before ObtainInit, which assigns the item's identity from its
        // current state.
        equip.ChangeType(type);

        //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
        setitem.ObtainInit(dan);
        setitem.PrintAll();

        //여기부터 실제 아이템 적용
        if( AddItem(setitem) )
        {
            setitem.transform.SetParent( ItemDropManager.instance.PlayerItemsParent );
        }
        else
        {
            DestroyObject(setitem.gameObject);
            return false;
        }
        

        return true;
    }

    /// <summary>
    /// addday가 0일때 -> 오늘 자정에 소멸.
    /// addday가 1일때 -> 내일 자정에 소멸.
    /// </summary>
    public bool ObtainEquipItem_Limit( BaseItem item, EQUIPITEMTYPE type, int dan = 0, int addday = 1)
    {
        //프리팹은 메모리 에 올릴수 없기때문에...
        BaseItem setitem = Instantiate(item) as BaseItem;

        //파츠 적용
        EquipItemInfo equip = setitem as EquipItemInfo;
        equip.ChangeType(type);

        //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
        // 반지일때는 항상 무작위 등급.
        if(equip.ItemParts == EQUIPPARTS.반지)
        {
            // Rings ignore the dan argument; -1 is passed instead.
            setitem.ObtainInit(-1);
        }
        else
        {
            setitem.ObtainInit(dan);
        }
        // Expiry is the current game time plus addday whole days. Example: at 14:00 with addday 1,
        // the value passed is 14:00 the next day.
        setitem.SetExpiredDate( TorusTimeManager.instance.mCurrentTime.AddDays(addday) );
        setitem.PrintAll();

        //여기부터 실제 아이템 적용
        if( AddItem(setitem) )
        {
            setitem.transform.SetParent( ItemDropManager.instance.PlayerItemsParent );
        }
        else
        {
            DestroyObject(setitem.gameObject);
            return false;
        }
        
        return true;
    }

    //로드용
    public void LoadItem(BaseItem item, int index)
    {
        //여기는 보장된 자리에 넣어주는것임
        InsertItem(item, index);
        item.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
    }

    //아이템 찾기
    public List<InventorySlot> FindItem( string guid )
    {
        // Returns null, not an empty list, when no slot matches the guid.
        List<InventorySlot> findslots = null;

        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            if( guid.CompareTo(m_SlotsList[i].GetItemHashkey()) == 0 )
            {
                if( findslots == null )
                    findslots = new List<InventorySlot>();

                findslots.Add( m_SlotsList[i] );
            }
        }

        return findslots;
    }





    /// <summary>
    /// Slot data, prefab and save entry share the index i, so the slot at position i in m_SlotsList
    /// always carries index i.
    /// </summary>
    private void InitSlot(int totalcount)
    {
        //슬롯 프리팹 생성 (최대 슬롯 만큼)
        InventorySlotInterface tempslot = Torus.AssetsLoader.getInstance().LoadAsset<InventorySlotInterface>("UI/InventoryUI/Slot_");

        //슬롯마다 인터페이스 설정
        if( m_SlotsList == null )
            m_SlotsList = new List<InventorySlot>();

        for(int i=0; i<totalcount; i++)
        { 
            //슬롯 정보 생성
            InventorySlot tempslotinfo = new InventorySlot(this, i);
            m_SlotsList.Add( tempslotinfo );
            
            //슬롯 프리팹
            InventorySlotInterface slot = Instantiate(tempslot, this.transform) as InventorySlotInterface;
            slot.gameObject.name = string.Format("Slot_{0}", i);
            slot.InventorySlotIndex = i;

            //프리팹 슬롯과 인터페이스 슬롯을 연결해줌
            slot.SetSlotLink(tempslotinfo);
        }
        

        //로컬 저장용 슬롯 할당
        SaveDataManager.instance.InitSlotSaveData(totalcount);
    }

    /// <summary>
    /// New slots continue numbering from the current count. Example: 30 slots plus 10 adds indices
    /// 30 to 39, and the total becomes 40.
    /// </summary>
    public void AddSlot(int addcount)
    {
        //슬롯 프리팹
        InventorySlotInterface tempslot = Torus.AssetsLoader.getInstance().LoadAsset<InventorySlotInterface>("UI/InventoryUI/Slot_");

        int lastnum = m_SlotsList.Count;

        for(int i=lastnum; i<lastnum + addcount; i++)
        { 
            //슬롯 정보 생성
            InventorySlot tempslotinfo = new InventorySlot(this, i);
            m_SlotsList.Add( tempslotinfo );
            
            
            //슬롯 프리팹
            InventorySlotInterface slot = Instantiate(tempslot, this.transform) as InventorySlotInterface;
            slot.gameObject.name = string.Format("Slot_{0}", i);
            slot.InventorySlotIndex = i;

            //프리팹 슬롯과 인터페이스 슬롯을 연결해줌
            slot.SetSlotLink(tempslotinfo);
        }

        //플레이어의 인벤토리 최대 슬롯을 늘림.
        PlayerManager.getInstance().mTotalSlotCount += addcount;
        // m_SlotCount is refreshed from PlayerManager so both hold the same total.
        m_SlotCount = (int)PlayerManager.getInstance().mTotalSlotCount;

        //로컬 저장용 슬롯 할당
        SaveDataManager.instance.SetInventoryMaxSlot();
        SaveDataManager.instance.AddSlotData(addcount);
    }





    // 모든 아이템 창을 리프레쉬 시킵니다
    public void RefreshAll()
    {
        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            m_SlotsList[i].RefreshUI();
        }
    }
    // 인벤토리 장비 아이템중 시간이 지난 아이템은 자동으로 제거되는것을 구현.
    public void RefreshEquipItemExpiredItem()
    {
        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            // The type is checked before the cast, so a non-equipment item is never cast to
            // EquipItemInfo.
            if( m_SlotsList[i].GetisEmpty() == false && 
               (m_SlotsList[i].GetItem().BaseItemType == BASEITEMTYPE.장비아이템) )
            {       
                EquipItemInfo item = (EquipItemInfo)m_SlotsList[i].GetItem();
                if( item.UpdateExpiredDate(false) )
                {
                    InventoryUIManager.instance.ThrowItem(m_SlotsList[i]);
                }          
            }
        }

    }



    //빈슬롯이 있는지 체크합니다.
    public bool FindBlankSlot()
    {
        bool result = false;

        // Stops at the first empty slot; returns false for a full or zero-slot inventory.
        for(int i=0; i<m_SlotsList.Count; i++)
        {
            if( m_SlotsList[i].GetisEmpty() == true )
            {
                result = true;
                break;
            }
        }

        return result;
    }

    public int FindBlankSlotCount()
    {
        int result = 0;
        for(int i=0; i<m_SlotsList.Count; i++)
        {
            if( m_SlotsList[i].GetisEmpty() == true )
            {
                result++;
            }
        }

        return result;
    }

    public int FindSlotIndex(InventorySlot slot)
    {
        // Returns -1 when the slot is not in the list.
        return m_SlotsList.FindIndex( x => x.Equals(slot) );
    }

    public void ReplaceSlot(int index, InventorySlot slot)
    {
        m_SlotsList[index] = slot;
    }

    public InventorySlot GetSlot(int index)
    {
        // Returns null for an index at or past the end; a negative index still throws.
        if( m_SlotsList.Count <= index )
            return null;

        return m_SlotsList[index];
    }

    public int GetSlotItemCount()
    {
        return m_SlotsList.Count;
    }

    public void UseItem123(int slot)
    {
        // Calls past the end are ignored; a negative index still throws.
        if( m_SlotsList.Count <= slot )
            return;

        m_SlotsList[slot].UseItem();
    }




    /// <summary>
    /// Also resets the cheat counters for rings and legendary items, so those lists hand out their
    /// items again from the start.
    /// </summary>
    public void RemoveItem_All()
    {
        mRings_index = 0;
        Weapons_Unique_index = 0;
        가죽_Unique_index = 0;
        사슬_Unique_index = 0;
        판금_Unique_index = 0;
        악세_Unique_index = 0;
        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            // Throws one unit from each non-empty slot.
            if( m_SlotsList[i].GetItemCount() > 0 )
                m_SlotsList[i].ThrowItem(1);
        }
    }

    public void RemoveItem(InventorySlot slot, int removecount = 1)
    {
        //해당 슬롯의 아이템 숫자 제거 -> 0 이상일 경우 아이템창 표시
        slot.RemoveItem(1);
    }

    public void ThrowItem(InventorySlot slot, int removecount = 1)
    {
        // Throws one unit per call.
        slot.ThrowItem(1);
    }

    public void InsertItem(BaseItem item, int slotindex)
    {
        //해당 슬롯에 아이템 추가 후 아이템창 갱신
        m_SlotsList[slotindex].AddItem( item, 1 );
        // The UI is refreshed right away, so loaded items show without a RefreshAll.
        m_SlotsList[slotindex].RefreshUI();
    }

    /// <summary>
    /// Places one item instance: first tops up slots whose hashkey matches item.ItemGUID, then
    /// fills the first blank slot, moving on to the next blank whenever a slot fills. Returns false
    /// only when units are left over and no blank slot remains; the units already placed stay
    /// placed and saved.
    /// </summary>
    public bool AddItem(BaseItem item, int addcount = 1)
    {
        //무한 인벤토리
        bool result = true;

        int firstblankindex = -1;
        // Set before any slot takes the item; if it is still true at the end, the instance is
        // destroyed. The slot's AddItem is what decides whether this flag is cleared, so that
        // behaviour controls whether the object passed in survives this call.
        item.isNeedRemove = true;
        // 중첩되는 아이템 슬롯을 찾자
        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            //빈슬롯일경우
            if( m_SlotsList[i].GetisEmpty() == true )
            {
                if( firstblankindex == -1 )
                    firstblankindex = i;

                continue;
            }
            
            //같은 아이템일 경우
            if( m_SlotsList[i].GetItemHashkey().CompareTo( item.ItemGUID ) == 0 )
            {
                bool isneedsave = false;
                
                int itemallcount = m_SlotsList[i].GetItemCount();

                // A true result means everything requested fitted, so nothing is left for the
                // blank-slot pass.
                if( m_SlotsList[i].AddItem(item, addcount) )
                {
                    //꽉 차지 않았네용. (만약 실패했다면 결국 같은 슬롯에 들어갈것임.)
                    addcount = 0;
                }
                else
                {
                    //2개 아이템이 생성됨.

                    //최대수랑 남는게... 
                    int allitemcount = m_SlotsList[i].GetItemCount();
                    // Only the units the slot really absorbed are subtracted. Example: the slot
                    // held 7, holds 10 after AddItem, addcount was 5, so 3 were taken and addcount
                    // becomes 2.
                    addcount -= (allitemcount - itemallcount);
                } 

                isneedsave = true;
                
                //로컬세이브
                if( isneedsave )
                {
                    // Each slot that changed is written to local save at once, so a later failure
                    // in this call does not lose the stack already made.
                    SaveDataManager.instance.SetItemSlot(i, m_SlotsList[i]);
                    isneedsave = false;
                }
            }
        }


        
        // Only leftovers reach the blank-slot pass. With no blank slot seen during the scan, the
        // leftovers are dropped and the call reports failure.
        if( addcount > 0 )
        {
            //빈 슬롯도 없다면
            if( firstblankindex == -1 )
            {
                result = false;
            }
            // 넣을 곳도 없던 아이템이늘리기
            else
            {
                bool isneedsave = false;
                while( addcount > 0 )
                {
                    int itemallcount = m_SlotsList[firstblankindex].GetItemCount();

                    // 빈 슬롯이 아니십니까?
                    if( m_SlotsList[firstblankindex].AddItem(item, addcount) )
                    {
                        addcount = 0;

                        isneedsave = true;
                        //로컬세이브
                        if( isneedsave )
                        {
                            SaveDataManager.instance.SetItemSlot(firstblankindex, m_SlotsList[firstblankindex]);
                            isneedsave = false;
                        }
                    }
                    else
                    {
                        int allitemcount = m_SlotsList[firstblankindex].GetItemCount();
                        // Same absorbed-count arithmetic as the stacking pass. Example: a blank
                        // slot goes from 0 to 10 while 12 were wanted, leaving 2 for the next
                        // blank slot.
                        addcount -= (allitemcount - itemallcount);

                        isneedsave = true;
                        //이 슬롯이 가득찬 상태이니, 첫째 슬롯 번호를 바꾼다.
                        //로컬세이브
                        if( isneedsave )
                        {
                            SaveDataManager.instance.SetItemSlot(firstblankindex, m_SlotsList[firstblankindex]);
                            isneedsave = false;
                        }


                        // The filled slot is no longer empty, so a rescan from index 0 finds the
                        // next free slot, or -1 when the inventory is full.
                        firstblankindex = -1;
                        for( int i=0; i<m_SlotsList.Count; i++ )
                        {
                            //빈슬롯일경우
                            if( m_SlotsList[i].GetisEmpty() == true )
                            {
                                firstblankindex = i;
                                break;
                            }
                        }

                        // 아 씨팔 없다..
                        if( firstblankindex == -1 )
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
        }




       // Destroy is deferred to the end of the frame, so the callers' SetParent on this instance
       // right after AddItem does not throw.
       if( item.isNeedRemove )
       {
           Destroy(item.gameObject);
       }

        return result;
    }



    // 쓰래드용
    private void AddItemQueued( BaseItem item, Action<InventorySlot> action )
    {
        int addcount = 1;
        int firstblankindex = -1;
        // 중첩되는 아이템 슬롯을 찾자
        for( int i=0; i<m_SlotsList.Count; i++ )
        {
            //빈슬롯일경우
            if( m_SlotsList[i].GetisEmpty() == true )
            {
                if( firstblankindex == -1 )
                    firstblankindex = i;

                continue;
            }
            
            //같은 아이템일 경우
            if( m_SlotsList[i].GetItemHashkey().CompareTo( item.ItemGUID ) == 0 )
            {
                bool isneedUpdate = false;
                // Adds one unit per call until the slot refuses, at which point the slot counts as
                // full and the scan moves on.
                while( addcount > 0 )
                {   
                    //최대수랑 남는게... 
                    if( m_SlotsList[i].AddItem(item, 1) )
                    {
                        addcount--;
                        isneedUpdate = true;
                    }
                    else
                    {
                        //꽉 차서 못 들어간정보
                        break;
                    }
                }
                

                //업데이트 필요시
                if( isneedUpdate )
                {
                    //로컬세이브
                    SaveDataManager.instance.SetItemSlot(i, m_SlotsList[i]);
                    // The callback only queues the slot; RefreshUI must not run on this thread.
                    action.Invoke( m_SlotsList[i] );
                    isneedUpdate = false;
                }

                // Stops scanning once the single unit is placed, so no later matching slot is
                // touched.
                if( addcount <= 0 )
                {
                    break;
                }
            }
        }


        
        if( addcount > 0 )
        {
            // 빈 슬롯이 있을 때만 넣을 곳도 없던 아이템이늘리기
            if( firstblankindex != -1 )
            {
                bool isneedUpdate = false;
                while( addcount > 0 )
                {
                    if( m_SlotsList[firstblankindex].AddItem(item, 1) )
                    {
                        isneedUpdate = true;
                        addcount--;
                    }
                    else
                    {
                        //업데이트 필요시 (빈 공간에 넣기 중 실패해서 꽉차는 경우)
                        if( isneedUpdate )
                        {
                            // A slot that took some units before filling is reported and saved
                            // before the index moves to the next blank slot.
                            action.Invoke( m_SlotsList[firstblankindex] );

                            //로컬세이브
                            SaveDataManager.instance.SetItemSlot(firstblankindex, m_SlotsList[firstblankindex]);
                            isneedUpdate = false;
                        }

                        //이 슬롯이 가득찬 상태이니, 첫째 슬롯 번호를 바꾼다.
                        firstblankindex = -1;
                        for( int i=0; i<m_SlotsList.Count; i++ )
                        {
                            //빈슬롯일경우
                            if( m_SlotsList[i].GetisEmpty() == true )
                            {
                                firstblankindex = i;
                                break;
                            }
                        }

                        // 아 씨팔 없다..
                        if( firstblankindex == -1 )
                        {
                            break;
                        }
                    }   
                }   
                
                //업데이트 필요시 (아이템 획득이 잘되서 완전히 끝났을 경우)
                if( isneedUpdate )
                {
                    // Covers the case where every unit fitted without a refusal, so the last slot
                    // used is reported and saved here.
                    action.Invoke( m_SlotsList[firstblankindex] );

                    //로컬세이브
                    SaveDataManager.instance.SetItemSlot(firstblankindex, m_SlotsList[firstblankindex]);
                    isneedUpdate = false;
                }
            }
        }
    }





    //치트 꼼빠스변수 임시로
    public void SetRandomDan(string dan)
    {
        // An empty string sets dan 0; int.Parse throws on any text that is not an integer.
        if( dan.Length > 0 )
        {
            randomdan = int.Parse(dan);
        }
        else
        {
            randomdan = 0;
        }
    }

#region 일반 무작위 제조
    public void ItemMakeRandom_아바타()
    {
        // Avatars are handed out in list order and wrap back to the start once the end is reached;
        // an empty list gives nothing.
        if( 아바타들_index < 아바타들.Count )
        {
            BaseItem tempitem = 아바타들[아바타들_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(-1);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            // Wraps to 0 after the last entry.
            아바타들_index++;
            if( 아바타들_index >= 아바타들.Count )
                아바타들_index = 0;
        }
    }
    public void ItemMakeRandom_시간의파편()
    {
        BaseItem tempitem = Resources.Load<BaseItem>("HelpItem/시간의 파편");

        //프리팹은 메모리 에 올릴수 없기때문에...
        BaseItem setitem = Instantiate(tempitem) as BaseItem;

        //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
        setitem.ObtainInit(0);

        //여기부터 실제 아이템 적용
        AddItem(setitem);
        setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
    }
    public void ItemMakeRandom_비전안정장치()
    {
        BaseItem tempitem = Resources.Load<BaseItem>("HelpItem/비전 안정장치");

        //프리팹은 메모리 에 올릴수 없기때문에...
        BaseItem setitem = Instantiate(tempitem) as BaseItem;

        //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
        setitem.ObtainInit(0);

        //여기부터 실제 아이템 적용
        AddItem(setitem);
        setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
    }
    public void ItemMakeRandom_소비()
    {
        if( 물약들_index < 물약들.Count )
        {
            BaseItem tempitem = 물약들[물약들_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            // Wraps to 0 after the last entry.
            물약들_index++;
            if( 물약들_index >= 물약들.Count )
                물약들_index = 0;
        }
    }
    public void ItemMakeRandom_크리스탈()
    {
        if( 크리스탈들_index < 크리스탈들.Count )
        {
            BaseItem tempitem = 크리스탈들[크리스탈들_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            // Wraps to 0 after the last entry.
            크리스탈들_index++;
            if( 크리스탈들_index >= 크리스탈들.Count )
                크리스탈들_index = 0;
        }
    }
    public void ItemMakeRandom_소울스톤들()
    {
        if( 소울스톤들_index < 소울스톤들.Count )
        {
            BaseItem tempitem = 소울스톤들[소울스톤들_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            // Wraps to 0 after the last entry.
            소울스톤들_index++;
            if( 소울스톤들_index >= 소울스톤들.Count )
                소울스톤들_index = 0;
        }
    }

    public void ItemMakeRandom_가죽()
    {
        //test
        int rand = UnityEngine.Random.Range(1,6);
        if( rand == 1 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/가죽갑옷신발");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 2 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/가죽갑옷장갑");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 3 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/가죽갑옷머리");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 4 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/가죽갑옷하의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 5 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/가죽갑옷상의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }

        // Refreshes every slot, since this path does not queue a UI update.
        RefreshAll();
        return;
    }
    public void ItemMakeRandom_사슬()
    {
        //test
        int rand = UnityEngine.Random.Range(1,6);
        if( rand == 1 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/사슬갑옷신발");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 2 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/사슬갑옷장갑");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 3 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/사슬갑옷머리");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 4 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/사슬갑옷하의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 5 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/사슬갑옷상의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }

        RefreshAll();
        return;
    }
    public void ItemMakeRandom_판금()
    {
        //test
        int rand = UnityEngine.Random.Range(1,6);
        if( rand == 1 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/판금갑옷신발");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 2 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/판금갑옷장갑");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 3 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/판금갑옷머리");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 4 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/판금갑옷하의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 5 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/갑옷류/판금갑옷상의");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }

        RefreshAll();
        return;
    }
    public void ItemMakeRandom_무기()
    {
        int rand = 0;
        //test
        rand = UnityEngine.Random.Range(1,12);
        if( rand == 1 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/그레이트 소드");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 2 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/츠바이한더");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 3 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/플랑베르쥬");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 4 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/롱소드");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 5 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/글라디우스");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 6 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/바스타드 소드");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 7 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/브로드 소드");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 8 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/팔치온");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 9 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/발키리소드");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 10 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/레이피어");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 11 )
        {
            EquipItemInfo tempitem = Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/에스터크");

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
    }

    /// <summary>
    /// Rings do not wrap: once the list runs out, further calls give nothing until RemoveItem_All
    /// resets the counter.
    /// </summary>
    public void ItemMakeRandom_반지()
    {
        // 반지 목록이 순서대로 지급됨.
        if( mRings_index < mRings.Count )
        {
            EquipItemInfo tempitem = mRings[mRings_index];
            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(-1);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

           
            mRings_index++;
        }
        
    }
#endregion

#region 전설 무작위 제조
    public void ItemMakeRandom_무기_전설()
    {
        // Legendary lists do not wrap; each entry is handed out once per reset.
        if( Weapons_Unique_index < Weapons_Unique.Count )
        {
            EquipItemInfo tempitem = Weapons_Unique[Weapons_Unique_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            // This legendary weapon expires 5 seconds after it is made, so
            // RefreshEquipItemExpiredItem removes it soon after.
            setitem.SetExpiredDate( TorusTimeManager.instance.mCurrentTime.AddSeconds(5) );
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            Weapons_Unique_index++;
        }
    }
    public void ItemMakeRandom_가죽_전설()
    {
        if( 가죽_Unique_index < 가죽_Unique.Count )
        {
            EquipItemInfo tempitem = 가죽_Unique[가죽_Unique_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            가죽_Unique_index++;
        }
    }
    public void ItemMakeRandom_사슬_전설()
    {
        if( 사슬_Unique_index < 사슬_Unique.Count )
        {
            EquipItemInfo tempitem = 사슬_Unique[사슬_Unique_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            사슬_Unique_index++;
        }
    }
    public void ItemMakeRandom_판금_전설()
    {
        if( 판금_Unique_index < 판금_Unique.Count )
        {
            EquipItemInfo tempitem = 판금_Unique[판금_Unique_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            판금_Unique_index++;
        }
    }
    public void ItemMakeRandom_악세_전설()
    {
        if( 악세_Unique_index < 악세_Unique.Count )
        {
            EquipItemInfo tempitem = 악세_Unique[악세_Unique_index];

            //프리팹은 메모리 에 올릴수 없기때문에...
            EquipItemInfo setitem = Instantiate(tempitem) as EquipItemInfo;

            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(randomdan);
            setitem.PrintAll();

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

            악세_Unique_index++;
        }
    }
#endregion

#region ETC
    public void ShowMeTheMoney()
    {
        // Grants 100000000 gold in a single call.
        PlayerManager.getInstance().AddGold(100000000);
    }
    public void Transducer()
    {
        //test
        int rand = UnityEngine.Random.Range(0,4);
        if( rand == 0 )
        {
            BaseItem tempitem = Resources.Load<BaseItem>("EquipItemTransducer/기본옵션 재부여기");

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;
            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 1 )
        {
            BaseItem tempitem = Resources.Load<BaseItem>("EquipItemTransducer/특수옵션 재부여기");

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;
            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 2 )
        {
            BaseItem tempitem = Resources.Load<BaseItem>("EquipItemTransducer/왕의 인장");

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;
            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
        else if( rand == 3 )
        {
            BaseItem tempitem = Resources.Load<BaseItem>("EquipItemTransducer/재구성 주문서");

            //프리팹은 메모리 에 올릴수 없기때문에...
            BaseItem setitem = Instantiate(tempitem) as BaseItem;
            //initialize. 아이템에 고유 타입을 부여합니다. (장비아템 일때만 적용)
            setitem.ObtainInit(0);

            //여기부터 실제 아이템 적용
            AddItem(setitem);
            setitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
        }
    }
#endregion
}
