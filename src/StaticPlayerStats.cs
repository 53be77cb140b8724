/*
 * Holds the player's starting stats as static obscured doubles that stay unset until
 * LoadPleyerStatUpData assigns them. Calling that method again puts every field back to these
 * starting values and discards any change made in between.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class StaticPlayerStats
{
    public static ObscuredDouble PlayerBaseStat_EXP;
    public static ObscuredDouble PlayerBaseStat_Level;//1
    public static ObscuredDouble PlayerBaseStat_HP;
    public static ObscuredDouble PlayerBaseStat_MP;
    public static ObscuredDouble PlayerBaseStat_SP;//100
    public static ObscuredDouble PlayerBaseStat_STR;//1
    public static ObscuredDouble PlayerBaseStat_VIT;//1
    public static ObscuredDouble PlayerBaseStat_DEX;//1
    public static ObscuredDouble PlayerBaseStat_EVA;
    public static ObscuredDouble PlayerBaseStat_ACC;
    public static ObscuredDouble PlayerBaseStat_CriticalChance;
    public static ObscuredDouble PlayerBaseStat_CriticalDamage;
    public static ObscuredDouble PlayerBaseStat_RecoveryHP;
    public static ObscuredDouble PlayerBaseStat_RecoveryMP;
    public static ObscuredDouble PlayerBaseStat_RecoverySP;
    public static ObscuredDouble PlayerBaseStat_MoveSpeedRate;
    public static ObscuredDouble PlayerBaseStat_DEF;
    public static ObscuredDouble PlayerBaseStat_MagicDEF;

    /// <summary>
    /// As in the other stat tables, every member is static and this instance carries no state.
    /// </summary>
    public static StaticPlayerStats instance = new StaticPlayerStats();
    
    public static void LoadPleyerStatUpData()
    {
        // Every field of the class is assigned below, so none is left unset after this call.
        PlayerBaseStat_EXP = 0;
        PlayerBaseStat_Level = 1;
        PlayerBaseStat_HP = 150;
        PlayerBaseStat_MP = 50;
        PlayerBaseStat_SP = 100;
        PlayerBaseStat_STR = 1;
        PlayerBaseStat_VIT = 1;
        PlayerBaseStat_DEX = 1;
        PlayerBaseStat_EVA = 10;
        PlayerBaseStat_ACC = 20;
        PlayerBaseStat_CriticalChance = 2;
        PlayerBaseStat_CriticalDamage = 50;
        PlayerBaseStat_RecoveryHP = 1;
        PlayerBaseStat_RecoveryMP = 1;
        PlayerBaseStat_RecoverySP = 5;
        PlayerBaseStat_MoveSpeedRate = 0;
        PlayerBaseStat_DEF = 0;
        PlayerBaseStat_MagicDEF = 0;
    }


}
