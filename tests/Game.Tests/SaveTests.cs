// Save and load: progress made in the MainSystem scene comes back in a new engine run on the same data
// folder; a key never saved gives the game's default; RemoveAll (TorusPrefs.DeleteAll) wipes the saved file.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Each call makes a new, uniquely named temp folder, so a test starts with no save file and
    /// runs share data only through this path.
    /// </summary>
    static string NewDataDir() { return Directory.CreateTempSubdirectory("gamedata").FullName; }

    [Fact]
    public void Gold_level_experience_a_skill_level_an_item_and_the_map_come_back_on_the_next_run()
    {
        string data = NewDataDir();
        var player = MapTests.Boot(data);
        MapTests.StandAt(39.2f);
        player = MapTests.UntilIn(MapTests.Field);                        // the map change saves at once
        // The default gold is 50 (see the next test), so 950 makes the 1000 checked after the
        // reload.
        player.AddGold(950);
        // Exactly the needed EXP plus 30 levels up once and leaves 30 over, which the reload must
        // keep.
        player.AddExp(player.GetNextExp() + 30);                          // level 2 and a skill point
        var skills = player.mSkillManager;
        skills.AddSkillLevel("Vitality", 1);                              // what the skill tree's plus button does
        skills.SkillPoint -= 1;
        // Saves the reduced point count so the reload can be checked against 0: one point gained
        // at level 2, one spent.
        SaveDataManager.instance.SetSkillPoint();
        var inventory = InventorySystemManager.instance.mPlayerInventory;
        inventory.ObtainEquipItem(Resources.Load<BaseItem>("EquipItemsPrefab/Normal/무기/롱소드"), EQUIPITEMTYPE.레전드아이템, 3);   // as a drop is picked up
        // Keeps the created item so its ATK result and legend stat list are compared with the
        // reloaded copy instead of fixed numbers.
        var dropped = inventory.m_SlotsList[0].GetItem() as EquipItemInfo;
        EngineHost.RunSeconds(1.1f);                                      // the periodic flush, then the app is killed

        // A fresh engine run on the same folder: only what reached the file before the previous
        // run stopped can come back.
        player = MapTests.Boot(data, MapTests.Field);
        Assert.Equal(1000d, (double)player.Gold);
        Assert.Equal(2, (int)player.GetLevel());
        Assert.Equal(30d, player.GetCurrentExp(), 6);
        Assert.Equal(1, player.mSkillManager.GetSkillLevel("Vitality", true));
        Assert.Equal(0, (int)player.mSkillManager.SkillPoint);
        var item = InventorySystemManager.instance.mPlayerInventory.m_SlotsList[0].GetItem() as EquipItemInfo;
        Assert.Equal(("롱소드", EQUIPITEMTYPE.레전드아이템, 3, (double)dropped.BaseStatsResult.ATK), (item.ItemName, item.ItemType, (int)item.Dan, (double)item.BaseStatsResult.ATK));
        Assert.Equal(dropped.LegendStatSelectList, item.LegendStatSelectList);
        Assert.Equal(new Vector2(1f, 3.2f), (Vector2)player.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Keys_never_saved_give_the_games_defaults_and_saved_ones_keep_their_type_through_the_file()
    {
        string data = NewDataDir();
        // With an empty folder every getter below falls back to its default; the slot-select scene
        // is enough to reach the save manager.
        World.Start(GameScenes.SlotSelect, dataDir: data);
        var save = SaveDataManager.instance;
        Assert.Equal(50d, (double)save.GetGold());
        Assert.Equal(20, (int)save.GetInventoryMaxSlot());
        Assert.Equal("#blank", save.GetSkillSlot(2));
        Assert.True(save.GetSetting_BGM());
        Assert.Null(save.GetLastMap());
        Assert.Equal("MapPrefab/" + MapTests.Town, save.GetLastTown());
        Assert.Equal(0, save.GetLinkPointUnlock("boss-1"));

        save.SetSetting_BGM(false);
        save.SetLinkPointUnlock("boss-1");
        save.SetLastTown(Resources.Load<MapData>("MapPrefab/" + MapTests.Town2));
        // Forces the write to the file at once instead of waiting for a periodic flush.
        TorusPrefs.Save(true);

        World.Start(GameScenes.SlotSelect, dataDir: data);
        save = SaveDataManager.instance;
        Assert.False(save.GetSetting_BGM());
        Assert.Equal(1, save.GetLinkPointUnlock("boss-1"));
        Assert.Equal("MapPrefab/" + MapTests.Town2, save.GetLastTown());
        // Gold was never set, so it is still the default after the file round trip.
        Assert.Equal(50d, (double)save.GetGold());
    }

    [Fact]
    public void Remove_all_wipes_the_saved_progress_for_the_next_run()
    {
        string data = NewDataDir();
        var player = MapTests.Boot(data);
        player.AddGold(950);
        MapTests.StandAt(39.2f);
        MapTests.UntilIn(MapTests.Field);

        World.Start(GameScenes.SlotSelect, dataDir: data);
        EngineHost.Step();
        EngineHost.Find("RemoveAllBtn").GetComponent<Button>().onClick.Invoke();
        // The same 1.1 s of game time the first test allows before its restart.
        EngineHost.RunSeconds(1.1f);

        player = MapTests.Boot(data);
        // The default 50 instead of 1000, at a position other than the one restored after reaching
        // the field.
        Assert.Equal(50d, (double)player.Gold);
        Assert.Equal(new Vector2(15.2f, 3.2f), (Vector2)player.transform.position);
        Assert.Empty(EngineHost.Errors);
    }
}
