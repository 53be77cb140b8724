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

//break의 경우 일반 스킬의 경우 평타 1와 일일이 똑같이 쓰면서 세팅해놓기 때문에 switch문을 나가서 default를 한번쓰지만 해당 몬스터가 특수스킬인 경우 특수스킬을 안쓰다가 쓸 때 작동시켜야 하기 때문에 break을 넣음
//데미지 수치를 바꾸고 싶을 때는 _EnemyDataBase_ExcelDownloader 에다가 바꾸기


public class BossMoveBehaviour_난도질문건우 : MonsterMoveColliderChecker
{
    /// <summary>
    /// Returning true tells the caller to use the reduced values in realdamageExtend and
    /// realmagicdamageExtend instead of the incoming damage. Returning false leaves the hit
    /// unchanged.
    /// </summary>
    protected override bool ExtendAction_Hit(double realdamage, double realmagicdamage, double _level, double _damage, double _magicdamage, double _stumble, double _acc, bool isNormalAttack = false, int multihit = 1, int delayedHit = 0)
    {
        // Each part reads its own value back, so a part not cut below passes as it came (left unwritten, it
        // kept an earlier hit's cut value: a body-only hit took the last cut magic damage again).
        realdamageExtend = realdamage;
        realmagicdamageExtend = realmagicdamage;
        // The roll covers whole numbers 0 to 99, so the damage reduction happens on 30% of hits.
        float ExtendVal = Random.Range(0, 100);
        if(ExtendVal < 30)
        {
            if (realdamage > 0)
            {
                // realdamage minus 0.99 × realdamage keeps 1% of the hit. For example, 1000
                // incoming damage becomes 10.
                realdamageExtend = realdamage - realdamage * 0.99;
                mSoundclipBehaviour.PlaySFX(5);
            }
            // A zero or negative part is skipped and keeps the Extend value set above, so only the
            // positive damage parts are reduced and play the sound.
            if (realmagicdamage > 0)
            {
                realmagicdamageExtend = realmagicdamage - realmagicdamage * 0.99;
                mSoundclipBehaviour.PlaySFX(5);
            }
        }
        else
        {
            return false;
        }

        return true;
    }
}
