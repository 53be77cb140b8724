using UnityEngine;

#if false // older copies of SKILLCATEGORY/SKILLTYPE/RETAINTYPE; the callers use those in AssetSacrificesInfo.cs
public enum SKILLCATEGORY
{
    패시브,
    액티브,
    버프,
}

public enum SKILLTYPE
{
    NONE,
    기본공격,
    강공격,
    돌진,
    회복,
    버프
}

/// <summary>
/// What to do when a skill is cast again while it is still active: ignore it, refresh its time,
/// stack it, or reset and reuse it.
/// </summary>
public enum RETAINTYPE
{
    이미사용중일때_무시,
    이미사용중일때_시간갱신,
    이미사용중일때_중복사용,
    이미사용중일때_초기화후사용,
}
#endif

[System.Serializable]
public class SkillInfo
{
    //기술 분류  (적용되는 곳이 다르므로 분리해 놓을 필요가 있다.)
    public SKILLCATEGORY Category;
    //기술명
    public string SkillName;

    //쿨타임 중 스킬버튼을 다시 눌러도 작동하도록 허용하는지 표시한다.
    public bool isAllowRepeat;
    //쿨다운(cool down)
    public float CoolTime;
    //기술 스프라이트
    public Sprite Icon;
    //기술 설명
    [TextArea]
    public string Description;
    //필요 레벨
    public int RequireLevel;
    //선행기술 이름
    public string Prerequisite;
    //선행기술을 요구하는 레벨
    public int Prerequisite_Level;
    //스킬 최대 강화 레벨
    public int MaxLevel;
    //스킬 속성
    public SKILLTYPE SkillType;
    //스킬 유지 타입
    public RETAINTYPE RetainType;
    //마나 소모량 (마나량으로 우선하고 보다 세부적인 수치 조정으로 체력 수정을 고려하여 UINT대신 double로 수정함.
    public double UseMP;
    //레벨당 마나 증가비율.
    public double MpPerLevel;

    //인게임 정보창 용 이름
    public string mVisualizeName;


}
