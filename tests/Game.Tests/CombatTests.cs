// Moving, fighting, monsters, rewards and pickups in the MainSystem scene that
// host/ builds, on the field map 고블린 숲 (a goblin, a goblin archer and a half-EXP skeleton, one per
// respawn point); then the hit rules on monsters and on the player, the attack's needs, and the
// spawn and drop rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Pattern = MonsterMoveColliderChecker.MONSTERPATTERN;

/// <summary>
/// Every test boots MainSystem on the field map through InField and then acts on live monsters, the
/// HUD and saves. Monster, Ai, Face and Lost are the shared helpers.
/// </summary>
public class CombatTests
{
    /// <summary>
    /// Resources path of the field map; InField saves it as the last map.
    /// </summary>
    const string Field = "MapPrefab/고블린 숲";

    /// <summary>Boots MainSystem into the field (the saved last map) with the first tutorial seen.</summary>
    internal static PlayerManager InField(float x, double savedExp = 0)
    {
        // Opens the server as the boot tests do, then starts the main scene.
        GameServer.Shared.Edit(d => d["server"]["state"] = 1);
        World.Start(GameScenes.Main);
        var save = SaveDataManager.instance;
        save.SetTutorial("기본UI설명과마을사람");
        // The saved last map sets where the player appears: x as given, y 3.2. The jump test below
        // shows the player standing at 3.2.
        save.SetLastMap(Resources.Load<MapData>(Field), new Vector2(x, 3.2f), 1f);
        // The starting EXP is saved before the player loads. For example, 95 here plus a 10 EXP
        // goblin crosses the 100 needed for level 2.
        TorusPrefs.SetDouble(save.KeySet("PlayerCurrentEXP"), savedExp);
        // Waits until the player is placed in the map before handing it back.
        World.UntilPlayerInMap("player in the field");
        return PlayerManager.getInstance();
    }

    /// <summary>Equips a long sword as the inventory's equip does: the equipment, then stats and animation rebuilt.</summary>
    static void EquipSword(PlayerManager player, string uniqueOption = "")
    {
        // Instantiate works on a copy, so setting the unique option below leaves the loaded prefab
        // unchanged.
        var sword = Object.Instantiate(Resources.Load<EquipItemInfo>("EquipItemsPrefab/Normal/무기/롱소드"));
        sword.ObtainInit(1);
        // An empty option gives a plain sword; the counter test passes the twin vector option
        // instead.
        sword.UniqueOption.UniqueOption = uniqueOption;
        player.mPlayerEquipments.EquipItem(EQUIPPARTS.무기, sword);
        // Stats are recalculated after the equip, then the animation is rebuilt, matching the
        // order the inventory uses.
        player.CalcedPlayerBase();
        player.GetComponent<PlayerAnimation>().InitAnimation();
    }

    /// <summary>
    /// First throws if no live monster has the name, and returns the first match if several do.
    /// </summary>
    internal static MonsterInfo Monster(string name) { return ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>().First(m => m.MonsterName == name); }
    internal static MonsterMoveColliderChecker Ai(MonsterInfo m) { return m.GetComponent<MonsterMoveColliderChecker>(); }
    /// <summary>
    /// Sets both max and current HP to 1000, so several measured hits land without killing the
    /// monster.
    /// </summary>
    internal static void Sturdy(MonsterInfo m) { m.MaxHP = 1000; m.MonsterStats.HP = 1000; }

    /// <summary>Stands the player gap units left of the monster, facing it.</summary>
    internal static void Face(PlayerManager player, MonsterInfo monster, float gap = 1f)
    {
        player.transform.position = monster.transform.position - new Vector3(gap, 0, 0);
        // An x of 1 in the rendering arrow faces right, toward the monster standing gap units to
        // the right.
        player.GetComponent<PlayerAnimation>().mRenderingArrow = new Vector2(1, 1);
    }

