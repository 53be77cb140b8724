/*
 * Serializable stat containers for equipment items, meant to be edited in the Unity Inspector and
 * stored with item data. Each numeric stat is kept in an Anti-Cheat Toolkit obscured type, so the
 * value is held encoded in memory and converted implicitly on read and write. BaseEquipItemStats
 * holds base amounts, BaseEquipItemStatsFixed repeats the same field names as flags, and
 * SpecialEquipItemStats and LegendEquipItemStats hold larger bonus sets. Each class except the
 * option strings has an Init that returns every field to zero or false.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


#region [DB 아이템 격식]

/// <summary>
/// Base equipment amounts; Init sets all eleven fields, so an instance can be reused for a new item
/// without old values carrying over.
/// </summary>
[Serializable]
public class BaseEquipItemStats
{
    public ObscuredDouble WeaponATKSpeed;   // 무기 공속
    public ObscuredDouble ATKSpeedRate;     // 공격속도 (%)

    public ObscuredDouble DEF;
    public ObscuredDouble MagicDEF;

    // atk
    public ObscuredDouble ATK;              // 기본보다 증가하는 절대값
    // 경직력
    public ObscuredDouble StumblePower;     // 기본보다 증가하는 절대값

    // weight
    public ObscuredDouble Weight;           // 기본보다 증가하는 절대값

    /// <summary>
    /// The Header attribute only draws a label in the Inspector above MPPerDan; nothing in this
    /// class checks the rule it states.
    /// </summary>
    [Header("* 존재하면 1이상, 없으면 0으로")]
    // mp
    public ObscuredDouble MPPerDan;         // 추가로 올려주는 절대값

    // 모든 회복
    public ObscuredDouble RecoveryMPPerDan_Rate;
    public ObscuredDouble RecoverySPPerDan_Rate;
    public ObscuredDouble RecoveryHPPerDan_Rate;

    /// <summary>
    /// Assigning a literal goes through the obscured type's implicit conversion, so each field is
    /// re-encoded with a zero value rather than left in its default state.
    /// </summary>
    public void Init()
    {
        WeaponATKSpeed = 0;
        ATKSpeedRate = 0;

        DEF = 0;
        MagicDEF = 0;

        ATK = 0;
        StumblePower = 0;


        Weight = 0;

        MPPerDan = 0;

        RecoveryMPPerDan_Rate = 0;
        RecoverySPPerDan_Rate = 0;
        RecoveryHPPerDan_Rate = 0;
    }
};

/// <summary>
/// Mirrors BaseEquipItemStats field for field, with a bool in place of each double; a stat added to
/// one class has no counterpart in the other until it is added there by hand.
/// </summary>
[Serializable]
public class BaseEquipItemStatsFixed
{
    public ObscuredBool WeaponATKSpeed;   // 무기 공속
    public ObscuredBool ATKSpeedRate;     // 공격속도 (%)

    public ObscuredBool DEF;
    public ObscuredBool MagicDEF;

    // atk
    public ObscuredBool ATK;              // 기본보다 증가하는 절대값
    // 경직력
    public ObscuredBool StumblePower;     // 기본보다 증가하는 절대값

    // weight
    public ObscuredBool Weight;           // 기본보다 증가하는 절대값

    [Header("* 존재하면 1이상, 없으면 0으로")]
    // mp
    public ObscuredBool MPPerDan;         // 추가로 올려주는 절대값

    // 모든 회복s
    public ObscuredBool RecoveryMPPerDan_Rate;
    public ObscuredBool RecoverySPPerDan_Rate;
    public ObscuredBool RecoveryHPPerDan_Rate;

    /// <summary>
    /// Clears every flag, covering the same eleven fields in the same order as
    /// BaseEquipItemStats.Init.
    /// </summary>
    public void Init()
    {
        WeaponATKSpeed = false;
        ATKSpeedRate = false;

        DEF = false;
        MagicDEF = false;

        ATK = false;
        StumblePower = false;


        Weight = false;

        MPPerDan = false;

        RecoveryMPPerDan_Rate = false;
        RecoverySPPerDan_Rate = false;
        RecoveryHPPerDan_Rate = false;
    }
};



/// <summary>
/// Eighteen bonus stats; Init below resets every one of them.
/// </summary>
[Serializable]
public class SpecialEquipItemStats
{
    // special
    public ObscuredDouble STR;
    public ObscuredDouble VIT;
    public ObscuredDouble DEX;
    public ObscuredDouble EVA;
    public ObscuredDouble ACC;

    public ObscuredDouble CriticalChance;
    public ObscuredDouble CriticalDamage;

    public ObscuredDouble DEF;
    public ObscuredDouble MagicDEF;

    public ObscuredDouble HP;
    public ObscuredDouble MP;

    public ObscuredDouble ATK;
    public ObscuredDouble SP;

    public ObscuredDouble RecoveryMP;       // 엄청 미미해 의미없음
    public ObscuredDouble RecoveryHP;       // 엄청 미미해 의미없음
    public ObscuredDouble RecoverySP;       // 엄청 미미해 의미없음

    public ObscuredDouble MoveSpeedRate;    // 이동속도 (%)
    public ObscuredDouble ATKSpeedRate;     // 공격속도 (%)

    public void Init()
    {
        STR = 0;
        VIT = 0;
        DEX = 0;
        EVA = 0;
        ACC = 0;

        CriticalChance = 0;
        CriticalDamage = 0;

        DEF = 0;
        MagicDEF = 0;

        HP = 0;
        MP = 0;

        ATK = 0;
        SP = 0;

        RecoveryMP = 0;
        RecoveryHP = 0;
        RecoverySP = 0;

        MoveSpeedRate = 0;
        ATKSpeedRate = 0;
    }
};
/// <summary>
/// Shares its first sixteen fields with SpecialEquipItemStats but has no MoveSpeedRate and adds the
/// three per-hit drain fields, so code that copies between the two cannot map them one to one.
/// </summary>
[Serializable]
public class LegendEquipItemStats
{
    // special
    public ObscuredDouble STR;
    public ObscuredDouble VIT;
    public ObscuredDouble DEX;
    public ObscuredDouble EVA;
    public ObscuredDouble ACC;

    public ObscuredDouble CriticalChance;
    public ObscuredDouble CriticalDamage;

    public ObscuredDouble DEF;
    public ObscuredDouble MagicDEF;

    public ObscuredDouble HP;
    public ObscuredDouble MP;

    public ObscuredDouble ATK;
    public ObscuredDouble SP;

    public ObscuredDouble RecoveryMP;       // 엄청 미미해 의미없음
    public ObscuredDouble RecoveryHP;       // 엄청 미미해 의미없음
    public ObscuredDouble RecoverySP;       // 엄청 미미해 의미없음

    public ObscuredDouble DrainHPperHit;
    public ObscuredDouble DrainMPperHit;
    public ObscuredDouble DrainSPperHit;
    public ObscuredDouble ATKSpeedRate;     // 공격속도 (%)

    /// <summary>
    /// Resets all twenty fields, including the three drain values and ATKSpeedRate.
    /// </summary>
    public void Init()
    {
        STR = 0;
        VIT = 0;
        DEX = 0;
        EVA = 0;
        ACC = 0;

        CriticalChance = 0;
        CriticalDamage = 0;

        DEF = 0;
        MagicDEF = 0;

        HP = 0;
        MP = 0;

        ATK = 0;
        SP = 0;

        RecoveryMP = 0;
        RecoveryHP = 0;
        RecoverySP = 0;

        DrainHPperHit = 0;
        DrainMPperHit = 0;
        DrainSPperHit = 0;

        ATKSpeedRate = 0;
    }
};


/// <summary>
/// Holds only the two text fields and has no Init, so its values are whatever was serialized or
/// assigned.
/// </summary>
[Serializable]
public class UniqueEquipItemOptions
{
    public string UniqueOption;                // hp, mp 50% 증가
    public string UniqueOption_Description;    // 전설 옵션이 붙은 무기는 체력, 마나가 기본적으로 50%가 증가합니다.
};
#endregion
