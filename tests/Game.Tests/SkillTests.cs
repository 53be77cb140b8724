// Through the MainSystem scene host/ builds: the pause menu opens the skill tree, whose nodes'
// plus buttons spend the points level-ups give; a slot click then an icon click equips a HUD button;
// a touch on that button casts; each skill family runs on a goblin ObjectManager spawns, held still as a dummy.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test boots its own world, so nothing carries over between tests. Levels come from LevelTo,
/// points are spent through the tree's plus buttons and skills are slotted by clicks or drags, as a
/// player would. Effects are then read from the player's totals, the HUD buttons and the dummy
/// goblin's HP. Tests that pass a temporary data folder boot a second time on it after
/// SendApplicationPause(true) to check what the save restored.
/// </summary>
public class SkillTests
{
    /// <summary>
    /// Optional data folder: null lets World.Boot choose its default, while a folder path lets a
    /// later Boot on the same path read back what this run saved.
    /// </summary>
    static PlayerManager Boot(string data = null)
    {
        var player = World.Boot(data);
        // Half a second of engine time runs before the player is returned, so every test starts
        // its clicks from the same settled state after boot.
        EngineHost.RunSeconds(0.5f);
        return player;
    }

    /// <summary>Experience up to the level; each level-up gives one skill point.</summary>
    static void LevelTo(PlayerManager player, int level)
    {
        while ((int)player.GetLevel() < level) player.AddExp(player.GetNextExp() - player.GetCurrentExp());
    }

    /// <summary>A plain sword in the weapon slot (skills need one): ATK 30, DEF 40, magic DEF 20, ACC +20.</summary>
    static void Arm(PlayerManager player)
    {
        // The component is created inside EngineHost.Build, and the lambda writes the captured
        // local so the sword can be filled in and equipped outside it.
        EquipItemInfo sword = null;
        EngineHost.Build(() => { sword = new GameObject("검").AddComponent<EquipItemInfo>(); sword.ItemParts = EQUIPPARTS.무기; });
        sword.BaseStatsResult.ATK = 30;
        sword.BaseStatsResult.DEF = 40;
        sword.BaseStatsResult.MagicDEF = 20;
        sword.BaseStatsResult.WeaponATKSpeed = 1;
        sword.BaseStatsResult.Weight = 5;
        sword.BaseStatsResult.StumblePower = 5;
        sword.SpecialStatsResult.ACC = 20;
        // Equipping alone does not change the totals. CalcedAllEquipItemStats and then
        // CalcedPlayerBase recompute them, and the damage checks below read TotalATK and TotalDEF
        // from those results. InitAnimation then resets the player's animation for the new weapon.
        player.mPlayerEquipments.EquipItem(EQUIPPARTS.무기, sword);
        player.mPlayerEquipments.CalcedAllEquipItemStats();
        player.CalcedPlayerBase();
        player.GetComponent<PlayerAnimation>().InitAnimation();
    }

    /// <summary>
    /// A step after each click lets the pause menu and then the tree come up before the next
    /// lookup. The returned SkillUIManager is the singleton the helpers below also read.
    /// </summary>
    static SkillUIManager OpenTree()
    {
        EngineHost.Find("Btn_Pause").GetComponent<Button>().onClick.Invoke();
        EngineHost.Step(1);
        Object.FindObjectOfType<PauseUIManager>().Btn_SkillTree.onClick.Invoke();
        EngineHost.Step(1);
        return SkillUIManager.instance;
    }

    /// <summary>
    /// Closing the tree leaves the pause menu behind it, so Btn_ResumeGame is pressed too. Only
    /// then do HUD touches and timed skills run again in the steps that follow.
    /// </summary>
    static void CloseTree()
    {
        SkillUIManager.instance.mSkillUI_Btn_Close.onClick.Invoke();
        Object.FindObjectOfType<PauseUIManager>().Btn_ResumeGame.onClick.Invoke();
        EngineHost.Step(1);
    }

    /// <summary>
    /// The node is found by path, SkillTree/&lt;skill&gt;/SkillIconFrame, so a misspelled skill
    /// name gives null and fails at the next Find rather than here.
    /// </summary>
    static Transform Node(string skill) { return SkillUIManager.instance.transform.Find("SkillTree/" + skill + "/SkillIconFrame"); }

    /// <summary>
    /// activeInHierarchy is used rather than activeSelf, so a plus under a hidden parent also
    /// counts as not shown.
    /// </summary>
    static bool PlusShown(string skill) { return Node(skill).Find("Btn_Plus").gameObject.activeInHierarchy; }

    /// <summary>Presses a node's plus button (down, then up) as often as asked; it must be showing each time.</summary>
    static void Learn(string skill, int times = 1)
    {
        // Because the assert runs before each press, asking for more levels than there are points
        // fails at the first press that has no plus button, instead of quietly pressing nothing.
        for (int i = 0; i < times; i++)
        {
            Assert.True(PlusShown(skill), skill + " plus shown");
            var plus = Node(skill).Find("Btn_Plus").GetComponent<EventTrigger>();
            // Down and up are sent straight to the EventTrigger. This skips the event system's
            // raycast, so only the plus button's own visibility gates the press.
            plus.OnPointerDown(new PointerEventData(EventSystem.current));
            plus.OnPointerUp(new PointerEventData(EventSystem.current));
            EngineHost.Step(1);
        }
    }

    /// <summary>Equips by clicks: the tree's slot, then the skill's icon.</summary>
    static void Equip(int slot, string skill)
    {
        // The slot click picks the target slot (SkillUIManager.mSkillAddByClick) and the icon
        // click then puts the skill in it. The step lets the HUD button update before it is read.
        SkillUIManager.instance.mSkillSlots[slot].onClick.Invoke();
        Node(skill).Find("Icon").GetComponent<Button>().onClick.Invoke();
        EngineHost.Step(1);
    }

    /// <summary>
    /// HUD button indexes match the tree's slot indexes: the tests compare Hud(n) with
    /// mSkillSlots[n] and SkillSlots values.
    /// </summary>
    static UI_SkillBtnAnim Hud(int slot) { return JoyStickManager.instance.Btn_Skills[slot]; }

    /// <summary>A touch on a HUD skill button; like the event system it reaches the button only while its image
    /// takes touches. Returns whether it did.</summary>
    static bool Touch(int slot, int frames = 2)
    {
        // The HUD greys a button by turning off raycastTarget while it cools down or while MP is
        // short. Checking that here is what makes a touch on a grey button return false instead of
        // casting.
        if (!Hud(slot).GetComponent<Image>().raycastTarget) return false;
        var trigger = Hud(slot).GetComponent<EventTrigger>();
        // The pointer stays down for the given number of frames before release. DoubleTouch uses
        // one frame for the first touch so the second lands before the button greys.
        trigger.OnPointerDown(new PointerEventData(EventSystem.current));
        EngineHost.Step(frames);
        trigger.OnPointerUp(new PointerEventData(EventSystem.current));
        return true;
    }

