// Map change, portals (and each lock rule of LinkPoint), recall, death and respawn, through the
// MainSystem scene host/ builds: 브라이튼 마을 ↔ 브라이튼 외곽 (field, two goblins and a goblin archer) ↔ 엘리블루 마을, the
// last link locked below level 2.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the main scene across maps and checks each change three ways: SceneManager's current map,
/// the player's position and facing, and SaveDataManager's last-map record. Boot starts a run and
/// hands off to UntilIn, which polls until the named map is current and MainSystem has finished the
/// change, then lets time pass so the new map's links react. StandAt puts the player straight onto
/// the ground line, so touching a link needs no walking; tests chain StandAt and UntilIn to move
/// from map to map. The lock tests change the loaded field prefab or start in a boss room before
/// any link is touched.
/// </summary>
public class MapTests
{
    /// <summary>
    /// These names are matched against mMapName, the music clip's name, the map title text and the
    /// saved prefab path "MapPrefab/" + name.
    /// </summary>
    public const string Town = "브라이튼 마을", Field = "브라이튼 외곽", Town2 = "엘리블루 마을";
    // Where the player stands to touch each link point (the points sit at x 39.5 / 0.5, 59.5 / 0.5 on the ground, y 3.2).
    const float TownToField = 39.2f, FieldToTown = 0.8f, FieldToTown2 = 59.2f;

    /// <summary>A fresh run in the main scene with the first tutorials seen; returns once the player stands in the town.</summary>
    public static PlayerManager Boot(string data = null, string map = Town)
    {
        // Passing the same data folder to a later Boot lets that run read what this one saved; the
        // last test depends on this.
        World.Boot(data);
        return UntilIn(map);
    }

    /// <summary>Steps until the map change into the named map is over and its link points are live (0.5 s).</summary>
    public static PlayerManager UntilIn(string map)
    {
        // All three checks are needed, and the name alone is not enough: the map is swapped while
        // the screen is still black, before ChangingMap clears (the first test asserts exactly
        // that order), so returning on the name would hand back a player who is still frozen
        // behind the fade.
        World.Until(() => PlayerManager.getInstance() != null && SceneManager.instance.GetCurrentMap() != null
            && SceneManager.instance.GetCurrentMap().mMapName == map && !MainSystem.instance.ChangingMap, 5f, "standing in " + map);
        // 0.6 s is just past the 0.5 s the summary gives, so a StandAt made right after this lands
        // on a link that reacts.
        EngineHost.RunSeconds(0.6f);
        return PlayerManager.getInstance();
    }

    /// <summary>Puts the player at x on the ground (onto a link point or off it) and lets physics see it.</summary>
    public static void StandAt(float x)
    {
        // y 3.2 is the ground line the link points sit on. Writing the transform skips movement
        // input entirely, so the player can also be dropped at x 50 to step off a link.
        PlayerManager.getInstance().transform.position = new Vector3(x, 3.2f);
        // Two frames let physics register the new overlap before the caller checks or waits on its
        // effect.
        EngineHost.Step(2);
    }

    /// <summary>
    /// Adds exactly the experience still missing for the next level. At 30 of 100 it adds 70, so
    /// each call raises the level by exactly one.
    /// </summary>
    static void LevelUp(PlayerManager player) { player.AddExp(player.GetNextExp() - player.GetCurrentExp()); }
    /// <summary>
    /// Lock messages and town-registration notices both show in this banner, which the tests poll
    /// for exact strings.
    /// </summary>
    static Text Banner => InfoPopupManager.instance.mInfoText;
    /// <summary>A tap one frame after the last (a screen just opened has started).</summary>
    static void Click(string name) { EngineHost.Step(); EngineHost.Find(name).GetComponent<Button>().onClick.Invoke(); }

    /// <summary>
    /// The arrow is the sign of localScale.x (1 facing right, -1 facing left). The save's prefab
    /// path and x must match the live player, so a portal move that doesn't also update the
    /// last-map record fails here.
    /// </summary>
    static void AssertAt(PlayerManager player, string map, float x, float arrow)
    {
        Assert.Equal(map, SceneManager.instance.GetCurrentMap().mMapName);
        Assert.Equal(x, player.transform.position.x, 3);
        Assert.Equal(arrow, player.transform.localScale.x);
        var last = SaveDataManager.instance.GetLastMap();
        Assert.Equal("MapPrefab/" + map, last.mPrefabPath);
        Assert.Equal(x, last.x, 3);
    }

