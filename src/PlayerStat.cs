using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System.Reflection;

[System.Serializable]
public class PlayerStat
{
    //캐릭터 기본 스탯@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@
    //EXP : 경험치
    public ObscuredDouble EXP;
    //NextEXP : 다음 경험치
    public ObscuredDouble NextEXP;
    //Level : 캐릭터 레벨
    public ObscuredDouble Level;
    //HP : 캐릭터 체력
    public ObscuredDouble HP;
    //MP : 스킬사용 MP
    public ObscuredDouble MP;
    //SP : 스킬사용시 소모되는 포인트 Ex)폭혈무
    public ObscuredDouble SP;
    //STR : 힘(활성화 불가)
    public ObscuredDouble STR;
    //VIT : 체력(HP)높아짐
    public ObscuredDouble VIT;
    //DEX : 민첩(활성화 불가)
    public ObscuredDouble DEX;
    //EVA : 회피율(활성화 불가)
    public ObscuredDouble EVA;
    //ACC : 명중률(활성화 불가)
    public ObscuredDouble ACC;
    //CriticalChance : 크리티컬 확률 추가 증가 - 스탯
    public ObscuredDouble CriticalChance;
    //CriticalDamage : 크리티컬 데미지 추가 증가 - 스탯
    public ObscuredDouble CriticalDamage;
    //RecoveryHP : HP회복력%
    public ObscuredDouble RecoveryHP;
    //RecoveryMP : MP회복력%
    public ObscuredDouble RecoveryMP;
    //RecoverySP : SP회복력%
    public ObscuredDouble RecoverySP;
    //MoveSpeed : 이동속도
    public ObscuredDouble MoveSpeedRate;
    //DEF : 방어력 증가
    public ObscuredDouble DEF;
    //MagicDEF : 마법 방어력 증가
    public ObscuredDouble MagicDEF;

    //-------------------------------------------------------
    public PlayerStat()
    {
        //고유 캐릭터 레벨 별 스탯 
        StaticPlayerStats.LoadPleyerStatUpData();
    }
    public void Init()
    {//리소스 데이터라면 무작정 값 불러서 변수이름에 붙여서 넣는게 아니라 일일히 매칭해야되는데 이건 캐릭터 스테이터스라서 필드값을 PlayerStat class의 변수명으로
     //리플렉션해서 값 쿼리로 가져옴
        FieldInfo[] memmberInfoList = this.GetType().GetFields();
        // Level and EXP (and NextEXP, which contains "EXP") keep their values; every other public
        // field is reset to zero.
        for (int i = 0; i < memmberInfoList.Length; i++)
        {
            if (memmberInfoList[i].Name.IndexOf("Level") != -1)
                continue;
            if (memmberInfoList[i].Name.IndexOf("EXP") != -1)
                continue;
            memmberInfoList[i].SetValue(this, (ObscuredDouble)0d);
        }
        // Reads every public static field of StaticPlayerStats; fields named "PlayerBaseStat_X"
        // are copied into this class's field X.
        Dictionary<string, object> D = StaticPlayerStats.instance.GetType().GetFields().ToDictionary(a => a.Name, a => a.GetValue(null));
        foreach (string key in D.Keys)
        {
            string temp = "PlayerBaseStat_";
            if (key.IndexOf("Level") != -1)
                continue;
            if (key.IndexOf("EXP") != -1)
                continue;
            // Only the prefix at position 0 matches, and the remainder must name an existing field
            // here or GetField returns null and SetValue throws.
            if (key.IndexOf(temp) == 0)
            {
                this.GetType().GetField(key.Substring(temp.Length)).SetValue(this, (ObscuredDouble)D[key]);
            }
        }
    }

    public void LoadSavedStatData()
    {
        // Only EXP and Level come from the save; the other stats are rebuilt from Init and the
        // level formula.
        EXP = SaveDataManager.instance.GetCurrentEXP();
        Level = SaveDataManager.instance.GetLevel();
    }


    //캐릭터 레벨에 따른 기본 스탯계산 ( 케릭터 레벨, 경험치량, 힘, 체력, 민첩성) 
    //EXP : 경험치
    //NextEXP : 다음 경험치
    //Level : 캐릭터 레벨
    //HP : 캐릭터 체력
    //MP : 스킬사용 MP
    //SP : 
    //STR : 힘(활성화 불가)
    //VIT : 체력(HP)높아짐
    //DEX : 민첩(활성화 불가)
    //EVA : 회피율(활성화 불가)
    //ACC : 명중률(활성화 불가)
    //CriticalChance : 크리티컬 확률 추가 증가 - 스탯
    //CriticalDamage : 크리티컬 데미지 추가 증가 - 스탯
    //RecoveryHP : HP회복력%
    //RecoveryMP : MP회복력%
    //RecoverySP : SP회복력%
    //MoveSpeed : 이동속도
    //DEF : 방어력 증가
    //MagicDEF : 마법 방어력 증가
    public void CalcStatUpByLevelData()
    {
        // Truncates any fractional level so the growth terms below step by whole levels.
        Level = (int)Level;
        // Experience needed grows 20% per level: level 1 needs 100, level 3 needs 100 * 1.44 =
        // 144.
        NextEXP = 100 * Mathf.Pow(1.2f, (float)(Level - 1));
        // Adds on top of the current value, so this must run once after Init; a second call stacks
        // the growth again.
        HP = HP + 10 * (Level - 1);
        MP = MP + 2 * (Level - 1);
        STR = STR + 0.01 * (Level - 1);
        DEX = DEX + 1 * (Level - 1);
        // Example at level 5: HP +40, MP +8, STR +0.04, DEX +4, RecoverySP +1.
        RecoverySP = RecoverySP + 0.25 * (Level - 1);
    }

    //인벤토리랑 스킬, 장비 셋트 레벨체크 등 스텟 증감 스킬에 의한 증감 등 공통으로 사용되는  조건문에 대한 스탯연산
    public void CalcRateByStatData()
    {
    }


}
