// The inventory and what a player does with items, through the main scene host/ builds. The
// pause menu's inventory button opens it (expired items go first); a slot click opens the detail panel, whose
// buttons equip, sell and use; the equipment panel's slots unequip; a long press drags an item onto another slot;
// the HUD's potion buttons drink the strongest potion; attacks spawn the item skills of the legend options worn,
// which hurt a goblin of the field 고블린 숲 they reach.
// Items come as a drop gives them (InventorySystem.ObtainItem / ObtainEquipItem); restarts on the same data
// folder check what is saved.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InventoryTests
{
    /// <summary>
    /// Paths under Resources; Rings ends in a slash so a ring's own name is appended to it.
    /// </summary>
    const string Sword = "EquipItemsPrefab/Normal/무기/롱소드", Armour = "EquipItemsPrefab/Normal/갑옷류/가죽갑옷상의";
    const string HPSmall = "ExpendabilityItem/HP 물약(소)", HPLarge = "ExpendabilityItem/HP 물약(대)", MPSmall = "ExpendabilityItem/MP 물약(소)";
    const string Magnet = "ExpendabilityBuffItem/Normal/골드 자석", Rings = "EquipItemsPrefab/Unique/Drop_Ring/", FearRing = "EquipItemsPrefab/Unique/Cash/공포의 반지";

    /// <summary>A fresh run (or a restart on a data folder) with the first tutorials seen; returns once the player stands in the town and the clock has the server's time.</summary>
    static PlayerManager Boot(string data = null)
    {
        var player = World.Boot(data);
        // The clock holds a year-1 DateTime until the server's time arrives, so a year above 1
        // means it has been set; the wait gives up after 10 s with the label.
        World.Until(() => TorusTimeManager.instance.mCurrentTime.Year > 1, 10f, "the server's time");
        return player;
    }

    /// <summary>
    /// These accessors read the singletons on every use, so after a restart they reach the new
    /// instances, not the ones from the first boot.
    /// </summary>
    static InventorySystem Inventory => InventorySystemManager.instance.mPlayerInventory;
    static InventoryUIManager UI => InventoryUIManager.instance;
    static PauseUIManager Pause => MainSystem.instance.PauseUI.GetComponent<PauseUIManager>();
    static EquipItemInfo[] Worn(EQUIPPARTS part) => PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[part];
    /// <summary>
    /// The setter writes the game clock itself, which lets tests jump forward to expire buffs and
    /// limited items.
    /// </summary>
    static DateTime Now { get => TorusTimeManager.instance.mCurrentTime; set => TorusTimeManager.instance.mCurrentTime = value; }

    /// <summary>The HUD's pause button, then the menu's inventory button.</summary>
    static void OpenInventory()
    {
        // The button's onClick is invoked directly, and a step lets the pause menu come up before
        // its inventory button is pressed.
        EngineHost.Find("Btn_Pause").GetComponent<Button>().onClick.Invoke();
        EngineHost.Step();
        Pause.Btn_Inventory.onClick.Invoke();
        EngineHost.Step();
    }

    /// <summary>The inventory's close button, then the menu's resume button.</summary>
    static void CloseInventory()
    {
        UI.Btn_Close.onClick.Invoke();
        Pause.Btn_ResumeGame.onClick.Invoke();
        // Two steps let both closes take effect before the caller looks at stats or the pause
        // state.
        EngineHost.Step(2);
    }

    /// <summary>
    /// A fresh event each time, tied to the current event system.
    /// </summary>
    static PointerEventData Pointer => new PointerEventData(EventSystem.current);
    /// <summary>
    /// Goes through the slot face's icon handler as a tap would; three steps let the detail or
    /// equipment panel update.
    /// </summary>
    static void Click(InventorySlot slot) { slot.getInterface().m_IconButtonHandler.OnPointerClick(Pointer); EngineHost.Step(3); }
    /// <summary>
    /// UnityEvent.Invoke runs on a hidden button too, so the check that it is shown has to come
    /// first.
    /// </summary>
    static void Click(Button button) { Assert.True(button.gameObject.activeInHierarchy, button.name + " is shown"); button.onClick.Invoke(); EngineHost.Step(3); }
    /// <summary>
    /// Ring slots follow the ring part's index one after another, so ring 2 is the third ring slot.
    /// </summary>
    static Button EquipSlot(EQUIPPARTS part, int ring = 0) => UI.EquipPanel.GetComponent<InventoryEquipments>().EquipSlots[(int)part + ring].Find("Icon").GetComponent<Button>();
    /// <summary>
    /// The action button's label: 장착하기, 해제하기, 사용하기 or 사용불가 in the tests below.
    /// </summary>
    static string ActionText => UI.Detail_Action.transform.Find("Text").GetComponent<Text>().text;

    /// <summary>The text of the popup of a kind (0 one button, 1 yes/no), then presses its button (0 yes/ok, 1 no); null when none is up.</summary>
    static string Answer(int kind, int button = 0)
    {
        var popup = DefaultPopupManager.instance.PopupObjects[kind];
        // Null lets a test assert that no popup came up, as after a refused equip.
        if (!popup.activeSelf) return null;
        string text = popup.transform.Find("ResultPanel/Text").GetComponent<Text>().text;
        popup.transform.Find("ResultPanel/Btn_" + button).GetComponent<Button>().onClick.Invoke();
        EngineHost.Step();
        return text;
    }

    static InventorySlot Give(string path, int count = 1)
    {
        var item = Resources.Load<BaseItem>(path);
        // Every call must succeed; a full inventory makes ObtainItem return false and fails the
        // test here.
        for (int i = 0; i < count; i++) Assert.True(Inventory.ObtainItem(item));
        // The last slot FindItem lists for the GUID; with 51 potions that is the second stack.
        return Inventory.FindItem(item.ItemGUID).Last();
    }

    /// <summary>Equipment of a grade and dan as a drop gives it, its base options rolled at their best (and reinforced as the smith does); the slot holding it.</summary>
    static InventorySlot GiveEquip(string path, EQUIPITEMTYPE type = EQUIPITEMTYPE.일반아이템, int dan = 1, int reinforce = 0)
    {
        var item = Resources.Load<BaseItem>(path);
        Assert.True(Inventory.ObtainEquipItem(item, type, dan));
        var slot = Inventory.FindItem(item.ItemGUID).Last();
        // Rates go to their maximum before the reinforce, since a roll alone writes only rates and
        // the next reinforce or dan applies them.
        Item(slot).ChangeBaseStatMax();
        Item(slot).DoReinforce(reinforce);
        slot.RefreshUI();
        // Writes the changed item to its save slot, so a restart on the same data folder reads the
        // maxed stats.
        SaveDataManager.instance.SetItemSlot(slot.m_SlotIndex, slot);
        return slot;
    }

    static Newtonsoft.Json.Linq.JArray Saved(string key) => Newtonsoft.Json.Linq.JArray.Parse(TorusPrefs.GetString(SaveDataManager.instance.KeySet(key), ""));
    static EquipItemInfo Item(InventorySlot slot) => (EquipItemInfo)slot.GetItem();
    /// <summary>
    /// FindItem can give null when none is held; that counts as 0.
    /// </summary>
    static int Count(string path) => Inventory.FindItem(Resources.Load<BaseItem>(path).ItemGUID)?.Sum(s => s.GetItemCount()) ?? 0;

    /// <summary>Presses the attack key once the player stands idle.</summary>
    static void Attack()
    {
        var look = PlayerManager.getInstance().GetComponent<PlayerAnimation>();
        // An attack key pressed mid-swing may not start a new one, so it waits up to 3 s for the
        // idle state.
        World.Until(() => look.mCurrentState == PLAYERSTATE.STATE_IDLE, 3f, "standing");
        Input.Press(KeyCode.C);
    }

    static T Spawned<T>(string what) where T : UnityEngine.Object
    {
        // Polls up to 2 s, then takes the object once it exists.
        World.Until(() => UnityEngine.Object.FindObjectOfType<T>() != null, 2f, what);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>The field 고블린 숲 with the player at x and the goblin made sturdy and easy to hit; crits are off so hits give their plain damage.</summary>
    static MonsterInfo InFieldWithGoblin(float x)
    {
        CombatTests.InField(x);
        SaveDataManager.instance.SetTutorial("일시정지메뉴설명");
        var goblin = CombatTests.Monster("고블린");
        // A million HP keeps the goblin alive through every hit, so damage is read as HP lost; EVA
        // 1 lets the hits land.
        goblin.MaxHP = 1000000;
        goblin.MonsterStats.HP = 1000000;
        goblin.MonsterStats.EVA = 1;
        return goblin;
    }

    /// <summary>
    /// A negative chance so no roll crits and damage checks use the plain figures.
    /// </summary>
    static void NoCrits() { PlayerManager.getInstance().CalcedCriticalChance = -100; }

    /// <summary>Opens the inventory, equips the item in the slot from its detail panel and closes the inventory (stats and skin are recalculated on closing).</summary>
    static EquipItemInfo Wear(InventorySlot slot)
    {
        // Read before equipping, because the slot is empty once the item is worn.
        var item = Item(slot);
        OpenInventory();
        Click(slot);
        // Confirms the panel offers equipping before the action button is pressed.
        Assert.Equal("장착하기", ActionText);
        Click(UI.Detail_Action);
        CloseInventory();
        return item;
    }

    [Fact]
    public void The_inventory_lists_the_items_and_a_click_on_one_shows_its_full_description()
    {
        Boot();
        var sword = GiveEquip(Sword, EQUIPITEMTYPE.레어아이템, 20, 2);
        var potions = Give(HPSmall, 3);
        OpenInventory();

        Assert.True(MainSystem.instance.InventoryUI.enabled);
        Assert.True(Inventory.gameObject.activeInHierarchy);
        Assert.Same(InventorySystemManager.instance.InventoryParents[0], Inventory.transform.parent);
        var face = sword.getInterface();
        Assert.Equal("Slot_0", face.name);
        Assert.Same(Item(sword).ItemImage, face.m_IconImage.sprite);
        // The slot face shows the dan of 20 given above.
        Assert.Equal("20", face.m_DanText.text);
        Assert.Same(InventorySystemManager.instance.m_ItemPanelSprites[(int)EQUIPITEMTYPE.레어아이템], face.m_IconPanelImage.sprite);
        Assert.Same(InventorySystemManager.instance.m_ItemReinforceSprites[1], face.m_ReinforceImage.sprite);
        Assert.Equal("3", potions.getInterface().m_CountText.text);

        Click(sword);
        Assert.True(UI.DetailPanel.activeSelf);
        Assert.False(UI.EquipPanel.activeSelf);
        // The title carries the grade's colour and the reinforce level.
        Assert.Equal("<color=\"#4ae031\">롱소드 (+2)</color>", UI.Detail_ItemTitle.text);
        // ATK 20 + 20 dan x 5 at its best rate, +5 % a reinforce level; speed; stumble power 1 + 20, +5 % a level; weight 5 + 19 x 0.6.
        Assert.StartsWith("공격력 : 120.0<color=\"#B4B4B4B4\">(+12.0)</color>\n보통 공격속도\r\n스텀블파워 : 21.0<color=\"#B4B4B4B4\">(+2.1)</color>\r\n무게 : 16.4\r\n",
            UI.Detail_ItemLeftSpec.text);
        // Grade, dan and the roll's quality, each on its own line.
        Assert.Equal("<color=\"#4ae031\">레어</color>\n20단\n<color=\"#ef9a06\">최상급</color>\n", UI.Detail_ItemRightSpec.text);
        Assert.Equal("균형 잡힌 긴 검.", UI.Detail_ItemDescription.text);
        Assert.Equal("20", UI.Detail_Dan.text);
        Assert.Equal("장착하기", ActionText);

        Click(potions);
        Assert.Equal("HP 물약(소)", UI.Detail_ItemTitle.text);
        Assert.Equal("체력을 50 회복합니다.", UI.Detail_ItemDescription.text);
        Assert.Equal("3", UI.Detail_Count.text);
        // A potion's detail hides the stat columns and shows a count.
        Assert.False(UI.Detail_ItemLeftSpec.transform.parent.gameObject.activeSelf, "no stat columns for a potion");
        Assert.Equal("사용하기", ActionText);

        // Closing the detail panel brings the equipment panel back.
        Click(UI.Btn_DetailClose);
        Assert.False(UI.DetailPanel.activeSelf);
        Assert.True(UI.EquipPanel.activeSelf);
        CloseInventory();
        Assert.False(MainSystem.instance.InventoryUI.enabled);
        Assert.False(Inventory.gameObject.activeSelf);
        // Closing the inventory and resuming leaves the game unpaused.
        Assert.False(MainSystem.instance.GamePaused);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Equipping_from_the_detail_panel_wears_the_item_and_the_equipment_panel_takes_it_off_and_both_are_saved()
    {
        // A temp folder, so the restart below reads exactly what this run saved.
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        var sword = GiveEquip(Sword);
        Assert.Equal(0d, (double)player.TotalATK);

        var worn = Wear(sword);
        Assert.Same(worn, Worn(EQUIPPARTS.무기)[0]);
        Assert.True(sword.GetisEmpty());
        // 20 + 1 dan × 5 = 25; TotalATK is CalcedATK times TotalSTR.
        Assert.Equal(25d, (double)player.CalcedATK, 6);
        Assert.Equal(25d * player.TotalSTR, (double)player.TotalATK, 6);

        OpenInventory();
        Assert.Same(worn.ItemImage, EquipSlot(EQUIPPARTS.무기).GetComponent<Image>().sprite);
        Click(EquipSlot(EQUIPPARTS.무기));
        Assert.Equal("해제하기", ActionText);
        Click(UI.Detail_Action);
        Assert.Null(Worn(EQUIPPARTS.무기)[0]);
        // The unworn sword goes back to slot 0, emptied when it was equipped.
        Assert.Same(worn, Inventory.m_SlotsList[0].GetItem());
        // The empty weapon slot's frame is hidden.
        Assert.False(EquipSlot(EQUIPPARTS.무기).transform.parent.gameObject.activeSelf);
        CloseInventory();
        Assert.Equal(0d, (double)player.TotalATK);

        Wear(Inventory.m_SlotsList[0]);
        // The pause event makes the game save before the restart reads the folder.
        EngineHost.SendApplicationPause(true);
        player = Boot(data);
        Assert.Equal("롱소드", Worn(EQUIPPARTS.무기)[0].ItemName);
        Assert.Equal(1, (int)Worn(EQUIPPARTS.무기)[0].Dan);
        Assert.Equal(25d, (double)player.CalcedATK, 6);
        // Slot 0 is empty after the restart because the sword is worn, not held.
        Assert.True(Inventory.m_SlotsList[0].GetisEmpty());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Selling_asks_the_price_then_pays_it_and_the_item_is_gone()
    {
        var player = Boot();
        var sword = GiveEquip(Sword, EQUIPITEMTYPE.레어아이템, 20, 2);
        double gold = player.Gold;
        OpenInventory();
        Click(sword);
        Click(UI.Detail_Sell);
        // Past dan 15: dan x grade (rare 5) x 10 x (reinforce + 1).
        Assert.Equal("롱소드\r\n3000골드에 판매하시겠습니까?", Answer(1));
        // 20 dan × 5 × 10 × (2 + 1) = 3000 gold, paid once the yes button is pressed.
        Assert.Equal(gold + 3000, (double)player.Gold);
        Assert.True(sword.GetisEmpty());
        Assert.False(UI.DetailPanel.activeSelf);
        // The sold item's saved slot has no values left.
        Assert.False(Saved("PlayerInventorySlotList")[0].HasValues);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_potion_heals_and_a_buff_item_starts_a_timed_buff_with_its_icon_that_a_restart_restores_and_expiry_ends()
    {
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        var player = Boot(data);
        var potions = Give(HPSmall, 2);
        var magnet = Give(Magnet);
        string guid = magnet.GetItem().ItemGUID, key = SaveDataManager.instance.KeySet("ExpendabilityBuffItem_" + guid);
        player.CurrentHP = 10;
        OpenInventory();

        Click(potions);
        Click(UI.Detail_Action);
        // 10 + the small potion's 50 = 60.
        Assert.Equal(60d, (double)player.CurrentHP);
        Assert.Equal(1, potions.GetItemCount());
        Assert.Equal("사용불가", ActionText);   // the potions' shared 3 s cooldown

        Click(magnet);
        Assert.Equal("사용하기", ActionText);
        Click(UI.Detail_Action);
        Assert.True(magnet.GetisEmpty());
        // The magnet leaves its slot and its buff is set under its GUID.
        Assert.True(player.GetExpendabilityBuff(guid));
        var icon = MainSystem.instance.ActPassiveIcons.GetComponentInChildren<ItemBuffIconBehavior>();
        Assert.Same(Resources.Load<BaseItem>(Magnet).ItemImage, icon.mIcon.sprite);
        // 1800 s is 30 minutes, which is why the jump below is 31 minutes.
        Assert.Equal(1800f, icon.mEndTime);
        // The end time is saved as text under a key built from the item's GUID.
        Assert.Equal(Now.AddSeconds(1800).ToString(), TorusPrefs.GetString(key, ""));
        EngineHost.RunSeconds(1f);
        Click(Give(Magnet));
        // Give returns the new magnet's slot, so it is clicked before using it.
        Click(UI.Detail_Action);                                            // a second one restarts the time on the same icon
        Assert.Single(MainSystem.instance.ActPassiveIcons.GetComponentsInChildren<ItemBuffIconBehavior>());
        // After 1 s the second magnet sets the time back to about 1800 s.
        Assert.InRange(icon.mRemainTime, 1799.5f, 1800f);
        CloseInventory();

        EngineHost.SendApplicationPause(true);
        player = Boot(data);
        Assert.True(player.GetExpendabilityBuff(guid));
        icon = player.mExpendabilityBuffIconDic[guid];
        Assert.Same(MainSystem.instance.ActPassiveIcons, icon.transform.parent);
        // The restored icon's remaining time comes from the saved end time minus the clock.
        Assert.Equal((DateTime.Parse(TorusPrefs.GetString(key, "")) - Now).TotalSeconds, icon.mRemainTime, 2d);

        // 31 minutes is past the 30-minute buff.
        Now = Now.AddMinutes(31);
        EngineHost.Step(3);
        Assert.False(player.GetExpendabilityBuff(guid));
        Assert.True(icon == null, "the icon goes with the buff");
        // Expiry writes a default DateTime's text in place of the end time.
        Assert.Equal(new DateTime().ToString(), TorusPrefs.GetString(key, ""));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_long_press_drags_an_item_onto_another_slot_and_the_swap_is_saved()
    {
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        Boot(data);
        GiveEquip(Sword);
        Give(HPSmall, 3);
        OpenInventory();
        var from = Inventory.m_SlotsList[0].getInterface();
        var to = Inventory.m_SlotsList[1].getInterface();
        // Holding the mouse button keeps the press alive over the timed steps.
        Input.SetMousePosition(new Vector3(400, 400));
        Input.SetMouseButton(0, true);
        from.m_IconButtonHandler.OnPointerDown(Pointer);
        EngineHost.RunSeconds(0.3f);
        // At 0.3 s the press is not yet a drag; by 0.6 s it is.
        Assert.False(UI.mSlotMoveObject.gameObject.activeSelf, "not yet a drag");
        EngineHost.RunSeconds(0.3f);
        Assert.True(UI.mSlotMoveObject.gameObject.activeSelf, "the dragged icon follows the finger");
        Assert.Same(from.m_IconImage.sprite, UI.mSlotMoveObject_Icon.sprite);
        to.OnPointerEnter(Pointer);
        // Entering the target before leaving the source leaves the target as where the drop lands.
        from.OnPointerExit(Pointer);
        Input.SetMouseButton(0, false);
        EngineHost.Step(2);

        Assert.False(UI.mSlotMoveObject.gameObject.activeSelf);
        Assert.Equal("HP 물약(소)", Inventory.m_SlotsList[0].GetItem().ItemName);
        Assert.Equal("롱소드", Inventory.m_SlotsList[1].GetItem().ItemName);
        // The source face now shows the potions' count of 3.
        Assert.Equal("3", from.m_CountText.text);
        Assert.Same(Resources.Load<BaseItem>(Sword).ItemImage, to.m_IconImage.sprite);
        Click(Inventory.m_SlotsList[0]);
        Assert.Equal("HP 물약(소)", UI.Detail_ItemTitle.text);
        CloseInventory();

        EngineHost.SendApplicationPause(true);
        Boot(data);
        Assert.Equal(3, Inventory.m_SlotsList[0].GetItemCount());
        Assert.Equal("롱소드", Inventory.m_SlotsList[1].GetItem().ItemName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_limited_item_is_thrown_away_with_a_notice_once_its_time_is_up_when_the_inventory_opens()
    {
        Boot();
        Assert.True(Inventory.ObtainEquipItem_Limit(Resources.Load<BaseItem>(Sword), EQUIPITEMTYPE.일반아이템, 1, 1));
        var sword = Inventory.m_SlotsList[0];
        OpenInventory();
        Click(sword);
        // A limited item's title is prefixed 리미티드 and ends with the time left, 24 hours here.
        Assert.Equal("<color=\"#ffffff\">리미티드 롱소드</color>(24시간0분남음)", UI.Detail_ItemTitle.text);
        CloseInventory();

        // A day and a minute puts the item past its time.
        Now = Now.AddDays(1).AddMinutes(1);
        OpenInventory();
        // Opening the inventory removes the expired item; the notice follows within 8 s.
        Assert.True(sword.GetisEmpty());
        World.Until(() => InfoPopupManager.instance.mInfoText.text == "[롱소드] 기간이 만료되었습니다.", 8f, "the expiry notice");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_HUD_potion_buttons_drink_the_strongest_potion_and_potions_are_drunk_by_themselves_at_0_HP_and_short_MP()
    {
        var player = Boot();
        Give(HPSmall, 2);
        Give(HPLarge);
        Give(MPSmall);
        OpenInventory();
        // Until then the potion buttons need not show what was given.
        CloseInventory();   // closing the inventory refreshes the potion buttons
        var hud = PotionUIBehaviour.instance;
        var hp = hud.HPPotionImage.GetComponent<Button>();
        // The large potion is the strongest HP potion held, so the button shows it.
        Assert.Same(Resources.Load<BaseItem>(HPLarge).ItemImage, hud.HPPotionImage.sprite);

        player.CurrentHP = 10;
        Click(hp);
        // 10 + 300, capped at the player's maximum HP.
        Assert.Equal(Math.Min(310d, player.TotalHP), (double)player.CurrentHP);
        Assert.Equal(0, Count(HPLarge));
        Assert.Same(Resources.Load<BaseItem>(HPSmall).ItemImage, hud.HPPotionImage.sprite);
        Assert.True(hud.HPPotionImage_BlackMask.gameObject.activeSelf);
        // The button greys out with the 3 s shared cooldown.
        Assert.Equal("3", hud.HPPotionImage_CoolText.text);
        Click(hp);
        // A press during the cooldown drinks nothing: two small potions stay.
        Assert.Equal(2, Count(HPSmall));
        EngineHost.RunSeconds(3.1f);
        Assert.False(hud.HPPotionImage_BlackMask.gameObject.activeSelf);

        player.AddHP(-(player.CurrentHP + 20));
        // The hit leaves −20, and the small potion drunk at 0 brings it to −20 + 50 = 30.
        Assert.Equal(30d, (double)player.CurrentHP);
        Assert.False(player.isDead);
        Assert.Equal(1, Count(HPSmall));
        EngineHost.RunSeconds(3.1f);
        Click(hp);
        Assert.Equal(0, Count(HPSmall));
        // The last small potion drunk, no HP potion is left.
        Assert.False(hp.gameObject.activeSelf, "the button hides when no HP potion is left");

        // A skill asks for 25 MP with 10 left: an MP potion (+20) is drunk before the answer.
        var skill = new GameObject("skill").AddComponent<SkillBase>();
        skill.mSkillInfo = new SkillInfo { SkillName = "Guardian", UseMP = 25 };
        player.CurrentMP = 10;
        // The check drinks the potion before answering and does not spend MP itself: 10 + 20 = 30
        // stays.
        Assert.True(skill.isMPAvailable());
        Assert.Equal(30d, (double)player.CurrentMP);
        Assert.Equal(0, Count(MPSmall));
        UnityEngine.Object.Destroy(skill.gameObject);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_legend_option_worn_counts_once_the_inventory_closes_and_attacks_spawn_the_ring_of_fears_item_skill_over_the_screen()
    {
        Boot();
        Wear(GiveEquip(Sword));
        var ring = GiveEquip(FearRing, EQUIPITEMTYPE.반지아이템);
        var worn = Item(ring);
        OpenInventory();
        Click(ring);
        Click(UI.Detail_Action);
        Assert.Same(worn, Worn(EQUIPPARTS.반지)[0]);
        // Equipping alone does not register the ring's option.
        Assert.False(LegendOptionManager.instance.isLegendOption("#공포의 반지"), "counted when the inventory closes");
        CloseInventory();
        Assert.True(LegendOptionManager.instance.isLegendOption("#공포의 반지"));

        // Pressed at once after closing, without waiting for idle.
        Input.Press(KeyCode.C);
        World.Until(() => UnityEngine.Object.FindObjectOfType<ItemSkill_공포의반지>() != null, 2f, "the ring's item skill");
        var fear = UnityEngine.Object.FindObjectOfType<ItemSkill_공포의반지>();
        var box = fear.GetComponent<BoxCollider2D>();
        Assert.True(box.enabled, "it hits what is on screen");
        // Only x and y are compared; the camera is checked at the moment the skill exists.
        Assert.True(((Vector2)(fear.transform.position - MainCameraManager.instance.transform.position)).magnitude < 0.5f, "centred on the (shaking) camera");
        EngineHost.RunSeconds(0.2f);
        // The collider is off again within 0.2 s, so the ring hits once.
        Assert.False(box.enabled, "one hit");
        EngineHost.RunSeconds(2.5f);
        Assert.True(fear == null, "gone after the 2.5 s stun");
        Assert.Empty(EngineHost.Errors);
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void After_a_restart_the_HUD_shows_the_saved_potions_and_drinks_one_at_0_HP()
    {
        string data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        Boot(data);
        Give(HPSmall, 2);
        EngineHost.RunSeconds(1.1f);   // the periodic flush, then the app is killed

        // This restart follows no pause event, so what it reads comes only from that flush.
        var player = Boot(data);
        var hud = PotionUIBehaviour.instance;
        Assert.True(hud.HPPotionImage.gameObject.activeSelf);
        Assert.Same(Resources.Load<BaseItem>(HPSmall).ItemImage, hud.HPPotionImage.sprite);
        // Damage to exactly 0 drinks a potion: 0 + 50 keeps the player alive.
        player.AddHP(-player.CurrentHP);
        Assert.False(player.isDead);
        Assert.Equal(1, Count(HPSmall));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_hit_past_what_one_potion_heals_drinks_just_that_one_and_the_player_falls()
    {
        var player = Boot();
        Give(HPSmall, 2);
        OpenInventory();
        CloseInventory();
        // 200 below 0 is more than the 50 one potion heals, so the player dies after one is drunk.
        player.AddHP(-(player.CurrentHP + 200));
        Assert.True(player.isDead);
        Assert.True(MainSystem.instance.mYouDiedCanvas.gameObject.activeSelf);
        Assert.Equal(1, Count(HPSmall));
        // The one potion left keeps the HUD button shown.
        Assert.True(PotionUIBehaviour.instance.HPPotionImage.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Equipment_stats_follow_dan_reinforce_and_rolled_rates_and_the_players_totals_follow_what_is_worn()
    {
        var player = Boot();
        // Level 20 lets the dan-20 sword be worn later.
        player.SetLevel(20);
        var swordSlot = GiveEquip(Sword);
        var sword = Item(swordSlot);
        Assert.Equal(25d, (double)sword.BaseStatsResult.ATK, 6);           // 20 + 1 dan x 5
        Assert.Equal(2d, (double)sword.BaseStatsResult.StumblePower, 6);   // 1 + 1
        Assert.Equal(5d, (double)sword.BaseStatsResult.Weight, 6);         // weight steps on dan - 1
        sword.DoUpgradeDan(20);
        Assert.Equal(120d, (double)sword.BaseStatsResult.ATK, 6);
        // 5 + 19 × 0.6 = 16.4.
        Assert.Equal(16.4d, (double)sword.BaseStatsResult.Weight, 6);
        sword.DoReinforce(3);                                                // +5 % a level on ATK and stumble power, not weight
        // 120 × 1.15 = 138, of which 18 is the reinforce's share.
        Assert.Equal(138d, (double)sword.BaseStatsResult.ATK, 6);
        Assert.Equal(18d, (double)sword.BaseOptions_ReinforceResult.ATK, 6);
        Assert.Equal(21d * 1.15, (double)sword.BaseStatsResult.StumblePower, 6);
        Assert.Equal(16.4d, (double)sword.BaseStatsResult.Weight, 6);
        sword.DoRandomFix(-20f);                                             // a re-roll writes rates only; the next dan or reinforce applies them
        Assert.Equal(138d, (double)sword.BaseStatsResult.ATK, 6);
        sword.DoUpgradeDan(20);
        // The −20 % rate applies with the new dan: 120 × 0.8 × 1.15 = 110.4.
        Assert.Equal(120d * 0.8 * 1.15, (double)sword.BaseStatsResult.ATK, 6);
        var armour = GiveEquip(Armour, EQUIPITEMTYPE.일반아이템, 10);
        Assert.Equal(10 * 7 * 0.7, (double)Item(armour).BaseStatsResult.DEF, 6);   // dan x 7, the leather's 70 %

        double def = player.CalcedDEF;
        Wear(swordSlot);
        Wear(armour);
        Assert.Equal(120d * 0.8 * 1.15, (double)player.CalcedATK, 6);
        Assert.Equal((double)player.CalcedATK * player.TotalSTR, (double)player.TotalATK, 6);
        // The armour's 49 DEF adds to the player's.
        Assert.Equal(def + 49, (double)player.CalcedDEF, 6);
        Assert.Equal(1.5d, (double)player.CalcedATKSpeed, 6);              // the weapon's speed
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Equipping_is_refused_above_the_players_level_or_for_a_ring_already_worn_a_replaced_item_comes_back_and_unequipping_needs_room()
    {
        Boot();
        // A dan-4 sword is above the level a fresh run starts at.
        var heavy = GiveEquip(Sword, EQUIPITEMTYPE.일반아이템, 4);
        OpenInventory();
        Click(heavy);
        Click(UI.Detail_Action);
        Assert.Null(Worn(EQUIPPARTS.무기)[0]);
        Assert.Equal(1, heavy.GetItemCount());
        // The refusal shows no one-button popup.
        Assert.Null(Answer(0));

        var heavySword = Item(heavy);
        var walter = GiveEquip(Rings + "발터의 거짓말", EQUIPITEMTYPE.반지아이템);
        Click(walter);
        // 발터의 거짓말 is equipped here and counted when the inventory closes.
        Click(UI.Detail_Action);
        CloseInventory();
        // Reopening is needed for the ring's option to be counted before the sword is tried again.
        OpenInventory();
        Click(heavy);
        Click(UI.Detail_Action);                                             // dan 4 - 3 with 발터의 거짓말 worn
        Assert.Same(heavySword, Worn(EQUIPPARTS.무기)[0]);

        var again = GiveEquip(Rings + "발터의 거짓말", EQUIPITEMTYPE.반지아이템);
        Click(again);
        // A second copy of a ring already worn is refused and stays in its slot.
        Click(UI.Detail_Action);
        Assert.Equal(1, Worn(EQUIPPARTS.반지).Count(r => r != null));
        Assert.Equal(1, again.GetItemCount());

        var light = GiveEquip(Sword);
        var lightSword = Item(light);
        Click(light);
        Click(UI.Detail_Action);
        // The light sword replaces the heavy one, which comes back to the inventory.
        Assert.Same(lightSword, Worn(EQUIPPARTS.무기)[0]);
        Assert.Contains(Inventory.m_SlotsList, s => s.GetItem() == heavySword);

        foreach (var path in new[] { Rings + "수제자의 반지", Rings + "제사장 반지", FearRing })
        {
            Click(GiveEquip(path, EQUIPITEMTYPE.반지아이템));
            Click(UI.Detail_Action);
        }
        // The four rings fill the ring slots in the order worn.
        Assert.Equal(new[] { "발터의 거짓말", "수제자의 반지", "제사장 반지", "공포의 반지" }, Worn(EQUIPPARTS.반지).Select(r => r.ItemName));
        Assert.True(EquipSlot(EQUIPPARTS.반지, 3).gameObject.activeInHierarchy);

        while (Inventory.FindBlankSlot()) GiveEquip(Sword);
        Click(EquipSlot(EQUIPPARTS.반지, 2));
        Assert.Equal("해제하기", ActionText);
        Click(UI.Detail_Action);
        // Unequipping needs a free slot; without one a notice comes up and the ring stays worn.
        Assert.Equal("장비를 해제할 인벤토리 공간이 없습니다.", Answer(0));
        Assert.Equal("제사장 반지", Worn(EQUIPPARTS.반지)[2].ItemName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Each_avatar_dresses_the_player_in_its_own_skin_with_a_longer_reach_and_its_stat_bonus_until_taken_off()
    {
        var player = Boot();
        var look = player.GetComponent<PlayerAnimation>();
        var reach = player.GetComponent<MoveColliderChecker>().AttackCollider;
        double str = player.CalcedSTR, hp = player.CalcedHP;
        // Each tuple: item name, skin folder, STR rate in percent, bonus HP.
        foreach (var (name, skin, rate, bonusHP) in new[] { ("선발대의 전투복장", "아바타1", 7, 150), ("선발대의 황금 전투복장", "아바타2", 10, 300), ("특공대의 황금 전투복장", "아바타3", 7, 150) })
        {
            Wear(GiveEquip("EquipItemsPrefab/Avatar/" + name));   // as a normal-grade item: no rolled special stats beside the outfit's own bonus
            Assert.Equal(name, Worn(EQUIPPARTS.아바타)[0].ItemName);
            Assert.Equal(skin, StaticsSettings.SkinPath);
            Assert.Same(Resources.Load<Sprite>("Player/" + skin + "/noweapon_idle_0"), look.mRenderer.sprite);
            // Avatars widen the attack collider to 2 from the default 1.8.
            Assert.Equal(2f, reach.size.x);
            // Each avatar replaces the last, so each is checked against the starting STR: 7 gives
            // × 1.07.
            Assert.Equal(str * (1 + rate * 0.01), (double)player.CalcedSTR, 6);
            Assert.Equal(hp + bonusHP, (double)player.CalcedHP, 6);
        }

        OpenInventory();
        Click(EquipSlot(EQUIPPARTS.아바타));
        Click(UI.Detail_Action);
        CloseInventory();
        // Taking the avatar off restores the default skin and reach and the STR bonus goes.
        Assert.Equal("skin_default", StaticsSettings.SkinPath);
        Assert.Same(Resources.Load<Sprite>("Player/skin_default/noweapon_idle_0"), look.mRenderer.sprite);
        Assert.Equal(1.8f, reach.size.x);
        Assert.Equal(str, (double)player.CalcedSTR, 6);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Selling_pays_past_dan_15_by_grade_and_reinforce_nothing_for_a_limited_item_a_cancel_keeps_both_and_a_worn_item_sells_off_the_player()
    {
        var player = Boot();
        OpenInventory();
        // Sells the slot's item and presses yes, or no when confirm is false; the popup's text
        // must carry the price.
        void Sell(InventorySlot slot, string price, bool confirm = true)
        {
            Click(slot);
            Click(UI.Detail_Sell);
            Assert.Equal("롱소드\r\n" + price + "골드에 판매하시겠습니까?", Answer(1, confirm ? 0 : 1));
        }
        double gold = player.Gold;
        // At dan 16: 16 × grade × 10, with grades 1, 3, 7 and 9 for these four.
        foreach (var (grade, price) in new[] { (EQUIPITEMTYPE.일반아이템, 160), (EQUIPITEMTYPE.고급아이템, 480), (EQUIPITEMTYPE.유니크아이템, 1120), (EQUIPITEMTYPE.레전드아이템, 1440) })
        {
            var slot = GiveEquip(Sword, grade, 16);
            Sell(slot, price.ToString());
            Assert.True(slot.GetisEmpty());
            // The expected total grows with each sale.
            Assert.Equal(gold += price, (double)player.Gold);
        }
        var low = GiveEquip(Sword, EQUIPITEMTYPE.레어아이템, 15, 9);
        // Dan 15 is not past 15, so even +9 pays 0, yet the item is still sold.
        Sell(low, "0");
        Assert.True(low.GetisEmpty());
        // A limited item sells for 0 even at legend grade and dan 30.
        Assert.True(Inventory.ObtainEquipItem_Limit(Resources.Load<BaseItem>(Sword), EQUIPITEMTYPE.레전드아이템, 30, 1));
        Sell(Inventory.m_SlotsList[0], "0");
        var kept = GiveEquip(Sword, EQUIPITEMTYPE.일반아이템, 16);
        Sell(kept, "160", confirm: false);
        Assert.Equal(1, kept.GetItemCount());
        // The cancelled sale paid nothing.
        Assert.Equal(gold, (double)player.Gold);

        var potions = Give(HPSmall, 3);
        Click(potions);
        Click(UI.Detail_Sell);
        // A potion sells for 0 and only one of the stack goes.
        Assert.Equal("HP 물약(소)\r\n0골드에 판매하시겠습니까?", Answer(1));
        Assert.Equal(2, potions.GetItemCount());
        Assert.True(UI.DetailPanel.activeSelf, "the panel stays on the rest of a stack");
        CloseInventory();

        // Level 16 lets the dan-16 sword be worn.
        player.SetLevel(16);
        Wear(kept);
        OpenInventory();
        Click(EquipSlot(EQUIPPARTS.무기));
        Click(UI.Detail_Sell);
        Assert.Equal("롱소드\r\n160골드에 판매하시겠습니까?", Answer(1));
        Assert.Null(Worn(EQUIPPARTS.무기)[0]);
        Assert.Equal(gold + 160, (double)player.Gold);
        // Selling a worn item empties its saved weapon entry too.
        Assert.False(Saved("PlayerEquipData")[(int)EQUIPPARTS.무기][0].HasValues);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Items_stack_to_their_limit_then_take_the_next_blank_slot_and_a_full_inventory_refuses_what_cannot_stack()
    {
        Boot();
        Give(HPSmall, 51);
        // 50 is the stack limit, so the 51st potion opens the next slot.
        Assert.Equal(new[] { 50, 1 }, Inventory.m_SlotsList.Take(2).Select(s => s.GetItemCount()));
        GiveEquip(Sword);
        GiveEquip(Sword);
        // Equipment never stacks: each sword takes its own slot.
        Assert.Equal(new[] { 1, 1 }, Inventory.m_SlotsList.Skip(2).Take(2).Select(s => s.GetItemCount()));
        while (Inventory.FindBlankSlot()) GiveEquip(Sword);
        // The inventory has 20 slots.
        Assert.Equal(20, Inventory.m_SlotsList.Count(s => !s.GetisEmpty()));

        EngineHost.Step();
        // The count of item objects the player owns, read after a step so it is settled.
        int owned = ItemDropManager.instance.PlayerItemsParent.childCount;
        Assert.False(Inventory.ObtainEquipItem(Resources.Load<BaseItem>(Sword), EQUIPITEMTYPE.일반아이템, 1));
        // A new kind of item needs a blank slot, and none is left.
        Assert.False(Inventory.ObtainItem(Resources.Load<BaseItem>(MPSmall)));
        Give(HPSmall, 49);                                                   // the second stack still has room
        Assert.Equal(50, Inventory.m_SlotsList[1].GetItemCount());
        Assert.False(Inventory.ObtainItem(Resources.Load<BaseItem>(HPSmall)));
        EngineHost.Step();
        Assert.Equal(owned, ItemDropManager.instance.PlayerItemsParent.childCount);   // refused and stacked copies are destroyed
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_worn_limited_item_expires_on_the_next_map_change_and_takes_its_option_while_one_not_yet_due_stays()
    {
        var player = Boot();
        var ring = Resources.Load<BaseItem>(Rings + "수제자의 반지");
        // This ring's time is up after a day and a minute; the sword's, given 2, is not.
        Assert.True(Inventory.ObtainEquipItem_Limit(ring, EQUIPITEMTYPE.반지아이템, 1, 1));
        // The ring is worn out of slot 0, so the sword obtained next lands there.
        Wear(Inventory.m_SlotsList[0]);
        Assert.True(LegendOptionManager.instance.isLegendOption("#수제자의 반지"));
        Assert.True(Inventory.ObtainEquipItem_Limit(Resources.Load<BaseItem>(Sword), EQUIPITEMTYPE.일반아이템, 1, 2));

        Now = Now.AddDays(1).AddMinutes(1);
        EngineHost.Find("Btn_Pause").GetComponent<Button>().onClick.Invoke();
        EngineHost.Step();
        // Recalling goes through the pause menu and changes the map, which is when worn limited
        // items are checked.
        Pause.Btn_Recall.onClick.Invoke();
        EngineHost.Step();
        Click(RecallUIManager.instance.Btn_RecallBtn[0]);
        World.Until(() => !MainSystem.instance.ChangingMap, 5f, "the recall");
        Assert.Null(Worn(EQUIPPARTS.반지)[0]);
        Assert.False(LegendOptionManager.instance.isLegendOption("#수제자의 반지"));
        // Every saved ring entry is empty after the expiry.
        Assert.All(Saved("PlayerEquipData")[(int)EQUIPPARTS.반지], ring => Assert.False(ring.HasValues));
        // The sword, not yet due, stays in slot 0.
        Assert.Equal("롱소드", Inventory.m_SlotsList[0].GetItem().ItemName);
        World.Until(() => InfoPopupManager.instance.mInfoText.text == "[수제자의 반지] 기간이 만료되었습니다.", 8f, "the expiry notice");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_legend_weapons_item_skills_spawn_on_the_attack_their_skill_armed_run_their_course_and_damage_the_goblin_they_reach()
    {
        var goblin = InFieldWithGoblin(20f);
        var player = PlayerManager.getInstance();
        var look = player.GetComponent<PlayerAnimation>();
        var others = GameObject.FindGameObjectWithTag("OtherObjects").transform;
        double hp = goblin.MonsterStats.HP;

        // 왕국의 심장: the Guardian skill arms "#왕국의 심장_폭발"; the next attack brings the explosion, shown from the swing's hit
        // frame, its magic the player's DEF (the leather armour's) less the goblin's MagicDEF 10 at level 1 (20 %).
        Wear(GiveEquip(Armour));
        Wear(GiveEquip("EquipItemsPrefab/Unique/Cash/왕국의 심장", EQUIPITEMTYPE.레전드아이템));
        goblin.MonsterStats.EVA = 1000000;                                       // the sword misses: only the explosion hurts
        // 1.5 ahead, where the explosion reaches.
        CombatTests.Face(player, goblin, 1.5f);
        // Arms the condition directly, as the Guardian skill would.
        LegendOptionManager.instance.AddLegendConditionAdded("#왕국의 심장_폭발");
        Attack();
        var heart = Spawned<ItemSkill_왕국의심장>("the explosion");
        // Item skills are spawned under the object tagged OtherObjects.
        Assert.Same(others, heart.transform.parent);
        // Hidden until the swing's hit frame.
        Assert.False(heart.GetComponent<SpriteRenderer>().enabled);
        World.Until(() => heart.GetComponent<SpriteRenderer>().enabled, 1f, "the hit frame");
        Assert.True(heart.GetComponent<BoxCollider2D>().enabled);
        World.Until(() => heart == null, 1f, "the explosion's frames");
        // The player's DEF less the goblin's 20 %.
        double def = player.TotalDEF * 0.8;
        Assert.True(def > 0);
        // The checks take damage between 90 % and 100 % of the figure.
        Assert.InRange(CombatTests.Lost(goblin, ref hp), def * 0.9, def);
        Attack();
        EngineHost.Step(10);
        // Without a new arming the second attack spawns no explosion.
        Assert.Null(UnityEngine.Object.FindObjectOfType<ItemSkill_왕국의심장>());   // one explosion an arming

        // 일섬: Roarofberserker arms "#일섬"; the attack becomes the second swing, which slashes at its first frame, 5 ahead (past
        // the sword's reach) for ATK x 35 less the goblin's DEF 20 at level 1 (40 %).
        Wear(GiveEquip("EquipItemsPrefab/Unique/Cash/일섬", EQUIPITEMTYPE.레전드아이템));
        NoCrits();
        goblin.MonsterStats.EVA = 1;
        // ATK less the goblin's 40 %.
        double atk = player.TotalATK * 0.6;
        // 3.5 ahead is past the sword's reach, so only the slash can hit.
        CombatTests.Face(player, goblin, 3.5f);
        LegendOptionManager.instance.AddLegendConditionAdded("#일섬");
        Attack();
        var slash = Spawned<ItemSkill_일섬>("the slash");
        Assert.Equal(PLAYERSTATE.STATE_ATTACK2, look.mCurrentState);
        Assert.Same(others, slash.transform.parent);
        // The attack used up the arming.
        Assert.False(LegendOptionManager.instance.GetLegendConditionAdded("#일섬", false));
        EngineHost.RunSeconds(0.2f);
        Assert.True(slash != null, "one frame per 0.05 s");
        World.Until(() => slash == null, 1f, "the slash's frames");
        // ATK × 35 after the goblin's DEF.
        Assert.InRange(CombatTests.Lost(goblin, ref hp), atk * 35 * 0.9, atk * 35);

        // 힘의 구현: Cryofdetermination arms "#힘의 구현_검기"; the swing's hit frame sends a shockwave ahead, which hits the goblin
        // 4 ahead for ATK x 1.2 to 1.5 and shows its hit effect there; sent the other way it meets nothing and shows none.
        CombatTests.Face(player, goblin, 4f);
        LegendOptionManager.instance.AddLegendConditionAdded("#힘의 구현_검기");
        Attack();
        var wave = Spawned<ItemSkill_힘의구현>("the shockwave");
        // The player's x scale gives the facing: 1 right, −1 left.
        float x = wave.transform.position.x, ahead = player.transform.localScale.x;
        Assert.InRange((x - player.transform.position.x) * ahead, 1f, 1.5f);    // it starts 1 ahead of the player
        // The wave rides 0.25 above the player.
        Assert.Equal(player.transform.position.y + 0.25f, wave.transform.position.y, 3);
        EngineHost.Step(6);
        // Six steps of 1/60 s at 12 units a second: 1.2 units along the facing.
        Assert.Equal(x + ahead * 12 * 6 / 60f, wave.transform.position.x, 3);
        var hit = Spawned<ItemSkill_힘의구현_effect>("the shockwave's hit effect");
        // The hit effect appears at the goblin's x.
        Assert.Equal(goblin.transform.position.x, hit.transform.position.x, 3);
        Assert.InRange(CombatTests.Lost(goblin, ref hp), atk * 1.2 * 0.9, atk * 1.5);
        World.Until(() => wave == null && hit == null, 1f, "the shockwave's 6 units");
        // Turns the player away from the goblin for the second wave.
        look.mRenderingArrow = new Vector2(-1, 1);
        LegendOptionManager.instance.AddLegendConditionAdded("#힘의 구현_검기");
        Attack();
        wave = Spawned<ItemSkill_힘의구현>("the shockwave");
        World.Until(() => wave == null, 1f, "the shockwave's 6 units");
        Assert.Null(UnityEngine.Object.FindObjectOfType<ItemSkill_힘의구현_effect>());
        // The wave sent away meets nothing and the goblin loses no HP.
        Assert.Equal(0d, CombatTests.Lost(goblin, ref hp));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_rings_item_skills_hit_the_goblin_in_view_the_priests_for_30_MP_and_the_fears_for_twice_ATK_then_five_times_on_a_2_5_s_stun()
    {
        var goblin = InFieldWithGoblin(20f);
        var player = PlayerManager.getInstance();
        // The goblin's AI, read below for its stun.
        var ai = CombatTests.Ai(goblin);
        Wear(GiveEquip(Sword));

        // 제사장 반지: 30 MP an attack for magic of the player's MP, +2 % a Visionmissile level past the first (x 1.2 at 11), less
        // the goblin's MagicDEF 10 at level 1 (20 %), with its effect on the goblin; with nothing in view the MP goes, no effect shows.
        Wear(GiveEquip(Rings + "제사장 반지", EQUIPITEMTYPE.반지아이템));
        // Level 11 is 10 levels past the first: 1 + 10 × 2 % = 1.2.
        player.mSkillManager.AddSkillLevel("Visionmissile", 11);
        CombatTests.Face(player, goblin, 4f);                                      // in view, past the sword's reach
        // The player's MP × 1.2, less the goblin's 20 %.
        double mp = player.CurrentMP, hp = goblin.MonsterStats.HP, magic = player.TotalMP * 1.2 * 0.8;
        Attack();
        Spawned<ItemSkill_제사장반지>("the priest's ring");
        Assert.Equal(mp - 30, (double)player.CurrentMP, 6);
        var effect = Spawned<ItemSkill_제사장반지_effect>("its hit effect");
        Assert.Equal(goblin.transform.position.x, effect.transform.position.x, 3);
        Assert.InRange(CombatTests.Lost(goblin, ref hp), magic * 0.9, magic);
        World.Until(() => effect == null, 1f, "the effect's frames");
        // 15 to the left of the goblin, out of view.
        player.transform.position = goblin.transform.position - new Vector3(15, 0, 0);
        mp = player.CurrentMP = player.TotalMP;                                   // 50 at level 1: 20 were left
        Attack();
        Spawned<ItemSkill_제사장반지>("the priest's ring");
        EngineHost.Step(6);
        // The MP goes even with no goblin in view.
        Assert.Equal(mp - 30, (double)player.CurrentMP, 6);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ItemSkill_제사장반지_effect>());
        Assert.Equal(0d, CombatTests.Lost(goblin, ref hp));

        // 공포의 반지 beside it, with no MP left for the priest's ring: ATK x 2 on the goblin in view, then the stun held 2.5 s with
        // its ATK x 5 hit, both less the goblin's DEF 20 at level 1 (40 %).
        Wear(GiveEquip(FearRing, EQUIPITEMTYPE.반지아이템));
        NoCrits();
        // No MP left, so the priest's ring does not fire beside the ring of fear.
        player.CurrentMP = 0;
        // ATK less the goblin's 40 %.
        double atk = player.TotalATK * 0.6;
        CombatTests.Face(player, goblin, 4f);
        Attack();
        var fear = Spawned<ItemSkill_공포의반지>("the ring of fear");
        // The first hit comes within 0.5 s of the spawn.
        World.Until(() => goblin.MonsterStats.HP < hp, 0.5f, "its hit");
        Assert.InRange(CombatTests.Lost(goblin, ref hp), atk * 2 * 0.9, atk * 2);
        // The stun follows within 0.2 s, and its ATK × 5 hit has already landed.
        World.Until(() => ai.Pattern == MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_STUMBLED, 0.2f, "the stun");
        Assert.InRange(CombatTests.Lost(goblin, ref hp), atk * 5 * 0.9, atk * 5);
        EngineHost.RunSeconds(2.3f);
        // Still stunned 2.3 s on, with no further damage.
        Assert.Equal(MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_STUMBLED, ai.Pattern);
        Assert.Equal(0d, CombatTests.Lost(goblin, ref hp));
        // The ring ends and the goblin returns to chasing.
        World.Until(() => fear == null && ai.Pattern == MonsterMoveColliderChecker.MONSTERPATTERN.PATTERN_CATCH, 0.5f, "the goblin free at the ring's end");
        // No priest's effect shows, since MP 0 kept that ring from firing.
        Assert.Null(UnityEngine.Object.FindObjectOfType<ItemSkill_제사장반지_effect>());
        Assert.Empty(EngineHost.Errors);
    }
}
