using System.Collections;
using System.Collections.Generic;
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


public class BossMoveBehaviour_백발백중이인 : MonsterMoveColliderChecker
{
    protected override bool ExtendAction_Attack()
    {
        // The missile volley has a 5 in 100 chance per attack decision.
        if (Random.Range(0, 100) < 5)
        {
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false , true);
            AttackFirstDelayTime = 0.5f;
            //특수공격
            return true;
        }
        //여기는 일반공격
        return false;
    }

    protected override void AttackTrigger()
    {
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근접)
            {
                switch (mAnimation.mCurrentAnimIndex)
                {
                    case 1:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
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
                        if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                        {
                            mPrevIndex = mAnimation.mCurrentAnimIndex;
                            GameObject tempobject = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position, AttackCollider.transform.rotation);
                            ObjectManager.instance.AddOtherObjects(tempobject.transform);
                            tempobject.GetComponent<MonsterDistanceAttackBullet>().Init(mMonsterInfo, this);
                            tempobject.SetActive(true);
                            mSoundclipBehaviour.PlaySFX(4);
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
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.원거리_논타겟)
            {
                switch (mAnimation.mCurrentAnimIndex)
                {
                    case 1:
                        if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                        {
                            mPrevIndex = mAnimation.mCurrentAnimIndex;
                            // The coroutine runs on this MonoBehaviour, so it stops if the boss is
                            // disabled or destroyed partway through the volley.
                            StartCoroutine(MissileMake());
                        }
                        break;
                    default:
                        mPrevIndex = -1;
                        break;
                }
            }
        }
    }

    IEnumerator MissileMake()
    {
        // The volley is 7 bullets spaced 0.06 s apart. The last bullet spawns 6 × 0.06 = 0.36 s
        // after the first.
        for (int i = 0; i < 7; i++)
        {
            // Each bullet spawns from AttackCollider's position at the moment it is created, so
            // the volley follows the boss if it moves.
            GameObject tempobject = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position, AttackCollider.transform.rotation);
            ObjectManager.instance.AddOtherObjects(tempobject.transform);
            tempobject.GetComponent<MonsterDistanceAttackBullet>().Init(mMonsterInfo, this);
            tempobject.SetActive(true);
            mSoundclipBehaviour.PlaySFX(4);
            yield return new WaitForSeconds(0.06f);
        }
    }
}
