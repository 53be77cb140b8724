/*
 * Game-wide enums: bit-flag sets for lock, monster and player conditions, and plain enums for
 * monster and player states, server status, UI panels, popup styles, equipment slots, map, quest,
 * skill and tutorial kinds.
 */
using UnityEngine;
using System;

/// <summary>
/// Members are distinct bits, so values combine with | and are tested with &amp;; 0 means no
/// condition.
/// </summary>
[Flags]
public enum LOCKCONDITION
{
    없음 = 0,
    레벨제한 = (1 << 0),
    특정몬스터제거 = (1 << 1),
    현재맵의모든몬스터제거 = (1 << 2),
    특정금액지불시제거 = (1 << 3),
}

/// <summary>
/// Values are explicit and not in declaration order: the last member is 1 and the middle one is 2,
/// so stored ints map by value, not by position.
/// </summary>
public enum MONSTERBASETYPE
{
    일반 = 0,
    보스 = 2,
    경험치50퍼일반 = 1,
}

[Flags]
public enum MONSTERCONTIDION
{
    기본 = 0,
    강제스텀블 = (1 << 0),
    정의의사슬방어력감소 = (1 << 1),
    팔치온에메랄드커터_방어력3초간20퍼감소 = (1 << 2),
    모름2 = (1 << 3),
    모름3 = (1 << 4),
}

/// <summary>
/// States number up from 0 in declaration order, so inserting a member shifts every later value.
/// </summary>
[Serializable]
public enum MONSTERSTATE
{
    STATE_NONE = 0,
    STATE_IDLE,
    STATE_MOVE,
    STATE_ATTACK
    , STATE_STUMBLE,
    STATE_SPECIALATTACK
}

[Flags]
public enum PLAYERCONTIDION
{
    기본 = 0,
    이동속도공격속도50퍼감소 = (1 << 0),
}

[Serializable]
public enum PLAYERSTATE
{
    STATE_NONE = 0,
    STATE_IDLE,
    STATE_MOVE,
    STATE_JUMP,
    STATE_ATTACK,
    STATE_ATTACK2,
    STATE_JUMPATTACK,
    STATE_CRY,
    STATE_CRY1,
    STATE_CHAINTHRUST, // 정의의 사슬
    STATE_MAGICSHOT, // 팔치온 에메랄드 커터
    STATE_BUFF, // 검은 폭풍
    STATE_RUSH, // 돌진
    STATE_RUSHATTACK, // 돌진 공격
    STATE_VISIONBOW, // 비전 석궁

    /// <summary>
    /// Numbering continues after STATE_VISIONBOW; the blank line does not restart it.
    /// </summary>
    STATE_GUARD, // 가드 대기상태
    STATE_GUARD_BY_HIT, // 가드 대기 상태에서 맞음
    STATE_GUARD_STOP, // 가드 대기 상태에서 공격
}

public enum SERVERSTATE
{
    서버점검,
    서버활성,
    서버중지
}

public enum MONSTERSTYLE
{
    근접,
    원거리_논타겟,
    원거리_타겟,
    근거리_범위
}
public enum MONSTERATTACKTYPE
{
    물리,
    마법,
}

public enum PLAYERFORCEBEHAVIOR
{
    NONE = 0,
    FORCESTOP,
    FORCEMOVE_STAND,
    FORCEMOVE
}

public enum ACTIVEUI
{
    INVENTORYUIMANAGER = 0,
    UPGRADEDANMANAGER,
    REINFORCEMANAGER,
    기본옵션재부여기,
    특수옵션재부여기,
    왕의인장,
    재구성주문서,
}

public enum DEFAULTPOPUP_TYPE
{
    버튼1개스타일,
    버튼2개스타일,
    network_retry,
    server_closed,
}

public enum EQUIPPARTS
{
    투구,
    상의,
    하의,
    신발,
    장갑,
    팔찌,
    아뮬렛,
    무기,
    아바타,
    반지,
}

public enum MAPTYPE
{
    FIELD = 0,
    TOWN,
    ETC
}

public enum QUESTTYPE
{
    출석체크,
    일반몬스터토벌,
    보스몬스터토벌,
}

public enum RETAINTYPE
{
    RETAIN = 0,
    DESTROY
}

public enum SKILLCATEGORY
{
    비전,
    전투,
    긍지,
    영웅,
}

public enum SKILLTYPE
{
    SKILLTYPE_ACTIVE = 0,
    SKILLTYPE_PASSIVE,
    SKILLTYPE_ALWAYSPASSIVE
}

public enum TUTORIALLIST
{
    기본UI설명,
    마을사람들설명,
    일시정지설명,
}
