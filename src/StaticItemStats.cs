/*
 * Holds per-item stat growth settings as static ItemStatUpBase fields in base, special and legend
 * sets, and each set is filled by its own Load method. Every field is null until its Load method
 * has run. The values use the anti-cheat library's obscured types, which keep them masked in
 * memory.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ItemStatUpBase
{
    public ObscuredDouble UpValue;
    public ObscuredInt PerDan;
    public ObscuredDouble Minimum;

    /// <summary>
    /// Minimum always starts at 0 here, and callers set it afterwards where needed.
    /// </summary>
    public ItemStatUpBase(ObscuredDouble UpValue, ObscuredInt PerDan)
    {
        this.UpValue = UpValue;
        this.PerDan = PerDan;
        this.Minimum = 0;
    }
    /// <summary>
    /// Lets a plain number be assigned to a stat field: 3.0f widens to double and becomes UpValue
    /// 3, PerDan 1, Minimum 0. Each assignment builds a new object, so a reference taken before a
    /// Load call keeps the old values.
    /// </summary>
    public static implicit operator ItemStatUpBase(double value)
    {
        return new ItemStatUpBase(value, 1);
    }
}

public class StaticItemStats
{
    public static ItemStatUpBase BaseStat_UP_투구_DEF;
    public static ItemStatUpBase BaseStat_UP_투구_MagicDEF;
    
    public static ItemStatUpBase BaseStat_UP_상의_DEF;
    public static ItemStatUpBase BaseStat_UP_하의_DEF;
    public static ItemStatUpBase BaseStat_UP_신발_DEF;
    public static ItemStatUpBase BaseStat_UP_장갑_DEF;

    public static ItemStatUpBase BaseStat_UP_팔찌_MagicDEF;
    public static ItemStatUpBase BaseStat_UP_아뮬렛_MagicDEF;

    public static ItemStatUpBase BaseStat_UP_무기_ATK;
    public static ItemStatUpBase BaseStat_UP_무기_StumblePower;
    public static ItemStatUpBase BaseStat_UP_무기_Weight;

    public static ItemStatUpBase SpecialStat_UP_STR;
    public static ItemStatUpBase SpecialStat_UP_VIT;
    public static ItemStatUpBase SpecialStat_UP_DEX;
    public static ItemStatUpBase SpecialStat_UP_EVA;
    public static ItemStatUpBase SpecialStat_UP_ACC;
    public static ItemStatUpBase SpecialStat_UP_CriticalChance;
    public static ItemStatUpBase SpecialStat_UP_CriticalDamage;
    public static ItemStatUpBase SpecialStat_UP_DEF;
    public static ItemStatUpBase SpecialStat_UP_MagicDEF;
    public static ItemStatUpBase SpecialStat_UP_HP;
    public static ItemStatUpBase SpecialStat_UP_MP;
    public static ItemStatUpBase SpecialStat_UP_ATK;
    public static ItemStatUpBase SpecialStat_UP_SP;
    public static ItemStatUpBase SpecialStat_UP_RecoveryMP;
    public static ItemStatUpBase SpecialStat_UP_RecoveryHP;
    public static ItemStatUpBase SpecialStat_UP_RecoverySP;
    public static ItemStatUpBase SpecialStat_UP_MoveSpeedRate;
    public static ItemStatUpBase SpecialStat_UP_ATKSpeedRate;

    public static ItemStatUpBase LegendStat_UP_STR;
    public static ItemStatUpBase LegendStat_UP_VIT;
    public static ItemStatUpBase LegendStat_UP_DEX;
    public static ItemStatUpBase LegendStat_UP_EVA;
    public static ItemStatUpBase LegendStat_UP_ACC;
    public static ItemStatUpBase LegendStat_UP_CriticalChance;
    public static ItemStatUpBase LegendStat_UP_CriticalDamage;
    public static ItemStatUpBase LegendStat_UP_DEF;
    public static ItemStatUpBase LegendStat_UP_MagicDEF;
    public static ItemStatUpBase LegendStat_UP_HP;
    public static ItemStatUpBase LegendStat_UP_MP;
    public static ItemStatUpBase LegendStat_UP_ATK;
    public static ItemStatUpBase LegendStat_UP_SP;
    public static ItemStatUpBase LegendStat_UP_RecoveryMP;
    public static ItemStatUpBase LegendStat_UP_RecoveryHP;
    public static ItemStatUpBase LegendStat_UP_RecoverySP;
    public static ItemStatUpBase LegendStat_UP_DrainHPperHit;
    public static ItemStatUpBase LegendStat_UP_DrainMPperHit;
    public static ItemStatUpBase LegendStat_UP_DrainSPperHit;
    public static ItemStatUpBase LegendStat_UP_ATKSpeedRate;

    /// <summary>
    /// Every member is static, so this instance carries no state of its own.
    /// </summary>
    public static StaticItemStats instance = new StaticItemStats();

    public static void LoadBaseStatUpData()
    {
        // Float literals here widen to double before the conversion, and every value used is
        // exactly representable, so nothing shifts.
        BaseStat_UP_투구_DEF = 3.0f;
        BaseStat_UP_투구_MagicDEF = 2.0f;
                    
        BaseStat_UP_상의_DEF = 7.0f;
        BaseStat_UP_하의_DEF = 6.0f;
        BaseStat_UP_신발_DEF = 2.0f;
        BaseStat_UP_장갑_DEF = 2.0f;
                    
        BaseStat_UP_팔찌_MagicDEF = 3.0f;
        BaseStat_UP_아뮬렛_MagicDEF = 5.0f;
                    
        BaseStat_UP_무기_ATK = 5.0;
        // Lines that set Minimum or PerDan must follow the assignment above. The assignment
        // replaces the whole object, which would wipe an earlier Minimum, and before the first
        // load the field is null.
        BaseStat_UP_무기_ATK.Minimum = 20f;
        BaseStat_UP_무기_StumblePower = 1.0;
        BaseStat_UP_무기_StumblePower.Minimum = 1f;
        BaseStat_UP_무기_Weight = 0.6;
        BaseStat_UP_무기_Weight.Minimum = 5f;

    }

    public static void LoadSpecialStatUpData()
    {
        // In this set, only STR and ATKSpeedRate change PerDan from 1, and only STR, MoveSpeedRate
        // and ATKSpeedRate get a nonzero Minimum.
        SpecialStat_UP_STR = 0.01;
        SpecialStat_UP_STR.PerDan = 10;
        SpecialStat_UP_STR.Minimum = 0.01;
        SpecialStat_UP_VIT = 0.05;
        SpecialStat_UP_DEX = 0.05;
        SpecialStat_UP_EVA = 0.07;
        SpecialStat_UP_ACC = 0.14;
        SpecialStat_UP_CriticalChance = 0.2;
        SpecialStat_UP_CriticalDamage = 0.25f;
        SpecialStat_UP_DEF = 1;
        SpecialStat_UP_MagicDEF = 0.5;
        SpecialStat_UP_HP = 2;
        SpecialStat_UP_MP = 0.7;
        SpecialStat_UP_ATK = 0.3;
        SpecialStat_UP_SP = 1;
        SpecialStat_UP_RecoveryMP = 0.02;
        SpecialStat_UP_RecoveryHP = 0.1;
        SpecialStat_UP_RecoverySP = 0.04;
        SpecialStat_UP_MoveSpeedRate = 0.1;
        SpecialStat_UP_MoveSpeedRate.Minimum = 2f;
        SpecialStat_UP_ATKSpeedRate = 0.1;
        SpecialStat_UP_ATKSpeedRate.PerDan = 2;
        SpecialStat_UP_ATKSpeedRate.Minimum = 2f;
    }

    public static void LoadLegendStatUpData()
    {
        // Many legend values are double the special ones (ACC goes from 0.14 to 0.28, DEF from 1
        // to 2), but not all. RecoveryHP stays 0.1, STR keeps 0.01 while PerDan goes from 10 to 5,
        // and ATKSpeedRate keeps the defaults PerDan 1 and Minimum 0.
        LegendStat_UP_STR = 0.01;
        LegendStat_UP_STR.PerDan = 5;
        LegendStat_UP_STR.Minimum = 0.01;
        LegendStat_UP_VIT = 0.1;
        LegendStat_UP_DEX = 0.1;
        LegendStat_UP_EVA = 0.14;
        LegendStat_UP_ACC = 0.28;
        LegendStat_UP_CriticalChance = 0.4;
        LegendStat_UP_CriticalDamage = 0.5f;
        LegendStat_UP_DEF = 2;
        LegendStat_UP_MagicDEF = 1;
        LegendStat_UP_HP = 3;
        LegendStat_UP_MP = 1.5;
        LegendStat_UP_ATK = 0.6;
        LegendStat_UP_SP = 2;
        LegendStat_UP_RecoveryMP = 0.04;
        LegendStat_UP_RecoveryHP = 0.1;
        LegendStat_UP_RecoverySP = 0.08;
        LegendStat_UP_DrainHPperHit = 0.04;
        LegendStat_UP_DrainMPperHit = 0.02;
        LegendStat_UP_DrainSPperHit = 0.05;
        LegendStat_UP_ATKSpeedRate = 0.1;
    }

}