    static void Pad(string button, bool down)
    {
        // Finds the button under the canvas tagged MainUICanvas.
        var t = GameObject.FindGameObjectWithTag("MainUICanvas").transform.Find(button);
        // The EventTrigger sits on a child named real when one exists, otherwise on the button
        // itself.
        var trigger = (t.Find("real") ?? t).GetComponent<EventTrigger>();
        // The pointer event is built without an EventSystem, and the trigger is called directly as
        // a touch would call it.
        if (down) trigger.OnPointerDown(new PointerEventData(null)); else trigger.OnPointerUp(new PointerEventData(null));
    }

    static void KillWithSword(MonsterInfo monster)
    {
        Input.Hold(KeyCode.C);
        // Holding C keeps attacking until the monster is deactivated, for at most 15 seconds.
        World.Until(() => !monster.gameObject.activeSelf, 15f, monster.MonsterName + " killed");
        Input.Release(KeyCode.C);
    }

    /// <summary>
    /// Inactive texts are included, so numbers already faded out still count.
    /// </summary>
    static string[] Numbers() { return GameObject.Find("DamageNumberCanvas").GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray(); }
    static T[] Others<T>() where T : Component { return ObjectManager.instance.OtherObjects.GetComponentsInChildren<T>(true); }
    /// <summary>
    /// Returns the HP lost since the last call and moves the baseline. For example, 1000 then 982
    /// gives 18, and the next call measures from 982.
    /// </summary>
    internal static double Lost(MonsterInfo m, ref double hp) { double lost = hp - m.MonsterStats.HP; hp = m.MonsterStats.HP; return lost; }

