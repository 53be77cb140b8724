/*
 * Keeps the scene's runtime objects sorted under tagged container transforms: enemies, the player,
 * skills to retain or destroy, other objects, and a holding area for objects to destroy. It offers
 * spawn helpers and bulk cleanup for each group. Awake looks the containers up by tag, so every
 * tag must exist in the scene before anything here is used. The cleanup methods destroy a
 * container's children and leave the container itself in place.
 */
using Torus;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    public static ObjectManager instance;

    public Transform EnemyObjects;
    public Transform PlayerObjects;
    public Transform OtherObjects;
    public Transform SkillObjects_Retain;
    public Transform SkillObjects_Destroy;
    public Transform DestroyObjects;

	void Awake()
    {
        instance = this;
        // FindGameObjectWithTag returns null when no object has the tag, and reading .transform
        // then throws, so one missing container stops the rest of Awake.
        EnemyObjects = GameObject.FindGameObjectWithTag("EnemyObjects").transform;
        PlayerObjects = GameObject.FindGameObjectWithTag("PlayerObjects").transform;
        OtherObjects = GameObject.FindGameObjectWithTag("OtherObjects").transform;
        SkillObjects_Retain = GameObject.FindGameObjectWithTag("SkillObjects_Retain").transform;
        SkillObjects_Destroy = GameObject.FindGameObjectWithTag("SkillObjects_Destroy").transform;
        DestroyObjects = GameObject.FindGameObjectWithTag("DestroyObjects").transform;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddDestroyObject(Transform obj)
    {
        // Only active objects are deactivated here, and an active object on layer 10 first
        // triggers Chainofjustice. Inactive objects are only reparented.
        if (obj.gameObject.activeInHierarchy)
        {
            if(obj.gameObject.layer == 10)
            {
                PlayerManager.getInstance().mSkillManager.Chainofjustice();
            }
            obj.gameObject.SetActive(false);
        }
        obj.SetParent(DestroyObjects);
    }
    public void RemoveAllDestroyObjects()
    {
        // includeInactive is true so that the deactivated objects parked here are found. The
        // result also contains DestroyObjects itself, which the Equals check skips.
        Transform[] objs = DestroyObjects.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < objs.Length; i++)
        {
            if (!objs[i].Equals(DestroyObjects))
                Destroy(objs[i].gameObject);
        }
    }

	#region Skills
	/// <summary>
	/// RETAINTYPE values other than RETAIN and DESTROY leave the parent unchanged.
	/// </summary>
	public void AddSkill(Transform skill, RETAINTYPE type)
    {
        if (type == RETAINTYPE.RETAIN)
        {
            skill.SetParent(SkillObjects_Retain);
        }
        else if (type == RETAINTYPE.DESTROY)
        {
            skill.SetParent(SkillObjects_Destroy);
        }
    }
    public void RemoveAllTypeSkill()
    {
		{
			// Without includeInactive, inactive skills are skipped. Each skill is cleaned up
			// through SkillDestroy rather than Destroy.
			SkillBase[] objs = SkillObjects_Retain.GetComponentsInChildren<SkillBase>();
			for (int i = 0; i < objs.Length; i++)
			{
				objs[i].SkillDestroy();
			}
		}
		{
			SkillBase[] objs = SkillObjects_Destroy.GetComponentsInChildren<SkillBase>();
			for (int i = 0; i < objs.Length; i++)
			{
				objs[i].SkillDestroy();
			}
		}
	}

    public void RemoveAllDestroyTypeSkill()
    {
        {
            // Only the destroy-type container is cleared, so retained skills survive.
            SkillBase[] objs = SkillObjects_Destroy.GetComponentsInChildren<SkillBase>();
            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].SkillDestroy();
            }
        }
    }

	#endregion
	#region Players
	public void AddPlayer(PlayerManager player)
    {
        PlayerManager obj = Instantiate(player, PlayerObjects);

        // Placement order is the PlayerStartPoint marker first, then the saved last-map position
        // and facing, then a fixed default position.
        if(GameObject.FindGameObjectWithTag("PlayerStartPoint") == null)
        {
            SaveLastMapData lastMap = SaveDataManager.instance.GetLastMap();
            if (lastMap != null)
            {
                obj.transform.position = new Vector3(lastMap.x, lastMap.y);
                // The saved arrow value is used as the x scale to set facing, and the same vector
                // is stored as the animation's rendering direction.
                obj.transform.localScale = new Vector3(lastMap.arrow, 1, 1);
                obj.transform.transform.GetComponent<PlayerAnimation>().mRenderingArrow = new Vector3(lastMap.arrow, 1, 1);
            }
            else
            {
                obj.transform.position = new Vector3(15.2f, 3.2f);
            }
        }
        else
        {
            obj.transform.position = GameObject.FindGameObjectWithTag("PlayerStartPoint").transform.position;
            // The start marker is removed once the player has been placed on it.
            Destroy(GameObject.FindGameObjectWithTag("PlayerStartPoint"));
        }
		MainSystem.instance.InventorySystem.SetActive(true);
	}
	#endregion
	#region Monsters
	public void AddMonster(MonsterInfo monster, Vector3 Pos)
    {
        MonsterInfo obj = Instantiate(monster, Pos,Quaternion.Euler(0,0,0), EnemyObjects);
        
        // Even or odd from 0 to 99 gives an even split between facing left (-1) and facing right
        // (1).
        int prefabIndex = Random.Range(0, 100);
        if (prefabIndex % 2 == 0)
        {
            obj.GetComponent<MonsterMoveColliderChecker>().mAnimation.mRenderingArrow = new Vector2(-1, 1);
            obj.transform.localScale = obj.GetComponent<MonsterMoveColliderChecker>().mAnimation.mRenderingArrow;

        }
        else
        {
            obj.GetComponent<MonsterMoveColliderChecker>().mAnimation.mRenderingArrow = new Vector2(1, 1);
            obj.transform.localScale = obj.GetComponent<MonsterMoveColliderChecker>().mAnimation.mRenderingArrow;
        }
        // The monster is initialised with the current map level after its facing is set.
        obj.Init(SceneManager.instance.GetMapLevel());
    }

    public void RemoveMonsterObjects()
    {
        Transform[] objs = EnemyObjects.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < objs.Length; i++)
        {
            if (!objs[i].Equals(EnemyObjects))
                Destroy(objs[i].gameObject);
        }
    }

    public int GetMonsterObjectsCount()
    {
        // Counts only active monsters, because includeInactive defaults to false.
        return EnemyObjects.GetComponentsInChildren<MonsterInfo>().Length;
    }
	#endregion

	#region Other
	public void AddOtherObjects(Transform other)
    {
        other.SetParent(OtherObjects);
    }
	public void RemoveOtherObjects()
	{
		Transform[] objs = OtherObjects.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < objs.Length; i++)
		{
			if (!objs[i].Equals(OtherObjects))
				Destroy(objs[i].gameObject);
		}
	}
	#endregion
}
