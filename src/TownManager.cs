using System.Collections.Generic;
using UnityEngine;

public class TownManager : MonoBehaviour
{
    public static TownManager instance = null;

    public MapData mLastTown;
    public Vector3 mLastPos;

    public Canvas mMineEntranceUI; // 광산 입구 관련 UI
    public Canvas mPotionShopUI;   // 포션 상점 관련 UI
    public Canvas mRandomStoreUI; // 잡화점 관련 UI
    public Canvas mBlacksmithUI; // 대장간 상점 관련 UI
    public Canvas mQuestBoardUI; // 퀘스트 보드 관련 UI
    public Canvas mTrainingSchoolEntranceUI; // 훈련소 입구 관련 UI

    // 사용 가능한 UI 리스트
    List<Canvas> mCanvasList;

    void Awake()
    {
        instance = this;
        mLastPos = Vector3.zero;
    }

	// Use this for initialization
	void Start ()
    {
        // 사용 가능한 UI 리스트
        mCanvasList = new List<Canvas>();
        // Every panel that opens must be in this list, or IsOpenAvailable will not see it and a
        // second panel could open on top of it.
        mCanvasList.Add(mMineEntranceUI);
        mCanvasList.Add(mPotionShopUI);
        mCanvasList.Add(mBlacksmithUI);
        mCanvasList.Add(mQuestBoardUI);
        mCanvasList.Add(mTrainingSchoolEntranceUI);
        mCanvasList.Add(mRandomStoreUI);

        string LastTownPath = SaveDataManager.instance.GetLastTown();

        // Restores the saved town on scene start. SetLastTown later overwrites it in memory and in
        // the save.
        mLastTown = Torus.AssetsLoader.getInstance().LoadAsset<MapData>(LastTownPath);

    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// 마지막으로 저장된 마을을 설정
    /// </summary>
    /// <param name="map">마을 맵</param>
    public void SetLastTown(MapData map)
    {
        mLastTown = map;

        // A null map still clears the in-memory town but leaves the saved town untouched.
        if (map != null)
        {
            SaveDataManager.instance.SetLastTown(map);
        }
    }

    /// <summary>
    /// 마지막으로 저장된 마을 내의 위치를 설정
    /// </summary>
    /// <param name="pos">마을 내 위치</param>
    public void SetLastPos(Vector3 pos)
    {
        mLastPos = pos;
    }

    /// <summary>
    /// 마지막 마을 정보
    /// </summary>
    public MapData GetLastTown()
    {
        return mLastTown;
    }

    /// <summary>
    /// 마을 마지막 위치 정보
    /// </summary>
    public Vector3 GetLastPos()
    {
        return mLastPos;
    }

    /// <summary>
    /// Returns false while any canvas in mCanvasList is active, so only one town panel can be open
    /// at a time. mCanvasList is built in Start, so calling this before Start runs throws on the
    /// null list.
    /// </summary>
    public bool IsOpenAvailable()
    {
        // 하나의 UI라도 켜져있다면 다른 UI를 사용하지 못함.
        for (int i = 0; i < mCanvasList.Count; ++i)
        {
            if (mCanvasList[i].gameObject.activeInHierarchy == true)
            {
                return false;
            }
        }

        return true;
    }

    public void OnMineEntranceUI()
    {
        if (IsOpenAvailable() == true)
        {
            mMineEntranceUI.gameObject.SetActive(true);
        }
    }

    public void OnPotionShopUI()
    {
        if (IsOpenAvailable() == true)
        {
            mPotionShopUI.gameObject.SetActive(true);
        }
    }

    public void OnBlacksmithUI()
    {
        if (IsOpenAvailable() == true)
        {
            mBlacksmithUI.gameObject.SetActive(true);
        }
    }

    public void OnQuestBoardUI()
    {
        if (IsOpenAvailable() == true)
        {
            // Quest data is reloaded from the save before the refresh check, so the daily refresh
            // uses current data. The refresh flag is cleared so it runs only once.
            SaveDataManager.instance.GetQuestData();
            if (QuestManager.instance.isNeedRefresh)
            {
                QuestManager.instance.DateChangeRefreshQuest();
                QuestManager.instance.isNeedRefresh = false;
            }
            mQuestBoardUI.gameObject.SetActive(true);
            // ClearCheck runs after the board is activated.
            QuestManager.instance.ClearCheck();
        }
    }

    public void OnTrainingSchoolEntranceUI()
    {
        if (IsOpenAvailable() == true)
        {
            mTrainingSchoolEntranceUI.gameObject.SetActive(true);
        }
    }

    public void OnRandomStoreUI()
    {
        if (IsOpenAvailable() == true)
        {
            mRandomStoreUI.gameObject.SetActive(true);
        }
    }
}
