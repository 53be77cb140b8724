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


public class BossMoveBehaviour_나가사령관브로울러 : MonsterMoveColliderChecker
{
    /// <summary>
    /// ElapsedTime counts time since the last regen tick and is set back to 0 after each tick. Any
    /// time past one second is dropped, not carried over.
    /// </summary>
    private float ElapsedTime = 0.0f;
    /// <summary>
    /// type records which attack ExtendAction_Attack picked. Both AttackTrigger and
    /// OnCollisionEnter2D read it later, so it must be set before the animation plays.
    /// </summary>
    private int type; //1.전사포 //0.일반 //2.전사 핵

    /// <summary>
    /// Returning true every frame tells the caller this boss always runs its extra per-frame step.
    /// </summary>
    protected override bool ExtendAction_Always()
    {
        ElapsedTime += Time.deltaTime;
        if(ElapsedTime >= 1.0f)
        {
            ElapsedTime = 0.0f;
            // This heals 1% of MaxHP per whole second. For example, with MaxHP of 50000, the boss
            // regains 500 HP each tick, about 100 seconds from empty to full.
            mMonsterInfo.MonsterStats.HP += mMonsterInfo.MaxHP * 0.01;

            if(mMonsterInfo.MonsterStats.HP > mMonsterInfo.MaxHP)
            {
                mMonsterInfo.MonsterStats.HP = mMonsterInfo.MaxHP; //인게임에서 enemyHealthbar Update에서 체력을 0~1표기 하는데 체력이 100을 넘어갈 경우 1이상의 수를 표기하면 잘못되어 보이는 에러가 있다. 따라서 이를 방지한다.
            }
        }

        return true;
    }

    /// <summary>
    /// Type 1 has a 10% chance. Type 2 only gets its own 10% roll when type 1 fails, so it happens
    /// 0.9 × 0.1 = 9% of the time. A normal attack happens the remaining 81%.
    /// </summary>
    protected override bool ExtendAction_Attack()
    {
        if (Random.Range(0, 100) < 10)
        {
            Debug.Log("타입1 공격");
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            // The last two arguments differ between type 1 (0, 20) and type 2 (20, 0). They seem
            // to choose which frame range of the special animation plays. AttackTrigger matches
            // this: type 1 reads frames 1 to 17 and frames from 20 up, while type 2 only reads
            // frame 21.
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true, 0f, 0, 20);
            AttackFirstDelayTime = 0.5f;
            type = 1; //공격 타입 고르기 
            //특수공격
            return true;
        }
        else if (Random.Range(0, 100) < 10)
        {
            Debug.Log("타입2 공격");
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true, 0f, 20, 0);
            AttackFirstDelayTime = 0.5f;
            type = 2; //공격 타입 고르기 
            //특수공격
            return true;
        }
        //여기는 일반공격
        Debug.Log("일반타입공격");
        // type is set back to 0 on a normal attack, so the special damage multipliers in
        // OnCollisionEnter2D never apply to a normal hit.
        type = 0; //공격 타입 고르기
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
                        if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                        {
                            mPrevIndex = mAnimation.mCurrentAnimIndex;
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
            // This cooldown reset runs on every poll while the special animation lasts, so the
            // next attack timer starts counting only after the special attack ends.
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            if (type == 1)
            {
                switch (mAnimation.mCurrentAnimIndex)
                {
                    case 1:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    case 5:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    case 9:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    case 13:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    case 17:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
                            AttackCollider.gameObject.SetActive(true);
                        }
                        break;
                    // Every frame from 20 onward keeps the collider on. Unlike frames 1 to 17,
                    // there is no off frame between them, so only one collision can register
                    // across that stretch.
                    case int index when index >= 20:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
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
            else if(type == 2)
            {
                switch(mAnimation.mCurrentAnimIndex)
                {
                    // Type 2 has a single active frame. It is the only window in which the
                    // ten-times-ATK hit can land.
                    case 21:
                        if (!AttackCollider.gameObject.activeInHierarchy)
                        {
                            mSoundclipBehaviour.PlaySFX(5);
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
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        if (Pattern == MONSTERPATTERN.PATTERN_CHASE || Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {//이동 패턴 중 일 때에만

            if (collision.otherCollider.name.CompareTo("Sprite") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                //몬스터의 Sprite일 때만
                
                collision.otherCollider.enabled = false;
                transform.Find("AttackCatchCollider").gameObject.SetActive(true);
                CatchPoint = collision.transform;
                Pattern = MONSTERPATTERN.PATTERN_CATCH;
            }
        }
        else
        {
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
                    if(type == 1)
                    {
                        // Type 1 deals three times ATK on each of its strikes. MagicATK and ACC
                        // are passed through unscaled.
                        collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK * 3, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                        //((정식/스킬, 입힌이의 레벨, 입힌이의 공격, 입힌이의 마법공격, 입힌이의 명중력, 입힌이스크립트)
                    }
                    else if(type == 2)
                    {
                        // Type 2 deals ten times ATK. For example, with ATK of 200 the Hit call
                        // receives 2000.
                        collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK * 10, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                        //((정식/스킬, 입힌이의 레벨, 입힌이의 공격, 입힌이의 마법공격, 입힌이의 명중력, 입힌이스크립트)
                    }
                }
            }
        }
    }
}
