/*
 * Loads item assets from Resources once at Awake and serves them to the rest of the game. Three
 * drop pools (normal, unique, ring) are kept as lists for random selection, while those pools and
 * many other Resources folders are also registered in one dictionary keyed by ItemGUID for lookup.
 * Buff consumables are additionally kept in two lists that CheckExpendabilityBuffItem hands to
 * SaveDataManager. Awake must have run before GetItemInfo or CheckExpendabilityBuffItem is called,
 * because the dictionary is null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ItemDropManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake; a later ItemDropManager still loads its own data but
    /// does not replace this reference.
    /// </summary>
    public static ItemDropManager instance = null;
    public Transform PlayerItemsParent = null;

    public List<BaseItem> 공용드랍장비_일반_list = null;
    public List<BaseItem> 공용드랍장비_유니크_list = null;
    public List<BaseItem> 공용드랍장비_반지_list = null;
    public Dictionary<string, BaseItem> 모든아이템_Dictionary = null;

    public List<BaseItem> ExpendabilityBuffItem_list = null;
    public List<BaseItem> ExpendabilityBuffItem_Cash_list = null;

    void Awake()
    {
        if (ItemDropManager.instance == null)
        {
            ItemDropManager.instance = this;
        }
        if (공용드랍장비_일반_list == null)
        {
            공용드랍장비_일반_list = new List<BaseItem>();
        }
        if (공용드랍장비_유니크_list == null)
        {
            공용드랍장비_유니크_list = new List<BaseItem>();
        }
        if (공용드랍장비_반지_list == null)
        {
            공용드랍장비_반지_list = new List<BaseItem>();
        }
        if (ExpendabilityBuffItem_list == null)
        {
            ExpendabilityBuffItem_list = new List<BaseItem>();
        }
        BaseItem[] allitems;

        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Normal");
        // The three drop pools are replaced here by fresh lists built from Resources, so anything
        // assigned to them in the Inspector or created just above is discarded.
        공용드랍장비_일반_list = allitems.ToList<BaseItem>();
        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Unique/Drop");
        공용드랍장비_유니크_list = allitems.ToList<BaseItem>();
        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Unique/Drop_Ring");
        공용드랍장비_반지_list = allitems.ToList<BaseItem>();

        // Drop pools are registered first, and AddAllItemDic keeps the first entry per GUID, so if
        // a GUID is present in both the Normal folder and, say, Crystal, lookups return the Normal
        // asset.
        모든아이템_Dictionary = new Dictionary<string, BaseItem>();

        for (int i = 0; i < 공용드랍장비_일반_list.Count; i++)
            AddAllItemDic(공용드랍장비_일반_list[i].ItemGUID, 공용드랍장비_일반_list[i]);
        for (int i = 0; i < 공용드랍장비_유니크_list.Count; i++)
            AddAllItemDic(공용드랍장비_유니크_list[i].ItemGUID, 공용드랍장비_유니크_list[i]);
        for (int i = 0; i < 공용드랍장비_반지_list.Count; i++)
            AddAllItemDic(공용드랍장비_반지_list[i].ItemGUID, 공용드랍장비_반지_list[i]);

        // These folders go into the dictionary only, so their items can be found by GUID but are
        // never returned by the random pickers.
        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Unique/SpecifyDrop");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("Crystal");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Unique/Cash");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("EquipItemsPrefab/Avatar");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        // Resources.LoadAll also returns assets in subfolders, so the Normal and Cash buff items
        // loaded below are already registered in the dictionary by this loop.
        allitems = Resources.LoadAll<BaseItem>("ExpendabilityBuffItem");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("ExpendabilityItem");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("HelpItem");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("SoulStone");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);

        // Appended rather than assigned, so these lists grow if this load runs again on the same
        // instance.
        allitems = Resources.LoadAll<BaseItem>("ExpendabilityBuffItem/Normal");
        for (int i = 0; i < allitems.Length; i++)
            ExpendabilityBuffItem_list.Add(allitems[i]);
        allitems = Resources.LoadAll<BaseItem>("ExpendabilityBuffItem/Cash");
        for (int i = 0; i < allitems.Length; i++)
            ExpendabilityBuffItem_Cash_list.Add(allitems[i]);

        allitems = Resources.LoadAll<BaseItem>("EquipItemTransducer");
        for (int i = 0; i < allitems.Length; i++)
            AddAllItemDic(allitems[i].ItemGUID, allitems[i]);
    }

    /// <summary>
    /// Keeps the first item registered under a GUID; a later duplicate is only logged by name and
    /// dropped, not thrown.
    /// </summary>
    void AddAllItemDic(string guid, BaseItem item)
    {
        if (모든아이템_Dictionary.ContainsKey(guid))
        {
            Debug.Log("item 중복 : " + item.ItemName);
            return;
        }

        모든아이템_Dictionary.Add(guid, item);
    }

    /// <summary>
    /// Casts every buff list entry to ExpendabilityBuffItemInfo, so an asset of another BaseItem
    /// type in those folders throws InvalidCastException; each item is passed together with its
    /// GUID to SaveDataManager.
    /// </summary>
    public void CheckExpendabilityBuffItem()
    {

        for (int i = 0; i < ExpendabilityBuffItem_list.Count; ++i)
        {
            ExpendabilityBuffItemInfo info = (ExpendabilityBuffItemInfo)ExpendabilityBuffItem_list[i];
            SaveDataManager.instance.GetExpendabilityBuffItem(ExpendabilityBuffItem_list[i].ItemGUID, info);
        }
        for (int i = 0; i < ExpendabilityBuffItem_Cash_list.Count; ++i)
        {
            ExpendabilityBuffItemInfo info = (ExpendabilityBuffItemInfo)ExpendabilityBuffItem_Cash_list[i];
            SaveDataManager.instance.GetExpendabilityBuffItem(ExpendabilityBuffItem_Cash_list[i].ItemGUID, info);
        }
    }

    /// <summary>
    /// Returns null for a GUID that no loaded folder registered.
    /// </summary>
    public BaseItem GetItemInfo(string guid)
    {
        if(모든아이템_Dictionary.ContainsKey(guid))
        {
            return 모든아이템_Dictionary[guid];
        }
        return null;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Int Random.Range excludes its upper bound, so for a pool of 5 items the index is 0 to 4,
    /// each equally likely; an unset or empty pool yields null.
    /// </summary>
    public BaseItem SelectRandomItem_장비_일반()
    {
        if (공용드랍장비_일반_list == null)
        {
            return null;
        }
        int count = 공용드랍장비_일반_list.Count;
        if (count == 0)
        {
            return null;
        }
        // 드랍되는 일반 아이템 중 랜덤으로 선출
        int randNumber = UnityEngine.Random.Range(0, count);

        return 공용드랍장비_일반_list[randNumber];
    }

    /// <summary>
    /// Same uniform pick as the normal pool, over the unique drop pool.
    /// </summary>
    public BaseItem SelectRandomItem_장비_유니크()
    {
        if (공용드랍장비_유니크_list == null)
        {
            return null;
        }
        int count = 공용드랍장비_유니크_list.Count;
        if (count == 0)
        {
            return null;
        }
        int randNumber = UnityEngine.Random.Range(0, count);

        return 공용드랍장비_유니크_list[randNumber];
    }

    /// <summary>
    /// Same uniform pick, over the ring drop pool.
    /// </summary>
    public BaseItem SelectRandomItem_장비_반지()
    {
        if (공용드랍장비_반지_list == null)
        {
            return null;
        }
        int count = 공용드랍장비_반지_list.Count;
        if (count == 0)
        {
            return null;
        }
        int randNumber = UnityEngine.Random.Range(0, count);

        return 공용드랍장비_반지_list[randNumber];
    }
}