    /// <summary>
    /// Starts at x 38, just left of the town's link at 39.5, and holds D to walk in, so contact is
    /// made through real movement rather than StandAt.
    /// </summary>
    [Fact]
    public void A_map_change_fades_swaps_the_map_and_its_music_title_and_camera_bounds()
    {
        var player = Boot();
        var bgm = SoundManager.instance.GetComponent<AudioSource>();
        var fade = EngineHost.Find("LoadingImage").GetComponent<Image>();
        Assert.Equal(Town, bgm.clip.name);
        player.transform.position = new Vector3(38f, 3.2f);
        Input.Hold(KeyCode.D);
        World.Until(() => MainSystem.instance.ChangingMap, 2f, "walking into the link");
        Input.Release(KeyCode.D);
        // While the change runs, the game is paused and the player is forced to stop, so held
        // input can't move them during the fade.
        Assert.True(MainSystem.instance.GamePaused);
        Assert.Equal(PLAYERFORCEBEHAVIOR.FORCESTOP, player.FORCESTATE);
        World.Until(() => SceneManager.instance.GetCurrentMap().mMapName == Field, 2f, "the field map");
        // An alpha above 0.9 at the moment the name changes shows the swap happened while the
        // screen was covered.
        Assert.True(fade.color.a > 0.9f, "swapped behind the black fade");
        World.Until(() => !MainSystem.instance.ChangingMap, 2f, "fade-in");
        Assert.False(fade.enabled);
        Assert.False(MainSystem.instance.GamePaused);
        Assert.Equal(PLAYERFORCEBEHAVIOR.NONE, player.FORCESTATE);
        // Exactly one MapData left means the old map object was destroyed, not just hidden.
        Assert.Single(Object.FindObjectsOfType<MapData>());               // the town is gone
        Assert.Equal(Field, bgm.clip.name);
        Assert.True(bgm.isPlaying);
        // The camera bounds follow the map's ground: 60 wide here, against 40 for the town checked
        // below.
        Assert.Equal(60f, MainCameraManager.instance.GetBounds().size.x); // the field's ground
        World.Until(() => EngineHost.Find("MapTitleCanvas").activeSelf, 1f, "map title");
        Assert.Equal(Field, SceneManager.instance.mMapTitleText.text);

        // Waits past the arrival delay so the field's back link reacts before the player is
        // dropped on it.
        EngineHost.RunSeconds(0.6f);
        StandAt(FieldToTown);
        UntilIn(Town);
        Assert.Equal(Town, bgm.clip.name);
        Assert.Equal(40f, MainCameraManager.instance.GetBounds().size.x);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Holds D from the new-player spot at 15.2 all the way to the town's exit, which is why the
    /// wait allows 20 s.
    /// </summary>
    [Fact]
    public void From_a_fresh_start_the_player_walks_out_of_town_into_the_field_and_meets_its_goblins()
    {
        var player = Boot();
        Assert.Equal(15.2f, player.transform.position.x, 3);             // a new player stands at the town's recall point
        Input.Hold(KeyCode.D);
        World.Until(() => SceneManager.instance.GetCurrentMap().mMapName == Field && !MainSystem.instance.ChangingMap, 20f, "walking into the field");
        var goblins = ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>();
        // Names are read in the order the monsters sit under EnemyObjects, so the spawn order is
        // part of the test.
        Assert.Equal(new[] { "고블린", "고블린 궁수", "고블린" }, System.Array.ConvertAll(goblins, m => m.MonsterName));
        Assert.All(goblins, m => Assert.Equal(2, (int)m.Level));        // the field's level
        var first = goblins[0].GetComponent<MonsterMoveColliderChecker>();
        // Compared with >=, so any pattern at or past PATTERN_CATCH counts as the goblin having
        // reached the player.
        World.Until(() => first.Pattern >= MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_CATCH, 10f, "the first goblin catching the player");
        Input.Release(KeyCode.D);
        World.Until(() => player.CurrentHP < player.TotalHP, 5f, "its blow");
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The player starts at level 1, so the field's link to 엘리블루 first refuses entry and shows the
    /// level message, then opens after one LevelUp.
    /// </summary>
    [Fact]
    public void A_portal_sets_the_player_beside_its_pair_and_a_level_lock_holds_until_the_level_is_reached()
    {
        var player = Boot();
        StandAt(TownToField);
        player = UntilIn(Field);
        AssertAt(player, Field, 1f, 1f);                                 // AppearArrow 2: right of the point, facing right

        StandAt(FieldToTown2);
        // At level 1 the lock shows its message; one second later the map is still the field.
        World.Until(() => Banner.text == "2레벨 이상부터 입장 가능합니다.", 6f, "the level lock message");
        EngineHost.RunSeconds(1f);
        Assert.Equal(Field, SceneManager.instance.GetCurrentMap().mMapName);

        LevelUp(player);
        // Stepping off to x 50 first makes the return to 59.2 a fresh contact rather than a
        // continued overlap.
        StandAt(50f);
        StandAt(FieldToTown2);
        player = UntilIn(Town2);
        AssertAt(player, Town2, 1f, 1f);
        StandAt(FieldToTown);                                            // 엘리블루's link back to the field
        player = UntilIn(Field);
        AssertAt(player, Field, 59f, -1f);                               // AppearArrow 0: left of the point, facing left
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Sets a lock on the field's link to 엘리블루 마을 in the loaded prefab, before the field is entered.</summary>
    static LinkPoint LockFieldExit(LOCKCONDITION lockCondition, string guid = "")
    {
        // Index 1 is the field's link to 엘리블루. The change is made on the prefab loaded through
        // Resources, not on a live map, so it must happen before the field is entered for the
        // spawned map to copy it.
        var link = Resources.Load<MapData>("MapPrefab/" + Field).mLinkPointArr[1];
        link.mLockCondition = lockCondition;
        link.GUID = guid;
        return link;
    }

    [Fact]
    public void A_monster_lock_opens_silently_once_its_monster_unlocks_it_through_the_save()
    {
        var player = Boot();
        LockFieldExit(LOCKCONDITION.특정몬스터제거, "boss-1");
        StandAt(TownToField);
        UntilIn(Field);
        StandAt(FieldToTown2);
        // Three seconds on the locked link: the map stays the field and, unlike the level lock, no
        // banner text appears.
        EngineHost.RunSeconds(3f);
        Assert.Equal(Field, SceneManager.instance.GetCurrentMap().mMapName);
        Assert.Equal("", Banner.text);                                   // this lock has no message

        // Builds an unlocker carrying the same GUID as the lock, as a monster would have.
        EngineHost.Build(() => new GameObject("boss-1 drop").AddComponent<LinkPointUnlocker_Monster>().UnlockGUID = "boss-1");
        Object.FindObjectOfType<LinkPointUnlocker_Monster>().Unlock();  // what the monster's death calls
        // Unlock stores 1 under the GUID in the save; the link reads that value when it is next
        // touched.
        Assert.Equal(1, SaveDataManager.instance.GetLinkPointUnlock("boss-1"));
        // Off the link and back on, so the lock is checked again against the saved unlock.
        StandAt(50f);
        StandAt(FieldToTown2);
        UntilIn(Town2);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The entrance's exit has two conditions, a level and a living boss. Both messages appear
    /// while both fail, and the way opens only after each is cleared.
    /// </summary>
    [Fact]
    public void The_dungeon_entrances_way_on_holds_for_its_level_and_its_living_boss_and_each_condition_clears_on_its_own()
    {
        var player = BossTests.InRoom("던켈 던전 입구", 5);
        var ducky = ObjectManager.instance.EnemyObjects.GetComponentInChildren<MonsterInfo>();
        // 29.2 is where the player stands to touch the entrance's exit link.
        StandAt(29.2f);
        World.Until(() => Banner.text == "6레벨 이상부터 입장 가능합니다.", 6f, "the level message");
        // Both messages follow one another in the banner, level first, so a single contact reports
        // every condition that fails.
        World.Until(() => Banner.text == "모든 몬스터를 처치해야 입장 가능합니다.", 6f, "the monsters message");

        LevelUp(player);
        StandAt(25f);
        StandAt(29.2f);
        EngineHost.RunSeconds(1f);
        Assert.Equal("던켈 던전 입구", SceneManager.instance.GetCurrentMap().mMapName);   // 더키 still stands

        // The Hit call must return true; after it and a second of play, the monster condition no
        // longer blocks the link.
        Assert.True(ducky.GetComponent<MonsterMoveColliderChecker>().Hit(5, 1e7, 0, 0, 1e6));
        EngineHost.RunSeconds(1f);
        StandAt(25f);
        StandAt(29.2f);
        UntilIn("던켈 던전 갱도");
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Towns register for recall on arrival, so only towns already visited get an active button;
    /// choosing one sends the player to that town's recall point.
    /// </summary>
    [Fact]
    public void Recall_lists_the_visited_towns_and_takes_the_player_to_the_chosen_towns_recall_point()
    {
        var player = Boot();
        World.Until(() => Banner.text == Town + "이 포탈에 등록되었습니다.", 3f, "the first town's registration");
        Click("Btn_Pause");
        Click("Btn_Recall");
        Assert.True(EngineHost.Find("Btn_RecallBtn_0").activeSelf);
        // Button 1 is still inactive because 엘리블루 hasn't been reached.
        Assert.False(EngineHost.Find("Btn_RecallBtn_1").activeSelf);     // 엘리블루 마을 not visited yet
        Click("Btn_Close");
        Click("Btn_ResumeGame");
        Assert.False(MainSystem.instance.GamePaused);

        LevelUp(player);
        StandAt(TownToField);
        UntilIn(Field);
        StandAt(FieldToTown2);
        player = UntilIn(Town2);
        World.Until(() => Banner.text == Town2 + "이 포탈에 등록되었습니다.", 6f, "the second town's registration");

        Click("Btn_Pause");
        Click("Btn_Recall");
        Assert.True(EngineHost.Find("RecallUI").activeSelf);
        Assert.True(EngineHost.Find("Btn_RecallBtn_1").activeSelf);
        // Choosing a town closes both the recall screen and the pause menu before the move starts,
        // and the game ends up unpaused.
        Click("Btn_RecallBtn_0");
        Assert.False(EngineHost.Find("RecallUI").activeSelf);
        Assert.False(EngineHost.Find("PauseUI").activeSelf);
        player = UntilIn(Town);
        // 15.2, 3.2 is the town's recall point, the same spot a new player starts on.
        Assert.Equal(new Vector2(15.2f, 3.2f), (Vector2)player.transform.position);
        Assert.Equal("MapPrefab/" + Town, SaveDataManager.instance.GetLastMap().mPrefabPath);
        Assert.False(MainSystem.instance.GamePaused);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Death takes 2% of the next level's requirement, not 2% of the current experience.
    /// </summary>
    [Fact]
    public void Dying_costs_two_percent_of_the_level_and_retry_brings_the_player_back_to_town_with_full_health()
    {
        var player = Boot();
        StandAt(TownToField);
        player = UntilIn(Field);
        // Adds half of the requirement so the 2% loss can't go below zero: with 100 needed, 50 is
        // added, 2 is lost and 48 remains.
        player.AddExp(player.GetNextExp() / 2);
        double exp = player.GetCurrentExp(), loss = player.GetNextExp() * 0.02;
        // Damage this large kills the player outright.
        player.GetComponent<MoveColliderChecker>().Hit(2, 1e6, 0, 1e9, null);   // a monster's blow

        Assert.True(player.isDead);
        Assert.Equal(exp - loss, player.GetCurrentExp(), 6);
        var panel = MainSystem.instance.mYouDiedCanvas;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("당신은 사망하여\r\n2%의 경험치를 잃었습니다.", panel.mPanelText.text);
        // Retry stays hidden for a moment, then appears, and it is pressed once it shows.
        Assert.False(panel.RetryBtn.gameObject.activeInHierarchy);
        EngineHost.RunSeconds(0.6f);
        Assert.True(panel.RetryBtn.gameObject.activeInHierarchy);
        panel.RetryBtn.onClick.Invoke();

        // Retry returns the player to the town's recall point with full HP and the sprite renderer
        // back on.
        player = UntilIn(Town);
        Assert.False(player.isDead);
        Assert.Equal((double)player.TotalHP, (double)player.CurrentHP);
        Assert.Equal(new Vector2(15.2f, 3.2f), (Vector2)player.transform.position);
        Assert.True(player.GetComponent<PlayerAnimation>().mRenderer.enabled);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The run ends on the death screen with no action taken; the next run on the same folder
    /// restores the last town, full health and the reduced experience.
    /// </summary>
    [Fact]
    public void Quitting_on_the_death_screen_resumes_in_the_last_town_with_full_health_and_the_lost_experience()
    {
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        player.AddExp(player.GetNextExp() * 1.5);                        // level 2, half way to 3
        StandAt(TownToField);
        UntilIn(Field);
        StandAt(FieldToTown2);
        UntilIn(Town2);
        StandAt(FieldToTown);
        player = UntilIn(Field);
        // The expected experience is worked out before the death, from the next level's
        // requirement at level 2.
        double exp = player.GetCurrentExp() - player.GetNextExp() * 0.02;
        player.GetComponent<MoveColliderChecker>().Hit(2, 1e6, 0, 1e9, null);
        EngineHost.RunSeconds(1.1f);                                     // the periodic flush, then the app is killed

        // Waits for 엘리블루, the last town visited, rather than the default town; the player stands
        // at its point 10, 3.2.
        player = Boot(data, Town2);
        Assert.Equal(new Vector2(10f, 3.2f), (Vector2)player.transform.position);
        Assert.Equal((double)player.TotalHP, (double)player.CurrentHP);
        Assert.Equal(exp, player.GetCurrentExp(), 6);
        // Still level 2: the 2% loss stays within the level's progress and doesn't drop the level.
        Assert.Equal(2, (int)player.GetLevel());
        Assert.Empty(EngineHost.Errors);
    }
}
