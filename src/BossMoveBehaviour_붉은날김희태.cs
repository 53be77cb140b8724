/*
 * Drives a boss that, on each attack decision, picks a dash, a second special (type 2) or the
 * inherited basic attack, and then opens and closes its attack collider frame by frame as the
 * animation plays. ExtendAction_Attack rolls the choice and records it in type, together with the
 * dash start point and facing. AttackTrigger reads type and the current animation frame on each
 * call to move the boss and toggle AttackCollider. OnCollisionEnter2D reads the same type to scale
 * damage. ExtendAction_Attack must set the dash fields before AttackTrigger moves the boss,
 * because the movement is measured from originX.
 */
using UnityEngine;

public class BossMoveBehaviour_붉은날김희태 : MonsterMoveColliderChecker
{
    /// <summary>
    /// Chosen skill: 0 is the basic attack, 1 the dash, 2 the second special. AttackTrigger and
    /// OnCollisionEnter2D both branch on it.
    /// </summary>
    private int type;

    /// <summary>
    /// Signed distance the dash has covered from originX, clamped to plus or minus maxmove.
    /// </summary>
    private float totalmove;
    /// <summary>
    /// X position at the start of the dash. Each call recomputes the dash position from this value
    /// instead of adding to the current position.
    /// </summary>
    private float originX;
	/// <summary>
	/// Unsigned distance travelled since the last afterimage was spawned. Every 0.35 units of it
	/// pays for one afterimage.
	/// </summary>
	private float mJansang;
    private float arrow = 1;//캐릭터에 현재 향하는방향은 1 반대면 -1;

    /// <summary>
    /// Dash length limit in world units. Reaching it ends the damaging part of the dash.
    /// </summary>
    private float maxmove = 4.9f;

    protected override bool ExtendAction_Attack()
    {
        // Two independent rolls. The dash takes 30 percent, and a fresh roll gives the second
        // special 15 percent of the rest: 0.7 × 0.15 = 10.5 percent overall, leaving 59.5 percent
        // for the basic attack.
        int random = Random.Range(0, 100);

        if (random < 30) //30의 확률로 대쉬기술 사용
        {
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true, 0.0f, 20, 0);
            AttackFirstDelayTime = 0.5f;
            // Facing is captured once, so the whole dash keeps one direction even if the rendered
            // facing changes partway through.
            arrow = mAnimation.mRenderingArrow.x;

            // These resets are required: AttackTrigger builds the position from originX plus
            // totalmove, and times the afterimages from mJansang.
            totalmove = 0;
            originX = transform.position.x;
            type = 1;

			mJansang = 0.0f;

            return true;
        }
        else if (Random.Range(0, 100) < 15) //15의 확률로 볼트기술 사용 
        {
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            mAnimation.SetState(MONSTERSTATE.STATE_SPECIALATTACK, false, false, true, 0.0f, 0, 20);
            AttackFirstDelayTime = 0.5f;
            type = 2;
            return true;
        }

