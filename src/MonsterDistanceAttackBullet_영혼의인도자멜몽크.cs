/*
 * Projectile that, on touching a Hitbox, applies its stored attack values through Hit, heals its
 * shooter by 2 percent of MaxHP capped at MaxHP, and destroys itself. For example, a MaxHP of
 * 10000 restores 200.
 */
using UnityEngine;

public class MonsterDistanceAttackBullet_영혼의인도자멜몽크 : MonsterDistanceAttackBullet
{
    public override void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.name.CompareTo("Hitbox") == 0)
        {
            bool res = collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(Level, Atk, MagicAtk, Acc, mChecker);
            mChecker.mMonsterInfo.MonsterStats.HP += mChecker.mMonsterInfo.MaxHP * 0.02; //HP흡수

            if (mChecker.mMonsterInfo.MonsterStats.HP >= mChecker.mMonsterInfo.MaxHP)
                mChecker.mMonsterInfo.MonsterStats.HP = mChecker.mMonsterInfo.MaxHP;

            DestroyObject(gameObject);
        }
    }
}
