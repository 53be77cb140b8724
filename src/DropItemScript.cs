using UnityEngine;

/// <summary>
/// Item category; a stored item depends on this order, so add new kinds only at the end.
/// </summary>
public enum BASEITEMTYPE
{
    소비아이템, // 잡템.. 판매가능 , ex) 자연력, 무언가의 목
    소비성_버프_아이템, // 사용시 버프를 얻는 아이템( 물약 등 )
    장비아이템, // 장비가능 , ex) 아바타, 무기류, 각종방어구
    크리스탈, // 장비아이템 합성 재료. ex) 강화수정 등..
    승단보조아이템, // ex) 금빛인장
    소울스톤, // ex) 소울스톤(승급시 사망패널티보완아이템)
    강화보조아이템, // ex) 축복의 룬 스크롤, 파멸의 룬 스크롤
    재부여기,
};

public enum EQUIPITEMTYPE
{
    일반아이템,
    고급아이템,
    레어아이템,
    유니크아이템,
    레전드아이템,
    반지아이템
}

/// <summary>
/// Like EQUIPITEMTYPE but with 공용아이템 added at 0, so the same grade has a number one higher here.
/// </summary>
public enum DROPITEMTYPE
{
    공용아이템,
    일반아이템,
    고급아이템,
    레어아이템,
    유니크아이템,
    레전드아이템,
    반지아이템
}

public enum CRYSTALINFO
{
    보라빛_크리스탈,
    강렬한_푸른빛_크리스탈,
    푸른_크리스탈,

    상급_크리스탈,
    중급_크리스탈,
    하급_크리스탈,
    빛바랜_크리스탈,
    크리스탈_조각,
}

public enum SOULSTONEINFO
{
    소울스톤_파편,
    빛바랜_소울스톤,
    불안정_소울스톤,
    완전한_소울스톤,
    찬란한_소울스톤
}

/// <summary>
/// 둘다물약 restores both HP and MP.
/// </summary>
public enum ExpendabilityType
{
    HP물약,
    MP물약,
    둘다물약,
    기타
};
