/*
 * Serializable set of buff values held in ObscuredDouble and ObscuredString from the CodeStage
 * anti-cheat library. These keep values encoded in memory while being read like double and string.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;


//버프 패키지
[System.Serializable]
public class ExpendabilityBuffItemStat
{
    //힘, 민, 회복
    public ObscuredDouble Buff_STR;
    public ObscuredDouble Buff_DEX;
    public ObscuredDouble Buff_RecoveryHP;
    public ObscuredDouble Buff_RecoveryMP;
    public ObscuredDouble Buff_RecoverySP;

    //이속, 공속, 증감
    public ObscuredDouble Buff_MoveSpeedRate;
    public ObscuredDouble Buff_ATKSpeedRate;
    public ObscuredDouble Buff_EVA_Rate;
    public ObscuredDouble Buff_ACC_Rate;

    //크리티컬
    public ObscuredDouble Buff_CriticalChance;
    public ObscuredDouble Buff_CriticalDamage;

    //방어, 경험치
    public ObscuredDouble Buff_DEF_Rate;
    public ObscuredDouble Buff_EXP_Rate;

    public ObscuredString Buff_Extra;

    public void Init()
    {
        
    }
}
