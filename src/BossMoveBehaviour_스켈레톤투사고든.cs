using UnityEngine;

/// <summary>
/// Boss that sometimes cuts incoming damage.
/// </summary>
public class BossMoveBehaviour_스켈레톤투사고든 : MonsterMoveColliderChecker
{
    /// <summary>
    /// Returning true tells the caller to use the realdamageExtend values in place of the normal
    /// damage.
    /// </summary>
    protected override bool ExtendAction_Hit(double realdamage, double realmagicdamage, double _level, double _damage, double _magicdamage, double _stumble, double _acc, bool isNormalAttack = false, int multihit = 1, int delayedHit = 0)
    {
        // Each part reads its own value back, so a part not cut below passes as it came (left unwritten, it
        // kept an earlier hit's cut value: a body-only hit took the last cut magic damage again).
        realdamageExtend = realdamage;
        realmagicdamageExtend = realmagicdamage;
        int random = Random.Range(0, 100);

        if (random < 30) //30의 확률로 대미지 80% 경감
        {
            if (_damage > 0)
            {
                // Keeps 20%, so 100 damage becomes 20.
                realdamageExtend = realdamage - realdamage * 0.8;
            }
            if (_magicdamage > 0)
            {
                realmagicdamageExtend = realmagicdamage - realmagicdamage * 0.8;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
}
