/*
 * Gives a boss a 15 percent chance per attack decision to replace its basic attack with a volley
 * of five projectiles; otherwise the inherited attack is left in place. ExtendAction_Attack starts
 * the special animation. AttackTrigger watches the animation frame and, on the first call that
 * sees frame 1, either spawns one projectile for the basic attack or starts the MissileMake
 * coroutine for the special. Both branches share mPrevIndex, so each fires once per entry into
 * frame 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossMoveBehaviour_섬세한고블린슬라키 : MonsterMoveColliderChecker
{
    protected override bool ExtendAction_Attack()
    {
        int random = Random.Range(0, 100);

        if (random < 15) //15의 확률로 미사일 5발 발사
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
                // In the area-melee style, the collider is open only during frame 1.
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
                    // Spawns once per entry into frame 1. Any other frame resets mPrevIndex to -1,
                    // so the next pass through frame 1 fires again.
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        GameObject obj = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position,
                            AttackCollider.transform.rotation);
                        ObjectManager.instance.AddOtherObjects(obj.transform);
                        MonsterDistanceAttackBullet mScript = obj.GetComponent<MonsterDistanceAttackBullet>();
                        mScript.Init(mMonsterInfo, this);
                        obj.SetActive(true);
                        mSoundclipBehaviour.PlaySFX(4);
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
            // Only the ranged style has a special. For other styles the special animation plays
            // without any effect here.
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if(mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        StartCoroutine(MissileMake());
                    }
                }
                else
                    mPrevIndex = -1;
            }
        }
    }

    /// <summary>
    /// Spawns five copies of AttackCollider, each at its position at spawn time, 0.1 seconds apart,
    /// so the last leaves about 0.4 seconds after the first. Each spawn plays sound 4.
    /// </summary>
    IEnumerator MissileMake()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position,
                AttackCollider.transform.rotation);
            ObjectManager.instance.AddOtherObjects(obj.transform);
            MonsterDistanceAttackBullet mScript = obj.GetComponent<MonsterDistanceAttackBullet>();
            mScript.Init(mMonsterInfo, this);
            obj.SetActive(true);
            mSoundclipBehaviour.PlaySFX(4);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
