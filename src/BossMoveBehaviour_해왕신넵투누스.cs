/*
 * Combines once-per-second regeneration with a 15 percent chance per attack decision to call down
 * a missile barrage instead of the basic attack. ExtendAction_Always heals 1 percent of MaxHP per
 * second, up to MaxHP. ExtendAction_Attack switches to the special animation. AttackTrigger, on
 * the first call that sees frame 1, spawns either a basic projectile or, during the special, an
 * EnemySkill_해왕신넵투누스 aimed at the player.
 */
using UnityEngine;

public class BossMoveBehaviour_해왕신넵투누스 : MonsterMoveColliderChecker
{
    private float ElapsedTime;

    protected override bool ExtendAction_Always()
    {
        // Resetting to zero instead of subtracting one drops the overshoot, so ticks run slightly
        // more than a second apart.
        ElapsedTime += Time.deltaTime;
        if (ElapsedTime >= 1.0f) ///매 1초마다
        {
            ElapsedTime = 0;

            // For example, a MaxHP of 20000 restores 200 per tick, and the result is then clamped
            // to MaxHP.
            mMonsterInfo.MonsterStats.HP += mMonsterInfo.MaxHP * 0.01; //HP재생

            if (mMonsterInfo.MonsterStats.HP > mMonsterInfo.MaxHP)
                mMonsterInfo.MonsterStats.HP = mMonsterInfo.MaxHP;
        }

        return true;
    }

    protected override bool ExtendAction_Attack()
    {
        int random = Random.Range(0, 100);

        if (random < 15) //15의 확률로 미사일 세례 발동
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
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    // mPrevIndex allows only one barrage per entry into frame 1.
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;

                        // The skill prefab is loaded, copied, registered with ObjectManager, and
                        // given the player's transform, the level and MagicATK before activation.
                        // Init must run before the copy's Start, and it does, because Start is
                        // deferred until before the copy's first update.
                        EnemySkill_해왕신넵투누스 EnemySkill_해왕신넵투누스_Prefab = Torus.AssetsLoader.getInstance().LoadAsset<EnemySkill_해왕신넵투누스>( "EnemySkill/EnemySkill_해왕신넵투누스" );
                        EnemySkill_해왕신넵투누스_Prefab = Instantiate(EnemySkill_해왕신넵투누스_Prefab);
						ObjectManager.instance.AddOtherObjects( EnemySkill_해왕신넵투누스_Prefab.transform );
                        EnemySkill_해왕신넵투누스_Prefab.Init(PlayerManager.getInstance().transform,
                             mMonsterInfo.Level,
                             (float)mMonsterInfo.MonsterStats.MagicATK, this);
                        EnemySkill_해왕신넵투누스_Prefab.gameObject.SetActive(true);
                    }
                }
                else
                    mPrevIndex = -1;
            }
        }
    }
}
