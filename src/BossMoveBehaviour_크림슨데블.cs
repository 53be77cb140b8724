/*
 * Regenerates 1 percent of the boss's MaxHP each second, capped at MaxHP; for example, a MaxHP of
 * 5000 gains 50 per tick. The timer resets to zero, which drops any overshoot past one second.
 */
using UnityEngine;

public class BossMoveBehaviour_크림슨데블 : MonsterMoveColliderChecker
{
    private float ElapsedTime;

    protected override bool ExtendAction_Always()
    {
        ElapsedTime += Time.deltaTime;
        if (ElapsedTime >= 1.0f) ///매 1초마다
        {
            ElapsedTime = 0;

            mMonsterInfo.MonsterStats.HP += mMonsterInfo.MaxHP * 0.01; //HP재생

            if (mMonsterInfo.MonsterStats.HP > mMonsterInfo.MaxHP)
                mMonsterInfo.MonsterStats.HP = mMonsterInfo.MaxHP;
        }

        return true;
    }
}
