// Bosses, with their spawn wait and their rewards, in the MainSystem scene host/ builds: 브라이튼 마을's
// west link leads to 고블린 숲, whose east link leads to 고블린 버키's room (고블린 숲 깊은 곳), whose exit to 던켈 던전 입구
// opens once 버키 falls; every other boss has a room of its own (MapPrefab/*, one boss RespawnPoint each), reached from
// 던켈 던전 입구 or 엘리블루 마을 through the rooms in level order, each entry locked below its room's level. Then the
// specials that change a rule (damage cut, regeneration, slow, grab) and the volleys, dashes and missiles, each through
// its boss's own override.
// Random: the seeds below are reseeded every frame while a roll is awaited, so each roll sees the same first draws.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pattern = MonsterMoveColliderChecker.MONSTERPATTERN;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class BossTests
{
    // First six draws: Low three under 5 % then three under 30 %, High three over 95 % then three over 70 %;
    // Mid four between 40 and 60 %; Second one over 35 % then three under 5 %.
    const int Low = 265962, High = 30244, Mid = 323, Second = 1122;
    const string Deep = "고블린 숲 깊은 곳";

    /// <summary>Boots MainSystem into the map (the saved last map) with the player at the level given.</summary>
    internal static PlayerManager InRoom(string map, int level, int seed = Low, float x = 5f)
    {
        GameServer.Shared.Edit(d => d["server"]["state"] = 1);
        World.Start(GameScenes.Main);
        var save = SaveDataManager.instance;
        save.SetTutorial("기본UI설명과마을사람");
        save.SetLastMap(Resources.Load<MapData>("MapPrefab/" + map), new Vector2(x, 3.2f), 1f);
        TorusPrefs.SetDouble(save.KeySet("PlayerLevel"), level);
        Reseeded(seed, () => PlayerManager.getInstance() != null && In(map), 10f, "the player in " + map);
        return PlayerManager.getInstance();
    }

    static bool In(string map) { return SceneManager.instance.GetCurrentMap() != null && SceneManager.instance.GetCurrentMap().mMapName == map && !MainSystem.instance.ChangingMap; }

    /// <summary>The boss of the room the player is in, or of the room entered now.</summary>
    static MonsterInfo At(string room) { return In(room) ? Bosses().Single() : Enter(room); }

    /// <summary>The map change a portal or a recall makes, the spawn roll seeded.</summary>
    static MonsterInfo Enter(string map, int seed = Low)
    {
        SceneManager.instance.ChangeNextScene(Resources.Load<MapData>("MapPrefab/" + map));
        Reseeded(seed, () => In(map), 5f, "in " + map);
        return Bosses().SingleOrDefault();
    }

    static void Reseeded(int seed, Func<bool> until, float seconds, string what)
    {
        World.Until(() => { Random.InitState(seed); return until(); }, seconds, what);
    }

    static MonsterInfo[] Bosses() { return ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>(); }
    static MonsterMoveColliderChecker Ai(MonsterInfo m) { return m.GetComponent<MonsterMoveColliderChecker>(); }
    static T[] Others<T>() where T : Component { return ObjectManager.instance.OtherObjects.GetComponentsInChildren<T>(true); }
    static string BarText(MonsterInfo boss) { return boss.transform.Find("HPFrame/HPTextCanvas/HPText").GetComponent<Text>().text; }
    static float[] Fills(MonsterInfo boss)
    {
        return boss.transform.Find("HPFrame").GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "HPBar(Clone)").Select(r => r.material.GetFloat("_FillX")).ToArray();
    }

    /// <summary>Puts the player's hitbox on the boss's body (on its left, or right), which it notices, and steps until it attacks.</summary>
    static void Touch(PlayerManager player, MonsterInfo boss, int seed = Low, float side = -0.5f)
    {
        player.transform.position = boss.transform.position + new Vector3(side, 0, 0);
        Reseeded(seed, () => Ai(boss).Pattern == Pattern.PATTERN_ATTACK, 3f, boss.MonsterName + " attacking");
    }

    /// <summary>The player's HP losses while the boss's special plays (from its start), the player healed after each.</summary>
    static List<double> SpecialHits(PlayerManager player, MonsterInfo boss, int seed = Low)
    {
        var anim = Ai(boss).mAnimation;
        Reseeded(seed, () => anim.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK, 5f, boss.MonsterName + "'s special");
        var hits = new List<double>();
        double hp = player.CurrentHP;
        Reseeded(seed, () =>
        {
            if (player.CurrentHP < hp) { hits.Add(hp - player.CurrentHP); player.AddHP(player.TotalHP); }
            hp = player.CurrentHP;
            return anim.mCurrentState != MONSTERSTATE.STATE_SPECIALATTACK;
        }, 3f, boss.MonsterName + "'s special ending");
        EngineHost.Step(2);
        if (player.CurrentHP < hp) hits.Add(hp - player.CurrentHP);
        return hits;
    }

    static double Atk(MonsterInfo boss) { return boss.MonsterStats.ATK; }

    static void EquipSword(PlayerManager player)
    {
        var sword = Object.Instantiate(Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/롱소드"));
        sword.ObtainInit(1);
        player.mPlayerEquipments.EquipItem(EQUIPPARTS.무기, sword);
        player.CalcedPlayerBase();
        player.GetComponent<PlayerAnimation>().InitAnimation();
    }

    [Fact]
    public void Bucky_waits_in_his_room_with_a_layered_HP_bar_and_his_death_saves_his_timer_story_and_drops_and_opens_the_way_on()
    {
        InRoom(MapTests.Town, 3, Mid);
        MapTests.UntilIn(MapTests.Town);
        MapTests.StandAt(0.8f);                                           // the town's west link
        MapTests.UntilIn("고블린 숲");
        MapTests.StandAt(39.2f);                                          // the forest's east link
        var player = MapTests.UntilIn(Deep);
        Assert.Equal(1f, player.transform.position.x, 3);
        var bucky = Bosses().Single();
        Assert.Equal("고블린 버키", bucky.MonsterName);
        Assert.InRange(bucky.transform.position.x, 19f, 21f);            // at the room's boss point (x 20), wandering
        Assert.Equal(2, (int)bucky.Level);
        Assert.Equal(250d, (double)bucky.MaxHP);
        Assert.IsType<BossMoveBehaviour_고블린버키>(Ai(bucky));

        var frame = bucky.transform.Find("HPFrame");
        Assert.True(frame.gameObject.activeSelf);
        Assert.Equal("monster_hp2frame", frame.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new[] { "monster_hp2_0", "monster_hp2_1", "monster_hp1_2" },
            frame.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "HPBar(Clone)").Select(r => r.sprite.name));
        Assert.Equal(new[] { 2.5f, 1.5f, 0.5f }, Fills(bucky));           // two full layers of 100 and a half one
        Assert.Equal("X3", BarText(bucky));
        var exit = SceneManager.instance.GetCurrentMap().mLinkPointArr[1];
        Assert.True(exit.isLocked);

        EquipSword(player);
        foreach (var drop in bucky.mExtraDropItemList) drop.mChance = 100;
        bucky.mCrystalDropChance = 100;
        bucky.mSoulStoneDropChance = 100;
        player.transform.position = bucky.transform.position - new Vector3(1f, 0, 0);
        double hp = player.CurrentHP;
        Input.Hold(KeyCode.C);
        Reseeded(Mid, () => BarText(bucky) == "X2", 20f, "a layer struck off");
        var fills = Fills(bucky);
        Assert.InRange(fills[0], 1f, 2f);                                // the top layer gone, the next one going
        Assert.Equal(new[] { fills[0], fills[0] - 1, fills[0] - 2 }, fills);
        Reseeded(Mid, () => !bucky.gameObject.activeSelf, 30f, "Bucky killed");
        Input.Release(KeyCode.C);
        Assert.True(player.CurrentHP < hp, "he fought back");

        var save = SaveDataManager.instance;
        string guid = bucky.MonsterGUID;
        var respawn = DateTime.Parse(TorusPrefs.GetString(save.KeySet("BossGen_" + guid), "0"));
        Assert.InRange((respawn - TorusTimeManager.instance.mCurrentTime).TotalMinutes, 59, 60);
        Assert.False(save.GetBossGenTime(guid));
        Assert.True(save.GetStoryBook("고블린 버키 처치"));
        Assert.Single(Others<DropMoneyBehaviour>());
        Assert.Equal(2, Others<DropItemBehaviour>().Length);             // his own unique and a ring from the common pool
        Assert.Single(Others<DropCrystalBehaviour>());
        Assert.Single(Others<DropSoulStoneBehaviour>());
        player.transform.position = bucky.transform.position;
        EngineHost.RunSeconds(0.5f);
        var slots = InventorySystemManager.instance.mPlayerInventory.m_SlotsList.Where(s => !s.GetisEmpty()).Select(s => s.GetItemHashkey());
        Assert.Contains(Resources.Load<BaseItem>("EquipItemsPrefab/Unique/SpecifyDrop/수호신장의 징표").ItemGUID, slots);
        Assert.Equal(50d + 200d, (double)player.Gold);                  // his money picked up
        Assert.Equal(1, save.GetLinkPointUnlock(exit.GUID));

        EngineHost.Step();
        Assert.False(exit.isLocked);
        MapTests.StandAt(29.2f);
        MapTests.UntilIn("던켈 던전 입구");
        Assert.True(save.GetStoryBook("던켈던전 첫진입"));
        Assert.Equal("고블린 중대장 더키", Bosses().Single().MonsterName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_type_1_boss_always_comes_until_first_killed_then_waits_for_its_timer_and_rolls_its_chance()
    {
        InRoom(Deep, 2, High);                                           // a 50 % point, rolled high
        var bucky = Bosses().Single();
        Assert.Equal(100, SceneManager.instance.GetCurrentMap().GetComponentInChildren<RespawnPoint>().mMonsterSpawnChance[0]);
        Assert.Equal(50, Resources.Load<MapData>("MapPrefab/" + Deep).GetComponentInChildren<RespawnPoint>().mMonsterSpawnChance[0]);
        string guid = bucky.MonsterGUID;
        var now = TorusTimeManager.instance.mCurrentTime;
        SaveDataManager.instance.SetBossGenTime(guid, now.AddMinutes(1));
        Assert.Null(Enter(Deep, Low));                                   // even a winning roll waits for the timer
        SaveDataManager.instance.SetBossGenTime(guid, now.AddMinutes(-1));
        Assert.Null(Enter(Deep, High));                                  // killed before: only its chance now
        Assert.Equal("고블린 버키", Enter(Deep, Low).MonsterName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Gordon_and_the_hack_and_slash_swordsman_cut_30_percent_of_hit_parts_to_20_and_1_percent()
    {
        InRoom("던켈 던전 투기장", 8);
        foreach (var (room, keep) in new[] { ("던켈 던전 투기장", 0.2), ("검귀의 수련장", 0.01) })
        {
            var boss = At(room);
            var ai = Ai(boss);
            int lv = boss.Level;
            double hp = boss.MonsterStats.HP;
            double Lost() { double l = hp - boss.MonsterStats.HP; hp = boss.MonsterStats.HP; return l; }
            PlayerManager.getInstance().TotalCriticalChance = 0;
            double body = 1000 - 1000 * (boss.CalcedMonsterStats.DEF / (lv * 0.5)) * 0.01, magic = 1000 - 1000 * (boss.MonsterStats.MagicDEF / (lv * 0.5)) * 0.01;
            Random.InitState(High);
            ai.Hit(lv, 1000, 0, 0, 1e6);                                 // rolled 94+: kept whole
            Assert.InRange(Lost(), body * 0.9, body);
            Random.InitState(Low);
            ai.Hit(lv, 1000, 0, 0, 1e6);
            Assert.InRange(Lost(), body * 0.9 * keep, body * keep);
            Random.InitState(Low);
            ai.Hit(lv, 0, 1000, 0, 0);                                   // magic only (the body part missed)
            Assert.InRange(Lost(), magic * 0.9 * keep, magic * keep);
            Random.InitState(Low);
            ai.Hit(lv, 1000, 0, 0, 1e6);                                 // body only: no magic part comes back
            Assert.InRange(Lost(), body * 0.9 * keep, body * keep);
            Assert.IsType(room == "검귀의 수련장" ? typeof(BossMoveBehaviour_난도질문건우) : typeof(BossMoveBehaviour_스켈레톤투사고든), ai);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Crimson_devil_Neptunus_and_Brawler_heal_1_percent_each_second_and_Melmonks_bolts_heal_him_2_percent()
    {
        var player = InRoom("붉은 문", 13);
        foreach (var room in new[] { "붉은 문", "해왕신의 신전", "엘리블루 해안가" })
        {
            var boss = At(room);
            double max = boss.MaxHP;
            boss.MonsterStats.HP = max - 100;
            World.Until(() => boss.MonsterStats.HP != max - 100, 1.1f, boss.MonsterName + " healing");
            Assert.Equal(max - 100 + max * 0.01, (double)boss.MonsterStats.HP, 6);
            boss.MonsterStats.HP = max - 1;
            int frames = 0;
            World.Until(() => { frames++; return boss.MonsterStats.HP != max - 1; }, 1.1f, boss.MonsterName + " healing again");
            Assert.InRange(frames, 60, 62);                              // a second later
            Assert.Equal(max, (double)boss.MonsterStats.HP);             // no further than full
        }
        var melmonk = Enter("영혼의 제단");
        Assert.IsType<BossMonsterMoveColliderChecker>(Ai(melmonk));
        double low = melmonk.MaxHP - 500;
        melmonk.MonsterStats.HP = low;
        Touch(player, melmonk);
        double hp = player.CurrentHP;
        Reseeded(Low, () => melmonk.MonsterStats.HP != low, 3f, "a bolt landing");
        Assert.Equal(low + melmonk.MaxHP * 0.02, (double)melmonk.MonsterStats.HP, 6);
        Assert.True(player.CurrentHP < hp);
        Assert.Empty(Others<MonsterDistanceAttackBullet_영혼의인도자멜몽크>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Geldurus_halves_the_players_speed_while_he_is_after_the_player()
    {
        var player = InRoom("무너진 동굴", 15);
        var boss = Bosses().Single();
        float Walk()
        {
            float x = player.transform.position.x;
            Input.Hold(KeyCode.A);
            EngineHost.RunSeconds(0.5f);
            Input.Release(KeyCode.A);
            EngineHost.Step();
            return x - player.transform.position.x;
        }
        player.transform.position = new Vector3(10f, 3.2f);
        Assert.InRange(Walk(), 2.4f, 2.6f);                              // 5 units a second
        Touch(player, boss);
        Assert.True(player.ConditionCheck(PLAYERCONTIDION.이동속도공격속도50퍼감소));
        Assert.InRange(Walk(), 1.15f, 1.35f);
        Assert.True(Ai(boss).Hit(15, 1e7, 0, 0, 1e6));
        EngineHost.Step(5);
        Assert.False(player.ConditionCheck(PLAYERCONTIDION.이동속도공격속도50퍼감소));
        Assert.InRange(Walk(), 2.4f, 2.6f);
        Assert.Empty(EngineHost.Errors);
    }

    static void AssertHits(List<double> hits, int count, double each)
    {
        Assert.Equal(count, hits.Count);
        Assert.All(hits, h => Assert.InRange(h, each * 0.9, each));
    }

    [Fact]
    public void Grabbing_bosses_hold_the_player_they_touch_and_strike_by_their_specials_multipliers()
    {
        var player = InRoom(Deep, 2);
        var bucky = Bosses().Single();
        Touch(player, bucky);
        Assert.False(bucky.transform.Find("Sprite").GetComponent<BoxCollider2D>().enabled);
        Assert.True(bucky.transform.Find("AttackCatchCollider").gameObject.activeSelf);
        AssertHits(SpecialHits(player, bucky), 1, Atk(bucky) * 7);
        var ducky = Enter("던켈 던전 입구");
        Touch(player, ducky);
        AssertHits(SpecialHits(player, ducky), 5, Atk(ducky) * 2);

        player = InRoom("엘리블루 해안가", 18);                          // where they can't dodge and live through 10 × ATK
        var brawler = Bosses().Single();
        Touch(player, brawler);
        AssertHits(SpecialHits(player, brawler), 5, Atk(brawler) * 3);
        player.AddHP(player.TotalHP);
        AssertHits(SpecialHits(player, brawler, Second), 1, Atk(brawler) * 10);
        var kim = Enter("붉은 날의 결투장");
        Touch(player, kim);
        AssertHits(SpecialHits(player, kim, Second), 5, Atk(kim) * 3);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Steps until the boss's special starts and collects what it leaves under OtherObjects until the special ends.</summary>
    static HashSet<T> During<T>(MonsterInfo boss, Action eachFrame = null) where T : Component
    {
        var anim = Ai(boss).mAnimation;
        Reseeded(Low, () => anim.mCurrentState == MONSTERSTATE.STATE_SPECIALATTACK, 5f, boss.MonsterName + "'s special");
        var seen = new HashSet<T>();
        Reseeded(Low, () =>
        {
            eachFrame?.Invoke();
            seen.UnionWith(Others<T>().Where(o => o.gameObject.activeSelf));
            return anim.mCurrentState != MONSTERSTATE.STATE_SPECIALATTACK;
        }, 3f, boss.MonsterName + "'s special ending");
        return seen;
    }

    /// <summary>A ranged boss touched, then the player 4 units back, still in its sights, so its shots are seen flying.</summary>
    static MonsterInfo Sighted(PlayerManager player, string room)
    {
        var boss = At(room);
        Touch(player, boss);
        player.transform.position = boss.transform.position - new Vector3(4f, 0, 0);
        return boss;
    }

    [Fact]
    public void Volleys_a_dash_and_a_missile_rain_each_come_from_their_bosss_own_special()
    {
        var player = InRoom("명궁의 사냥터", 30);
        Assert.Equal(7, During<MonsterDistanceAttackBullet>(Sighted(player, "명궁의 사냥터")).Count);
        Assert.Equal(5, During<MonsterDistanceAttackBullet>(Sighted(player, "던켈 던전 갱도")).Count);
        foreach (var (room, rate) in new[] { ("던켈 던전 망루", 2.0), ("해안 동굴", 2.5) })
        {
            var boss = Sighted(player, room);
            var shot = During<MonsterDistanceAttackBullet>(boss).Single();
            Assert.Equal(12f, shot.Speed);                               // twice the 6 units a second of a plain shot
            Assert.Equal(Atk(boss) * rate, shot.Atk, 4);
        }

        var kim = Enter("붉은 날의 결투장");
        kim.transform.position = new Vector3(27f, 3.2f);
        Touch(player, kim, Low, 0.5f);
        float far = 0f;
        var images = During<EnemyAfterImage>(kim, () => far = Mathf.Max(far, kim.transform.position.x));
        Assert.Equal(29.7f, far, 3);                                      // dashed right, stopped 0.3 inside the map's edge
        Assert.NotEmpty(images);
        EngineHost.RunSeconds(0.6f);
        Assert.All(images, i => Assert.True(i == null, "faded"));

        var neptunus = Sighted(player, "해왕신의 신전");
        Vector3 at = player.transform.position;
        var missiles = new Dictionary<EnemySkill_해왕신넵투누스_Missile, Vector3>();              // where each is first seen
        Assert.Single(During<EnemySkill_해왕신넵투누스>(neptunus, () =>
        {
            foreach (var m in Others<EnemySkill_해왕신넵투누스_Missile>().Where(m => m.gameObject.activeSelf && !missiles.ContainsKey(m))) missiles[m] = m.transform.position;
        }));
        Assert.True(missiles.Count >= 3, "missiles falling");
        Assert.All(missiles.Values, p => Assert.InRange(p.y, at.y + 6.8f, at.y + 7.2f));            // from 7.2 above the player
        Assert.All(missiles.Values, p => Assert.InRange(p.x, at.x - 8.2f, at.x + 8.2f));            // within 8 on either side
        var missile = missiles.Keys.First(m => m != null);
        double hp = player.CurrentHP, magic = (float)neptunus.MonsterStats.MagicATK;
        missile.transform.position = at + new Vector3(0, 1f, 0);
        EngineHost.Step();
        Assert.InRange(hp - player.CurrentHP, magic - player.TotalRecoveryHP - 0.01, magic + 0.01);   // magic, on the hitbox
        Assert.Empty(EngineHost.Errors);
    }
}
