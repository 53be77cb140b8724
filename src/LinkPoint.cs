/*
 * Gates travel between two maps. A point starts with a set of lock flags, and Update clears each
 * flag once its requirement is met; when no flags remain, the point opens. When the player's
 * Hitbox touches an open point, SceneManager loads the map that owns the paired point. The player
 * is then placed and faced beside that point, and the new location is saved. While the point is
 * locked, touching it only shows a message for the pending condition. MapData.Awake fills in the
 * pairing in mOtherLinkPoint.
 */
using UnityEngine;

public class LinkPoint : MonoBehaviour
{
    public int AppearArrow = 1;
    public LinkPoint mOtherLinkPoint;
    public BoxCollider2D mCollider;

    private float mElapsedTime;
    public int LimitLevel = 0;
    public string GUID;
    public LOCKCONDITION isLockedCondition = LOCKCONDITION.없음;
    public LOCKCONDITION mLockCondition = LOCKCONDITION.없음;
    private float mCheckDataTime = 0.0f;
    public bool isLocked = false;

	void Awake ()
    {
        mElapsedTime = 0.0f;
        // Moves the point to layer 16 and adds a fresh centered 0.3 by 0.4 box. This replaces
        // whatever mCollider held from the Inspector.
        gameObject.layer = 16;
        mCollider = gameObject.AddComponent<BoxCollider2D>();
        mCollider.offset = new Vector2(0, 0);
        mCollider.size = new Vector2(0.3f, 0.4f);
    }

    void Start()
    {
        // Copies the Inspector flags into the working set. isLocked starts true when any flag is
        // set, and only Update clears it, once every flag is released.
        isLockedCondition = mLockCondition;
        if (isLockedCondition != LOCKCONDITION.없음)
        {
            isLocked = true;
        }
    }

    // 조건을 푼다
    public void ReleaseCondition(LOCKCONDITION condition)
    {
        if (ConditionCheck(condition))
        {
            // The XOR clears the bit only because ConditionCheck has just confirmed it is set.
            // Without that check, releasing an unset flag would set it.
            isLockedCondition = isLockedCondition ^ condition;
        }
    }

    // 조건이 걸려있는지 확인한다
    public bool ConditionCheck(LOCKCONDITION condition)
    {
        bool value = false;
        
        // True when any bit of condition is still set, so a combined mask reads as locked while
        // even one of its flags remains.
        value = ((isLockedCondition & condition) != LOCKCONDITION.없음) ? true : false;

        return value;
    }
	
    private static System.Action ss;

	void Update ()
    {
        // mElapsedTime climbs to 0.5 and is held there. The checks below therefore skip the first
        // half second and then run every frame, and OnCollisionEnter2D uses the same 0.5 as its
        // ready test.
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime > 0.5f)
        {
            mElapsedTime = 0.5f;
        }
        else
        {
            return;
        }

        if (ConditionCheck(LOCKCONDITION.레벨제한))
        {
            if (LimitLevel <= (int)PlayerManager.getInstance().GetLevel())
            {
                ReleaseCondition(LOCKCONDITION.레벨제한);
            }
        }
        if (ConditionCheck(LOCKCONDITION.특정몬스터제거))
        {
            if (SaveDataManager.instance.GetLinkPointUnlock(GUID) > 0)
            {
                ReleaseCondition(LOCKCONDITION.특정몬스터제거);
            }
        }
        if (ConditionCheck(LOCKCONDITION.현재맵의모든몬스터제거))
        {
            // mCheckDataTime starts at 0, so the monster count is checked on the first pass and
            // then once every 0.5 s.
            mCheckDataTime -= Time.deltaTime;
            if (mCheckDataTime <= 0.0f)
            {
                if (ObjectManager.instance.GetMonsterObjectsCount() <= 0)
                {
                    ReleaseCondition(LOCKCONDITION.현재맵의모든몬스터제거);
                }
                mCheckDataTime = 0.5f;
            }
        }

        // This is the only place isLocked goes back to false.
        if (isLockedCondition == LOCKCONDITION.없음)
        {
            isLocked = false;
        }
	}

    public void OnCollisionExit2D(Collision2D collision)
    {
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the player's Hitbox counts, as in the other scripts: the body and attack colliders share layer 8, and
        // a second entry in the same frame started a second map change that destroyed the new map.
        if (collision.collider.name.CompareTo("Hitbox") != 0) return;
        if (isLocked == true)
        {
            if (ConditionCheck(LOCKCONDITION.레벨제한))
            {
                InfoPopupManager.instance.EnterInfoText(string.Format("{0}레벨 이상부터 입장 가능합니다.", LimitLevel));
            }
            else if (ConditionCheck(LOCKCONDITION.특정몬스터제거))
            {
            }
            // This is a separate if, so a level lock combined with this lock shows both messages.
            // The specific-monster lock alone shows none.
            if (ConditionCheck(LOCKCONDITION.현재맵의모든몬스터제거))
            {
                InfoPopupManager.instance.EnterInfoText(string.Format("모든 몬스터를 처치해야 입장 가능합니다."));
            }
            return;
        }

        // 캐릭터만 접촉이 되게함
        if (mElapsedTime >= 0.5f && collision.gameObject.layer == 8)
        {
            if (mOtherLinkPoint != null)
            {
                // In a town, leaving is refused while any town UI canvas is open.
                if (SceneManager.instance.GetCurrentMap() != null && SceneManager.instance.GetCurrentMap().mMapType == MAPTYPE.TOWN && TownManager.instance.IsOpenAvailable() == false)
                {
                    return;
                }

                // The destination MapData sits two levels above the paired point in the hierarchy.
                MapData mapdata = mOtherLinkPoint.transform.parent.parent.GetComponent<MapData>();

                SceneManager.instance.ChangeNextScene(mapdata, () =>
                    {
                        Vector2 pos = mOtherLinkPoint.transform.position;
                        Vector2 arrow = new Vector2(1, 1);

                        // AppearArrow 0 puts the player 0.5 left of the point facing left, and 2
                        // puts them 0.5 right facing right. Any other value, such as the default
                        // 1, puts them on the point facing right.
                        if (mOtherLinkPoint.AppearArrow == 0)
                        {
                            pos.x -= 0.5f;
                            arrow.x = -1;
                        }
                        if (mOtherLinkPoint.AppearArrow == 2)
                        {
                            pos.x += 0.5f;
                            arrow.x = 1;
                        }
                        PlayerManager.getInstance().transform.position = pos;
                        PlayerManager.getInstance().transform.localScale = arrow;
                        PlayerManager.getInstance().GetComponent<PlayerAnimation>().mRenderingArrow = arrow;
                        SaveDataManager.instance.SetLastMap(mapdata, pos, arrow.x);
                        if (QuestManager.instance.isFirstQuestLoad && SaveDataManager.instance.isHasQuest())
                        {
                            SaveDataManager.instance.SetQuestDataAll();
                        }
                    },
                    ()=>
                    {
                        // Runs as the second callback and clears any forced player behaviour.
                        if (PlayerManager.getInstance() != null)
                        {
                            PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
                        }
                    }
                );
            }
        }
    }
}
