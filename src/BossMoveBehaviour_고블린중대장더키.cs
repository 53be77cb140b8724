using UnityEngine;

//1.프리팹을 복사해서 이름을 똑같이 맞춘다.(클래스와 프리팹의 이름은 똑같다 ex)일반몬스터 -> 일반몬스터)
//2.프리팹의 애니메이션 조작법에 맞춰서 switch문은 제작한다
//-> mAnimation.mCurrentState 로 프리팹에 세팅된 현재 애니메이션 상태(ex)STATE_ATTACK-공격)을 체크하고
//-> mAnimation.mCurrentAnimIndex 로 애니메이션의 각 프레임 구간에 따라 특별한 행동을 하게 할 경우 i == 몇번째 프레임인지 체크하여 특별한 행동을 넣는다
//-> <GameObject형>AttackCollider.gameObject.activeInHierarchy 로 공격 트리거가 준비되어있는지 체크하고 특별한 행동을 넣는다
//-> <GameObject형>AttackCollider.gameObject.SetActive(<bool형>) 로 특정 프레임 구간동안 공격 트리거를 발동하고 싶을 때 true/false 하고싶은 값을 쓴다

//                                        [ 세팅 예시 ]
//********************************************************************************************************
//EX)3번째 프레임마다 진짜공격을 몬스터붙은 collider으로 판정해야하기 때문에 (논타겟 몬스터 : 발사체, 타겟팅 몬스터 : 즉발 공격(cc기))
//   MECanim에 들어가서 trigger_Attack의 3,6,9,12,15 index의 Event에 Attack_True를 넣는다
//   [해당 몬스터 Prefab - > AI레이어 - > X_명사(건너뛰어도 됨) - > ActionState.X_명사(쉬면 됨) - > [해당 몬스터Prefab].overrideController override fbx -> 그 안의 Animation - > 맨 위 자기자신 - > 맨위 EventDisplay_Trigger - > 초록색 +누르고
//   Function : Attack_True
//   FloatParameter: index입력수치 / 타임라인 프레임/프레임레이트 로 계산된 스프라이트 에니메이션의 프레임 순서로 generic형 매개변수 (0 = 처음 프레임이므로 1 = 두번째 프레임부터 True, 2 = 세번째 프레임부터 True...)
//   여러가지 기능이 있지만 일단 1,3,5,7.. 처럼 내가 원하는 수치의 Index를 모두 Event넣어주고 원하는 특정 함수를 만들어 준다
//   규격을 지키기만 한다면 다른 함수도 가능하지만 True/False로 해놓으면 MECanim에서 가만히 나둔다는 가정하에 AttackTrigger함수에 프레임 index마다 True/False를 쓰기 위해 최적화 해놓은 함수이다
//   switch문 index 작성 예시
//   switch(mAnimation.mCurrentAnimIndex)
//   {
//      case 1:
//          if(!AttackCollider.gameObject.activeInHierarchy)
//          {
//              AttackCollider.gameObject.SetActive(true);
//           }
//           break;
//      case 3:
//           if(!AttackCollider.gameObject.activeInHierarchy)
//           {
//                AttackCollider.gameObject.SetActive(true);
//            }
//            break;
//       default:
//            if (AttackCollider.gameObject.activeInHierarchy)
//            {
//                AttackCollider.gameObject.SetActive(false);
//            }
//            break;
//    }


