/*
 * Gives a boss a 20 percent chance per attack decision to fire a special projectile instead of its
 * basic attack; the special projectile has double speed and double physical and magic attack.
 * ExtendAction_Attack switches to the special animation. AttackTrigger spawns a projectile on the
 * first call that sees animation frame 1, using mPrevIndex to avoid repeats while that frame stays
 * on screen.
 */
using UnityEngine;

public class BossMoveBehaviour_스켈레톤투창병그웬 : MonsterMoveColliderChecker
{
    protected override bool ExtendAction_Attack()
    {
        int random = Random.Range(0, 100);

        // One roll per decision: values 0 to 19 out of 0 to 99 give the special, which is 20
        // percent.
        if (random < 20) //20의 확률로 발사속도가 2배인 화살을 발사
        {
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true, 0.0f, 0, 0);
            AttackFirstDelayTime = 0.5f;
            return true;
        }

        //기술 사용 못했으면 그냥 평타
        return false;
    }

    protected override void AttackTrigger()
    {
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근거리_범위)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (AttackCollider.gameObject.activeInHierarchy == true)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                }
            }
            else if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    // mPrevIndex blocks a second spawn on repeated calls during frame 1. Leaving
                    // the frame resets it to -1.
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        GameObject obj = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position,
                            AttackCollider.transform.rotation);
                        ObjectManager.instance.AddOtherObjects(obj.transform);
                        MonsterDistanceAttackBullet mScript = obj.GetComponent<MonsterDistanceAttackBullet>();
                        mScript.Init(mMonsterInfo, this);
                        mSoundclipBehaviour.PlaySFX(4);
                        obj.SetActive(true);
                    }
                }
                else
                    mPrevIndex = -1;
            }
            else
            {

            }
        }

        else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
        {
            // The special exists only for the ranged style.
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        GameObject obj = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position,
                            AttackCollider.transform.rotation);
                        ObjectManager.instance.AddOtherObjects(obj.transform);
                        MonsterDistanceAttackBullet mScript = obj.GetComponent<MonsterDistanceAttackBullet>();
                        mScript.Init(mMonsterInfo, this);
                        // The doubling comes after Init, so it scales whatever Init put in these
                        // fields; for example, a Speed of 5 becomes 10.
                        mScript.Speed *= 2;
                        mScript.Atk *= 2;
                        mScript.MagicAtk *= 2;
                        mSoundclipBehaviour.PlaySFX(4);
                        obj.SetActive(true);
                    }
                }
                else
                    mPrevIndex = -1;
            }
        }
    }
}
