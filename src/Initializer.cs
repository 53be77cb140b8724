using Torus;
using UnityEngine;

public class Initializer : MonoBehaviour
{
    public GameObject[] InitActiveArr;
    // Use this for initialization
    void Awake ()
    {
    }

    // Use this for initialization
    private void Start()
    {
        MapData mapdata = null;

        // If the scene already has a "MapGrid" object, that map is used directly; otherwise the
        // last saved map loads, or the default town on a first start.
        if(GameObject.FindGameObjectWithTag("MapGrid") == null)
        {
            SaveLastMapData map = SaveDataManager.instance.GetLastMap();

            // 맵 데이터가 없다면 첫 시작이니까 브라이튼으로 보내고~
            if(map != null)
            {
                mapdata = AssetsLoader.getInstance().LoadAsset<MapData>(map.mPrefabPath);
            }
            else
            {
                mapdata = AssetsLoader.getInstance().LoadAsset<MapData>("MapPrefab/브라이튼 마을");
            }
        }
        else
        {
            // 에디터에서 테스트하기위해서.. 게임 첫 시작일때 이쪽이 동작한다.
            mapdata = GameObject.FindGameObjectWithTag("MapGrid").GetComponent<MapData>();
        }

        //플레이어는 다른 루틴에서 가져오고
        //이 씬루틴에서는 맵을 로딩하고

        SceneManager.instance.ChangeNextScene(mapdata, () => 
        {
            // 생성되서 가져오는거라 이 위치에서 로드해줘야한다.
            PlayerManager player = AssetsLoader.getInstance().LoadAsset<PlayerManager>("Player/Player");
            ObjectManager.instance.AddPlayer(player);

            for (int i = 0; i < InitActiveArr.Length; i++)
            {
                InitActiveArr[i].SetActive(true);
            }
        }, () =>
        {
            if (PlayerManager.getInstance() != null)
            {
                // 맵을 불러왔을때 NONE으로 해주자
                PlayerManager.getInstance().FORCESTATE = PLAYERFORCEBEHAVIOR.NONE;
            }
        });

    }
    
    // Update is called once per frame
    void Update ()
    {
        
	}
}
