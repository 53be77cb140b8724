/*
 * Stores one save slot's player state through TorusPrefs: gold, level, experience, skills,
 * inventory, equipment, map position, quests, timers, flags and sound settings. It is a single
 * MonoBehaviour that survives scene loads and is reached through the static instance. Every key it
 * reads or writes passes through KeySet, which prefixes the selected slot number, so changing
 * mSelectSlot moves all reads and writes to another set of keys. Many setters pull current values
 * from PlayerManager, QuestManager and other singletons and call TorusPrefs.Save after writing,
 * while a coroutine started in Start also calls TorusPrefs.Internal_Save every second. Inventory,
 * equipment and quests are JSON arrays held in single string keys: the Init methods or
 * SetQuestDataAll must create each array before the methods that update it by index run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class SaveDataManager : MonoBehaviour
{

    /// <summary>
    /// Assigned only by the first Awake; later copies destroy themselves, so callers reaching
    /// instance always get the object that persists across scenes.
    /// </summary>
    public static SaveDataManager instance = null;
    /// <summary>
    /// Slot number that KeySet puts in front of every key. The first Awake sets it to 0, so slot 0
    /// is used until something else assigns it.
    /// </summary>
    public ObscuredInt mSelectSlot;
    float mElapsedTime = 0f;
    void Awake()
    {
        // Only the first instance initialises TorusPrefs, so the store is set up once per run
        // however many scenes contain this component.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            mSelectSlot = 0;
            TorusPrefs.Init();
        }
        else
        {
            // The duplicate is removed inside its own Awake, so its Start never runs and no second
            // save coroutine is started.
            DestroyImmediate(this.gameObject);
        }

        mElapsedTime = 0f;
    }

    public void OnApplicationPause(bool pause)
    {
    }
    /// <summary>
    /// TorusPrefs is released last, after the timer, when one exists, has been stopped and
    /// disposed.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (timer != null)
        {
            timer.Stop();
            timer.Close();
            timer.Dispose();

        }
        TorusPrefs.Release();
    }
    public void OnApplicationFocus(bool focus)
    {
    }
    System.Timers.Timer timer;
    void Start()
    {
        Debug.Log("Application.persistentDataPath : " + Application.persistentDataPath);
        Debug.Log("Application.dataPath : " + Application.dataPath);

        // Starts the periodic save loop, which runs for as long as this persistent object lives.
        StartCoroutine(SaveTestCoroutine());
        
    }
    void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Calls TorusPrefs.Internal_Save once a second unless MainSystem is missing or reports
    /// GamePaused. The loop has no exit, so it ends only when this GameObject is destroyed or
    /// deactivated.
    /// </summary>
    IEnumerator SaveTestCoroutine()
    {
        while (true)
        {
            if (MainSystem.instance != null && !MainSystem.instance.GamePaused)
            {
                TorusPrefs.Internal_Save();
            }
            // The wait sits outside the pause check, so a paused game is polled once a second
            // rather than every frame.
            yield return new WaitForSeconds(1.0f);
        }
    }
    public void RemoveSlot(int slotindex)
    {
    }

    /// <summary>
    /// Clears the store through TorusPrefs.DeleteAll, with no KeySet prefix involved, then saves
    /// straight away.
    /// </summary>
    public void RemoveAll()
    {
        TorusPrefs.DeleteAll();
        TorusPrefs.Save(false);
    }

    /// <summary>
    /// Joins slot and key with an underscore: with slot 0, "PlayerGold" becomes "0_PlayerGold". The
    /// same name in another slot is a separate key.
    /// </summary>
    public ObscuredString KeySet(ObscuredString key)
    {
        return string.Format("{0}_{1}", mSelectSlot, key);
    }
    /// <summary>
    /// Always overwrites the stored time with date. When isNeedCompare is set, it reports whether
    /// date falls on a new day compared with the time stored before this call.
    /// </summary>
    public bool SetLastConnectTime(DateTime date, bool isNeedCompare = false)
    {
        // Read before the overwrite below, so the comparison sees the previous visit. Reading
        // after the save would compare date with itself.
        string savearrtime = TorusPrefs.GetString(KeySet("LastConnectTime"), "0");

        //Save
        TorusPrefs.SetString(KeySet("LastConnectTime"), date.ToString());
        TorusPrefs.Save(false);

        //비교
        if (isNeedCompare)
        {
            // The "0" default means no time was ever stored for this slot, and a first visit
            // counts as a new day.
            if (savearrtime.CompareTo("0") == 0)
            {
                return true;
            }

            // The string was written with DateTime.ToString under the culture of that time; one
            // that no longer parses reads as DateTime.MinValue, a new day.
            DateTime savedeventtime = ParseConnectTime(savearrtime);
            // The fields are checked one by one. A saved day 31 of month 1 against day 1 of month
            // 2 fails the Day test but passes the Month test, so the call returns true.
            if (savedeventtime.Day < date.Day)
                return true;
            if (savedeventtime.Month < date.Month)
                return true;
            if (savedeventtime.Year < date.Year)
                return true;
        }

        // Also reached whenever isNeedCompare is false, so a call without comparison returns
        // false.
        return false;
    }
    public DateTime GetLastConnectTime()
    {
        // Uses the same key and "0" default as SetLastConnectTime, so a slot that was never stored
        // yields new DateTime(), which is DateTime.MinValue.
        string savearrtime = TorusPrefs.GetString(KeySet("LastConnectTime"), "0");

        if (savearrtime.CompareTo("0") == 0)
        {
            return new DateTime();
        }
        return ParseConnectTime(savearrtime);
    }

    /// <summary>
    /// TryParse reads with the current culture, as DateTime.ToString does on the write side. Its
    /// success flag is ignored because the out value alone is what callers use.
    /// </summary>
    private static DateTime ParseConnectTime(string text)
    {
        DateTime result;
        DateTime.TryParse(text, out result);
        return result;
    }

    // '유저 골드'
    public void SetGold()
    {
        // Takes the live gold value from PlayerManager and stores it as a double under this slot's
        // key.
        TorusPrefs.SetDouble(KeySet("PlayerGold"), PlayerManager.getInstance().Gold);
        TorusPrefs.Save(false);
    }
    public ObscuredDouble GetGold()
    {
        // A slot with no stored gold reads back as 50.
        return TorusPrefs.GetDouble(KeySet("PlayerGold"), 50);
    }
    // '유저 레벨'
    public void SetLevel()
    {
        // The level is cast to int before being stored as a double, so any fractional part is
        // dropped; a level of 3.7 would store as 3.
        TorusPrefs.SetDouble(KeySet("PlayerLevel"), (int)PlayerManager.getInstance().GetLevel());
        TorusPrefs.Save(false);
    }
    public ObscuredDouble GetLevel()
    {
        // A slot with no stored level reads back as 1.
        return TorusPrefs.GetDouble(KeySet("PlayerLevel"), 1);
    }
    // '유저 경험치'
    public void SetCurrentEXP()
    {
        // Stores the player's current experience from PlayerManager as a double.
        TorusPrefs.SetDouble(KeySet("PlayerCurrentEXP"), PlayerManager.getInstance().GetCurrentExp());
        TorusPrefs.Save(false);
    }
    public ObscuredDouble GetCurrentEXP()
    {
        // Missing experience reads back as 0.
        return TorusPrefs.GetDouble(KeySet("PlayerCurrentEXP"), 0);
    }
    // '유저 스킬 레벨'
    public void SetSkillLevel(ObscuredString skillName)
    {
        // The key nests the skill name: skill "X" in slot 0 is stored under "0_PlayerSkill_X". The
        // value comes from the skill manager, not from an argument.
        TorusPrefs.SetInt(KeySet(string.Format("PlayerSkill_{0}", skillName)),
            PlayerManager.getInstance().mSkillManager.GetSkillLevel(skillName, true));
        TorusPrefs.Save(false);
    }
    public ObscuredInt GetSkillLevel(ObscuredString skillName)
    {
        // A skill that was never saved reads back as level 0.
        return TorusPrefs.GetInt(KeySet(string.Format("PlayerSkill_{0}", skillName)), 0);
    }
    // '유저 스킬 포인트'
    public void SetSkillPoint()
    {
        // Stores the unspent skill points held by PlayerManager's skill manager.
        TorusPrefs.SetInt(KeySet("PlayerSkillPoint"), PlayerManager.getInstance().mSkillManager.SkillPoint);
        TorusPrefs.Save(false);
    }
    public ObscuredInt GetSkillPoint()
    {
        // Missing skill points read back as 0.
        return TorusPrefs.GetInt(KeySet("PlayerSkillPoint"), 0);
    }
    // '유저 스킬 슬롯'
    public void SetSkillSlot(int slot, string skillName)
    {
        // The skill's own name is saved, not the button's: the missile's button reads "Visionbow"
        // while its modifier is slotted, and saving that brought the slot back under the bow's name.
        TorusPrefs.SetString(KeySet(string.Format("SkillSlot_{0}", slot)), skillName);
        // Each skill slot number gets its own key, "SkillSlot_" plus the number, under the slot
        // prefix.
        TorusPrefs.Save(false);
    }

    public string GetSkillSlot(int slot)
    {
        // An unset skill slot returns the literal "#blank", which callers must treat as empty
        // rather than as a skill name.
        return TorusPrefs.GetString(KeySet(string.Format("SkillSlot_{0}", slot)), "#blank");
    }

    // '유저 아이템 슬롯 개수'
    public void SetInventoryMaxSlot()
    {
        // Stores PlayerManager.mTotalSlotCount, the inventory size.
        TorusPrefs.SetInt(KeySet("PlayerInventoryMaxSlot"), PlayerManager.getInstance().mTotalSlotCount);
        TorusPrefs.Save(false);
    }
    public ObscuredInt GetInventoryMaxSlot()
    {
        // A slot with no stored size reads back as 20.
        return TorusPrefs.GetInt(KeySet("PlayerInventoryMaxSlot"), 20);
    }
    /// <summary>
    /// Appends addslotcount empty slot arrays to the stored inventory list. For example, 20
    /// existing entries plus 5 gives 25, with new indices 20 to 24.
    /// </summary>
    public void AddSlotData(int addslotcount)
    {
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerInventorySlotList"), string.Empty);
        // No stored list means nothing is appended, so InitSlotSaveData must have created the list
        // first.
        if (arrteststring.CompareTo(string.Empty) == 0)
        {

        }
        else
        {
            // The whole list is parsed, extended and written back as one string.
            JArray arrInventoryItemSlot = JArray.Parse(arrteststring);
            for (int i = 0; i < addslotcount; i++)
            {
                JArray itemslot = new JArray();
                arrInventoryItemSlot.Add(itemslot);
            }
            TorusPrefs.SetString(KeySet("PlayerInventorySlotList"), arrInventoryItemSlot.ToString());
            TorusPrefs.Save(false);
        }
    }
    /// <summary>
    /// Creates the inventory list only when none is stored. Each slot is an empty JSON array, which
    /// SetItemSlot later fills with at most one item object.
    /// </summary>
    public void InitSlotSaveData(int slotcount)
    {
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerInventorySlotList"), string.Empty);
        if (arrteststring.CompareTo(string.Empty) == 0)
        {
            // With slotcount 3 the stored text holds [[],[],[]], one empty array per slot.
            JArray arrInventoryItemSlot = new JArray();
            for (int i = 0; i < slotcount; i++)
            {
                JArray itemslot = new JArray();
                arrInventoryItemSlot.Add(itemslot);
            }
            TorusPrefs.SetString(KeySet("PlayerInventorySlotList"), arrInventoryItemSlot.ToString());
            TorusPrefs.Save(false);
        }
        else
        {
            // An existing list is kept as it is, so its length does not follow slotcount. The
            // stored text is still parsed, so malformed JSON raises an exception here.
            JArray arrInventoryItemSlot = JArray.Parse(arrteststring);
        }

    }
    /// <summary>
    /// Rewrites one inventory slot in the stored list, replacing it with an array that holds the
    /// slot's item object or nothing.
    /// </summary>
    public void SetItemSlot(int slotindex, InventorySlot slot)
    {
        JArray itemslot = new JArray();
        // A slot with no items leaves itemslot empty, and GetAllItem skips it on load.
        if (slot.GetItemCount() > 0)
        {
            BaseItem orignitem = (BaseItem)slot.GetItem();

            JObject jobectitem = new JObject();
            // One object describes the whole stack; ItemCount tells GetAllItem how many times to
            // load it.
            jobectitem.Add("ItemCount", slot.GetItemCount());

            jobectitem.Add("ItemGUID", orignitem.ItemGUID);
            jobectitem.Add("ObtainGUID", orignitem.ObtainGUID);
            jobectitem.Add("ItemName", orignitem.ItemName);
            // The expiry is saved as DateTime.ToString text, which is culture-dependent.
            jobectitem.Add("ExpiredDate", orignitem.ExpiredDate.ToString());

            // Only 장비아이템 items get the stat fields below; other items keep just the common fields
            // above.
            if (orignitem.BaseItemType == BASEITEMTYPE.장비아이템)
            {
                EquipItemInfo equip = (EquipItemInfo)orignitem;

                // The dotted names are literal property names in a flat object, not nested
                // objects. GetAllItem passes the whole object to LoadItemData, so these names must
                // match what that method reads.
                jobectitem.Add("Dan",equip.Dan);
                jobectitem.Add("Reinforce", equip.Reinforce);

                jobectitem.Add("BaseStatsRandomRate.WeaponATKSpeed", equip.BaseStatsRandomRate.WeaponATKSpeed);
                jobectitem.Add("BaseStatsRandomRate.ATKSpeedRate", equip.BaseStatsRandomRate.ATKSpeedRate);
                jobectitem.Add("BaseStatsRandomRate.DEF", equip.BaseStatsRandomRate.DEF);
                jobectitem.Add("BaseStatsRandomRate.MagicDEF", equip.BaseStatsRandomRate.MagicDEF);
                jobectitem.Add("BaseStatsRandomRate.ATK", equip.BaseStatsRandomRate.ATK);
                jobectitem.Add("BaseStatsRandomRate.StumblePower", equip.BaseStatsRandomRate.StumblePower);
                jobectitem.Add("BaseStatsRandomRate.Weight", equip.BaseStatsRandomRate.Weight);
                jobectitem.Add("BaseStatsRandomRate.MPPerDan", equip.BaseStatsRandomRate.MPPerDan);
                jobectitem.Add("BaseStatsRandomRate.RecoveryMPPerDan_Rate", equip.BaseStatsRandomRate.RecoveryMPPerDan_Rate);
                jobectitem.Add("BaseStatsRandomRate.RecoverySPPerDan_Rate", equip.BaseStatsRandomRate.RecoverySPPerDan_Rate);
                jobectitem.Add("BaseStatsRandomRate.RecoveryHPPerDan_Rate", equip.BaseStatsRandomRate.RecoveryHPPerDan_Rate);

                // Special stat rates are written only from the 고급 tier up, and legend stat rates
                // only from the 레전드 tier up. This relies on the tiers being declared in rising
                // order within EQUIPITEMTYPE.
                if (equip.ItemType >= EQUIPITEMTYPE.고급아이템)
                {
                    jobectitem.Add("SpecialStatsRandomRate.STR", equip.SpecialStatsRandomRate.STR);
                    jobectitem.Add("SpecialStatsRandomRate.VIT", equip.SpecialStatsRandomRate.VIT);
                    jobectitem.Add("SpecialStatsRandomRate.DEX", equip.SpecialStatsRandomRate.DEX);
                    jobectitem.Add("SpecialStatsRandomRate.EVA", equip.SpecialStatsRandomRate.EVA);
                    jobectitem.Add("SpecialStatsRandomRate.ACC", equip.SpecialStatsRandomRate.ACC);
                    jobectitem.Add("SpecialStatsRandomRate.CriticalChance", equip.SpecialStatsRandomRate.CriticalChance);
                    jobectitem.Add("SpecialStatsRandomRate.CriticalDamage", equip.SpecialStatsRandomRate.CriticalDamage);
                    jobectitem.Add("SpecialStatsRandomRate.DEF", equip.SpecialStatsRandomRate.DEF);
                    jobectitem.Add("SpecialStatsRandomRate.MagicDEF", equip.SpecialStatsRandomRate.MagicDEF);
                    jobectitem.Add("SpecialStatsRandomRate.HP", equip.SpecialStatsRandomRate.HP);
                    jobectitem.Add("SpecialStatsRandomRate.MP", equip.SpecialStatsRandomRate.MP);
                    jobectitem.Add("SpecialStatsRandomRate.ATK", equip.SpecialStatsRandomRate.ATK);
                    jobectitem.Add("SpecialStatsRandomRate.SP", equip.SpecialStatsRandomRate.SP);
                    jobectitem.Add("SpecialStatsRandomRate.RecoveryMP", equip.SpecialStatsRandomRate.RecoveryMP);
                    jobectitem.Add("SpecialStatsRandomRate.RecoveryHP", equip.SpecialStatsRandomRate.RecoveryHP);
                    jobectitem.Add("SpecialStatsRandomRate.RecoverySP", equip.SpecialStatsRandomRate.RecoverySP);
                    jobectitem.Add("SpecialStatsRandomRate.MoveSpeedRate", equip.SpecialStatsRandomRate.MoveSpeedRate);
                    jobectitem.Add("SpecialStatsRandomRate.ATKSpeedRate", equip.SpecialStatsRandomRate.ATKSpeedRate);
                }
                if (equip.ItemType >= EQUIPITEMTYPE.레전드아이템)
                {
                    jobectitem.Add("LegendStatsRandomRate.STR", equip.LegendStatsRandomRate.STR);
                    jobectitem.Add("LegendStatsRandomRate.VIT", equip.LegendStatsRandomRate.VIT);
                    jobectitem.Add("LegendStatsRandomRate.DEX", equip.LegendStatsRandomRate.DEX);
                    jobectitem.Add("LegendStatsRandomRate.EVA", equip.LegendStatsRandomRate.EVA);
                    jobectitem.Add("LegendStatsRandomRate.ACC", equip.LegendStatsRandomRate.ACC);
                    jobectitem.Add("LegendStatsRandomRate.CriticalChance", equip.LegendStatsRandomRate.CriticalChance);
                    jobectitem.Add("LegendStatsRandomRate.CriticalDamage", equip.LegendStatsRandomRate.CriticalDamage);
                    jobectitem.Add("LegendStatsRandomRate.DEF", equip.LegendStatsRandomRate.DEF);
                    jobectitem.Add("LegendStatsRandomRate.MagicDEF", equip.LegendStatsRandomRate.MagicDEF);
                    jobectitem.Add("LegendStatsRandomRate.HP", equip.LegendStatsRandomRate.HP);
                    jobectitem.Add("LegendStatsRandomRate.MP", equip.LegendStatsRandomRate.MP);
                    jobectitem.Add("LegendStatsRandomRate.ATK", equip.LegendStatsRandomRate.ATK);
                    jobectitem.Add("LegendStatsRandomRate.SP", equip.LegendStatsRandomRate.SP);
                    jobectitem.Add("LegendStatsRandomRate.RecoveryMP", equip.LegendStatsRandomRate.RecoveryMP);
                    jobectitem.Add("LegendStatsRandomRate.RecoveryHP", equip.LegendStatsRandomRate.RecoveryHP);
                    jobectitem.Add("LegendStatsRandomRate.RecoverySP", equip.LegendStatsRandomRate.RecoverySP);
                    jobectitem.Add("LegendStatsRandomRate.DrainHPperHit", equip.LegendStatsRandomRate.DrainHPperHit);
                    jobectitem.Add("LegendStatsRandomRate.DrainMPperHit", equip.LegendStatsRandomRate.DrainMPperHit);
                    jobectitem.Add("LegendStatsRandomRate.DrainSPperHit", equip.LegendStatsRandomRate.DrainSPperHit);
                    jobectitem.Add("LegendStatsRandomRate.ATKSpeedRate", equip.LegendStatsRandomRate.ATKSpeedRate);
                }

                // The tier is stored as its integer value, so renumbering EQUIPITEMTYPE would
                // change the meaning of saved items.
                jobectitem.Add("ItemType", (int)equip.ItemType);
                // Each select list is serialised to a JSON string and stored as a string value
                // inside this object, so it is encoded twice.
                jobectitem.Add("SpecialStatSelectList", Newtonsoft.Json.JsonConvert.SerializeObject(equip.SpecialStatSelectList));
                jobectitem.Add("LegendStatSelectList", Newtonsoft.Json.JsonConvert.SerializeObject(equip.LegendStatSelectList));
            }

            itemslot.Add(jobectitem);
        }
        // The list must already exist, through InitSlotSaveData, or parsing the empty default
        // fails.
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerInventorySlotList"), string.Empty);

        JArray arrInventoryItemSlot = JArray.Parse(arrteststring);
        // slotindex must already be inside the stored list, which InitSlotSaveData and AddSlotData
        // size.
        arrInventoryItemSlot[slotindex] = itemslot;


        TorusPrefs.SetString(KeySet("PlayerInventorySlotList"), arrInventoryItemSlot.ToString());
        TorusPrefs.Save(false);
    }

    /// <summary>
    /// Rebuilds the player's inventory from the stored list: each non-empty slot's item is cloned
    /// from its template and loaded into the slot with the same index.
    /// </summary>
    public void GetAllItem()
    {
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerInventorySlotList"), string.Empty);
        JArray arrInventoryItemSlot = JArray.Parse(arrteststring);

        for (int i = 0; i < arrInventoryItemSlot.Count; i++)
        {
            // Empty slot arrays, written for slots with no items, have no values and are skipped.
            if (arrInventoryItemSlot[i].HasValues == true)
            {
                JArray itemslotarr = JArray.Parse(arrInventoryItemSlot[i].ToString());
                for (int j = 0; j < itemslotarr.Count; j++)
                {
                    if (itemslotarr[j].HasValues == true)
                    {
                        JObject jitem = JObject.Parse(itemslotarr[j].ToString());
                        // The template is looked up by the saved ItemGUID. The other saved common
                        // fields are not read on this path.
                        BaseItem orignitem = ItemDropManager.instance.GetItemInfo(jitem["ItemGUID"].Value<string>());

                        if (orignitem.BaseItemType == BASEITEMTYPE.장비아이템)
                        {
                            // Instantiate makes a separate copy, so the saved stats are written
                            // onto the copy rather than onto the shared template.
                            EquipItemInfo item = (EquipItemInfo)Instantiate(orignitem);

                            // The saved object restores the equipment's per-item data, such as
                            // Dan, Reinforce and the random stat rates.
                            item.LoadItemData(jitem);

                            int itemcount = jitem["ItemCount"].Value<int>();
                            // The same instance is passed to LoadItem once per counted item: a
                            // stack of 3 calls LoadItem three times with one object and slot index
                            // i.
                            for (int c = 0; c < itemcount; c++)
                            {
                                InventorySystemManager.instance.mPlayerInventory.LoadItem(item, i);
                            }
                        }
                        else
                        {
                            // For non-equipment items only ItemCount is read back; the copy
                            // carries the template's own values.
                            BaseItem item = (BaseItem)Instantiate(orignitem);

                            int itemcount = jitem["ItemCount"].Value<int>();
                            for (int c = 0; c < itemcount; c++)
                            {
                                InventorySystemManager.instance.mPlayerInventory.LoadItem(item, i);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Creates the equipment list only when none is stored, as one empty array per part. slotcount
    /// must be larger than every EQUIPPARTS value cast to int, because SetEquipItem writes at those
    /// indices.
    /// </summary>
    public void InitEquipSaveData(int slotcount)
    {
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerEquipData"), string.Empty);
        if (arrteststring.CompareTo(string.Empty) == 0)
        {
            JArray arrEquipdata = new JArray();
            for (int i = 0; i < slotcount; i++)
            {
                JArray slot = new JArray();
                arrEquipdata.Add(slot);
            }

            TorusPrefs.SetString(KeySet("PlayerEquipData"), arrEquipdata.ToString());
            TorusPrefs.Save(false);
        }
        else
        {
            // A stored list is kept as it is, but it is still parsed, so malformed JSON raises an
            // exception here.
            JArray arrEquipdata = JArray.Parse(arrteststring);
        }

    }
    // '유저 장착 아이템'
    public void SetEquipItem()
    {
        // Rewrites the saved arrays of every equipment part in mItemPartsDic. It needs
        // InitEquipSaveData to have created the list.
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerEquipData"), string.Empty);
        JArray arrEquipdata = JArray.Parse(arrteststring);


        // Each part maps to an array of positions, and the saved array keeps the same positions in
        // the same order.
        Dictionary<EQUIPPARTS, EquipItemInfo[]> itemlist = PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic;
        foreach (var key in itemlist.Keys)
        {
            JArray keyarr = new JArray();
            for (int i = 0; i < itemlist[key].Length; i++)
            {
                BaseItem item = itemlist[key][i];

                JObject savedata = new JObject();
                // A null position is saved as an empty object, which has no values and is skipped
                // by LoadEquipItem, so positions stay aligned without storing an item.
                if (item != null)
                {
                    savedata.Add("ItemGUID", item.ItemGUID);
                    savedata.Add("ObtainGUID", item.ObtainGUID);
                    savedata.Add("ItemName", item.ItemName);
                    savedata.Add("ExpiredDate", item.ExpiredDate.ToString());

                    if (item.BaseItemType == BASEITEMTYPE.장비아이템)
                    {
                        EquipItemInfo equip = (EquipItemInfo)item;

                        savedata.Add("Dan", equip.Dan);
                        savedata.Add("Reinforce", equip.Reinforce);

                        savedata.Add("BaseStatsRandomRate.WeaponATKSpeed", equip.BaseStatsRandomRate.WeaponATKSpeed);
                        savedata.Add("BaseStatsRandomRate.ATKSpeedRate", equip.BaseStatsRandomRate.ATKSpeedRate);
                        savedata.Add("BaseStatsRandomRate.DEF", equip.BaseStatsRandomRate.DEF);
                        savedata.Add("BaseStatsRandomRate.MagicDEF", equip.BaseStatsRandomRate.MagicDEF);
                        savedata.Add("BaseStatsRandomRate.ATK", equip.BaseStatsRandomRate.ATK);
                        savedata.Add("BaseStatsRandomRate.StumblePower", equip.BaseStatsRandomRate.StumblePower);
                        savedata.Add("BaseStatsRandomRate.Weight", equip.BaseStatsRandomRate.Weight);
                        savedata.Add("BaseStatsRandomRate.MPPerDan", equip.BaseStatsRandomRate.MPPerDan);
                        savedata.Add("BaseStatsRandomRate.RecoveryMPPerDan_Rate", equip.BaseStatsRandomRate.RecoveryMPPerDan_Rate);
                        savedata.Add("BaseStatsRandomRate.RecoverySPPerDan_Rate", equip.BaseStatsRandomRate.RecoverySPPerDan_Rate);
                        savedata.Add("BaseStatsRandomRate.RecoveryHPPerDan_Rate", equip.BaseStatsRandomRate.RecoveryHPPerDan_Rate);

                        if(equip.ItemType >= EQUIPITEMTYPE.고급아이템)
                        {
                            savedata.Add("SpecialStatsRandomRate.STR", equip.SpecialStatsRandomRate.STR);
                            savedata.Add("SpecialStatsRandomRate.VIT", equip.SpecialStatsRandomRate.VIT);
                            savedata.Add("SpecialStatsRandomRate.DEX", equip.SpecialStatsRandomRate.DEX);
                            savedata.Add("SpecialStatsRandomRate.EVA", equip.SpecialStatsRandomRate.EVA);
                            savedata.Add("SpecialStatsRandomRate.ACC", equip.SpecialStatsRandomRate.ACC);
                            savedata.Add("SpecialStatsRandomRate.CriticalChance", equip.SpecialStatsRandomRate.CriticalChance);
                            savedata.Add("SpecialStatsRandomRate.CriticalDamage", equip.SpecialStatsRandomRate.CriticalDamage);
                            savedata.Add("SpecialStatsRandomRate.DEF", equip.SpecialStatsRandomRate.DEF);
                            savedata.Add("SpecialStatsRandomRate.MagicDEF", equip.SpecialStatsRandomRate.MagicDEF);
                            savedata.Add("SpecialStatsRandomRate.HP", equip.SpecialStatsRandomRate.HP);
                            savedata.Add("SpecialStatsRandomRate.MP", equip.SpecialStatsRandomRate.MP);
                            savedata.Add("SpecialStatsRandomRate.ATK", equip.SpecialStatsRandomRate.ATK);
                            savedata.Add("SpecialStatsRandomRate.SP", equip.SpecialStatsRandomRate.SP);
                            savedata.Add("SpecialStatsRandomRate.RecoveryMP", equip.SpecialStatsRandomRate.RecoveryMP);
                            savedata.Add("SpecialStatsRandomRate.RecoveryHP", equip.SpecialStatsRandomRate.RecoveryHP);
                            savedata.Add("SpecialStatsRandomRate.RecoverySP", equip.SpecialStatsRandomRate.RecoverySP);
                            savedata.Add("SpecialStatsRandomRate.MoveSpeedRate", equip.SpecialStatsRandomRate.MoveSpeedRate);
                            savedata.Add("SpecialStatsRandomRate.ATKSpeedRate", equip.SpecialStatsRandomRate.ATKSpeedRate);
                        }
                        if (equip.ItemType >= EQUIPITEMTYPE.레전드아이템)
                        {
                            savedata.Add("LegendStatsRandomRate.STR", equip.LegendStatsRandomRate.STR);
                            savedata.Add("LegendStatsRandomRate.VIT", equip.LegendStatsRandomRate.VIT);
                            savedata.Add("LegendStatsRandomRate.DEX", equip.LegendStatsRandomRate.DEX);
                            savedata.Add("LegendStatsRandomRate.EVA", equip.LegendStatsRandomRate.EVA);
                            savedata.Add("LegendStatsRandomRate.ACC", equip.LegendStatsRandomRate.ACC);
                            savedata.Add("LegendStatsRandomRate.CriticalChance", equip.LegendStatsRandomRate.CriticalChance);
                            savedata.Add("LegendStatsRandomRate.CriticalDamage", equip.LegendStatsRandomRate.CriticalDamage);
                            savedata.Add("LegendStatsRandomRate.DEF", equip.LegendStatsRandomRate.DEF);
                            savedata.Add("LegendStatsRandomRate.MagicDEF", equip.LegendStatsRandomRate.MagicDEF);
                            savedata.Add("LegendStatsRandomRate.HP", equip.LegendStatsRandomRate.HP);
                            savedata.Add("LegendStatsRandomRate.MP", equip.LegendStatsRandomRate.MP);
                            savedata.Add("LegendStatsRandomRate.ATK", equip.LegendStatsRandomRate.ATK);
                            savedata.Add("LegendStatsRandomRate.SP", equip.LegendStatsRandomRate.SP);
                            savedata.Add("LegendStatsRandomRate.RecoveryMP", equip.LegendStatsRandomRate.RecoveryMP);
                            savedata.Add("LegendStatsRandomRate.RecoveryHP", equip.LegendStatsRandomRate.RecoveryHP);
                            savedata.Add("LegendStatsRandomRate.RecoverySP", equip.LegendStatsRandomRate.RecoverySP);
                            savedata.Add("LegendStatsRandomRate.DrainHPperHit", equip.LegendStatsRandomRate.DrainHPperHit);
                            savedata.Add("LegendStatsRandomRate.DrainMPperHit", equip.LegendStatsRandomRate.DrainMPperHit);
                            savedata.Add("LegendStatsRandomRate.DrainSPperHit", equip.LegendStatsRandomRate.DrainSPperHit);
                            savedata.Add("LegendStatsRandomRate.ATKSpeedRate", equip.LegendStatsRandomRate.ATKSpeedRate);
                        }

                        savedata.Add("ItemType", (int)equip.ItemType);
                        savedata.Add("SpecialStatSelectList", Newtonsoft.Json.JsonConvert.SerializeObject(equip.SpecialStatSelectList));
                        savedata.Add("LegendStatSelectList", Newtonsoft.Json.JsonConvert.SerializeObject(equip.LegendStatSelectList));
                    }
                }

                keyarr.Add(savedata);
            }
            // The part's enum value is the array index. Parts absent from the dictionary keep
            // whatever was stored before.
            arrEquipdata[(int)key] = keyarr;
        }
        TorusPrefs.SetString(KeySet("PlayerEquipData"), arrEquipdata.ToString());

        TorusPrefs.Save(false);
    }
    // '유저 장착 아이템'
    public void LoadEquipItem()
    {
        // Equips each saved item again: it finds the template by GUID, clones it, restores its
        // data and hands it to mPlayerEquipments.
        string arrteststring = TorusPrefs.GetString(KeySet("PlayerEquipData"), string.Empty);
        JArray arrEquipdata = JArray.Parse(arrteststring);
        for (int i = 0; i < arrEquipdata.Count; i++)
        {
            if (arrEquipdata[i].HasValues == true)
            {
                JArray parts = JArray.Parse(arrEquipdata[i].ToString());
                for (int j = 0; j < parts.Count; j++)
                {
                    // Empty objects, written for null positions, are skipped.
                    if (parts[j].HasValues == true)
                    {
                        JObject jitem = JObject.Parse(parts[j].ToString());
                        BaseItem orignitem = ItemDropManager.instance.GetItemInfo(jitem["ItemGUID"].Value<string>());

                        // Only 장비아이템 entries are restored; any other saved entry is ignored here.
                        if (orignitem.BaseItemType == BASEITEMTYPE.장비아이템)
                        {
                            EquipItemInfo item = (EquipItemInfo)Instantiate(orignitem);
                            // The clone is placed under PlayerItemsParent so it sits with the
                            // player's other item objects in the hierarchy.
                            item.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

                            item.LoadItemData(jitem);
                            // The part comes from the restored item's own ItemParts, not from the
                            // array index i. The stored position j is not passed on.
                            PlayerManager.getInstance().mPlayerEquipments.EquipItem(item.ItemParts,item);
                        }
                    }
                }
            }
        }
    }
    // '마지막 마을'
    public void SetLastTown(MapData map)
    {
        // Only the map's prefab path is stored.
        TorusPrefs.SetString(KeySet("LastTown"), map.GetPrefabPath());
        TorusPrefs.Save(false);
    }
    public string GetLastTown()
    {
        // With no stored town, the fixed prefab path given here is returned.
        return TorusPrefs.GetString(KeySet("LastTown"), "MapPrefab/브라이튼 마을");
    }

    // '마지막 맵'
    public void SetLastMap(MapData map, Vector2 pos,float arrow)
    {
        // Position and arrow are saved together with the prefab path as one JSON object in a
        // single key.
        SaveLastMapData lastmap = new SaveLastMapData();
        lastmap.mPrefabPath = map.GetPrefabPath();

        // Debug.Break pauses the Editor when the path is shorter than 3 characters. The save still
        // goes ahead after the call.
        if (lastmap.mPrefabPath.Length < 3)
        {
            Debug.Break();
        }

        lastmap.x = pos.x;
        lastmap.y = pos.y;
        lastmap.arrow = (float)arrow;

        string json = JsonConvert.SerializeObject(lastmap);

        TorusPrefs.SetString(KeySet("LastMap"), json);
        TorusPrefs.Save(false);
    }
    public SaveLastMapData GetLastMap()
    {
        string json = TorusPrefs.GetString(KeySet("LastMap"), string.Empty);
        if (json.CompareTo(string.Empty) != 0)
        {
            SaveLastMapData lastmap = JsonConvert.DeserializeObject<SaveLastMapData>(json);
            return lastmap;
        }
        // null means this slot has no saved map, and callers must handle it.
        return null;
    }


    public bool isHasQuest()
    {
        // Any non-empty stored text counts, including "[]" written for an empty quest list.
        // QuestReset's empty string makes this return false.
        string arrteststring = TorusPrefs.GetString(KeySet("QuestBoardList"), string.Empty);
        if (arrteststring.CompareTo(string.Empty) == 0)
        {
            return false;
        }
        else
            return true;
    }
    public void SetQuestDataAll()
    {
        // Writes every quest in list order, so a stored index matches the same index in
        // mQuestInfoList for SetQuestData and GetQuestData.
        List<QuestInfo> questlist = QuestManager.instance.mQuestInfoList;
        JArray arraystring = new JArray();
        for (int i = 0; i < questlist.Count; i++)
        {
            JObject jobectitem = new JObject();
            jobectitem.Add("isClear", questlist[i].isClear);
            jobectitem.Add("mQuestType", (int)questlist[i].mQuestType);
            jobectitem.Add("Quest_MonsterGUID", questlist[i].Quest_MonsterGUID);
            jobectitem.Add("MaxGoalCount", questlist[i].MaxGoalCount);
            jobectitem.Add("CurrentGoalCount", questlist[i].CurrentGoalCount);
            jobectitem.Add("LimitRewardItemIndex", questlist[i].LimitRewardItemIndex);
            // The quest type is stored as its integer value, and GetQuestData casts it back.
            jobectitem.Add("LimitDay", questlist[i].LimitDay);

            arraystring.Add(jobectitem);
        }

        TorusPrefs.SetString(KeySet("QuestBoardList"), arraystring.ToString());
        TorusPrefs.Save(false);
    }
    public void SetQuestData(int index)
    {
        // Updates one stored quest in place. SetQuestDataAll must have written the list, and index
        // must lie within both it and mQuestInfoList.
        string arrteststring = TorusPrefs.GetString(KeySet("QuestBoardList"), string.Empty);
        List<QuestInfo> questlist = QuestManager.instance.mQuestInfoList;

        JArray arraystring = JArray.Parse(arrteststring);
        {
            int i = index;
            // Assigning through the indexer replaces each property's value on the existing object;
            // the other quests in the array are left untouched.
            arraystring[i]["isClear"] = questlist[i].isClear;
            arraystring[i]["mQuestType"] = (int)questlist[i].mQuestType;
            arraystring[i]["Quest_MonsterGUID"] = questlist[i].Quest_MonsterGUID;
            arraystring[i]["MaxGoalCount"] = questlist[i].MaxGoalCount;
            arraystring[i]["CurrentGoalCount"] = questlist[i].CurrentGoalCount;
            arraystring[i]["LimitRewardItemIndex"] = questlist[i].LimitRewardItemIndex;
            arraystring[i]["LimitDay"] = questlist[i].LimitDay;

            TorusPrefs.SetString(KeySet("QuestBoardList"), arraystring.ToString());
            Debug.Log("jarray Save : " + arraystring);
            TorusPrefs.Save(false);
        }
    }
    public void QuestReset()
    {
        // Stores an empty string, so isHasQuest returns false and GetQuestData asks for a refresh.
        // The save is called with true here.
        TorusPrefs.SetString(KeySet("QuestBoardList"), string.Empty);
        TorusPrefs.Save(true);
    }

    public bool GetQuestData()
    {
        // Copies saved quest state onto the existing QuestInfo objects by index and refreshes each
        // one's UI. It returns whether any quest was restored.
        string arrteststring = TorusPrefs.GetString(KeySet("QuestBoardList"), string.Empty);
        if (arrteststring.CompareTo(string.Empty) == 0)
        {
            // Only a missing or reset list sets isNeedRefresh; a stored empty array returns false
            // below without setting it.
            QuestManager.instance.isNeedRefresh = true;
            return false;
        }

        JArray arrInventoryItemSlot = JArray.Parse(arrteststring);
        if (arrInventoryItemSlot.Count > 0)
        {
            for (int i = 0; i < arrInventoryItemSlot.Count; i++)
            {
                // mQuestInfoList must hold at least as many entries as the stored array, since
                // index i is used in both.
                List<QuestInfo> questlist = QuestManager.instance.mQuestInfoList;
                Debug.Log("QuestInfo[" + i + "] : " + arrInventoryItemSlot[i].ToString());
                JObject jobectitem = JObject.Parse(arrInventoryItemSlot[i].ToString());

                questlist[i].isClear = jobectitem["isClear"].Value<bool>();
                questlist[i].mQuestType = (QUESTTYPE)jobectitem["mQuestType"].Value<int>();
                questlist[i].Quest_MonsterGUID = jobectitem["Quest_MonsterGUID"].Value<string>();
                questlist[i].MaxGoalCount = jobectitem["MaxGoalCount"].Value<int>();
                questlist[i].CurrentGoalCount = jobectitem["CurrentGoalCount"].Value<int>();
                questlist[i].LimitRewardItemIndex = jobectitem["LimitRewardItemIndex"].Value<int>();
                questlist[i].LimitDay = jobectitem["LimitDay"].Value<int>();
                // SetUI runs after all fields are assigned, so the UI for quest i sees the
                // restored values.
                questlist[i].SetUI(i);
            }
            return true;
        }
        return false;
    }



    // "링크포인트 해금"
    public void SetLinkPointUnlock(string guid)
    {
        // Unlocking stores 1 under a key built from the GUID. There is no setter for 0, so an
        // unlock stays until the key is deleted.
        TorusPrefs.SetInt(KeySet(string.Format("LinkPointUnlock_{0}", guid)), 1);
        TorusPrefs.Save(false);
    }
    public int GetLinkPointUnlock(string guid)
    {
        // Returns 1 for an unlocked point and 0 for one never stored.
        return TorusPrefs.GetInt(KeySet(string.Format("LinkPointUnlock_{0}", guid)), 0);
    }

    public void SetLastHPMPSP(bool forceSave = false)
    {
        // All three current values are written before one Save call, and forceSave is passed
        // straight to TorusPrefs.Save.
        TorusPrefs.SetDouble(KeySet("LastHP"), PlayerManager.getInstance().CurrentHP);
        TorusPrefs.SetDouble(KeySet("LastMP"), PlayerManager.getInstance().CurrentMP);
        TorusPrefs.SetDouble(KeySet("LastSP"), PlayerManager.getInstance().CurrentSP);

        TorusPrefs.Save(forceSave);
    }
    public void GetLastHPMPSP()
    {
        // With no stored value, the player's total is used, so a fresh slot starts at full HP, MP
        // and SP.
        double value = TorusPrefs.GetDouble(KeySet("LastHP"), PlayerManager.getInstance().TotalHP);
        // HP is raised to at least 1, so a stored 0 loads as 1. MP and SP get no such floor.
        PlayerManager.getInstance().CurrentHP = Math.Max(1,value);

        value = TorusPrefs.GetDouble(KeySet("LastMP"), PlayerManager.getInstance().TotalMP);
        PlayerManager.getInstance().CurrentMP = value;

        value = TorusPrefs.GetDouble(KeySet("LastSP"), PlayerManager.getInstance().TotalSP);
        PlayerManager.getInstance().CurrentSP = value;

        // Called with zero only after all three values are in place.
        PlayerManager.getInstance().AddHP(0,false);
    }
    //"보스 리젠"
    public void SetBossGenTime(string guid, DateTime addtime)
    {
        // Stores the time passed in as DateTime.ToString text.
        TorusPrefs.SetString(KeySet(string.Format("BossGen_{0}", guid)), addtime.ToString());
        TorusPrefs.Save(false);
    }
    public bool GetBossGenTime(string guid)
    {
        // "0" means no time was ever stored for this boss.
        string stringTiem = TorusPrefs.GetString(KeySet(string.Format("BossGen_{0}", guid)), "0");

        if(stringTiem.CompareTo("0") == 0)
        {
            return true;
        }

        // Unlike ParseConnectTime, DateTime.Parse throws when the stored text cannot be read in
        // the current culture.
        DateTime gentime = DateTime.Parse(stringTiem);
        int compare = DateTime.Compare(gentime, TorusTimeManager.instance.mCurrentTime);

        Debug.Log(compare);

        // Only a stored time strictly earlier than TorusTimeManager's current time returns true.
        // For example, stored 10:00 against current 10:05 gives a negative Compare result, so the
        // boss may appear; an equal time returns false.
        if (compare < 0)
        {
            return true;
        }

        return false;
    }

    public bool GetBossAlreadyDie(string guid)
    {
        // Looks only at whether any time is stored under this GUID; it does not compare against
        // the clock as GetBossGenTime does.
        string stringTiem = TorusPrefs.GetString(KeySet(string.Format("BossGen_{0}", guid)), "0");

        if (stringTiem.CompareTo("0") == 0)
        {
            return false;
        }

        return true;
    }

    // '유저 소모 버프 아이템'
    public void SetExpendabilityBuffItem(string guid, DateTime expiredtime)
    {
        // Stores the expiry under a key built from the buff item's GUID.
        TorusPrefs.SetString(KeySet(string.Format("ExpendabilityBuffItem_{0}", guid)), expiredtime.ToString());
        TorusPrefs.Save(false);
    }
    public void GetExpendabilityBuffItem(string guid, ExpendabilityBuffItemInfo buffitem)
    {
        // Nothing happens when no expiry is stored or when it has already passed.
        string stringTiem = TorusPrefs.GetString(KeySet(string.Format("ExpendabilityBuffItem_{0}", guid)), "0");

        if (stringTiem.CompareTo("0") != 0)
        {
            DateTime expiredExpendabilityBuffItemTime = DateTime.Parse(stringTiem);
            // The same DateTime.Parse rules apply here, so unreadable stored text throws.
            int compare = DateTime.Compare(expiredExpendabilityBuffItemTime, TorusTimeManager.instance.mCurrentTime);

            // The buff is restored only while its expiry is later than TorusTimeManager's current
            // time.
            if (compare > 0)
            {
                // The saved expiry replaces the buff's own before it is registered with
                // PlayerManager and shown as an icon by MainSystem.
                buffitem.buff.ExpiredTime = expiredExpendabilityBuffItemTime;
                PlayerManager.getInstance().AddExpendabilityBuff(guid, buffitem.buff);
                MainSystem.instance.AddActPassiveIcon_ExpendabilityBuff(buffitem);
            }
        }
    }

    // '보이스 트리거'
    public void SetVoiceTrigger(string key)
    {
        // The caller's key is used as it is, with only the slot prefix, so it shares one key space
        // with SetStoryBook and SetTutorial; the same string passed to two of them points to one
        // flag.
        TorusPrefs.SetBool(KeySet(key), true);
        TorusPrefs.Save(false);
    }
    public bool GetVoiceTrigger(string key)
    {
        // A trigger never set reads as false.
        return TorusPrefs.GetBool(KeySet(key), false);
    }


    // '리콜 포인트'
    public void AddRecallPoint(string mapname)
    {
        // Marks the map as a recall point; there is no method here that clears the flag.
        TorusPrefs.SetBool(KeySet(string.Format("RecallPoint_{0}", mapname)), true);
        TorusPrefs.Save(false);
    }
    public bool GetRecallPoint(string mapname)
    {
        // A map never added reads as false.
        return TorusPrefs.GetBool(KeySet(string.Format("RecallPoint_{0}", mapname)), false);
    }

    // '사운드 세팅 BGM'
    public void SetSetting_BGM(bool isOn)
    {
        // Sound settings also go through KeySet, so each save slot keeps its own values.
        TorusPrefs.SetBool(KeySet(string.Format("isBGM")), isOn);
        TorusPrefs.Save(false);
    }

    public bool GetSetting_BGM()
    {
        // BGM is on by default when nothing is stored.
        return TorusPrefs.GetBool(KeySet(string.Format("isBGM")), true);
    }

    // '사운드 세팅 효과음'
    public void SetSetting_SFX(bool isOn)
    {
        // Stored like the BGM setting, under its own key.
        TorusPrefs.SetBool(KeySet(string.Format("isSFX")), isOn);
        TorusPrefs.Save(false);
    }

    public bool GetSetting_SFX()
    {
        // Effects are on by default.
        return TorusPrefs.GetBool(KeySet(string.Format("isSFX")), true);
    }

    // '사운드 세팅 보이스'
    public void SetSetting_Voice(bool isOn)
    {
        // Stored like the BGM setting, under its own key.
        TorusPrefs.SetBool(KeySet(string.Format("isVoice")), isOn);
        TorusPrefs.Save(false);
    }

    public bool GetSetting_Voice()
    {
        // Voice is on by default.
        return TorusPrefs.GetBool(KeySet(string.Format("isVoice")), true);
    }

    public void SetStoryBook(string key)
    {
        // Uses the raw key with only the slot prefix, in the same key space as voice triggers and
        // tutorials.
        TorusPrefs.SetBool(KeySet(key), true);
        TorusPrefs.Save(false);
    }
    public bool GetStoryBook(string key)
    {
        // Unset story entries read as false.
        return TorusPrefs.GetBool(KeySet(key), false);
    }

    public void SetTutorial(string key)
    {
        TorusPrefs.SetBool(KeySet(key), true);
        // Unlike the other flag setters, this one calls Save with true.
        TorusPrefs.Save(true);
    }
    public bool GetTutorial(string key)
    {
        // Unset tutorial keys read as false.
        return TorusPrefs.GetBool(KeySet(key), false);
    }

}
