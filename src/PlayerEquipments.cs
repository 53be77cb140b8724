/*
 * Holds the player's equipped items per equipment part and derives combined stat totals from them.
 * The constructor loads static stat tables and creates one slot per part, with four for 반지.
 * EquipItem and UnEquipItem write those slots, and EquipItem hands back any item it displaces.
 * CalcedAllEquipItemStats resets the three result objects and the legend-option list, then sums
 * every equipped item into them, so it has to run again after any slot change for the totals to
 * match. RefreshEquipItemExpiredItem scans the slots for time-limited items and throws out each
 * one reported expired, recalculating the player after each.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEquipments
{
    /// <summary>
    /// Maps each part to a fixed-size slot array in which an empty slot is null. Array lengths are
    /// set once in the constructor and never resized, so slot indices stay stable.
    /// </summary>
    public Dictionary<EQUIPPARTS, EquipItemInfo[]> mItemPartsDic;

    //장착한 장비의 스탯을 계산한 Temp변수
    [HideInInspector]
    public BaseEquipItemStats BaseStatsResult;
    [HideInInspector]
    public SpecialEquipItemStats SpecialStatsResult;
    [HideInInspector]
    public LegendEquipItemStats LegendStatsResult;

    public PlayerEquipments()
    {
        // The three static stat tables are loaded before any slot exists, and every new instance
        // repeats these loads.
        StaticItemStats.LoadBaseStatUpData();
        StaticItemStats.LoadLegendStatUpData();
        StaticItemStats.LoadSpecialStatUpData();

        // Only the ten parts added below have keys, so any other EQUIPPARTS value passed to the
        // methods here throws KeyNotFoundException at the dictionary indexer.
        mItemPartsDic = new Dictionary<EQUIPPARTS, EquipItemInfo[]>();
        mItemPartsDic.Add(EQUIPPARTS.무기, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.상의, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.신발, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.아뮬렛, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.장갑, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.투구, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.팔찌, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.하의, new EquipItemInfo[1]);
        mItemPartsDic.Add(EQUIPPARTS.아바타, new EquipItemInfo[1]);
        // 반지 alone gets four slots, which is why the other methods treat this part separately from
        // the single-slot parts.
        mItemPartsDic.Add(EQUIPPARTS.반지, new EquipItemInfo[4]);

        // The result objects are created once and reused: CalcedAllEquipItemStats resets them in
        // place rather than replacing them, so any reference taken to them keeps seeing the latest
        // totals.
        BaseStatsResult = new BaseEquipItemStats();
        SpecialStatsResult = new SpecialEquipItemStats();
        LegendStatsResult = new LegendEquipItemStats();

        // Save data is sized by the number of names declared in EQUIPPARTS, one entry per enum
        // name rather than one per slot.
        SaveDataManager.instance.InitEquipSaveData(System.Enum.GetNames(typeof(EQUIPPARTS)).Length);
    }

    /// <summary>
    /// 장착한 아이템이 기간제일때 기간 만료 확인
    /// </summary>
    public void RefreshEquipItemExpiredItem()
    {
        // Equipped items are gathered into a separate list first, so the scan over the dictionary
        // finishes before any item is thrown out and its slots change.
        List<EquipItemInfo> listEquipItem = new List<EquipItemInfo>();
        foreach(EQUIPPARTS key in mItemPartsDic.Keys)
        {
            for(int i = 0; i < mItemPartsDic[key].Length; i++)
            {
                if (mItemPartsDic[key][i] != null)
                    listEquipItem.Add(mItemPartsDic[key][i]);
            }
        }

        for(int i = 0; i < listEquipItem.Count; i++)
        {
            // A true result from UpdateExpiredDate(true) is what triggers removal. Each removal
            // gets its own player recalculation and animation reset, so two expired items cause
            // two of each.
            if(listEquipItem[i].UpdateExpiredDate(true) == true)
            {
                InventoryUIManager.instance.ThrowItem_Equipments(listEquipItem[i]);
                
                PlayerManager.getInstance().CalcedPlayerBase();
                PlayerManager.getInstance().GetComponent<PlayerAnimation>().InitAnimation();
            }
        }
    }

    public void EquipItem()
    {

    }

    /// <summary>
    /// Reports whether the given part already holds an item with the same ItemGUID, compared
    /// through CompareTo equal to zero rather than by reference. Only that part's slots are
    /// checked, so the same GUID under another part is not found. info.ItemGUID is read only when a
    /// slot is occupied, so a null info on an empty part returns false without error.
    /// </summary>
    public bool EquipDuplicateCheck(EQUIPPARTS part, EquipItemInfo info)
    {
        for (int i = 0; i < mItemPartsDic[part].Length; i++)
        {
            if (mItemPartsDic[part][i] != null && mItemPartsDic[part][i].ItemGUID.CompareTo(info.ItemGUID) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Places info into the part's slots and returns the item it displaced, or null if nothing was
    /// displaced. For 반지 the first null slot is filled: with slots 0 and 1 taken and slot 2 free,
    /// info goes to slot 2 and null is returned. Only when all four are full is slot 0 overwritten
    /// and its old item returned. Other parts always overwrite slot 0 and return its previous
    /// occupant. No duplicate test is made here.
    /// </summary>
    public EquipItemInfo EquipItem(EQUIPPARTS part, EquipItemInfo info)
    {
        EquipItemInfo erase = null;
        if (part == EQUIPPARTS.반지)
        {
            // Stays true only when no free 반지 slot was found, which sends the flow to the
            // overwrite of slot 0 below.
            bool isEmpty = true;
            for (int i = 0; i < mItemPartsDic[part].Length; i++)
            {
                if (mItemPartsDic[part][i] == null)
                {
                    mItemPartsDic[part][i] = info;
                    isEmpty = false;
                    break;
                }
            }
            if (isEmpty)
            {
                erase = mItemPartsDic[part][0];
                mItemPartsDic[part][0] = info;
            }
        }
        else
        {
            erase = mItemPartsDic[part][0];
            mItemPartsDic[part][0] = info;
        }

        return erase;
    }

    /// <summary>
    /// For 반지, only the first slot whose reference equals info is cleared, and an info that is not
    /// found leaves all slots unchanged. For other parts, slot 0 is cleared whatever info is.
    /// </summary>
    public void UnEquipItem(EQUIPPARTS part, EquipItemInfo info)
    {
        if (part == EQUIPPARTS.반지)
        {
            for (int i = 0; i < mItemPartsDic[part].Length; i++)
            {
                if (mItemPartsDic[part][i] == info)
                {
                    mItemPartsDic[part][i] = null;
                    break;
                }
            }
        }
        else
        {
            mItemPartsDic[part][0] = null;
            Debug.Log("WTF : " + info);
        }
    }

    /// <summary>
    /// Rebuilds the three totals from scratch. The results and the legend options are reset first,
    /// because without the reset repeated calls would add the same items again. Base, special and
    /// legend stats of each non-반지 item are summed field by field, and the item's
    /// ExtraLegendStatsResult is added into the same legend totals.
    /// </summary>
    public void CalcedAllEquipItemStats()
    {
        BaseStatsResult.Init();
        SpecialStatsResult.Init();
        LegendStatsResult.Init();

        LegendOptionManager.instance.InitLegendOption();
        foreach (EQUIPPARTS key in mItemPartsDic.Keys)
        {
            var value = mItemPartsDic[key];
            if (value == null) continue;

            // 반지 items contribute only legend options and none of their stat fields. The continue
            // skips the stat-summing loop for this part.
            if (key == EQUIPPARTS.반지)
            {
                for(int i = 0; i < value.Length; i++)
                {
                    if (value[i] != null)
                    {
                        //반지는 고유옵션만 존재
                        LegendOptionManager.instance.AddLegendOption(value[i].UniqueOption.UniqueOption, null);
                    }
                }
                continue;
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != null)
                {
                    //Base
                    BaseStatsResult.WeaponATKSpeed += value[i].BaseStatsResult.WeaponATKSpeed;
                    BaseStatsResult.ATKSpeedRate += value[i].BaseStatsResult.ATKSpeedRate;
                    BaseStatsResult.DEF += value[i].BaseStatsResult.DEF;
                    BaseStatsResult.MagicDEF += value[i].BaseStatsResult.MagicDEF;
                    BaseStatsResult.ATK += value[i].BaseStatsResult.ATK;
                    BaseStatsResult.StumblePower += value[i].BaseStatsResult.StumblePower;

                    BaseStatsResult.Weight += value[i].BaseStatsResult.Weight;
                    BaseStatsResult.MPPerDan += value[i].BaseStatsResult.MPPerDan;
                    BaseStatsResult.RecoveryMPPerDan_Rate += value[i].BaseStatsResult.RecoveryMPPerDan_Rate;
                    BaseStatsResult.RecoverySPPerDan_Rate += value[i].BaseStatsResult.RecoverySPPerDan_Rate;
                    BaseStatsResult.RecoveryHPPerDan_Rate += value[i].BaseStatsResult.RecoveryHPPerDan_Rate;


                    //Special
                    SpecialStatsResult.STR += value[i].SpecialStatsResult.STR;
                    SpecialStatsResult.VIT += value[i].SpecialStatsResult.VIT;
                    SpecialStatsResult.DEX += value[i].SpecialStatsResult.DEX;
                    SpecialStatsResult.EVA += value[i].SpecialStatsResult.EVA;
                    SpecialStatsResult.ACC += value[i].SpecialStatsResult.ACC;

                    SpecialStatsResult.CriticalChance += value[i].SpecialStatsResult.CriticalChance;
                    SpecialStatsResult.CriticalDamage += value[i].SpecialStatsResult.CriticalDamage;
                    SpecialStatsResult.DEF += value[i].SpecialStatsResult.DEF;
                    SpecialStatsResult.MagicDEF += value[i].SpecialStatsResult.MagicDEF;
                    SpecialStatsResult.HP += value[i].SpecialStatsResult.HP;
                    SpecialStatsResult.MP += value[i].SpecialStatsResult.MP;

                    SpecialStatsResult.ATK += value[i].SpecialStatsResult.ATK;
                    SpecialStatsResult.SP += value[i].SpecialStatsResult.SP;
                    SpecialStatsResult.RecoveryMP += value[i].SpecialStatsResult.RecoveryMP;
                    SpecialStatsResult.RecoveryHP += value[i].SpecialStatsResult.RecoveryHP;
                    SpecialStatsResult.RecoverySP += value[i].SpecialStatsResult.RecoverySP;

                    SpecialStatsResult.MoveSpeedRate += value[i].SpecialStatsResult.MoveSpeedRate;
                    SpecialStatsResult.ATKSpeedRate += value[i].SpecialStatsResult.ATKSpeedRate;


                    //Legend
                    LegendStatsResult.STR += value[i].LegendStatsResult.STR;
                    LegendStatsResult.VIT += value[i].LegendStatsResult.VIT;
                    LegendStatsResult.DEX += value[i].LegendStatsResult.DEX;
                    LegendStatsResult.EVA += value[i].LegendStatsResult.EVA;
                    LegendStatsResult.ACC += value[i].LegendStatsResult.ACC;

                    LegendStatsResult.CriticalChance += value[i].LegendStatsResult.CriticalChance;
                    LegendStatsResult.CriticalDamage += value[i].LegendStatsResult.CriticalDamage;
                    LegendStatsResult.DEF += value[i].LegendStatsResult.DEF;
                    LegendStatsResult.MagicDEF += value[i].LegendStatsResult.MagicDEF;
                    LegendStatsResult.HP += value[i].LegendStatsResult.HP;
                    LegendStatsResult.MP += value[i].LegendStatsResult.MP;

                    LegendStatsResult.ATK += value[i].LegendStatsResult.ATK;
                    LegendStatsResult.SP += value[i].LegendStatsResult.SP;
                    LegendStatsResult.RecoveryMP += value[i].LegendStatsResult.RecoveryMP;
                    LegendStatsResult.RecoveryHP += value[i].LegendStatsResult.RecoveryHP;
                    LegendStatsResult.RecoverySP += value[i].LegendStatsResult.RecoverySP;

                    LegendStatsResult.DrainHPperHit += value[i].LegendStatsResult.DrainHPperHit;
                    LegendStatsResult.DrainMPperHit += value[i].LegendStatsResult.DrainMPperHit;
                    LegendStatsResult.DrainSPperHit += value[i].LegendStatsResult.DrainSPperHit;

                    LegendStatsResult.ATKSpeedRate += value[i].LegendStatsResult.ATKSpeedRate;

                    //추가 각성
                    LegendStatsResult.STR += value[i].ExtraLegendStatsResult.STR;
                    LegendStatsResult.VIT += value[i].ExtraLegendStatsResult.VIT;
                    LegendStatsResult.DEX += value[i].ExtraLegendStatsResult.DEX;
                    LegendStatsResult.EVA += value[i].ExtraLegendStatsResult.EVA;
                    LegendStatsResult.ACC += value[i].ExtraLegendStatsResult.ACC;

                    LegendStatsResult.CriticalChance += value[i].ExtraLegendStatsResult.CriticalChance;
                    LegendStatsResult.CriticalDamage += value[i].ExtraLegendStatsResult.CriticalDamage;
                    LegendStatsResult.DEF += value[i].ExtraLegendStatsResult.DEF;
                    LegendStatsResult.MagicDEF += value[i].ExtraLegendStatsResult.MagicDEF;
                    LegendStatsResult.HP += value[i].ExtraLegendStatsResult.HP;
                    LegendStatsResult.MP += value[i].ExtraLegendStatsResult.MP;

                    LegendStatsResult.ATK += value[i].ExtraLegendStatsResult.ATK;
                    LegendStatsResult.SP += value[i].ExtraLegendStatsResult.SP;
                    LegendStatsResult.RecoveryMP += value[i].ExtraLegendStatsResult.RecoveryMP;
                    LegendStatsResult.RecoveryHP += value[i].ExtraLegendStatsResult.RecoveryHP;
                    LegendStatsResult.RecoverySP += value[i].ExtraLegendStatsResult.RecoverySP;

                    LegendStatsResult.DrainHPperHit += value[i].ExtraLegendStatsResult.DrainHPperHit;
                    LegendStatsResult.DrainMPperHit += value[i].ExtraLegendStatsResult.DrainMPperHit;
                    LegendStatsResult.DrainSPperHit += value[i].ExtraLegendStatsResult.DrainSPperHit;

                    LegendStatsResult.ATKSpeedRate += value[i].ExtraLegendStatsResult.ATKSpeedRate;


                    // A non-반지 item registers its unique option only when its Length exceeds 1. 반지
                    // items above register theirs with no length test.
                    if (value[i].UniqueOption.UniqueOption.Length > 1)
                    {
                        LegendOptionManager.instance.AddLegendOption(value[i].UniqueOption.UniqueOption, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the slot array itself, not a copy, so a caller's writes change the equipped slots
    /// directly. Empty slots come back as null.
    /// </summary>
    public EquipItemInfo[] GetEquipedItem(EQUIPPARTS parts)
    {
        return mItemPartsDic[parts];
    }
}