public class BossMoveBehaviour_고블린중대장더키 : MonsterMoveColliderChecker
{    
    /// <summary>
    /// Returning true means this method already started the special attack, so the caller should
    /// skip its normal attack. Returning false leaves the normal attack to the base class.
    /// </summary>
    protected override bool ExtendAction_Attack()
    {
        // Random.Range with int arguments excludes the upper bound, so the roll is 0 to 99. That
        // makes this a 10 in 100 chance of a special attack per call.
        if (Random.Range(0, 100) < 10)
        {
            // The cooldown is reset from the calculated stats, not the base stats, so attack speed
            // modifiers also apply to the special attack.
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false , true);
            // The wait before the first strike is fixed at half a second, whatever the attack
            // speed.
            AttackFirstDelayTime = 0.5f;
            //특수공격
            return true;
        }
        //여기는 일반공격
        return false;
    }

    /// <summary>
    /// This handler is polled with the current animation frame index. It switches AttackCollider on
    /// only on the listed frames and switches it off on all other frames.
    /// </summary>
    protected override void AttackTrigger()
    {
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근접)
            {
                switch (mAnimation.mCurrentAnimIndex)
                {
                    case 1:
                        // The activeInHierarchy guard makes the sound play only once when the
                        // collider turns on, even if this runs several times on the same frame
                        // index.
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(4);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    default:
                        if (AttackCollider.gameObject.activeInHierarchy)
                        {
                            AttackCollider.gameObject.SetActive(false);
                        }
                        break;
                }

            }
            else if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                switch (mAnimation.mCurrentAnimIndex)
                {
                    case 1:
                        // mPrevIndex stops the same frame index from spawning a bullet twice. The
                        // default branch sets it back to -1 so the next cycle can fire again.
                        if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                        {
                            mPrevIndex = mAnimation.mCurrentAnimIndex;
                            // The bullet is a clone of AttackCollider. The boss's own collider
                            // stays in place and is never switched on for ranged attacks.
                            GameObject tempobject = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position, AttackCollider.transform.rotation);
                            ObjectManager.instance.AddOtherObjects(tempobject.transform);
                            tempobject.GetComponent<MonsterDistanceAttackBullet>().Init(mMonsterInfo, this);
                            tempobject.SetActive(true);
                        }


                        break;
                    default:
                        mPrevIndex = -1;
                        break;
                }
            }
            else
            {
                //원거리_리텐션
            }
        }
        else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
        {
            // The special attack strikes on frames 1, 5, 9, 13 and 17. Each strike is followed by
            // a frame where the collider is off, so every strike can register a fresh collision.
            switch (mAnimation.mCurrentAnimIndex)
            {
                case 1:
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                    break;
                case 5:
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                    break;
                case 9:
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                    break;
                case 13:
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                    break;
                case 17:
                    if (!AttackCollider.gameObject.activeInHierarchy)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                    break;
                default:
                    if (AttackCollider.gameObject.activeInHierarchy)
                    {
                        AttackCollider.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        // While idle or moving, touching a Hitbox with the Sprite collider is the only event
        // handled. It starts the catch.
        if (Pattern == MONSTERPATTERN.PATTERN_CHASE || Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {//이동 패턴 중 일 때에만

            // Colliders are matched by GameObject name, so renaming "Sprite", "Hitbox",
            // "AttackCatchCollider" or "AttackCollider" in the prefab silently turns this logic
            // off.
            if (collision.otherCollider.name.CompareTo("Sprite") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                //몬스터의 Sprite일 때만
                collision.otherCollider.enabled = false;
                // The Sprite collider is disabled and the catch collider enabled instead, so this
                // branch cannot fire again during the same approach.
                transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                CatchPoint = collision.transform;
                Pattern = MONSTERPATTERN.PATTERN_CATCH;
            }
        }
        else
        {
            // This check does not return. On the same collision, the damage checks below still
            // run.
            if (collision.otherCollider.name.CompareTo("AttackCatchCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                Pattern = MONSTERPATTERN.PATTERN_ATTACK;
            }

            //공격 패턴 중일 때만 발동


            if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
            {
                //내가 Attack 상태일 때
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    //상대의 공격 트리거가 true이면 맞음
                    collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                    //((정식/스킬, 입힌이의 레벨, 입힌이의 공격, 입힌이의 마법공격, 입힌이의 명중력, 입힌이스크립트)
                }
            }
            else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
            {
                //내가 Attack 상태일 때
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    //상대의 공격 트리거가 true이면 맞음
                    collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK * 2, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                    //((정식/스킬, 입힌이의 레벨, 입힌이의 공격, 입힌이의 마법공격, 입힌이의 명중력, 입힌이스크립트)
                }
            }
        }
    }
}