    /// <summary>A quick double tap, the second before the button greys: the copy it makes is cancelled, so one
    /// copy runs and its MP is spent once.</summary>
    static void DoubleTouch<T>(int slot) where T : SkillBase
    {
        // MP is read before both touches. Single() then fails if the second touch left two live
        // copies or none, and the MP check proves NeedMp was taken once. For example, with 100 MP
        // and a cost of 12 the player must end at 88.
        double mp = PlayerManager.getInstance().CurrentMP;
        Assert.True(Touch(slot, 1));
        Assert.True(Touch(slot));
        Assert.Equal(mp - Cast<T>().Single().NeedMp(), PlayerManager.getInstance().CurrentMP, 3);
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so Assert.Empty on Cast means every copy of
    /// the skill object is gone or switched off.
    /// </summary>
    static T[] Cast<T>() where T : SkillBase { return Object.FindObjectsOfType<T>(); }

    /// <summary>A goblin spawned as the game spawns monsters, a few units ahead of the player, as a dummy: it does not
    /// walk, its catch collider is out of the player's reach so it never strikes, and its HP is made large so no test kills it.</summary>
    static MonsterInfo Dummy(float ahead)
    {
        // The spawn point is the given distance along x from the player and at the player's
        // height, so a positive value puts the goblin on the player's right.
        var at = PlayerManager.getInstance().transform.position + new Vector3(ahead, 0, 0);
        ObjectManager.instance.AddMonster(Resources.Load<MonsterInfo>("MonsterPrefab/고블린"), at);
        var enemies = ObjectManager.instance.EnemyObjects;
        // The new goblin is taken as the last child of EnemyObjects, which assumes AddMonster
        // appends it there.
        var dummy = enemies.GetChild(enemies.childCount - 1).GetComponent<MonsterInfo>();
        dummy.MonsterStats.HP = 100000;
        dummy.MoveSpeed = 0;
        // Lifting the catch collider 3 units keeps it away from a player at the goblin's height,
        // so the goblin's attack never starts and the player's HP and SP stay out of reach.
        dummy.transform.Find("AttackCatchCollider").localPosition = new Vector3(0, 3, 0);
        // One step lets the HP, speed and collider changes apply before the test reads or hits the
        // dummy.
        EngineHost.Step(1);
        return dummy;
    }

    /// <summary>Steps until the player is back in idle (a skill's animation over), so the next touch casts.</summary>
    static void UntilIdle()
    {
        // Casting changes the player's animation state, and a touch during another skill's
        // animation may not cast. Five seconds is the limit for any skill shown here to finish.
        World.Until(() => PlayerManager.getInstance().GetComponent<PlayerAnimation>().mCurrentState == PLAYERSTATE.STATE_IDLE, 5f, "player idle");
    }

    /// <summary>HP the dummy loses while the steps run; the hit must land within the limit.</summary>
    static double Loss(MonsterInfo dummy, System.Action act, float seconds = 3f)
    {
        // Only damage dealt while act and the timed run are going is counted. A hit that lands
        // after the window is missed, so each window must cover the skill's last hit.
        double hp = dummy.MonsterStats.HP;
        act();
        EngineHost.RunSeconds(seconds);
        return hp - dummy.MonsterStats.HP;
    }

    /// <summary>What a hit keeps past the level-1 dummy's defence: DEF / (half the player's level) percent off.</summary>
    static double Kept(double def) { return 1 - def / ((double)PlayerManager.getInstance().GetLevel() * 0.5) * 0.01; }

    /// <summary>Magic damage on the dummy (magic DEF 10): its cut, then a 90–100 % roll.</summary>
    static void AssertMagic(double raw, double loss, int hits = 1)
    {
        // The range runs from the lowest roll (90 %) to the highest (100 %) of the cut damage. At
        // level 20, a raw 100 magic damage hitting once must cost the dummy between 89.1 and 99
        // HP. The 1e-6 absorbs floating-point error at both ends.
        Assert.InRange(loss, raw * hits * Kept(10) * 0.9 - 1e-6, raw * hits * Kept(10) + 1e-6);
    }

    /// <summary>Physical hits on the dummy (DEF 20, or less under a condition): its cut, a 90–100 % roll, maybe a crit.</summary>
    static void AssertPhysical(double raw, double loss, int hits = 1, double def = 20)
    {
        // TotalCriticalDamage is a percent bonus, so 50 turns into a 1.5 multiplier. Only the
        // upper bound takes it, because any hit in the window may or may not crit.
        double crit = 1 + PlayerManager.getInstance().TotalCriticalDamage * 0.01;
        Assert.InRange(loss, raw * hits * Kept(def) * 0.9 - 1e-6, raw * hits * Kept(def) * crit + 1e-6);
    }

    [Fact]
    public void The_tree_spends_points_on_a_skill_shows_its_detail_and_keeps_the_level()
    {
        // A temporary data folder gives this test its own save, which the second Boot below reads
        // back.
        string data = Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        // Going from level 1 to 3 is two level-ups, so two points, which is what the tree's point
        // text must show.
        LevelTo(player, 3);
        var tree = OpenTree();
        Assert.True(EngineHost.Find("SkillTreeUI").GetComponent<Canvas>().enabled);
        Assert.Equal("2", tree.mSkillPointText.text);
        Assert.True(PlusShown("Visionmissile"));
        Assert.False(PlusShown("Visionheavyrain"), "needs level 15 and Visionmissile 5");

        Learn("Visionmissile", 2);
        Assert.Equal(2, player.mSkillManager.GetSkillLevel("Visionmissile", true));
        Assert.Equal(0, (int)player.mSkillManager.SkillPoint);
        Assert.Equal("0", tree.mSkillPointText.text);
        Assert.Equal("2", Node("Visionmissile").Find("NumberText").GetComponent<Text>().text);
        // A learned skill's icon loses its grey material, so the Image material is null once
        // Visionmissile has a level.
        Assert.Null(Node("Visionmissile").Find("Icon").GetComponent<Image>().material);
        Assert.False(PlusShown("Visionmissile"), "no points left");
        Assert.False(PlusShown("Rush"));

        Node("Visionmissile").Find("Icon").GetComponent<Button>().onClick.Invoke();
        Assert.True(tree.mSkillDetail_Frame.activeSelf);
        Assert.Equal("2", tree.mSkillDetail_Level.text);
        Assert.StartsWith("비전탄", tree.mSkillDetail_Description.text);
        // The detail text gives the level-2 missile's damage as 104 % of MP: 1 + 0.04 × (2 − 1).
        // The damage test below uses the same rule, 1 + 0.04 × 4, for level 5.
        Assert.Contains("MP의 104%", tree.mSkillDetail_Description.text);
        CloseTree();
        Assert.False(EngineHost.Find("SkillTreeUI").GetComponent<Canvas>().enabled);
        // Pausing the app flushes the save, so the Boot below on the same folder must show the
        // learned level and the zero points.
        EngineHost.SendApplicationPause(true);

        player = Boot(data);
        Assert.Equal(2, player.mSkillManager.GetSkillLevel("Visionmissile", true));
        Assert.Equal(0, (int)player.mSkillManager.SkillPoint);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_slot_click_then_an_icon_click_puts_the_skill_on_the_HUD_button_and_it_is_kept()
    {
        string data = Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        // One level-up gives one point, which is the one Rush takes.
        LevelTo(player, 2);
        var tree = OpenTree();
        Learn("Rush");
        // Clicking slot 2 first marks it with its Choice child; mSkillAddByClick returns to -1
        // once the icon click has used the choice.
        tree.mSkillSlots[2].onClick.Invoke();
        Assert.True(tree.mSkillSlots[2].transform.Find("Choice").gameObject.activeSelf);
        Node("Rush").Find("Icon").GetComponent<Button>().onClick.Invoke();

        var icon = player.mSkillManager.SkillInfoList["Rush"].Icon;
        Assert.Equal("Rush", Hud(2).GetCurrentSkillName());
        Assert.Same(icon, Hud(2).GetComponent<Image>().sprite);
        Assert.Same(icon, tree.mSkillSlots[2].transform.Find("Snap").GetComponent<Image>().sprite);
        Assert.False(tree.mSkillSlots[2].transform.Find("Choice").gameObject.activeSelf);
        Assert.Equal(2, (int)player.mSkillManager.SkillSlots["Rush"]);
        Assert.Equal(-1, tree.mSkillAddByClick);
        CloseTree();
        EngineHost.SendApplicationPause(true);

        player = Boot(data);
        Assert.Equal("Rush", Hud(2).GetCurrentSkillName());
        // A slot that was never given a skill reads back as "#blank" after the restart.
        Assert.Equal("#blank", Hud(0).GetCurrentSkillName());
        Assert.Equal(2, (int)player.mSkillManager.SkillSlots["Rush"]);
        Assert.True(SkillUIManager.instance.mSkillSlots[2].transform.Find("Snap").gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_touch_on_the_HUD_button_casts_spends_MP_and_starts_the_cooldown()
    {
        var player = Boot();
        Arm(player);
        LevelTo(player, 2);
        OpenTree();
        Learn("Visionmissile");
        Equip(0, "Visionmissile");
        CloseTree();
        // MP is read after the tree closes, so the 5 MP a level-1 missile costs (5 + 1 for each
        // level above 1) is the only change the touch makes.
        double mp = player.CurrentMP;

        Assert.True(Touch(0));
        var missile = Cast<Visionmissile>().Single();
        // The missile is parented under SkillObjects_Destroy, one of the two skill-object roots;
        // the passive test checks both roots for children.
        Assert.Equal(ObjectManager.instance.SkillObjects_Destroy, missile.transform.parent);
        Assert.Equal(PLAYERSTATE.STATE_MAGICSHOT, player.GetComponent<PlayerAnimation>().mCurrentState);
        Assert.Equal(mp - 5, player.CurrentMP, 3);
        Assert.Equal(1f, player.mSkillManager.SkillMaxCoolTime["Visionmissile"]);
        // A one-second cooldown that has ticked for at most a frame or two must lie between 0.9
        // and 1 second.
        Assert.InRange(player.mSkillManager.SkillCoolTime["Visionmissile"], 0.9f, 1f);
        EngineHost.Step(1);
        Assert.False(Hud(0).GetComponent<Image>().raycastTarget, "grey while cooling down");
        Assert.True(Hud(0).transform.Find("Cool").GetComponent<Image>().fillAmount > 0.8f);
        Assert.Equal("1", Hud(0).transform.Find("Cool/Number").GetComponent<Text>().text);
        // The button is grey now, so Touch returns false without sending any pointer event.
        Assert.False(Touch(0));
        Assert.True(missile.transform.position.x > player.transform.position.x, "flies ahead of the player");

        // 1.1 seconds is past the one-second cooldown, so the cooldown is zero, the button takes
        // touches again and its fill is empty.
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(0f, player.mSkillManager.SkillCoolTime["Visionmissile"]);
        Assert.True(Hud(0).GetComponent<Image>().raycastTarget);
        Assert.Equal(0f, Hud(0).transform.Find("Cool").GetComponent<Image>().fillAmount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Vision_missile_bow_heavy_rain_and_extinction_hit_the_dummy_by_total_MP()
    {
        var player = Boot();
        Arm(player);
        // Level 20 gives 19 points. The ten spent here (5 + 3 + 1 + 1) leave the rest unused.
        LevelTo(player, 20);
        OpenTree();
        Learn("Visionmissile", 5);
        Learn("Visionheavyrain", 3);
        Learn("Extinctionexplosion");
        Learn("Explosivevisionmissile");
        Equip(0, "Visionmissile");
        Equip(1, "Visionheavyrain");
        Equip(2, "Extinctionexplosion");
        CloseTree();
        var dummy = Dummy(4f);
        // With the missile at level 5 its damage is TotalMP × 1.16. The bow, rain and extinction
        // checks below are all multiples of this value.
        double vm = player.TotalMP * (1 + 0.04 * 4);

        // The one-second window must cover the missile's flight to a dummy 4 units away, and the
        // missile must be gone by the end.
        AssertMagic(vm, Loss(dummy, () => Assert.True(Touch(0)), 1f));
        Assert.Empty(Cast<Visionmissile>());
        UntilIdle();

        // Slotting Explosivevisionmissile turns the missile button into the bow: arrows hit for 3x.
        OpenTree();
        // Equipping the modifier in slot 3 changes slot 0's HUD button name to Visionbow, although
        // the missile is what stays equipped there.
        Equip(3, "Explosivevisionmissile");
        Assert.Equal("Visionbow", Hud(0).GetCurrentSkillName());
        CloseTree();
        EngineHost.RunSeconds(1f);
        player.AddMP(player.TotalMP);   // full, so no 5 s regeneration tick lands during the cast
        EngineHost.Step(1);
        double mp = player.CurrentMP;
        // The asserts inside the act run right after the touch, before time advances. They check
        // one bow object and the 12 MP it costs, with MP refilled just before so no regeneration
        // tick blurs the difference.
        AssertMagic(vm * 3, Loss(dummy, () => { Assert.True(Touch(0)); Assert.Single(Cast<Visionbow>()); Assert.Equal(mp - 12, player.CurrentMP, 6); }, 1.5f));
        Assert.Empty(Cast<Visionbow>());
        Assert.Empty(Object.FindObjectsOfType<Visionbow_arrow>());
        UntilIdle();

        // Heavy rain: three bolts (level 3) on each monster on screen.
        AssertMagic(vm * (1 + 0.07 * 2) * (0.8 + 0.05 * 2), Loss(dummy, () => Assert.True(Touch(1)), 3f), 3);
        // At level 3 the rain's damage is vm × 1.14 × 0.9, about 1.026 vm per bolt, and three
        // bolts land. After three seconds its missile maker is gone.
        Assert.Empty(Object.FindObjectsOfType<Visionheavyrain_missilemaker>());
        UntilIdle();

        // Extinction: 2x the missile's damage, six hits.
        AssertMagic(vm * 2, Loss(dummy, () => DoubleTouch<Extinctionexplosion>(2), 1f), 6);
        // Six extinction hits at twice vm each must all land within the one-second window, after
        // which the skill object must be gone.
        Assert.Empty(Cast<Extinctionexplosion>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Rush_drags_the_dummy_and_strikes_chain_pulls_it_in_and_the_dance_adds_a_hit_to_each_attack()
    {
        var player = Boot();
        Arm(player);
        // Level 20 leaves enough points for the chain from Rush to Danceofdeath. The extra nodes
        // (Guardian, Roar, Assaultpoise 3) are learned so the later skills' plus buttons show.
        LevelTo(player, 20);
        OpenTree();
        Learn("Rush");
        Learn("Rushattack");
        Learn("Guardian");
        Learn("Chainofjustice");
        Learn("Roarofberserker");
        Learn("Assaultpoise", 3);
        Learn("Danceofdeath");
        Equip(0, "Rush");
        Equip(1, "Chainofjustice");
        Equip(2, "Danceofdeath");
        CloseTree();
        // The dummy stands 3 units ahead, inside the 4-unit dash, so the dash reaches it and
        // pushes it along.
        var dummy = Dummy(3f);
        float start = player.transform.position.x;

        // Rush: a 0.6 s dash that carries the dummy along, then the follow-up strike (Rushattack level 1: 0.8 ATK).
        double hp = dummy.MonsterStats.HP;
        DoubleTouch<Rush>(0);
        Assert.Equal(PLAYERSTATE.STATE_RUSH, player.GetComponent<PlayerAnimation>().mCurrentState);
        EngineHost.RunSeconds(0.5f);
        Assert.True(player.transform.position.x > start + 4f, "dashed forward");
        Assert.InRange(dummy.transform.position.x - player.transform.position.x, 0.5f, 1.3f);
        // Half a second into the dash the dummy has been carried but not hurt. The strike comes
        // after the dash ends, so HP is checked again only after the next half second.
        Assert.Equal(hp, (double)dummy.MonsterStats.HP);
        EngineHost.RunSeconds(0.5f);
        Assert.Empty(Cast<Rush>());
        Assert.Empty(Cast<Rushattack>());
        AssertPhysical(player.TotalATK * 0.8, hp - dummy.MonsterStats.HP);
        UntilIdle();

        // Chain: thrown 5.75 ahead, hits three times for 0.15 DEF, lowers the dummy's DEF for 5 s and pulls it in.
        EngineHost.RunSeconds(2f);
        // The player is put 4 units behind the dummy after a two-second wait. The chain must
        // travel to reach it and then drag it back to within 0.5–1.5 units.
        player.transform.position = dummy.transform.position - new Vector3(4f, 0, 0);
        EngineHost.Step(1);
        hp = dummy.MonsterStats.HP;
        Assert.True(Touch(1));
        World.Until(() => dummy.ConditionCheck(MONSTERCONTIDION.정의의사슬방어력감소), 1f, "the chain reaches the dummy");
        EngineHost.RunSeconds(0.6f);
        Assert.InRange(dummy.transform.position.x - player.transform.position.x, 0.5f, 1.5f);
        // The chain's hits are checked against DEF 16, which is 20 lowered by 20 %. At level 20
        // that keeps 1 − 16 / 10 × 0.01 = 0.984 of each hit before the roll.
        AssertPhysical(player.TotalDEF * 0.15, hp - dummy.MonsterStats.HP, 3, 20 * 0.8);   // its DEF down 20 % first
        // Five and a half seconds covers the five-second DEF drop, so the condition must be off
        // and the chain object gone afterwards.
        EngineHost.RunSeconds(5.5f);
        Assert.Empty(Cast<Chainofjustice>());
        Assert.False(dummy.ConditionCheck(MONSTERCONTIDION.정의의사슬방어력감소));
        UntilIdle();

        // Dance of death: after its 15 frames a buff icon, afterimages, and each basic hit lands again 0.2 s later.
        DoubleTouch<Danceofdeath>(2);
        Assert.Equal(PLAYERSTATE.STATE_BUFF, player.GetComponent<PlayerAnimation>().mCurrentState);
        EngineHost.RunSeconds(0.8f);
        Assert.True(player.mSkillManager.ActPassiveList.ContainsKey("Danceofdeath"));
        Assert.Equal(1, MainSystem.instance.ActPassiveIcons.childCount);
        Assert.NotEmpty(Object.FindObjectsOfType<Danceofdeath_afterimage>());
        UntilIdle();
        // At 1.2 units the basic attack reaches the dummy, so the first HP drop can come from the
        // attack alone.
        player.transform.position = dummy.transform.position - new Vector3(1.2f, 0, 0);
        EngineHost.Step(1);
        var attack = EngineHost.Find("Btn_Attack").GetComponent<EventTrigger>();
        hp = dummy.MonsterStats.HP;
        attack.OnPointerDown(new PointerEventData(EventSystem.current));
        World.Until(() => dummy.MonsterStats.HP < hp, 1f, "the basic attack lands");
        attack.OnPointerUp(new PointerEventData(EventSystem.current));
        // HP is read again after the basic hit, so any further drop within 0.25 seconds can only
        // be the dance's extra hit 0.2 seconds later.
        hp = dummy.MonsterStats.HP;
        EngineHost.RunSeconds(0.25f);
        Assert.True(dummy.MonsterStats.HP < hp, "the dance's delayed hit");
        // Twenty more seconds end the dance, and its buff icon leaves the ActPassiveIcons list.
        EngineHost.RunSeconds(20f);
        Assert.Empty(Cast<Danceofdeath>());
        Assert.Equal(0, MainSystem.instance.ActPassiveIcons.childCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Shouts_stun_and_strike_the_dummy_and_their_buffs_raise_the_totals_while_they_last()
    {
        var player = Boot();
        Arm(player);
        // Level 20 gives 19 points and 11 are spent. The Guardian, protection and cleansing levels
        // are there so the sacrifice's plus button shows.
        LevelTo(player, 20);
        OpenTree();
        Learn("Cryofdetermination");
        Learn("Roarofberserker");
        Learn("Assaultpoise");
        Learn("Guardian", 3);
        Learn("Areaofprotection", 3);
        Learn("Cleansingzone");
        Learn("Greatsacrifice");
        Equip(0, "Cryofdetermination");
        Equip(1, "Roarofberserker");
        Equip(2, "Assaultpoise");
        Equip(3, "Greatsacrifice");
        CloseTree();
        var dummy = Dummy(3f);
        // The dummy's MonsterMoveColliderChecker shows the stun: its Pattern is PATTERN_STUMBLED
        // while stunned.
        var checker = dummy.GetComponent<MonsterMoveColliderChecker>();
        var icons = MainSystem.instance.ActPassiveIcons;

        // Cry of determination: a 2 s stun on screen, then SP +50 %, EVA and ACC +20 % for 30 s.
        double eva = player.TotalEVA, acc = player.TotalACC, sp = player.TotalSP;
        DoubleTouch<Cryofdetermination>(0);
        Assert.Equal(PLAYERSTATE.STATE_CRY, player.GetComponent<PlayerAnimation>().mCurrentState);
        EngineHost.RunSeconds(0.5f);
        // The stun is checked at 0.5 and 1.7 seconds, inside the 2-second stun, and off again at
        // 3.2 seconds.
        Assert.Equal(MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_STUMBLED, checker.Pattern);
        Assert.Equal(eva * 1.2, player.TotalEVA, 6);
        Assert.Equal(acc * 1.2, player.TotalACC, 6);
        Assert.Equal(sp * 1.5, player.TotalSP, 6);
        Assert.Equal(1, icons.childCount);
        EngineHost.RunSeconds(1.2f);
        Assert.Equal(MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_STUMBLED, checker.Pattern);
        EngineHost.RunSeconds(1.5f);
        Assert.NotEqual(MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_STUMBLED, checker.Pattern);
        UntilIdle();

        // Roar of the berserker: 3x ATK on screen, then ATK +20 % for 30 s.
        double atk = player.TotalATK, hp = dummy.MonsterStats.HP;
        DoubleTouch<Roarofberserker>(1);
        EngineHost.RunSeconds(0.5f);
        // Roar's 3× ATK hit is checked with ATK read before the buff. The ATK +20 % is asserted
        // only afterwards.
        AssertPhysical(atk * 3, hp - dummy.MonsterStats.HP);
        Assert.Equal(atk * 1.2, player.TotalATK, 6);
        Assert.Equal(2, icons.childCount);
        UntilIdle();

        // Assault poise: SP refilled, attack speed +40 % for 30 s.
        double speed = player.TotalATKSpeed;
        // SP is emptied first, so the refill to TotalSP can only come from Assaultpoise.
        player.AddSP(-player.CurrentSP);
        DoubleTouch<Assaultpoise>(2);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal((double)player.TotalSP, player.CurrentSP, 3);
        Assert.Equal(speed * 1.4, player.TotalATKSpeed, 6);
        Assert.Equal(3, icons.childCount);
        UntilIdle();

        // Great sacrifice: 2x DEF as magic on screen and DEF +5 %; cast again while it lasts it stacks.
        double def = player.TotalDEF;
        hp = dummy.MonsterStats.HP;
        // A single Touch is used here, because the sacrifice is cast again below and the second
        // cast must reuse the same object rather than add one.
        Assert.True(Touch(3));
        EngineHost.RunSeconds(0.6f);
        AssertMagic(def * 2, hp - dummy.MonsterStats.HP);
        Assert.Equal(def * 1.05, player.TotalDEF, 6);
        Assert.Equal(4, icons.childCount);
        var sacrifice = Cast<Greatsacrifice>().Single();
        Assert.Equal("1", sacrifice.mBuffIcon.mNumber.text);
        // The cooldown can take up to 21 seconds. The other buffs keep running while the test
        // waits for it.
        World.Until(() => player.mSkillManager.SkillCoolTime["Greatsacrifice"] == 0f, 21f, "sacrifice cooldown");
        EngineHost.Step(1);
        Assert.True(Touch(3));
        EngineHost.RunSeconds(0.6f);
        // The second cast keeps the same Greatsacrifice object, moves its stack count to 2 and
        // raises the DEF bonus from 5 % to 10 %.
        Assert.Same(sacrifice, Cast<Greatsacrifice>().Single());
        Assert.Equal(def * 1.10, player.TotalDEF, 6);
        Assert.Equal("2", sacrifice.mBuffIcon.mNumber.text);

        // The other three end after their 30 s; their icons go.
        EngineHost.RunSeconds(10f);
        // After the sacrifice wait and these 10 seconds, the other three buffs have passed their
        // 30 seconds. Only the sacrifice's icon is left and EVA is back to its value before the
        // cry.
        Assert.Empty(Cast<Cryofdetermination>());
        Assert.Empty(Cast<Roarofberserker>());
        Assert.Empty(Cast<Assaultpoise>());
        Assert.Equal(1, icons.childCount);
        Assert.Equal(eva, player.TotalEVA, 6);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_guard_halves_blows_and_strikes_back_and_the_zones_buff_heal_and_burn_while_inside()
    {
        var player = Boot();
        Arm(player);
        // Level 15 gives 14 points, enough for Guardian 3, Areaofprotection 3 and Cleansingzone.
        LevelTo(player, 15);
        OpenTree();
        Learn("Guardian", 3);
        Learn("Areaofprotection", 3);
        Learn("Cleansingzone");
        Equip(0, "Guardian");
        Equip(1, "Areaofprotection");
        Equip(2, "Cleansingzone");
        CloseTree();
        // At 1.5 units the dummy stands close enough for the guard's shockwave, then the
        // protection and cleansing zones, to reach it.
        var dummy = Dummy(1.5f);
        var checker = dummy.GetComponent<MonsterMoveColliderChecker>();
        var anim = player.GetComponent<PlayerAnimation>();

        // Guardian (level 3): no evasion, a blow cut by 54 %, a shockwave of 0.12 DEF back, SP drained by the weight each second.
        Assert.True(Touch(0));
        EngineHost.RunSeconds(0.5f);
        var guardian = Cast<Guardian>().Single();
        Assert.Equal(PLAYERSTATE.STATE_GUARD, anim.mCurrentState);
        Assert.Equal(0, (double)player.TotalEVA);
        double hp = player.CurrentHP, dummyHp = dummy.MonsterStats.HP, sp = player.CurrentSP;
        // The blow before the guard is 100 minus DEF / 5 percent. With TotalDEF 50 that is 100 −
        // 10 = 90; the guard keeps 46 %, so HP must fall between 37.26 and 41.4.
        player.GetComponent<MoveColliderChecker>().Hit(10, 100, 0, 100, checker);   // a level-10 monster's blow of 100
        double blow = 100 - 100 * (player.TotalDEF / 5) * 0.01;
        Assert.InRange(hp - player.CurrentHP, blow * 0.9 * 0.46 - 1e-6, blow * 0.46 + 1e-6);
        EngineHost.RunSeconds(0.4f);
        // The shockwave from the guarded blow is checked as magic damage of 0.12 × DEF after 0.4
        // seconds, and its effect object must be gone by then.
        AssertMagic(player.TotalDEF * 0.12, dummyHp - dummy.MonsterStats.HP);
        Assert.Empty(Object.FindObjectsOfType<Guardian_AttackEffect>());
        EngineHost.RunSeconds(0.7f);
        // After 1.1 seconds of guarding at least one drain of TotalWeight must have come off SP.
        Assert.True(player.CurrentSP <= sp - player.TotalWeight + 1e-6, "SP drained while guarding");
        // Emptying SP ends the guard: the Guardian object, the guard state and its
        // SkillExternalAction entry must all be gone a tenth of a second later.
        player.AddSP(-player.CurrentSP);
        EngineHost.RunSeconds(0.1f);
        Assert.Empty(Cast<Guardian>());
        Assert.NotEqual(PLAYERSTATE.STATE_GUARD, anim.mCurrentState);
        Assert.False(player.mSkillManager.SkillExternalAction.ContainsKey("Guardian"));
        UntilIdle();
        // SP is refilled so the next skills have SP to use.
        player.AddSP(player.TotalSP);

        // Area of protection (level 3): DEF and magic DEF +16 % while the player's hitbox is inside.
        double def = player.TotalDEF, mdef = player.TotalMagicDEF;
        DoubleTouch<Areaofprotection>(1);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(def * 1.16, player.TotalDEF, 6);
        Assert.Equal(mdef * 1.16, player.TotalMagicDEF, 6);
        var area = Cast<Areaofprotection>().Single();
        // Moving the player 5 units to the right takes the player's hitbox out of the area, so DEF
        // must fall back to its base. Moving back restores the 16 % bonus.
        player.transform.position += new Vector3(5f, 0, 0);
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(def, player.TotalDEF, 6);
        player.transform.position -= new Vector3(5f, 0, 0);
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(def * 1.16, player.TotalDEF, 6);
        UntilIdle();

        // Cleansing zone (level 1): 1 % of HP back each second inside, 0.08 DEF as magic to the dummy every 0.5 s.
        player.AddHP(-60);
        // 60 HP are taken first, so the zone's heals have room to show.
        hp = player.CurrentHP;
        dummyHp = dummy.MonsterStats.HP;
        double burn = player.TotalDEF * 0.08;
        DoubleTouch<Cleansingzone>(2);
        var heals = new System.Collections.Generic.List<double>();
        // Each step that raises HP records the rise. Heals from the zone equal 1 % of TotalHP,
        // while town regeneration ticks of other sizes fall outside the 1e-6 match. The 125 steps
        // must span two heal ticks and four half-second burns.
        for (int i = 0; i < 125; i++, hp = player.CurrentHP) { EngineHost.Step(1); if (player.CurrentHP > hp) heals.Add(player.CurrentHP - hp); }
        Assert.Equal(2, heals.Count(h => System.Math.Abs(h - player.TotalHP * 0.01) < 1e-6));   // town regen ticks aside
        AssertMagic(burn, dummyHp - dummy.MonsterStats.HP, 4);
        // Twenty seconds end both zones, so DEF loses the area's bonus and every buff icon is
        // gone.
        EngineHost.RunSeconds(20f);
        Assert.Empty(Cast<Areaofprotection>());
        Assert.Empty(Cast<Cleansingzone>());
        Assert.Equal(def, player.TotalDEF, 6);
        Assert.Equal(0, MainSystem.instance.ActPassiveIcons.childCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Passives_raise_the_totals_when_the_tree_closes_and_the_slotted_ones_while_slotted()
    {
        var player = Boot();
        Arm(player);
        // Level 25 gives 24 points, enough for every passive here and, later, the path to
        // Lastwarrior.
        LevelTo(player, 25);
        OpenTree();
        foreach (var skill in new[] { "Vitality", "Magician", "Improvisation", "Persistent", "Rockskin", "Visionresistance", "Endurance" }) Learn(skill);
        Learn("Weaknesswatch", 3);
        Learn("Confidencestrike");
        // The totals are read while the tree is still open. The passives apply only when it
        // closes, so these are the values before the bonuses.
        double vit = player.TotalVIT, mp = player.TotalMP, eva = player.TotalEVA, acc = player.TotalACC, def = player.TotalDEF, mdef = player.TotalMagicDEF;
        double crit = player.TotalCriticalChance, critDmg = player.TotalCriticalDamage, move = player.TotalMoveSpeedRate, sp = player.TotalRecoverySP;
        Assert.Null(Node("Vitality").Find("Icon").GetComponent<Image>().material);   // learned: no longer grey
        CloseTree();

        Assert.Equal(vit * 1.02, player.TotalVIT, 6);
        Assert.Equal(mp * 1.02, player.TotalMP, 6);
        Assert.Equal(eva * 1.02, player.TotalEVA, 6);
        Assert.Equal(acc * 1.02, player.TotalACC, 6);
        Assert.Equal(def * 1.01, player.TotalDEF, 6);
        Assert.Equal(mdef * 1.02, player.TotalMagicDEF, 6);
        // Percent-point stats such as crit chance, crit damage and move speed rise by fixed
        // amounts, while the stat totals above rise by ratios.
        Assert.Equal(crit + 6, player.TotalCriticalChance, 6);
        Assert.Equal(critDmg + 4, player.TotalCriticalDamage, 6);
        Assert.Equal(move + 10, player.TotalMoveSpeedRate, 6);
        Assert.True(player.TotalRecoverySP > sp);

        // Slotted-only passives: Visualizationofvision (MP +10, MP cost -2 %) and Lastwarrior.
        OpenTree();
        Learn("Magician", 2);
        Learn("Visualizationofvision");
        Learn("Roarofberserker");
        Learn("Assaultpoise", 3);
        Learn("Danceofdeath");
        Learn("Lastwarrior");
        CloseTree();
        mp = player.TotalMP;
        double atkSpeed = player.TotalATKSpeed;
        crit = player.TotalCriticalChance;
        // Visualizationofvision is learned but not slotted, so its MP-cost cut is still 0.
        Assert.Equal(0, (double)player.TotalReduceUseMP_Rate);
        OpenTree();
        Equip(3, "Visualizationofvision");
        Equip(4, "Lastwarrior");
        CloseTree();
        Assert.True(Hud(3).transform.Find("PassiveEffect").gameObject.activeSelf, "a slotted passive glows");
        Assert.Equal(mp + 10, player.TotalMP, 6);
        Assert.Equal(2, (double)player.TotalReduceUseMP_Rate, 6);
        Assert.Equal(atkSpeed * 1.1, player.TotalATKSpeed, 6);
        // Lastwarrior slotted gives 11 crit: +10 directly, plus 5 DEX at 0.2 each.
        Assert.Equal(crit + 10 + 5 * 0.2, player.TotalCriticalChance, 6);   // crit +10, DEX +5 (0.2 crit each)
        Assert.True(Touch(3));
        // Touching a slotted passive's HUD button casts nothing: neither skill-object root gains a
        // child.
        Assert.Equal(0, ObjectManager.instance.SkillObjects_Retain.childCount + ObjectManager.instance.SkillObjects_Destroy.childCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Points_are_refused_without_any_below_the_level_before_the_prerequisite_at_the_max_and_from_a_stale_plus()
    {
        var player = Boot();
        var tree = OpenTree();
        // At level 1 there are no points, so no plus-button animation exists anywhere in the tree.
        Assert.Empty(tree.GetComponentsInChildren<UI_SkillLevelupBtnAnim>());   // no points, no plus anywhere
        CloseTree();

        LevelTo(player, 9);
        tree = OpenTree();
        // Level 9 means eight level-ups, so eight points.
        Assert.Equal(8, (int)player.mSkillManager.SkillPoint);
        Assert.False(PlusShown("Cryofdetermination"), "needs level 10");
        Node("Cryofdetermination").Find("Icon").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("플레이어 레벨 10이상 필요.", tree.mSkillDetail_Description.text);
        // For a locked skill the detail panel lists the missing requirement and hides its own plus
        // button.
        Assert.False(tree.mSkillDetail_Btn_Plus.gameObject.activeSelf);
        Assert.False(PlusShown("Confidencestrike"), "needs Weaknesswatch 3");
        Node("Confidencestrike").Find("Icon").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("약점 간파 3레벨 이상 필요.", tree.mSkillDetail_Description.text);
        // Three points into Weaknesswatch meet Confidencestrike's requirement, and its plus button
        // shows at once while the tree is still open.
        Learn("Weaknesswatch", 3);
        Assert.True(PlusShown("Confidencestrike"));
        CloseTree();
        // Going from 9 to 16 adds seven points to the five left, so 12. Magician's 10 then leaves
        // 2, as asserted below.
        LevelTo(player, 16);
        tree = OpenTree();
        Assert.True(PlusShown("Cryofdetermination"));

        Learn("Magician", 10);
        Assert.False(PlusShown("Magician"), "at its max level");
        Assert.Equal(2, (int)player.mSkillManager.SkillPoint);
        Node("Magician").Find("Icon").GetComponent<Button>().onClick.Invoke();
        Assert.False(tree.mSkillDetail_Btn_Plus.gameObject.activeSelf);

        // A detail plus still showing after the last point went elsewhere does nothing.
        Learn("Endurance");
        Node("Rush").Find("Icon").GetComponent<Button>().onClick.Invoke();
        Assert.True(tree.mSkillDetail_Btn_Plus.gameObject.activeSelf);
        Learn("Endurance");
        // This press on the stale plus must change nothing: Rush stays at 0, the points stay at 0
        // and Magician keeps its 10.
        tree.mSkillDetail_Btn_Plus.onClick.Invoke();
        Assert.Equal(0, player.mSkillManager.GetSkillLevel("Rush", true));
        Assert.Equal(0, (int)player.mSkillManager.SkillPoint);
        Assert.Equal(10, player.mSkillManager.GetSkillLevel("Magician", true));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Slots_replace_move_by_click_and_drag_unequip_by_dragging_out_refuse_passives_and_the_bow_follows_its_modifier()
    {
        var player = Boot();
        // Level 12 gives 11 points, of which 7 are spent here.
        LevelTo(player, 12);
        var tree = OpenTree();
        Learn("Rush");
        Learn("Guardian");
        Learn("Vitality");
        Learn("Visionmissile", 3);
        Learn("Explosivevisionmissile");
        var slots = player.mSkillManager.SkillSlots;

        Equip(0, "Rush");
        // Putting Guardian in slot 0 replaces Rush, which leaves SkillSlots. Equipping Guardian
        // into slot 1 then moves it rather than copying it.
        Equip(0, "Guardian");
        Assert.Equal("Guardian", Hud(0).GetCurrentSkillName());
        Assert.False(slots.ContainsKey("Rush"), "replaced");
        Equip(1, "Guardian");
        Assert.Equal("#blank", Hud(0).GetCurrentSkillName());
        Assert.Equal("Guardian", Hud(1).GetCurrentSkillName());
        Assert.False(tree.mSkillSlots[0].transform.Find("Snap").gameObject.activeSelf);

        // Neither call changes anything. Slot 2 stays blank and Guardian remains the only entry in
        // SkillSlots.
        Equip(2, "Vitality");     // always-passive: not equipped
        Equip(2, "Cleansingzone");   // not learned
        Assert.Equal("#blank", Hud(2).GetCurrentSkillName());
        Assert.Single(slots);
        // This click leaves slot 2 chosen for a click; the click on it below closes that choice,
        // after which mSkillAddByClick is -1 again.
        tree.mSkillSlots[2].onClick.Invoke();   // chooses slot 2 for a click again

        // Drag from slot 1 onto slot 3 moves it; dragged off every slot, it comes off.
        var drag = tree.mSkillSlots[1].GetComponent<EventTrigger>();
        // The drags here place slot n at x = 120 × n (slot 1 at 120, slot 3 at 360), and (900,
        // 600) lies on no slot.
        drag.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(120, 0) });
        drag.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(360, 10) });
        EngineHost.Step(1);
        // The target slot is read during the drag, before release. Release then moves Guardian
        // from slot 1 to slot 3.
        Assert.Equal(3, tree.mSnapIndex);
        drag.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal("Guardian", Hud(3).GetCurrentSkillName());
        Assert.Equal("#blank", Hud(1).GetCurrentSkillName());
        Assert.Equal(3, (int)slots["Guardian"]);
        drag = tree.mSkillSlots[3].GetComponent<EventTrigger>();
        drag.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(360, 0) });
        drag.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(900, 600) });
        EngineHost.Step(1);
        drag.OnPointerUp(new PointerEventData(EventSystem.current));
        // Released off every slot, the skill comes off: the HUD button, SkillSlots and the saved
        // slot all read blank.
        Assert.Equal("#blank", Hud(3).GetCurrentSkillName());
        Assert.Empty(slots);
        Assert.Equal("#blank", SaveDataManager.instance.GetSkillSlot(3));

        // A learned skill's icon in the tree dragged onto a slot goes there (once the click choice on slot 2 is closed).
        tree.mSkillSlots[2].onClick.Invoke();
        Assert.Equal(-1, tree.mSkillAddByClick);
        // The tree's SkillTreeInfo nodes are searched including inactive ones, and the drag starts
        // from Rush's icon.
        var icon = tree.transform.GetComponentsInChildren<SkillTreeInfo>(true).First(n => n.SkillName == "Rush").transform.Find("SkillIconFrame/Icon").GetComponent<EventTrigger>();
        icon.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(700, 300) });
        icon.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(240, 10) });
        EngineHost.Step(1);
        Assert.Equal(2, tree.mSnapIndex);
        icon.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal("Rush", Hud(2).GetCurrentSkillName());
        Assert.Equal(2, (int)slots["Rush"]);
        // Rush is dragged off slot 2 again, so slot 0 gets the missile below from an otherwise
        // empty bar.
        drag = tree.mSkillSlots[2].GetComponent<EventTrigger>();
        drag.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(240, 0) });
        drag.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(900, 600) });
        EngineHost.Step(1);
        drag.OnPointerUp(new PointerEventData(EventSystem.current));

        // The explosive missile turns the missile's button into the bow, and back when it comes off.
        Equip(0, "Visionmissile");
        Equip(4, "Explosivevisionmissile");
        Assert.Equal("Visionbow", Hud(0).GetCurrentSkillName());
        // The button shows the bow, but its prefab's skill info still names Visionmissile, the
        // skill actually held in the slot.
        Assert.Equal("Visionmissile", Hud(0).mSkillPrefab.mSkillInfo.SkillName);
        drag = tree.mSkillSlots[4].GetComponent<EventTrigger>();
        drag.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(480, 0) });
        drag.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(900, 600) });
        EngineHost.Step(1);
        drag.OnPointerUp(new PointerEventData(EventSystem.current));
        // Dragging the modifier out of slot 4 turns the button back into Visionmissile.
        Assert.Equal("Visionmissile", Hud(0).GetCurrentSkillName());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_bows_slot_is_kept_as_the_missile_so_after_a_restart_the_missile_still_moves_between_slots()
    {
        string data = Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        // Level 10 gives 9 points; four go to the missile and its modifier.
        LevelTo(player, 10);
        OpenTree();
        Learn("Visionmissile", 3);
        Learn("Explosivevisionmissile");
        Equip(1, "Explosivevisionmissile");
        Equip(0, "Visionmissile");   // put on after its modifier: the button shows the bow at once
        Assert.Equal("Visionbow", Hud(0).GetCurrentSkillName());
        CloseTree();
        EngineHost.SendApplicationPause(true);

        player = Boot(data);
        Assert.Equal("Visionbow", Hud(0).GetCurrentSkillName());
        // The save keeps the button under the missile's name, so SkillSlots restores Visionmissile
        // in slot 0 while the HUD shows the bow.
        Assert.Equal(0, (int)player.mSkillManager.SkillSlots["Visionmissile"]);
        OpenTree();
        Equip(1, "Visionmissile");   // replaces the explosive missile and leaves slot 0
        Assert.Equal("Visionmissile", Hud(1).GetCurrentSkillName());
        Assert.Equal("#blank", Hud(0).GetCurrentSkillName());
        // The emptied slot is also saved as "#blank", not only shown blank on the HUD.
        Assert.Equal("#blank", SaveDataManager.instance.GetSkillSlot(0));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MP_cost_grows_with_the_level_a_short_purse_greys_the_button_and_the_vision_shaping_cuts_the_cost_once()
    {
        var player = Boot();
        Arm(player);
        // Level 12 gives 11 points: Visionmissile 3, Magician 3 and Visualizationofvision 1 use
        // seven.
        LevelTo(player, 12);
        OpenTree();
        Learn("Visionmissile", 3);
        Learn("Magician", 3);
        Learn("Visualizationofvision");
        Equip(0, "Visionmissile");
        CloseTree();

        double mp = player.CurrentMP;
        Assert.True(Touch(0));
        // At level 3 the missile costs 5 + 2 = 7.
        Assert.Equal(mp - 7, player.CurrentMP, 6);   // 5 + 1 per level above 1
        EngineHost.RunSeconds(1.5f);

        void Purse(double left)
        {
            player.AddMP(player.TotalMP);   // full first, so the 5 s regeneration clock starts over
            EngineHost.Step(1);
            player.AddMP(left - player.CurrentMP, true);
            EngineHost.Step(1);
        }
        // 6.9 MP is below the cost of 7, so the button greys and Touch returns false.
        Purse(6.9);
        Assert.False(Hud(0).GetComponent<Image>().raycastTarget, "6.9 MP is short of 7");
        Assert.False(Touch(0));
        // Missiles already in flight are counted first, so the check after slotting counts only
        // the new one.
        int flying = Cast<Visionmissile>().Length;

        // Slotted, the vision shaping (level 1) takes 2 % off: 6.86, checked and spent.
        OpenTree();
        Equip(1, "Visualizationofvision");
        CloseTree();
        Purse(6.9);
        Assert.True(Touch(0));
        Assert.Equal(flying + 1, Cast<Visionmissile>().Length);
        // With the 2 % cut the cost is 7 × 0.98 = 6.86, leaving 6.9 − 6.86 = 0.04 MP.
        Assert.Equal(6.9 - 7 * 0.98, player.CurrentMP, 6);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Cooldowns_start_from_the_level_each_cast_and_are_cut_by_a_kill_a_blow_taken_and_the_last_warrior()
    {
        var player = Boot();
        Arm(player);
        // Level 25 gives 24 points; 17 are spent across the tree so Lastwarrior can be learned.
        LevelTo(player, 25);
        OpenTree();
        Learn("Roarofberserker", 3);
        Learn("Guardian");
        Learn("Chainofjustice");
        Learn("Guardian", 2);
        Learn("Areaofprotection", 3);
        Learn("Cleansingzone");
        Learn("Greatsacrifice");
        Learn("Assaultpoise", 3);
        Learn("Danceofdeath");
        Learn("Lastwarrior");
        Equip(0, "Roarofberserker");
        Equip(1, "Chainofjustice");
        Equip(2, "Greatsacrifice");
        CloseTree();
        var cool = player.mSkillManager.SkillCoolTime;

        // Roar at level 3: 40 - 2 s, the same on every cast (the skill's data keeps its 40).
        Assert.True(Touch(0));
        // At level 3 Roar's cooldown is 40 − 2 = 38 seconds, and a second cast sets the same 38.
        // The skill info's CoolTime stays 40, so the cut is not applied on top of an earlier cut.
        Assert.Equal(38f, player.mSkillManager.SkillMaxCoolTime["Roarofberserker"]);
        World.Until(() => cool["Roarofberserker"] == 0f, 39f, "roar cooldown");
        EngineHost.Step(1);
        Assert.True(Touch(0));
        Assert.Equal(38f, player.mSkillManager.SkillMaxCoolTime["Roarofberserker"]);
        Assert.Equal(40f, player.mSkillManager.SkillInfoList["Roarofberserker"].CoolTime);
        UntilIdle();

        // A monster leaving play takes 7 s off the slotted chain; a blow taken, 3 s off the sacrifice.
        var dummy = Dummy(4f);
        Assert.True(Touch(1));
        UntilIdle();
        float chain = cool["Chainofjustice"];
        // Sending the dummy to AddDestroyObject takes 7 seconds off the chain's cooldown right
        // away, before any step runs.
        ObjectManager.instance.AddDestroyObject(dummy.transform);
        Assert.Equal(chain - 7f, cool["Chainofjustice"], 3);
        dummy = Dummy(4f);
        EngineHost.RunSeconds(6f);
        Assert.True(Touch(2));
        UntilIdle();
        float sacrifice = cool["Greatsacrifice"];
        // A blow taken, here from the new dummy's checker, takes 3 seconds off the sacrifice's
        // cooldown.
        player.GetComponent<MoveColliderChecker>().Hit(10, 100, 0, 1000, dummy.GetComponent<MonsterMoveColliderChecker>());
        Assert.Equal(sacrifice - 3f, cool["Greatsacrifice"], 3);

        // The slotted last warrior takes 0.5 s off every cooldown at each basic hit.
        OpenTree();
        Equip(4, "Lastwarrior");
        CloseTree();
        EngineHost.RunSeconds(1f);
        player.transform.position = dummy.transform.position - new Vector3(1.2f, 0, 0);
        EngineHost.Step(1);
        var attack = EngineHost.Find("Btn_Attack").GetComponent<EventTrigger>();
        double hp = dummy.MonsterStats.HP;
        // The cooldown also runs down with time, so the start time is kept. The assert below
        // subtracts the elapsed time from the drop, leaving only Lastwarrior's cut. For example,
        // going from 15 to 14.0 over 0.5 seconds leaves 15 − 14 − 0.5 = 0.5.
        float before = cool["Greatsacrifice"], time = Time.time;
        attack.OnPointerDown(new PointerEventData(EventSystem.current));
        World.Until(() => dummy.MonsterStats.HP < hp, 1f, "the basic attack lands");
        attack.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal(0.5f, before - cool["Greatsacrifice"] - (Time.time - time), 2);   // beyond the time that passed
        Assert.Empty(EngineHost.Errors);
    }
}
