/*
 * Holds monster base stats and their increments as static fields set by initializers. Unlike the
 * item and player tables, they need no load call and are ready on first access to the class.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class StaticMonsterStats{

    /// <summary>
    /// The class has only static members, so this instance holds no state.
    /// </summary>
    public static StaticMonsterStats instance = new StaticMonsterStats();
    public static ObscuredDouble MonsterBaseStat_HP = 50;
    public static ObscuredDouble MonsterBaseStat_ATK = 15;
    public static ObscuredDouble MonsterBaseStat_MagicATK = 10;
    public static ObscuredDouble MonsterBaseStat_StumbleHP = 5;
    public static ObscuredDouble MonsterBaseStat_DEF = 20;
    public static ObscuredDouble MonsterBaseStat_MagicDEF = 10;
    public static ObscuredDouble MonsterBaseStat_ACC = 18;
    public static ObscuredDouble MonsterBaseStat_EVA = 11;
    public static ObscuredDouble MonsterBaseStat_MoveSpeedRate = 4;
    /// <summary>
    /// ATKRange and CatchRange start at 0. Their increments below are also 0, as is the one for
    /// MoveSpeedRate.
    /// </summary>
    public static ObscuredDouble MonsterBaseStat_ATKRange = 0;
    public static ObscuredDouble MonsterBaseStat_CatchRange = 0;

    //몬스터 레벨당 상승수치
    public static ObscuredDouble MonsterBaseStat_UP_HP = 30;

    public static ObscuredDouble MonsterBaseStat_UP_ATK = 0.6;
    public static ObscuredDouble MonsterBaseStat_UP_MagicATK = 2f;
    public static ObscuredDouble MonsterBaseStat_UP_StumbleHP = 6f;
    public static ObscuredDouble MonsterBaseStat_UP_DEF = 25.0f;
    public static ObscuredDouble MonsterBaseStat_UP_MagicDEF = 10.0f;
    public static ObscuredDouble MonsterBaseStat_UP_ACC = 2.0f;
    public static ObscuredDouble MonsterBaseStat_UP_EVA = 1.0f;
    public static ObscuredDouble MonsterBaseStat_UP_MoveSpeedRate = 0;
    public static ObscuredDouble MonsterBaseStat_UP_ATKRange = 0;
    public static ObscuredDouble MonsterBaseStat_UP_CatchRange = 0;

}