    [Fact]
    public void The_pad_and_keys_walk_turn_and_jump_the_player_on_the_ground_and_a_wall_stops_it()
    {
        var player = InField(5f);
        var move = player.GetComponent<MoveColliderChecker>();
        Pad("Btn_Right", true);
        EngineHost.RunSeconds(1f);
        Assert.Equal(PLAYERSTATE.STATE_MOVE, move.mAnimation.mCurrentState);
        Pad("Btn_Right", false);
        EngineHost.Step(2);
        Assert.Equal(PLAYERSTATE.STATE_IDLE, move.mAnimation.mCurrentState);
        // One second at 5 units a second from x 5 lands near 10; the range allows for frame edges.
        Assert.InRange(player.transform.position.x, 9.5f, 10.1f);     // 5 units a second
        // A scale x of 1 means the player faces right.
        Assert.Equal(1f, player.transform.localScale.x);

        Input.Hold(KeyCode.A);
        EngineHost.RunSeconds(0.5f);
        Input.Release(KeyCode.A);
        EngineHost.Step(2);
        // Walking left flips the scale to -1.
        Assert.Equal(-1f, player.transform.localScale.x);
        // Half a second left from about 10 ends near 7.5.
        Assert.InRange(player.transform.position.x, 7.2f, 7.7f);

        Pad("Btn_Jump", true);
        EngineHost.Step();
        Pad("Btn_Jump", false);
        float top = 0f;
        // Tracks the highest y over 60 frames. By the end the player has landed again at 3.2,
        // about 0.4 to 0.6 below the peak.
        for (int i = 0; i < 60; i++) { EngineHost.Step(); top = Mathf.Max(top, player.transform.position.y); }
        Assert.InRange(top, 3.6f, 3.8f);
        Assert.Equal(3.2f, player.transform.position.y, 3);
        Assert.Equal(MoveColliderChecker.JUMPSTATE.JUMP_NONE, move.mJumpState);
        Assert.Equal(PLAYERSTATE.STATE_IDLE, move.mAnimation.mCurrentState);

        // With the link off, walking west meets the wall instead of changing map.
        SceneManager.instance.GetCurrentMap().mLinkPointArr[1].gameObject.SetActive(false);   // the west end's link to town
        Input.Hold(KeyCode.A);
        EngineHost.RunSeconds(2f);
        Assert.Equal(0.1f, player.transform.position.x, 3);            // 0.1 short of the left wall (x 0)
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_attack_button_swings_the_sword_for_its_weight_in_stamina_and_the_goblin_loses_the_shown_damage()
    {
        var player = InField(20f);
        EquipSword(player);
        var goblin = Monster("고블린");
        Face(player, goblin);
        double sp = player.CurrentSP;
        Pad("Btn_Attack", true);
        EngineHost.Step();
        Assert.Equal(PLAYERSTATE.STATE_ATTACK, player.GetComponent<PlayerAnimation>().mCurrentState);
        // The swing's stamina cost, equal to TotalWeight, is taken on the first frame of the
        // attack.
        Assert.Equal(sp - player.TotalWeight, (double)player.CurrentSP, 6);
        World.Until(() => goblin.MonsterStats.HP < goblin.MaxHP, 5f, "the goblin hit");
        Pad("Btn_Attack", false);
        // The floating number is the HP lost, cut to an integer.
        Assert.Contains(((int)(goblin.MaxHP - goblin.MonsterStats.HP)).ToString(), Numbers());
        // Once hit, the goblin is either chasing or attacking.
        Assert.Contains(Ai(goblin).Pattern, new[] { Pattern.PATTERN_CATCH, Pattern.PATTERN_ATTACK });
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_goblin_the_player_bumps_into_swings_back_and_the_player_loses_the_shown_HP_in_red()
    {
        var player = InField(20f);
        var goblin = Monster("고블린");
        // A 0.3 gap puts the player against the goblin's body, which the goblin notices.
        Face(player, goblin, 0.3f);
        double hp = player.CurrentHP;
        World.Until(() => player.CurrentHP < hp, 10f, "the player hit");
        Assert.Equal(Pattern.PATTERN_ATTACK, Ai(goblin).Pattern);
        double lost = hp - player.CurrentHP;
        Assert.InRange(lost, 15 * 0.9, 15);                          // goblin ATK 15, player DEF 0
        Assert.Contains(((int)lost).ToString(), Numbers());
        EngineHost.Step();
        // One step after the hit, a green channel below 1 shows the red tint.
        Assert.True(player.GetComponent<PlayerAnimation>().mRenderer.color.g < 1f, "hit tint");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_gauges_follow_the_player_and_SP_HP_and_MP_come_back_every_1_3_and_5_seconds()
    {
        var player = InField(5f);
        Image Bar(string name) { return GameObject.FindGameObjectWithTag("MainUICanvas").transform.Find("PlayerStatus/" + name).GetComponent<Image>(); }
        // Drains 50 HP, 20 MP and 40 SP so each gauge has room to refill.
        player.AddHP(-50); player.AddMP(-20); player.AddSP(-40);
        double hp = player.CurrentHP, mp = player.CurrentMP, sp = player.CurrentSP;
        EngineHost.RunSeconds(1.1f);
        // After 1.1 seconds SP has refilled once, while HP has not moved yet.
        Assert.Equal(sp + player.TotalRecoverySP, (double)player.CurrentSP, 6);
        Assert.Equal(hp, (double)player.CurrentHP);
        Assert.Equal((float)(player.CurrentHP / player.TotalHP), Bar("HPBar").fillAmount, 3);
        EngineHost.RunSeconds(2f);
        // At 3.1 seconds HP has taken one tick, while MP has still not moved.
        Assert.Equal(hp + player.TotalRecoveryHP, (double)player.CurrentHP, 6);
        Assert.Equal(mp, (double)player.CurrentMP);
        EngineHost.RunSeconds(2f);
        // At 5.1 seconds MP takes its first tick.
        Assert.Equal(mp + player.TotalRecoveryMP, (double)player.CurrentMP, 6);
        Assert.Equal((float)(player.CurrentHP / player.TotalHP), Bar("HPBar").fillAmount, 3);
        Assert.Equal((float)(player.CurrentMP / player.TotalMP), Bar("MPBar").fillAmount, 3);
        float spRate = (float)(player.CurrentSP / player.TotalSP);
        // The SP bar eases toward its value rather than jumping, so it may still trail the true
        // rate by up to 0.06.
        Assert.InRange(Bar("SPBar").fillAmount, spRate - 0.06f, spRate);  // a bar refills half its length a second

        Input.Press(KeyCode.L);                                       // the HUD's EXP key: +5
        player.AddGold(25);
        EngineHost.RunSeconds(0.2f);
        // Five EXP filling 0.05 of the bar means 100 EXP are needed at level 1.
        Assert.Equal(0.05f, Bar("EXPBar").fillAmount, 3);
        // 75 is the starting 50 gold plus the 25 added.
        Assert.Equal("75", EngineHost.Find("GoldText").GetComponent<Text>().text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_kill_that_fills_the_EXP_bar_levels_up_with_a_skill_point_a_full_heal_and_a_save()
    {
        // 95 saved EXP means the 10 EXP goblin levels the player up.
        var player = InField(20f, savedExp: 95);
        EquipSword(player);
        double hpAtLevel1 = player.TotalHP;
        var goblin = Monster("고블린");
        Face(player, goblin);
        KillWithSword(goblin);

        var save = SaveDataManager.instance;
        Assert.Equal(2, (int)player.GetLevel());
        Assert.Equal(5d, player.GetCurrentExp(), 6);                   // 95 + 10 - 100
        // Level 2 then needs 120 EXP.
        Assert.Equal(120d, player.GetNextExp(), 3);
        Assert.Equal(1, (int)player.mSkillManager.SkillPoint);
        Assert.True(player.TotalHP > hpAtLevel1);
        Assert.Equal((double)player.TotalHP, (double)player.CurrentHP);
        Assert.Equal((double)player.TotalSP, (double)player.CurrentSP);
        // The level, skill point and EXP are all saved under the slot's keys at the moment of the
        // level-up.
        Assert.Equal(2d, TorusPrefs.GetDouble(save.KeySet("PlayerLevel"), 0));
        Assert.Equal(1, TorusPrefs.GetInt(save.KeySet("PlayerSkillPoint"), 0));
        Assert.Equal(5d, TorusPrefs.GetDouble(save.KeySet("PlayerCurrentEXP"), 0), 6);
        Assert.True(save.GetStoryBook("레벨 2 달성"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Entering_the_field_spawns_each_points_monster_at_the_map_level_and_opens_the_goblin_story_page()
    {
        InField(5f);
        var points = SceneManager.instance.GetCurrentMap().GetComponentsInChildren<RespawnPoint>();
        var monsters = ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>();
        Assert.Equal(points.Length, monsters.Length);
        foreach (var point in points)
        {
            // Each respawn point's first listed monster is found by name and must stand at that
            // point's x.
            var m = monsters.Single(x => x.MonsterName == point.mMonsterSpawnList[0].MonsterName);
            Assert.Equal(point.transform.position.x, m.transform.position.x, 1);
            Assert.Equal(1, (int)m.Level);                            // the map's level, not the prefab's
            Assert.Equal(50d, (double)m.MaxHP);
            Assert.Equal(50d, (double)m.MonsterStats.HP);
        }
        Assert.True(SaveDataManager.instance.GetStoryBook("고블린 첫 조우"));
        // Looking the goblin up by its GUID returns the same monster data.
        Assert.Equal("고블린", MonsterDataManager.instance.GetMonsterInfo(Monster("고블린").MonsterGUID).MonsterName);

        var spawnX = monsters.Select(m => m.transform.position.x).ToArray();
        // The index i lines each monster up with its own spawn x, because both arrays come from
        // the same order.
        World.Until(() => monsters.Where((m, i) => Mathf.Abs(m.transform.position.x - spawnX[i]) > 0.5f).Any(), 15f, "a monster wandering");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_archer_notices_a_touch_turns_to_face_the_player_and_shoots_an_arrow_that_hits()
    {
        var player = InField(20f);
        var archer = Monster("고블린 궁수");
        archer.MonsterStats.ACC = 1000;                                // its arrows always land
        Face(player, archer, 0.3f);
        // A touch at 0.3 must move the archer out of its idle or wandering patterns within a
        // second.
        World.Until(() => Ai(archer).Pattern != Pattern.PATTERN_NONE && Ai(archer).Pattern != Pattern.PATTERN_MOVE, 1f, "the archer noticing");
        // Walking left puts distance between player and archer, so the archer turns left and
        // shoots instead of touching.
        Input.Hold(KeyCode.A);
        EngineHost.RunSeconds(1f);
        Input.Release(KeyCode.A);
        World.Until(() => Others<MonsterDistanceAttackBullet>().Any(), 5f, "an arrow");
        var arrow = Others<MonsterDistanceAttackBullet>().Single();
        Assert.Equal(Pattern.PATTERN_ATTACK, Ai(archer).Pattern);
        Assert.Equal(-1f, archer.transform.localScale.x);
        Assert.True(arrow.mMoveVec.x < -0.9f, "flies at the player");
        double hp = player.CurrentHP;
        World.Until(() => player.CurrentHP < hp, 2f, "the arrow hitting");
        Assert.InRange(hp - player.CurrentHP, 15 * 0.9, 15);
        // A destroyed Unity object compares equal to null, so the arrow was removed on hitting.
        Assert.True(arrow == null, "spent");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Sword_hits_show_their_numbers_fill_the_goblins_HP_bar_and_stumble_it_once_its_stumble_HP_runs_out()
    {
        var player = InField(20f);
        EquipSword(player);
        var goblin = Monster("고블린");
        Sturdy(goblin);
        var ai = Ai(goblin);
        Face(player, goblin);
        var frame = goblin.transform.Find("HPFrame").gameObject;
        Assert.False(frame.activeSelf);
        double hp = goblin.MonsterStats.HP, last = 0;
        int hits = 0;
        Input.Hold(KeyCode.C);
        // Counts hits and keeps the last hit's damage until the goblin's pattern turns to
        // stumbled.
        World.Until(() => { if (goblin.MonsterStats.HP < hp) { last = Lost(goblin, ref hp); hits++; } return ai.Pattern == Pattern.PATTERN_STUMBLED; }, 15f, "the goblin stumbling");
        Input.Release(KeyCode.C);
        // The hit count equals MaxStumbleHP divided by the stumble power, rounded up. For example,
        // 30 over 8 needs 4 hits.
        Assert.Equal((int)System.Math.Ceiling(goblin.MaxStumbleHP / player.TotalStumblePower), hits);
        Assert.True(goblin.MonsterStats.StumbleHP <= 0);
        Assert.Contains(((int)last).ToString(), Numbers());
        EngineHost.Step();
        Assert.True(frame.activeSelf);
        // The bar's _FillX matches the goblin's HP ratio.
        Assert.Equal((float)(goblin.MonsterStats.HP / goblin.MaxHP), frame.transform.Find("HPBar").GetComponent<SpriteRenderer>().material.GetFloat("_FillX"), 4);
        // The pattern switches before the animation, which may first finish the swing in progress.
        World.Until(() => ai.mAnimation.mCurrentState == MONSTERSTATE.STATE_STUMBLE, 1f, "the stumble shown (after any swing it was in)");

        World.Until(() => ai.Pattern == Pattern.PATTERN_CATCH || ai.Pattern == Pattern.PATTERN_ATTACK, 1.5f, "the goblin recovering");
        // Recovering refills stumble HP to its maximum.
        Assert.Equal((double)goblin.MaxStumbleHP, (double)goblin.MonsterStats.StumbleHP);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Killing_the_goblin_gives_its_EXP_and_money_drops_what_its_chances_allow_and_leaves_fragments()
    {
        var player = InField(20f);
        EquipSword(player);
        var goblin = Monster("고블린");
        // Chances of 100 make the item, crystal and soul stone drops all appear.
        goblin.mExtraDropItemList[0].mChance = 100;
        goblin.mCrystalDropChance = 100;
        goblin.mSoulStoneDropChance = 100;
        Face(player, goblin);
        KillWithSword(goblin);

        Assert.Equal(10d, player.GetCurrentExp());
        // The dead goblin is moved under DestroyObjects, not destroyed on the spot.
        Assert.Equal(ObjectManager.instance.DestroyObjects, goblin.transform.parent);
        var at = goblin.transform.position;
        // Money and the item drop at the goblin's own position.
        Assert.Equal(at, Others<DropMoneyBehaviour>().Single().transform.position);
        Assert.Equal(at, Others<DropItemBehaviour>().Single().transform.position);
        Assert.Single(Others<DropCrystalBehaviour>());
        Assert.Single(Others<DropSoulStoneBehaviour>());
        // Two fragment sprites are left behind, compared in sorted order.
        Assert.Equal(new[] { "fragment_0", "fragment_1" }, Others<FragmentBehavior>().Select(f => f.GetComponent<SpriteRenderer>().sprite.name).OrderBy(n => n));
        EngineHost.Step();
        Assert.Equal("money_0", Others<DropMoneyBehaviour>().Single().mRenderer.sprite.name);   // 10 gold
        Assert.Equal("일반템", Others<DropItemBehaviour>().Single().mRenderer.sprite.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Walking_over_a_monsters_drops_picks_up_its_gold_and_items_into_the_inventory()
    {
        var player = InField(20f);
        var goblin = Monster("고블린");
        goblin.mExtraDropItemList[0].mChance = 100;
        goblin.mCrystalDropChance = 100;
        goblin.mSoulStoneDropChance = 100;
        // Drops are made directly, with no kill: one item, 30 gold, a crystal and a soul stone.
        goblin.MakeDropItem();
        goblin.MakeDropMoney(30);
        goblin.MakeDropCrystal();
        goblin.MakeDropSoulStone();
        // Starting 2 left and walking right for 0.6 seconds at 5 units a second carries the player
        // 3 units, over the drops.
        player.transform.position = goblin.transform.position - new Vector3(2, 0, 0);
        Input.Hold(KeyCode.D);
        EngineHost.RunSeconds(0.6f);
        Input.Release(KeyCode.D);
        EngineHost.RunSeconds(0.2f);

        // 80 is the starting 50 gold plus the 30 dropped.
        Assert.Equal(80d, (double)player.Gold);
        Assert.Equal("80", EngineHost.Find("GoldText").GetComponent<Text>().text);
        var slots = InventorySystemManager.instance.mPlayerInventory.m_SlotsList.Where(s => !s.GetisEmpty()).Select(s => s.GetItemHashkey()).ToArray();
        // Three slots are filled: the crystal, the soul stone and one item from the common normal
        // pool.
        Assert.Equal(3, slots.Length);
        Assert.Contains(Resources.Load<BaseItem>("Crystal/크리스탈 조각").ItemGUID, slots);
        Assert.Contains(Resources.Load<BaseItem>("SoulStone/소울스톤 파편").ItemGUID, slots);
        Assert.Contains(slots, g => ItemDropManager.instance.공용드랍장비_일반_list.Any(i => i.ItemGUID == g));
        EngineHost.RunSeconds(1f);
        Assert.Empty(Others<DropMoneyBehaviour>());                   // the pick-up animation ends them
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Monster_hits_miss_at_its_EVA_always_land_from_twice_it_and_crits_add_the_crit_damage()
    {
        var player = InField(5f);
        var goblin = Monster("고블린");
        var ai = Ai(goblin);
        double hp = goblin.MonsterStats.HP, eva = goblin.MonsterStats.EVA;
        player.TotalCriticalChance = 0;
        // With the fifth argument equal to EVA the hit misses and Hit returns false; at twice EVA
        // it lands.
        Assert.False(ai.Hit(1, 30, 0, 0, eva, true));
        Assert.Equal(0d, Lost(goblin, ref hp));
        ai.Hit(1, 30, 0, 0, eva * 2, true);
        Assert.InRange(Lost(goblin, ref hp), 18 * 0.9, 18);             // 30 less 40 % (DEF 20 at level 1)
        player.TotalCriticalChance = 100;
        player.TotalCriticalDamage = 50;
        ai.Hit(1, 30, 0, 0, eva * 2, true);
        // A crit damage of 50 adds half: 18 × 1.5 = 27, less up to 10 %.
        Assert.InRange(Lost(goblin, ref hp), 27 * 0.9, 27);
        EngineHost.Step();
        Assert.Contains("Miss", Numbers());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Monster_damage_is_cut_by_DEF_over_half_the_attackers_level_by_the_level_gap_and_magic_by_MagicDEF()
    {
        var player = InField(5f);
        var goblin = Monster("고블린");
        var ai = Ai(goblin);
        Sturdy(goblin);
        double hp = goblin.MonsterStats.HP;
        player.TotalCriticalChance = 0;
        player.CalcedCriticalChance = -100;                             // no crits after the step either (FixedUpdate sums the total again)
        ai.Hit(0.4, 30, 0, 0, 1000);                                    // DEF 20 over 0.2: all of it
        Assert.Equal(0d, Lost(goblin, ref hp));
        EngineHost.Step();
        // A fully absorbed hit still shows the number 0.
        Assert.Contains("0", Numbers());
        ai.Hit(1, 0, 30, 0, 0);                                         // a physical miss, MagicDEF 10: 20 % off
        // The magic part alone: 30 less 20 % is 24.
        Assert.InRange(Lost(goblin, ref hp), 24 * 0.9, 24);
        goblin.Level = 4;                                               // three levels above: 36 % less
        ai.Hit(1, 30, 0, 0, 1000);
        // The 18 of a level-1 hit, cut a further 36 %, gives about 11.5.
        Assert.InRange(Lost(goblin, ref hp), 18 * 0.64 * 0.9, 18 * 0.64);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Player_hits_miss_at_its_EVA_and_the_twin_vector_counters_DEF_of_fifty_a_level_stops_them_and_magic_skips_evasion()
    {
        var player = InField(5f);
        // The twin vector option is set on the sword before equipping.
        EquipSword(player, "#롱소드 - 트윈벡터");
        var hitter = player.GetComponent<MoveColliderChecker>();
        var goblin = Monster("고블린");
        Sturdy(goblin);
        goblin.MonsterStats.EVA = 1;
        double hp = player.CurrentHP, eva = player.TotalEVA, goblinHp = goblin.MonsterStats.HP;
        player.TotalCriticalChance = 0;
        // Passing the goblin's AI as the attacker lets the miss trigger the counter on it.
        Assert.False(hitter.Hit(1, 30, 0, eva, Ai(goblin)));
        Assert.Equal(hp, (double)player.CurrentHP);
        double counter = player.TotalATK * 3 * 0.6;                    // 3 × ATK less the goblin's 40 %
        Assert.InRange(Lost(goblin, ref goblinHp), counter * 0.9, counter);

        // A hit with no attacker at twice EVA lands: 27 to 30 with DEF 0.
        Assert.True(hitter.Hit(1, 30, 0, eva * 2, null));
        Assert.InRange(hp - player.CurrentHP, 27, 30);
        hp = player.CurrentHP;
        player.TotalDEF = 100;                                          // 50 × level 2
        Assert.False(hitter.Hit(2, 30, 0, eva * 2, null));
        Assert.Equal(hp, (double)player.CurrentHP);
        // A magic hit with zero accuracy still lands, and takes the full 30.
        Assert.True(hitter.Hit(1, 0, 30, 0, null));
        Assert.Equal(hp - 30, (double)player.CurrentHP, 6);
        EngineHost.Step();
        Assert.Contains("Miss", Numbers());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_attack_needs_a_weapon_and_stamina_for_the_swing()
    {
        var player = InField(5f);
        var anim = player.GetComponent<PlayerAnimation>();
        Input.Press(KeyCode.C);
        // Without a weapon, the attack key leaves the player idle.
        EngineHost.Step(3);
        Assert.Equal(PLAYERSTATE.STATE_IDLE, anim.mCurrentState);
        EquipSword(player);
        // One stamina short of the weight: no swing, and no stamina spent.
        double short_ = player.TotalWeight - 1;                          // one short of the sword's weight
        player.AddSP(short_ - player.CurrentSP);
        Input.Press(KeyCode.C);
        EngineHost.Step(3);
        Assert.Equal(PLAYERSTATE.STATE_IDLE, anim.mCurrentState);
        Assert.Equal(short_, (double)player.CurrentSP, 6);
        player.AddSP(1);
        Input.Press(KeyCode.C);
        EngineHost.Step(3);
        // With exactly the sword's weight the swing happens and spends all of it, leaving 0.
        Assert.Equal(PLAYERSTATE.STATE_ATTACK, anim.mCurrentState);
        Assert.Equal(0d, (double)player.CurrentSP, 6);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_respawn_point_spawns_the_first_entry_whose_cumulative_chance_beats_the_roll_or_nothing()
    {
        InField(5f);
        var goblin = Resources.Load<MonsterInfo>("MonsterPrefab/고블린");
        var skeleton = Resources.Load<MonsterInfo>("MonsterPrefab/스켈레톤 병사");
        var before = ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>();
        // The first point's cumulative chances are 0 then 100, so it always gets the skeleton. The
        // second point's 0 and 0 never beat a roll.
        EngineHost.Build(() =>
        {
            foreach (var (x, chances) in new[] { (10f, new List<int> { 0, 100 }), (14f, new List<int> { 0, 0 }) })
            {
                var point = new GameObject("RespawnPoint").AddComponent<RespawnPoint>();
                point.transform.position = new Vector3(x, 3.2f);
                point.mMonsterSpawnList = new List<MonsterInfo> { goblin, skeleton };
                point.mMonsterSpawnChance = chances;
            }
        });
        EngineHost.Step();
        // Except leaves only the new monsters; Single proves the second point spawned nothing.
        var spawned = ObjectManager.instance.EnemyObjects.GetComponentsInChildren<MonsterInfo>().Except(before).Single();
        Assert.Equal("스켈레톤 병사", spawned.MonsterName);
        Assert.Equal(10f, spawned.transform.position.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Kills_always_drop_the_money_count_drop_nothing_else_at_zero_chance_and_a_half_EXP_monster_gives_half()
    {
        var player = InField(5f);
        var skeleton = Monster("스켈레톤 병사");                         // 경험치50퍼일반, 20 EXP
        skeleton.mExtraDropItemList[0].mChance = 0;
        skeleton.mCrystalDropChance = 0;
        skeleton.mSoulStoneDropChance = 0;
        skeleton.MoneyCount = 151;
        // An attack of 100000 kills in one hit; Hit returns true on the kill.
        Assert.True(Ai(skeleton).Hit(1, 100000, 0, 0, 1000));
        // Half of the skeleton's 20 EXP gives 10.
        Assert.Equal(10d, player.GetCurrentExp());
        Assert.Single(Others<DropMoneyBehaviour>());
        Assert.Empty(Others<DropItemBehaviour>());
        Assert.Empty(Others<DropCrystalBehaviour>());
        Assert.Empty(Others<DropSoulStoneBehaviour>());
        EngineHost.Step();
        Assert.Equal("money_6", Others<DropMoneyBehaviour>().Single().mRenderer.sprite.name);   // over 150 gold
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_jump_attack_hits_from_the_air_and_the_landing_ends_it()
    {
        var player = InField(20f);
        EquipSword(player);
        var goblin = Monster("고블린");
        // An EVA of 1 makes the jump attack land.
        goblin.MonsterStats.EVA = 1;
        Face(player, goblin);
        var anim = player.GetComponent<PlayerAnimation>();
        var move = player.GetComponent<MoveColliderChecker>();
        Pad("Btn_Jump", true);
        EngineHost.Step();
        Pad("Btn_Jump", false);
        // C pressed one frame into the jump turns it into a jump attack.
        Input.Press(KeyCode.C);
        EngineHost.Step(2);
        Assert.Equal(PLAYERSTATE.STATE_JUMPATTACK, anim.mCurrentState);
        World.Until(() => goblin.MonsterStats.HP < goblin.MaxHP, 1f, "hit in the air");
        Assert.True(player.transform.position.y > 3.2f);
        World.Until(() => move.mJumpState == MoveColliderChecker.JUMPSTATE.JUMP_NONE, 2f, "landing");
        EngineHost.Step();
        Assert.Equal(PLAYERSTATE.STATE_IDLE, anim.mCurrentState);
        // Landing also turns the attack collider off.
        Assert.False(move.AttackCollider.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }
}
