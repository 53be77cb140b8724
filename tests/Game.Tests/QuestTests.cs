// The quest board of 브라이튼 마을 and the server's new day, through the MainSystem scene host/ builds: a touch on the
// board opens it; its rows (attendance, a monster hunt, a boss hunt) are the day's quests, opening it claims what
// is done, kills count where they belong, and a new server day brings a new board.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests
{
    const string Town = "브라이튼 마을", Forest = "고블린 숲", HP = "ExpendabilityItem/HP 물약(소)", MP = "ExpendabilityItem/MP 물약(소)";
    static readonly Vector3 Board = new Vector3(31.5f, 4f, 0f);
    /// <summary>Random seed right before a board refresh that makes its hunt row name the goblin.</summary>
    const int GoblinHunt = 1;

    static List<QuestInfo> Rows => QuestManager.instance.mQuestInfoList;
    static GameObject BoardUI => TownManager.instance.mQuestBoardUI.gameObject;
    static InventorySystem Inventory => InventorySystemManager.instance.mPlayerInventory;
    static int Count(string path) { return Inventory.FindItem(Resources.Load<BaseItem>(path).ItemGUID)?.Sum(s => s.GetItemCount()) ?? 0; }
    static JArray Saved => JArray.Parse(TorusPrefs.GetString(SaveDataManager.instance.KeySet("QuestBoardList"), "[]"));
    static void Click(string name) { EngineHost.Step(); EngineHost.Find(name).GetComponent<Button>().onClick.Invoke(); }

    /// <summary>A fresh run (on the given save, in the given map or the town) with the tutorials seen.</summary>
    static PlayerManager Boot(string data = null, string map = Town)
    {
        GameServer.Shared.Edit(d => d["server"]["state"] = 1);
        World.Start(GameScenes.Main, dataDir: data);
        var save = SaveDataManager.instance;
        save.SetTutorial("기본UI설명과마을사람");
        save.SetTutorial("일시정지메뉴설명");
        if (map != Town) save.SetLastMap(Resources.Load<MapData>("MapPrefab/" + map), new Vector2(20f, 3.2f), 1f);
        // The server's time comes before the clock's first tick, as in a full start where the logo scene fetched it.
        for (int i = 0; i < 50 && TorusTimeManager.instance.mCurrentTime.Year == 1; i++) { Thread.Sleep(20); EngineHost.Step(); }
        World.Until(() => PlayerManager.getInstance() != null && SceneManager.instance.GetCurrentMap() != null
            && SceneManager.instance.GetCurrentMap().mMapName == map && !MainSystem.instance.ChangingMap, 10f, "standing in " + map);
        World.HushVillagers();
        return PlayerManager.getInstance();
    }

    static void OpenBoard(int? seed = null)
    {
        if (seed.HasValue) Random.InitState(seed.Value);
        Input.Tap(Board);
        EngineHost.Step(3);
        Assert.True(BoardUI.activeSelf, "the board opens on a touch");
    }

    static void CloseBoard() { Click("Btn_Close"); Assert.False(BoardUI.activeSelf); }

    static void AssertStamped(int row, bool clear)
    {
        Assert.Equal(clear, (bool)Rows[row].isClear);
        Assert.Equal(clear, Rows[row].mStamp.gameObject.activeSelf);
        Assert.Equal(clear, Saved[row]["isClear"].Value<bool>());
    }

    [Fact]
    public void A_touch_opens_the_board_attendance_pays_potions_and_a_goblin_hunt_finished_in_the_forest_pays_gold()
    {
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        Boot(data);
        OpenBoard(GoblinHunt);
        Assert.Equal(new[] { "퀘스트 1", "퀘스트 2", "퀘스트 3" }, Rows.Select(r => r.mQuestIndex.text));
        Assert.Equal("일일 출석체크 임무\r\n매일매일 출석체크를 하십시오.", Rows[0].mQuestDescription.text);
        Assert.Equal("보상\r\n체력/마나 회복(소) 50개", Rows[0].mRewardDescription.text);
        AssertStamped(0, true);                                         // claimed on opening
        Assert.Equal(50, Count(HP));
        Assert.Equal(50, Count(MP));
        Assert.Equal("\"고블린\" 토벌 임무\r\n고블린  0 / 30 마리 처치하십시오.", Rows[1].mQuestDescription.text);
        Assert.Equal("보상\r\n1000 골드", Rows[1].mRewardDescription.text);
        Assert.True(Rows[1].mQuestMonster.gameObject.activeSelf);
        var boss = MonsterDataManager.instance.GetMonsterInfo(Rows[2].Quest_MonsterGUID);
        Assert.Equal(MONSTERBASETYPE.보스, boss.MonsterType);
        Assert.Equal(string.Format("\"{0}\" 토벌 임무\r\n{0}  0 / 1 마리 처치하십시오.", boss.MonsterName), Rows[2].mQuestDescription.text);
        Assert.Equal(string.Format("보상\r\n리미티드 {0} (1일)", QuestManager.instance.EquipItemData[Rows[2].LimitRewardItemIndex].ItemName), Rows[2].mRewardDescription.text);
        AssertStamped(1, false);
        CloseBoard();

        // 29 goblins are down already; the next run starts in the forest on the same save, the same day.
        Rows[1].CurrentGoalCount = 29;
        SaveDataManager.instance.SetQuestData(1);
        EngineHost.SendApplicationPause(true);
        var player = Boot(data, Forest);
        Assert.Equal(29, (int)Rows[1].CurrentGoalCount);
        Assert.True(Rows[0].isClear);
        var sword = Object.Instantiate(Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/롱소드"));
        sword.ObtainInit(1);
        player.mPlayerEquipments.EquipItem(EQUIPPARTS.무기, sword);
        player.CalcedPlayerBase();
        player.GetComponent<PlayerAnimation>().InitAnimation();
        var goblin = ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>().First(m => m.MonsterName == "고블린");
        player.transform.position = goblin.transform.position - new Vector3(1f, 0, 0);
        Input.Hold(KeyCode.C);
        World.Until(() => !goblin.gameObject.activeSelf, 15f, "the goblin killed");
        Input.Release(KeyCode.C);
        Assert.Equal(30, (int)Rows[1].CurrentGoalCount);
        Assert.Equal(30, Saved[1]["CurrentGoalCount"].Value<int>());

        Click("Btn_Pause");
        Click("Btn_Recall");
        Click("Btn_RecallBtn_0");
        World.Until(() => SceneManager.instance.GetCurrentMap().mMapName == Town && !MainSystem.instance.ChangingMap, 5f, "back in town");
        double gold = player.Gold;
        OpenBoard();
        Assert.Equal("\"고블린\" 토벌 임무\r\n고블린  30 / 30 마리 처치하십시오.", Rows[1].mQuestDescription.text);
        AssertStamped(1, true);
        Assert.Equal(gold + 1000, (double)player.Gold);
        Assert.Equal(50, Count(HP));                                    // the attendance is not paid twice
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_new_server_day_brings_a_new_board_whose_attendance_waits_while_the_potions_are_full()
    {
        Boot();
        OpenBoard(GoblinHunt);
        CloseBoard();
        Rows[1].CurrentGoalCount = 12;
        SaveDataManager.instance.SetQuestData(1);
        EngineHost.RunSeconds(1.5f);
        Assert.False(QuestManager.instance.isNeedRefresh, "the same day keeps the board");

        // The last connection was yesterday; the app comes back to the front and asks the server's time.
        SaveDataManager.instance.SetLastConnectTime(TorusTimeManager.instance.mCurrentTime.AddDays(-1));
        EngineHost.SendApplicationFocus(true);
        World.Until(() => QuestManager.instance.isNeedRefresh, 2f, "the new day");
        OpenBoard(GoblinHunt);
        Assert.False(QuestManager.instance.isNeedRefresh);
        Assert.Equal(0, (int)Rows[1].CurrentGoalCount);
        Assert.Equal(0, Saved[1]["CurrentGoalCount"].Value<int>());
        AssertStamped(0, false);                                        // yesterday's 50 potions leave no room for 50 more
        World.Until(() => InfoPopupManager.instance.mInfoText.text == "물약 소지개수가 가득차 보상을 획득할 수 없습니다.", 2f, "the potions-full message");
        Assert.Equal(50, Count(HP));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Kills_count_only_for_their_own_kind_and_monster_an_unfinished_hunt_stays_open_and_the_boss_hunt_pays_a_limited_item()
    {
        var player = Boot();
        OpenBoard(GoblinHunt);
        CloseBoard();
        var quests = QuestManager.instance;
        var goblin = MonsterDataManager.instance.GetMonsterInfo(Rows[1].Quest_MonsterGUID);
        var boss = MonsterDataManager.instance.GetMonsterInfo(Rows[2].Quest_MonsterGUID);
        Assert.Equal(MONSTERBASETYPE.보스, boss.MonsterType);
        quests.CheckMonsterDestroy(goblin);
        quests.CheckBossMonsterDestroy(goblin);                         // reported as a boss: counts for no hunt
        quests.CheckMonsterDestroy(boss);                               // reported as a normal kill: not for the boss hunt
        Assert.Equal(1, (int)Rows[1].CurrentGoalCount);
        Assert.Equal(0, (int)Rows[2].CurrentGoalCount);

        double gold = player.Gold;
        OpenBoard();
        Assert.Equal("\"고블린\" 토벌 임무\r\n고블린  1 / 30 마리 처치하십시오.", Rows[1].mQuestDescription.text);
        AssertStamped(1, false);
        Assert.Equal(gold, (double)player.Gold);
        CloseBoard();

        quests.CheckBossMonsterDestroy(boss);
        quests.CheckBossMonsterDestroy(boss);
        Assert.Equal(1, (int)Rows[2].CurrentGoalCount);                 // counted up to the goal only
        var reward = quests.EquipItemData[Rows[2].LimitRewardItemIndex];
        OpenBoard();
        AssertStamped(2, true);
        var item = Inventory.FindItem(reward.ItemGUID).Single().GetItem();
        Assert.Equal(TorusTimeManager.instance.mCurrentTime.AddDays(1), item.ExpiredDate, System.TimeSpan.FromSeconds(2));
        Assert.Equal(gold, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }
}
