using System.Collections.Generic;
using UnityEngine;

// The town quest board: its rows, the daily refresh, kill counting and clearing with rewards.
// Row 0 is the daily attendance quest, the last row the boss hunt, the rows between monster hunts.
public class QuestManager : MonoBehaviour
{
    public static QuestManager instance;

    //퀘스트 보드의 퀘스트 목록
    public List<QuestInfo> mQuestInfoList;
    //처음 퀘스트를 불러왔는지 (SceneManager 에서 첫 맵 로딩때)
    public bool isFirstQuestLoad;
    //날짜가 바뀌었거나 저장된 퀘스트가 없어서 새로 만들어야 하는지
    public bool isNeedRefresh;

    //보스 토벌 보상 (리미티드 장비)
    public EquipItemInfo[] EquipItemData;
    //출석체크 보상 물약 : 소/중/대/특대
    public BaseItem[] HPPotionData;
    public BaseItem[] MPPotionData;

    void Awake()
    {
        instance = this;
    }

    // 하루가 바뀌면 새 퀘스트를 만든다.
    public void DateChangeRefreshQuest()
    {
        // The old day's board is dropped first, so a refresh that fails leaves no stale quests and
        // GetQuestData asks for a refresh again.
        SaveDataManager.instance.QuestReset();

        int level = PlayerManager.getInstance().GetLevel();
        for (int i = 0; i < mQuestInfoList.Count; i++)
        {
            QuestInfo quest = mQuestInfoList[i];
            quest.isClear = false;
            quest.LimitRewardItemIndex = 0;
            quest.LimitDay = 0;
            if (i == 0)
            {
                // 출석체크 : 접속했으니 바로 달성
                quest.mQuestType = QUESTTYPE.출석체크;
                quest.Quest_MonsterGUID = string.Empty;
                quest.MaxGoalCount = 1;
                quest.CurrentGoalCount = 1;
            }
            else if (i == mQuestInfoList.Count - 1)
            {
                // 보스 토벌 : 1마리, 리미티드 장비 1일
                quest.mQuestType = QUESTTYPE.보스몬스터토벌;
                quest.Quest_MonsterGUID = MonsterDataManager.instance.GetMonsterRandomRange(level, true).MonsterGUID;
                quest.MaxGoalCount = 1;
                quest.CurrentGoalCount = 0;
                quest.LimitRewardItemIndex = Random.Range(0, EquipItemData.Length);
                quest.LimitDay = 1;
            }
            else
            {
                // 일반 몬스터 토벌 : 30마리
                quest.mQuestType = QUESTTYPE.일반몬스터토벌;
                quest.Quest_MonsterGUID = MonsterDataManager.instance.GetMonsterRandomRange(level, false).MonsterGUID;
                quest.MaxGoalCount = 30;
                quest.CurrentGoalCount = 0;
            }
            quest.SetUI(i);
        }
        SaveDataManager.instance.SetQuestDataAll();
    }

    // 달성한 퀘스트의 보상을 주고 도장을 찍는다.
    public void ClearCheck()
    {
        for (int i = 0; i < mQuestInfoList.Count; i++)
        {
            if (mQuestInfoList[i].ClearCheck())
            {
                StartCoroutine(mQuestInfoList[i].StampAnimation());
                SaveDataManager.instance.SetQuestData(i);
            }
        }
    }

    public void CheckMonsterDestroy(MonsterInfo monster)
    {
        CountMonsterDestroy(QUESTTYPE.일반몬스터토벌, monster);
    }

    public void CheckBossMonsterDestroy(MonsterInfo monster)
    {
        CountMonsterDestroy(QUESTTYPE.보스몬스터토벌, monster);
    }

    // 같은 몬스터를 잡는 퀘스트의 처치 수를 올리고 저장한다.
    void CountMonsterDestroy(QUESTTYPE type, MonsterInfo monster)
    {
        // SetQuestData updates the stored board in place, so nothing is counted before one is stored.
        if (!SaveDataManager.instance.isHasQuest())
            return;

        string guid = monster.MonsterGUID;
        for (int i = 0; i < mQuestInfoList.Count; i++)
        {
            QuestInfo quest = mQuestInfoList[i];
            if (quest.mQuestType == type && !quest.isClear && (string)quest.Quest_MonsterGUID == guid
                && quest.CurrentGoalCount < quest.MaxGoalCount)
            {
                quest.CurrentGoalCount = quest.CurrentGoalCount + 1;
                SaveDataManager.instance.SetQuestData(i);
            }
        }
    }
}