        //기술 사용 못했으면 그냥 평타
        type = 0;
        // No skill was used. Type was cleared just above, so a skill chosen earlier cannot apply
        // its damage multiplier in OnCollisionEnter2D.
        return false;
    }

    protected override void AttackTrigger()
    {
        // In the area-melee style, the basic attack opens AttackCollider only on animation frame
        // 1, playing sound 4 as it switches on, and closes it on every other frame.
        if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
        {
            if (mMonsterInfo.MonsterStyle == MONSTERSTYLE.근거리_범위)
            {
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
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
                    // mPrevIndex makes the projectile spawn once per entry into frame 1, even
                    // though this runs on every call while frame 1 shows. It is reset to -1 on any
                    // other frame.
                    if (mPrevIndex != mAnimation.mCurrentAnimIndex)
                    {
                        mPrevIndex = mAnimation.mCurrentAnimIndex;
                        // The projectile is a copy of AttackCollider at its current position and
                        // rotation. It is registered with ObjectManager and initialized before
                        // activation.
                        GameObject obj = Instantiate(AttackCollider.gameObject, AttackCollider.transform.position,
                            AttackCollider.transform.rotation);
                        ObjectManager.instance.AddOtherObjects(obj.transform);
                        MonsterDistanceAttackBullet mScript = obj.GetComponent<MonsterDistanceAttackBullet>();
                        mScript.Init(mMonsterInfo, this);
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
            // Reassigned on every call for as long as the special attack plays.
            AttackDelayTime = (float)mMonsterInfo.CalcedMonsterStats.ATKSpeed;
            if (type == 1)
            {
                Debug.Log("mAnimation.mCurrentAnimIndex : " + mAnimation.mCurrentAnimIndex);
                Debug.Log("mAnimation.mCurrentAnimTime : " + mAnimation.mCurrentAnimTime);
                // The dash moves only from frame 21 onward. Earlier frames keep the collider
                // closed.
                if (mAnimation.mCurrentAnimIndex >= 21)
                {
                    // Speed is 35 units per second in the captured direction. At a deltaTime of
                    // 0.02 that is 0.7 per call, so the 4.9 limit is reached after 7 calls.
                    float mMove = arrow * 35 * Time.deltaTime;
                    totalmove += mMove;
					mJansang += Mathf.Abs( mMove );

                    // Clamping to the limit keeps the last step from overshooting. The clamped
                    // value also marks the dash as finished further down.
                    if (totalmove >= maxmove)
                    {
                        totalmove = maxmove;
                    }
                    else if (totalmove <= -maxmove)
                    {
                        totalmove = -maxmove;
                    }

                    // Position is absolute from the start point, so clamping totalmove directly
                    // caps how far the boss travels.
                    transform.position = new Vector3(originX + totalmove, transform.position.y, transform.position.z);

                    // Keeps the boss 0.3 units inside the camera bounds. This clamps only the
                    // position, not totalmove, so the dash keeps counting until totalmove reaches
                    // the limit.
                    if (MainCameraManager.instance != null)
                    {
                        if (transform.position.x <= MainCameraManager.instance.GetBounds().min.x + 0.3f)
                        {
                            transform.position = new Vector3(MainCameraManager.instance.GetBounds().min.x + 0.3f, transform.position.y, transform.position.z);
                        }
                        if (transform.position.x >= MainCameraManager.instance.GetBounds().max.x - 0.3f)
                        {
                            transform.position = new Vector3(MainCameraManager.instance.GetBounds().max.x - 0.3f, transform.position.y, transform.position.z);
                        }
                    }

					// Forces the rendered facing to the dash direction on every call.
					mAnimation.mRenderingArrow.x = arrow;

                    // The hitbox opens, with sound 5, only while the dash is still short of its
                    // limit.
                    if (AttackCollider.gameObject.activeInHierarchy == false && totalmove < maxmove && totalmove > -maxmove)
                    {
                        mSoundclipBehaviour.PlaySFX(5);
                        AttackCollider.gameObject.SetActive(true);
                    }

                    // Once the limit is reached, the collider closes and no more afterimages are
                    // made.
                    if (totalmove >= maxmove || totalmove <= -maxmove)
                    {
                        if (AttackCollider.gameObject.activeInHierarchy == true)
                        {
                            AttackCollider.gameObject.SetActive(false);
                        }
                        //이 시점에서는 앞으로 밀리는 일이 없으니 잔상을 내지 않는다.
                    }
                    else
                    {
						// One afterimage per 0.35 units travelled. Subtracting keeps the
						// remainder, but at most one spawns per call. At 0.7 per call the surplus
						// grows: 0.7 leaves 0.35, then 1.05 leaves 0.7, then 1.4 leaves 1.05.
						if (this.mJansang >= 0.35f)
						{
							this.mJansang -= 0.35f;
							// The afterimage copies the current sprite, the renderer position and
							// the local scale.
							EnemyAfterImage mCache = Torus.AssetsLoader.getInstance().LoadAsset<EnemyAfterImage>( "EnemySkill/EnemyAfterImage" );
							mCache = Instantiate(mCache);
							mCache.Init(mAnimation.mRenderer.sprite, mAnimation.mRenderer.transform.position, transform.localScale);
						}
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
            else if (type == 2)
            {
                // In the second special, the collider opens on frames 1, 5, 9, 13 and 17 with
                // sound 4 and is closed on every other frame. Each listed frame therefore reopens
                // it and can land a separate hit, up to five in all.
                if (mAnimation.mCurrentAnimIndex == 1)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (mAnimation.mCurrentAnimIndex == 5)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (mAnimation.mCurrentAnimIndex == 9)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (mAnimation.mCurrentAnimIndex == 13)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (mAnimation.mCurrentAnimIndex == 17)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == false)
                    {
                        mSoundclipBehaviour.PlaySFX(4);
                        AttackCollider.gameObject.SetActive(true);
                    }
                }
                else if (mAnimation.mCurrentAnimIndex >= 20)
                {
                    if (AttackCollider.gameObject.activeInHierarchy == true)
                    {
                        AttackCollider.gameObject.SetActive(false);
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
        }
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        // Here otherCollider is this boss's collider and collider is the other side's. Body
        // contact while idle or moving starts a catch.
        if (Pattern == MONSTERPATTERN.PATTERN_IDLE || Pattern == MONSTERPATTERN.PATTERN_MOVE)
        {
            if (collision.otherCollider.name.CompareTo("Sprite") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
            {
                // Disabling the touching Sprite collider and enabling AttackCatchCollider hands
                // contact detection to the catch collider. Its later contact with a Hitbox
                // switches the pattern to attack.
                collision.otherCollider.enabled = false;
                this.transform.Find("AttackCatchCollider").gameObject.SetActive(true);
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

            // Damage uses the base MonsterStats, not CalcedMonsterStats. It is delivered through
            // the MoveColliderChecker on the Hitbox's parent.
            if (mAnimation.mCurrentState == MONSTERSTATE.STATE_ATTACK)
            {
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                }
            }
            else if (mAnimation.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK)
            {
                if (collision.otherCollider.name.CompareTo("AttackCollider") == 0 && collision.collider.name.CompareTo("Hitbox") == 0)
                {
                    // A dash hit deals 7 times ATK and the second special 3 times ATK. A special
                    // attack with type 0 deals nothing here.
                    if (type == 1)
                        collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK * 7.0f, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                    else if (type == 2)
                        collision.collider.transform.parent.GetComponent<MoveColliderChecker>().Hit(mMonsterInfo.Level, mMonsterInfo.MonsterStats.ATK * 3.0f, mMonsterInfo.MonsterStats.MagicATK, mMonsterInfo.MonsterStats.ACC, this);
                }
            }
        }
    }
}
