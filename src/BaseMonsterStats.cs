using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 기본 몬스터 능력치 구조체
/// </summary>
[System.Serializable]
public class BaseMonsterStats
{
    /// <summary>
    /// Obscured types keep the values encrypted in memory against tampering.
    /// </summary>
    public ObscuredDouble HP;         // 체력                        : 계산식에서 무시할 경우 사망(위험함)
    public ObscuredDouble ATK;        // 물리 공격력                 : 계산식에서 무시할 경우 보호막 없이 피격 시 HP처럼 작용, 특정 상테이상 HP감소(마법공격과 구분)
    public ObscuredDouble MagicATK;  // 마법 공격력                 : 계산식에서 무시할 경우 보호막 없이 피격 시 HP처럼 작용, 특정 상테이상 MP감소(물리공격과 구분)
    public ObscuredDouble StumbleHP; // 경직 HP
    public ObscuredDouble DEF;        // 방어력                      : 계산식에서 무시할 경우 0.5배 피해를 입는다.
    public ObscuredDouble MagicDEF;  // 마법 방어력                 : 계산식에서 무시할 경우 0.5배 피해를 입는다.
    public ObscuredDouble ACC;        // 명중                        : 플레이어 회피율 - 명중 = 실제 회피율
    /// <summary>
    /// For example, EVA 2 multiplies speed by 1.1², which is 1.21.
    /// </summary>
    public ObscuredDouble EVA;        // 회피                        : 몬스터의 경우 이동 속도 비율에 영향을 끼친다.(이동속도 * 1.1^EVA) 실제 이동속도 = 기본 MoveSpeed * 이동속도비율 * 1.1^EVA
    public ObscuredDouble MoveSpeedRate;      // 이동속도 비율                : 일시적으로 이동속도 상승 또는 감소, 실제 이동속도 = 기본 MoveSpeed * 이동속도비율 * 1.1^EVA
    public ObscuredDouble ATKRange;           // 공격사거리                 : 몬스터의 경우는 움직일때 실제 객체의 사이즈 중 가로 길이를 측정하여 공격거리에 더해준다. ex) 중심으로부터의 오른쪽 끝까지 길이가 0.3이라면 실제 공격거리는 0.3 + ATKRange
    public ObscuredDouble CatchRange;         // 적감지범위(OBJ의 포운트 대한(left, right, up, down) 1, 2, 4, 8) 상하좌우 검사
    public ObscuredDouble ATKSpeed;           // 공격속도
}
