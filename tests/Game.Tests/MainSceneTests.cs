// The boot into MainSystem through the scenes host/ builds — the title's tap loads the loading
// scene, which opens MainSystem; Initializer loads 브라이튼 마을 and the player with the HUD; and a
// second run on the same data folder restores what the game's SaveDataManager saved.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    const string Town = "브라이튼 마을";

    static void AssertStandsInTown(PlayerManager player, Vector2 at)
    {
        Assert.Equal(Town, SceneManager.instance.GetCurrentMap().mMapName);
        Assert.Equal(MAPTYPE.TOWN, SceneManager.instance.GetCurrentMap().mMapType);
        EngineHost.RunSeconds(2f);
        Assert.Equal(at.x, player.transform.position.x, 3);
        Assert.Equal(at.y, player.transform.position.y, 3);
        Assert.Equal(MoveColliderChecker.JUMPSTATE.JUMP_NONE, player.GetComponent<MoveColliderChecker>().mJumpState);
        Assert.True(Physics2D.Raycast(player.transform.position + Vector3.up * 0.25f, Vector2.down, 0.3f, 1 << 9), "ground under the player");
    }

    [Fact]
    public void The_title_tap_boots_into_the_town_with_the_HUD_up_and_the_save_defaults()
    {
        World.Start(GameScenes.Title);
        // Opening and data-loss warning already seen (BootTests has their own test), so the title waits for a touch.
        SaveDataManager.instance.SetTutorial("오프닝");
        SaveDataManager.instance.SetTutorial("게임삭제주의팝업");
        EngineHost.RunSeconds(0.5f);
        Input.Tap(Vector3.zero);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Loading, 5f, "loading scene");
        var player = World.UntilPlayerInMap();

        AssertStandsInTown(player, new Vector2(15.2f, 3.2f));
        Assert.Equal(50d, (double)player.Gold);
        Assert.Equal(1, (int)player.GetLevel());
        Assert.True(EngineHost.Find("MainUICanvas").activeInHierarchy);
        Assert.True(EngineHost.Find("PlayerStatus").activeInHierarchy, "HP/MP/SP gauges, gold and pause button");
        Assert.True(EngineHost.Find("PotionUI").activeInHierarchy);
        Assert.Equal("50", EngineHost.Find("GoldText").GetComponent<Text>().text);
        Assert.Equal(20, InventorySystemManager.instance.mPlayerInventory.m_SlotsList.Count);
        Assert.Equal(Town, SceneManager.instance.mMapTitleText.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Gold_and_the_last_map_saved_by_the_game_come_back_on_the_next_run()
    {
        string data = Directory.CreateTempSubdirectory("gamedata").FullName;
        World.Start(GameScenes.Main, dataDir: data);
        var player = World.UntilPlayerInMap();
        player.Gold = 1234;
        SaveDataManager.instance.SetGold();
        SaveDataManager.instance.SetLastMap(SceneManager.instance.GetCurrentMap(), new Vector2(20f, 3.2f), -1f);
        EngineHost.SendApplicationPause(true);   // the app going to the background flushes the save

        World.Start(GameScenes.Main, dataDir: data);
        player = World.UntilPlayerInMap();
        AssertStandsInTown(player, new Vector2(20f, 3.2f));
        Assert.Equal(1234d, (double)player.Gold);
        Assert.Equal(-1f, player.transform.localScale.x);
        Assert.Empty(EngineHost.Errors);
    }
}
