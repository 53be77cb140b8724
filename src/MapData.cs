/*
 * Sets up a map prefab when it is instantiated. Awake pairs each local link point with its
 * counterpart in another map and hides the sprites used only as editor markers. Start records town
 * recall points and unlocks first-entry story entries. GetPrefabPath turns the stored asset path
 * into a Resources path.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class MapData : MonoBehaviour
{
    [HideInInspector]
    public string mMapPrefabPath;

    public MAPTYPE mMapType;
    public string mMapName;
    public AudioClip mMapBGM;
    public int mBuilderState;
    
    public LinkPoint[] mLinkPointArr;
    public MapData AddOtherMap;
    public LinkPoint[] otherLinkPointList;
    public RespawnPoint[] mRespawnPointArr;
    public MonsterInfo AllMonsterSetting;
    public MonsterInfo[] MonsterSettingArr;
    public int MapLevel = 0;

    void Awake ()
    {
        // otherLinkPointList must be at least as long as mLinkPointArr, because entries are paired
        // by index.
        for (int i = 0; i < mLinkPointArr.Length; i++)
        {
            mLinkPointArr[i].mOtherLinkPoint = otherLinkPointList[i];
        }

        // 맵안에 들어 있는 타일맵의 렌더링을 끈다.
        TilemapCollider2D[] tilemapArr = transform.GetComponentsInChildren<TilemapCollider2D>();
        for (int i = 0; i < tilemapArr.Length; i++)
        {
            // Each child with a TilemapCollider2D must also have a TilemapRenderer; colliders stay
            // active while drawing is turned off.
            tilemapArr[i].transform.GetComponent<TilemapRenderer>().enabled = false;
        }

        // 몬스터 스폰포인트 렌더링을 끈다
        RespawnPoint[] respawnpointArr = transform.GetComponentsInChildren<RespawnPoint>();
        for (int i = 0; i < respawnpointArr.Length; i++)
        {
            // Every marker component found below needs a SpriteRenderer on the same object, or
            // this loop throws.
            respawnpointArr[i].transform.GetComponent<SpriteRenderer>().enabled = false;
        }

        // 리콜 포인트 렌더링을 끈다
        RecallPoint[] RecallpointArr = transform.GetComponentsInChildren<RecallPoint>();
        if (RecallpointArr != null)
        {
            for(int i = 0; i < RecallpointArr.Length; ++i)
            {
                RecallpointArr[i].transform.GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        // 맵 이동 링크 렌더링을 끈다
        LinkPoint[] LinkpointArr = transform.GetComponentsInChildren<LinkPoint>();
        for (int i = 0; i < LinkpointArr.Length; i++)
        {
            LinkpointArr[i].transform.GetComponent<SpriteRenderer>().enabled = false;
        }


        

    }
	// Use this for initialization
	void Start ()
    {
        if (mMapType == MAPTYPE.TOWN)
        {
            // The first visit to a town saves it as a recall destination and refreshes the recall
            // UI.
            if (SaveDataManager.instance.GetRecallPoint(mMapName) == false)
            {
                SaveDataManager.instance.AddRecallPoint(mMapName);
                RecallUIManager.instance.CheckRecallAvailable(false);
            }
            
        }
        // 특정 맵에 입장하면 첫 이벤트 문구를 띄운다
        if(mMapName.CompareTo("던켈 던전 입구") == 0)
        {
            SaveDataManager.instance.SetStoryBook("던켈던전 첫진입");
        }
        else if (mMapName.CompareTo("엘리블루 해안가") == 0)
        {
            SaveDataManager.instance.SetStoryBook("해변 첫진입");
        }

    }

    void FixedUpdate()
    {
    }
    public string GetPrefabPath()
    {
        // Strips the Resources prefix and the extension. For example,
        // "Assets/Resources/Maps/Town.prefab" becomes "Maps/Town".
        string path = mMapPrefabPath.Replace("Assets/Resources/", string.Empty);
        path = path.Replace(".prefab", string.Empty);

        return path;
    }
}
