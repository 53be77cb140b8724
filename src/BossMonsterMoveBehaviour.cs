/*
 * Defines boss move behaviours by overriding the extension hooks and collision handling of
 * MonsterMoveColliderChecker. One class returns false from each hook it overrides, and another
 * applies a player condition on encounter. 고블린버키 adds a random special attack and switches its
 * attack collider on and off by animation frame. It also grabs the player on contact and then
 * damages them through the player's MoveColliderChecker.Hit.
 */
using UnityEngine;

/// <summary>
/// Every overridden hook here returns false and does nothing else.
/// </summary>
public class BossMonsterMoveColliderChecker : MonsterMoveColliderChecker
{

    //extension

    protected override bool ExtendAction_Attack()
    {
        return false;
    }

    protected override bool ExtendAction_Encount()
    {
        return false;
    }

    protected override bool ExtendAction_Hit(double realdamage, double realmagicdamage, double _level, double _damage, double _magicdamage, double _stumble, double _acc, bool isNormalAttack = false, int multihit = 1, int delayedHit = 0)
    {
        return false;
    }

    protected override bool ExtendAction_Always()
    {
        return false;
    }






}

public class BossMoveBehaviour_겔두라스 : MonsterMoveColliderChecker
{

    //extension

    protected override bool ExtendAction_Encount()
    {
        // On encounter, applies the named player condition with the value 0.05 and returns true.
        PlayerManager.getInstance().SetCondition(PLAYERCONTIDION.이동속도공격속도50퍼감소, 0.05f);
        return true;
    }
}

public class BossMoveBehaviour_고블린버키 : MonsterMoveColliderChecker
{
    //extension
    protected override bool ExtendAction_Attack()
    {
        // The integer Random.Range excludes its upper bound, so only 0 to 7 of 0 to 99 pass, an 8
        // percent chance each time the hook runs.
        if (Random.Range(0, 100) < 8)
        {
            // Resets the attack delay from the calculated attack speed, starts the special attack
            // animation and sets a first delay of 0.5 before returning true.
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true);
            AttackFirstDelayTime = 0.5f;
            return true;
        }

        return false;
    }

    protected override void AttackTrigger()
    {
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근접)
            {
                // Frame index 1 is the hit frame. On that frame the collider is turned on once,
                // with sound 4. On any other frame it is turned off.
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (AttackCollider.gameObject.activeInHierarchy)
                {

                    AttackCollider.gameObject.SetActive(false);
                }
            }
            else if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    // mPrevIndex limits each pass through frame 1 to one bullet. Resetting it to
                    // -1 on other frames lets the next attack fire again.
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;

                       // Each bullet is a copy of the attack collider object, placed at its
                       // position and rotation. It is registered with ObjectManager and
                       // initialised with this monster before it is activated.
                       GameObject BulletPrefab = GameObject.Instantiate(AttackCollider.gameObject, AttackCollider.transform.position, AttackCollider.transform.rotation);
                       
                       ObjectManager.instance.AddOtherObjects(BulletPrefab.transform);
                       BulletPrefab.GetComponent<MonsterDistanceAttackBullet>().Init(mMonsterInfo, this);
                        BulletPrefab.SetActive(true);
                    }
                }
                else
                {
                    mPrevIndex = -1;
                }
            }
        }
        else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
        {
            if (mAnimation.mCurrentAnimIndex == 1)
            {
                if (AttackCollider.gameObject.activeInHierarchy == false)
                {
                    mSoundclipBehaviour.PlaySFX(4);
                    AttackCollider.gameObject.SetActive(true);
                }
            }
            else if (AttackCollider.gameObject.activeInHierarchy)
            {

                AttackCollider.gameObject.SetActive(false);
            }
        }
    }


    public override void OnCollisionEnter2D(Collision2D collision)
    {
        // While idle or moving, touching the player's hitbox starts a grab instead of damage.
        if (Pattern == MONSTERPATTERN.PATTERN_MOVE || Pattern == MONSTERPATTERN.PATTERN_STEP)
        {
            // otherCollider belongs to this monster and collider to the other object. When this
            // monster's Sprite collider touches a Hitbox, the Sprite collider is disabled and the
            // catch collider enabled. The player's transform is stored as CatchPoint.
            if (collision.otherCollider.name.CompareTo("Sprite") == 0
            && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                collision.otherCollider.enabled = false;
                transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                CatchPoint = collision.transform;
                Pattern = MONSTERPATTERN.PATTERN_CATCH;

            }
        }
        else
        {
            //플레이어 히트, 물린상태
            if (collision.otherCollider.name.CompareTo("AttackCatchCollider") == 0
                && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                // When the catch collider reaches the hitbox, the grab becomes an attack.
                Pattern = MONSTERPATTERN.PATTERN_ATTACK;
            }

            if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
            {
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0
                && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    // Damage goes to the MoveColliderChecker on the hitbox's parent, with the
                    // monster's level truncated to an int.
                    collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit((int)mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                }
            }
            else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
            {
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0
                && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    // The special attack hits with seven times ATK, while magic attack and
                    // accuracy stay unchanged.
                    collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit((int)mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK*7, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                }
            }
        }
    }




}
