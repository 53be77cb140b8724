// The potion merchant, the random store, the training school and the mining camp of 브라이튼 마을,
// each reached by a touch on the NPC in the main scene host/ builds. Random outcomes are fixed by seeding the
// engine's Random right before the roll (the mine: before every frame until its drop).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact boots a fresh world, drives an NPC by tapping its world position and stepping the
/// engine, then checks UI text, gold and inventory counts, and ends by requiring that the engine
/// logged no errors.
/// </summary>
public class NpcTests
{
    /// <summary>
    /// These are the NPCs' world positions for Touch, and the points the player returns to: the
    /// school and camp tests compare the player's x after leaving with School.x and Camp.x.
    /// </summary>
    static readonly Vector3 Potions = new Vector3(18f, 4f, 0f), Store = new Vector3(21.5f, 4f, 0f), School = new Vector3(25f, 4f, 0f), Camp = new Vector3(28.5f, 4f, 0f);

    static PlayerManager Boot()
    {
        return World.Boot();
    }

    static InventorySystem Inventory => InventorySystemManager.instance.mPlayerInventory;

    /// <summary>
    /// The three frames after the tap let the touch be handled and the NPC's UI become active
    /// before the caller asserts on it.
    /// </summary>
    static void Touch(Vector3 npc) { Input.Tap(npc); EngineHost.Step(3); }

    static void Click(Button button)
    {
        // Button.onClick.Invoke runs listeners even on a disabled or hidden button, so this check
        // makes the test fail instead of pressing a button a player could not reach.
        Assert.True(button.interactable && button.gameObject.activeInHierarchy, button.name + " can be pressed");
        button.onClick.Invoke();
    }

    /// <summary>
    /// FindItem can return several stacks of the same item (or null), so the counts are summed; for
    /// example, 40 given plus 10 bought gives 50, and no stack gives 0.
    /// </summary>
    static int Count(string path) { return Inventory.FindItem(Resources.Load<BaseItem>(path).ItemGUID)?.Sum(s => s.GetItemCount()) ?? 0; }

    /// <summary>
    /// AddItem is given a new instance of the loaded asset rather than the asset itself, and a
    /// refused add fails the test.
    /// </summary>
    static void Give(string path, int count) { Assert.True(Inventory.AddItem(Object.Instantiate(Resources.Load<BaseItem>(path)), count)); }

    /// <summary>Fills every slot left with gear (one per slot), but the given number.</summary>
    static void Fill(int leave = 0)
    {
        // Each ObtainEquipItem call takes one blank slot; with leave = 1 the loop stops with one
        // slot free, and a refused call fails the assertion instead of looping forever.
        var item = Resources.Load<BaseItem>("EquipItemsPrefab/Normal/무기/롱소드");
        while (Inventory.FindBlankSlotCount() > leave) Assert.True(Inventory.ObtainEquipItem(item, EQUIPITEMTYPE.일반아이템, 1));
    }

    /// <summary>Waits for the notice banner to show the text, then for it to go (a notice equal to the one shown is dropped).</summary>
    static void Info(string text)
    {
        World.Until(() => InfoPopupManager.instance.mInfoText.text == text, 3f, "notice " + text);
        // Waiting for the banner to clear matters when the next check expects the same text: the
        // refusal test shows "보유 골드가 부족합니다." three times in a row, and a repeat shown while the
        // banner is still up would be dropped, so the next wait would time out.
        World.Until(() => InfoPopupManager.instance.mInfoText.text == "", 5f, "notice gone");
    }

    /// <summary>The one-button popup's text (null when none is up); closes it.</summary>
    static string TakePopup()
    {
        var popup = DefaultPopupManager.instance.PopupObjects[0];
        if (!popup.activeSelf) return null;
        // The popup's button is pressed before its text is read, so the popup is closed even if
        // the caller's assertion on the text fails.
        popup.transform.Find("ResultPanel/Btn_0").GetComponent<Button>().onClick.Invoke();
        return popup.transform.Find("ResultPanel/Text").GetComponent<Text>().text;
    }

    /// <summary>
    /// This is true if any AudioSource recorded a one-shot named "purchase" at any time since boot,
    /// not only for the latest press.
    /// </summary>
    static bool PurchaseSoundPlayed => System.Array.Exists(Object.FindObjectsOfType<AudioSource>(), a => a.OneShots.Exists(c => c.name == "purchase"));

    static string Map => SceneManager.instance.GetCurrentMap().mMapName;

    /// <summary>
    /// ChangingMap is checked alongside the name, so the wait does not pass while a map change is
    /// still under way.
    /// </summary>
    static void Arrive(string map) { World.Until(() => !MainSystem.instance.ChangingMap && Map == map, 10f, "arrival in " + map); }

    /// <summary>A tap on the potion shop's count button (pressed and let go at once).</summary>
    static void Tap(Button count)
    {
        var trigger = count.GetComponent<EventTrigger>();
        // Down and up are sent in the same frame with no step in between, so the hold-repeat never
        // starts and each call moves the count by exactly one.
        trigger.OnPointerDown(new PointerEventData(EventSystem.current));
        trigger.OnPointerUp(new PointerEventData(EventSystem.current));
    }

    static PotionShopUICanvas OpenPotionShop(string potion)
    {
        Touch(Potions);
        Assert.True(TownManager.instance.mPotionShopUI.gameObject.activeSelf, "the potion shop opens on a touch");
        var shop = PotionShopUICanvas.instance;
        // The two frames let the shop fill its product list before it is searched; Single then
        // requires exactly one product with that name.
        EngineHost.Step(2);
        Assert.False(shop.mPurchaseCountObjects.gameObject.activeInHierarchy, "no count or buy controls before a choice");
        Click(shop.mContent.GetComponentsInChildren<NormalProduct>().Single(p => p.mProductItem.ItemName == potion).Icon.GetComponent<Button>());
        Assert.True(shop.mPurchaseCountObjects.gameObject.activeInHierarchy);
        return shop;
    }

    [Fact]
    public void The_potion_merchant_sells_the_chosen_count_of_a_potion_for_gold()
    {
        var player = Boot();
        player.Gold = 1000;
        // This tap lands 2.5 units left of the merchant, so it misses and must not open the shop.
        Touch(Potions - new Vector3(2.5f, 0f, 0f));
        Assert.False(TownManager.instance.mPotionShopUI.gameObject.activeSelf, "a touch beside the merchant");
        // This simulates a touch that lands on a UI element; the flag is cleared right after so
        // later touches reach the world again.
        EventSystem.PointerOverUI = true;
        Touch(Potions);
        EventSystem.PointerOverUI = false;
        Assert.False(TownManager.instance.mPotionShopUI.gameObject.activeSelf, "a touch on a UI element over the merchant");

        var shop = OpenPotionShop("HP 물약(소)");
        Assert.Equal("체력을 50 회복합니다.\r\n\r\n가격 : 20골드", shop.mDescription.text);
        Assert.False(shop.mPurchaseButton.interactable, "no count yet");
        // Three steps up and one down leave 2, and 2 × 20 gold gives the 40 shown on the button.
        for (int i = 0; i < 3; i++) Tap(shop.mPurchaseCountUp);
        Tap(shop.mPurchaseCountDown);
        Assert.Equal("2", shop.mPurchaseCountText.text);
        Assert.Equal("(40골드)구매하기", shop.mPurchaseButtonText.text);
        Click(shop.mPurchaseButton);

        // 1000 − 40 = 960.
        Assert.Equal(960d, (double)player.Gold);
        Assert.Equal(2, Count("ExpendabilityItem/HP 물약(소)"));
        Assert.Equal("0", shop.mPurchaseCountText.text);
        Assert.True(PurchaseSoundPlayed);
        Assert.Equal("PotionShop_Purchase", SoundManager.instance.m_AudioSource_Voice.clip.name);
        var hud = InventoryUIManager.instance.PotionUI.HPPotionImage.gameObject;
        Assert.False(hud.activeSelf, "the HUD shows the potion only once the shop closes");
        Click(shop.mBtnClose);
        Assert.False(TownManager.instance.mPotionShopUI.gameObject.activeSelf);
        Assert.True(hud.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Touches the store, closing and touching again until it asks the given price (each opening draws one of nine).</summary>
    static RandomStoreUI OpenStore(string price)
    {
        var store = TownManager.instance.mRandomStoreUI.GetComponent<RandomStoreUI>();
        // Each opening draws a new price; pressing No closes the store so the next touch draws
        // again, and the test stops after 200 tries.
        for (int i = 0; ; i++)
        {
            Touch(Store);
            Assert.True(store.gameObject.activeSelf, "the store opens on a touch");
            if (store.mText.text == "궁금하지 않나?\r\n그럼 " + price + " G만 내라구") return store;
            Assert.True(i < 200, "price " + price);
            Click(store.mButton_No);
        }
    }

    /// <summary>
    /// The seed is set just before Yes, so the item roll is the same on every run.
    /// </summary>
    static void Buy(RandomStoreUI store, int seed) { Random.InitState(seed); Click(store.mButton_Yes); }

    [Fact]
    public void The_random_store_takes_its_price_for_a_random_piece_of_gear()
    {
        var player = Boot();
        player.Gold = 5000;
        var store = OpenStore("1,000");   // the -50 % price: 60 % normal gear
        Buy(store, 1);

        // 5000 − 1000 = 4000; the price was fixed when the store opened.
        Assert.Equal(4000d, (double)player.Gold);
        // The inventory is empty after boot, so the gear is expected in the first slot.
        var gear = Inventory.GetSlot(0).GetItem() as EquipItemInfo;
        Assert.Equal(EQUIPITEMTYPE.일반아이템, gear.ItemType);
        Assert.Equal(1, gear.GetDan());
        Assert.Equal(gear.ItemName + " 획득하였습니다.", store.mResult_Text.text);
        Assert.True(store.mResultObject.activeSelf);
        Assert.False(store.mResult_Panel.enabled, "no grade frame for normal gear");
        Assert.True(PurchaseSoundPlayed);
        Assert.Equal("RandomStore_Purchase", SoundManager.instance.m_AudioSource_Voice.clip.name);
        Click(store.mResult_Button_OK);
        Assert.False(store.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_random_store_also_hands_out_soul_stones_crystals_buff_items_and_at_its_dearest_rings()
    {
        var player = Boot();
        player.Gold = 100000;
        var store = OpenStore("1,000");
        Buy(store, 178);
        Assert.Equal(1, Count("SoulStone/불안정 소울스톤"));
        Assert.Equal("불안정 소울스톤 획득하였습니다.", store.mResult_Text.text);
        Buy(store, 25);
        Assert.Equal(1, Count("Crystal/하급 크리스탈"));
        Buy(store, 4);    // special consumables: one to four of a buff item
        Assert.Equal("수련의 징표 획득하였습니다.", store.mResult_Text.text);
        Assert.Equal(3, Count("ExpendabilityBuffItem/Normal/수련의 징표"));
        // OK closes the store, so the next OpenStore starts with a fresh touch and a new draw.
        Click(store.mResult_Button_OK);

        store = OpenStore("6,000");
        Buy(store, 12);   // the +200 % price: 2 % unique, here the ring half
        Assert.Equal("발터의 거짓말 획득하였습니다.", store.mResult_Text.text);
        Assert.Equal(1, Count("EquipItemsPrefab/Unique/Drop_Ring/발터의 거짓말"));
        // Assert.Same checks that the result frame uses the same sprite object as the manager's
        // entry, not merely an equal one.
        Assert.Same(InventorySystemManager.instance.m_ItemPanelSprites[3], store.mResult_Panel.sprite);
        // 100000 − 3 × 1000 − 6000 = 91000.
        Assert.Equal(100000d - 3 * 1000 - 6000, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_training_school_charges_gold_and_gives_exp_each_minute_until_the_player_leaves()
    {
        var player = Boot();
        player.Gold = 1000;
        Touch(School);
        var entrance = TownManager.instance.mTrainingSchoolEntranceUI.GetComponent<TrainingSchoolEntranceUI>();
        Assert.True(entrance.gameObject.activeSelf, "the entrance opens on a touch");
        Assert.Equal("훈련소입장\r\n1분당 경험치 획득\r\n1분당 10골드 소모", entrance.DescriptionText.text);
        Click(entrance.mEnterButton);
        Arrive("훈련소");
        var school = Object.FindObjectOfType<TraningSchool>();
        Assert.False(player.gameObject.activeSelf, "the player is hidden while training");
        Assert.False(MainSystem.instance.MainUI.enabled);

        // One minute of play charges 10 gold and grants 50 exp, as the status text on the next
        // lines shows.
        EngineHost.RunSeconds(60f);
        Assert.Equal(50d, player.GetCurrentExp());
        Assert.Equal(990d, (double)player.Gold);
        Assert.Equal("훈련시간 : 1분\r\n골드소모 : 10골드\r\n얻은 경험치량 : 50.00%\r\n소지금액 : 990골드", school.mText.text);

        Click(school.mBtn_Close);
        Arrive("브라이튼 마을");
        Assert.True(player.gameObject.activeSelf);
        Assert.True(MainSystem.instance.MainUI.enabled);
        Assert.Equal(School.x, player.transform.position.x);
        // Leaving the school keeps the exp already earned.
        Assert.Equal(50d, player.GetCurrentExp());
        Assert.Empty(EngineHost.Errors);
    }

    static MineEntranceUI MineEntrance => TownManager.instance.mMineEntranceUI.GetComponent<MineEntranceUI>();

    /// <summary>Steps until the camp has dropped the given number of items, seeding Random before every frame so the
    /// roll is the same whichever frame it falls on (the seeds' first three rolls land in the same band).</summary>
    static void Drop(MiningCamp camp, int items, int seed)
    {
        // Random is reseeded on every check, so whichever frame the ten-minute drop falls on rolls
        // with the same seed; 610 s covers ten minutes plus some slack.
        World.Until(() => { Random.InitState(seed); return camp.mText.text.Contains("얻은 아이템 수 : " + items + "개"); }, 610f, items + " drops");
    }

    [Fact]
    public void The_mining_camp_charges_gold_each_minute_and_drops_something_every_ten_minutes_here_gold()
    {
        var player = Boot();
        // At level 2 the gold drop is 2 × 165 = 330.
        player.SetLevel(2);
        player.Gold = 10000;
        Touch(Camp);
        Assert.True(MineEntrance.gameObject.activeSelf, "the entrance opens on a touch");
        Assert.Equal("광산입장\r\n10분당\r\n골드,크리스탈,소울스톤 획득\r\n1분당 20골드 소모", MineEntrance.DescriptionText.text);
        Click(MineEntrance.mEnterButton);
        Arrive("광산");
        var camp = Object.FindObjectOfType<MiningCamp>();
        Assert.False(player.gameObject.activeSelf, "the player is hidden while mining");

        Drop(camp, 1, 5);    // gold: level × 165
        // Two more frames let the status text refresh after the drop.
        EngineHost.Step(2);
        // Ten minutes at 20 gold each cost 200, so 10000 − 200 + 330 = 10130.
        Assert.Equal("채굴시간 : 10분\r\n골드소모 : 200골드\r\n얻은 아이템 수 : 1개\r\n소지금액 : 10130골드", camp.mText.text);

        Click(camp.mBtn_Close);
        Arrive("브라이튼 마을");
        Assert.True(player.gameObject.activeSelf);
        Assert.True(MainSystem.instance.MainUI.enabled);
        Assert.Equal(Camp.x, player.transform.position.x);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Training_counts_a_level_up_in_its_exp_share_and_both_sessions_end_when_gold_or_room_runs_out()
    {
        var player = Boot();
        player.Gold = 30;   // two minutes: 10 at level 1, then 20 at level 2
        Touch(School);
        Click(TownManager.instance.mTrainingSchoolEntranceUI.GetComponent<TrainingSchoolEntranceUI>().mEnterButton);
        Arrive("훈련소");
        var school = Object.FindObjectOfType<TraningSchool>();
        // After two minutes the gold is 0, so no third minute can be paid and the session ends on
        // its own; Arrive then waits for the town without a Close press.
        EngineHost.RunSeconds(120f);
        Assert.Equal(2, (int)player.GetLevel());
        Assert.Equal("훈련시간 : 2분\r\n골드소모 : 30골드\r\n얻은 경험치량 : 100.00%\r\n소지금액 : 0골드", school.mText.text);
        Arrive("브라이튼 마을");
        Assert.True(player.gameObject.activeSelf);

        // At level 1 a camp minute costs 10, so 15 gold pays one minute and leaves 5, too little
        // for another.
        player.SetLevel(1);
        player.Gold = 15;
        Touch(Camp);
        Click(MineEntrance.mEnterButton);
        Arrive("광산");
        EngineHost.RunSeconds(61f);
        Assert.Equal(5d, (double)player.Gold);
        Arrive("브라이튼 마을");

        player.Gold = 1000;
        // Only one slot is left, so the first drop fills it and the camp ends the session for lack
        // of room.
        Fill(leave: 1);
        Touch(Camp);
        Click(MineEntrance.mEnterButton);
        Arrive("광산");
        Drop(Object.FindObjectOfType<MiningCamp>(), 1, 10);   // a crystal (at level 1 the fragment) into the last slot
        Assert.Equal(1, Count("Crystal/크리스탈 조각"));
        Arrive("브라이튼 마을");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_potion_shop_refuses_without_gold_or_a_free_slot_and_sells_up_to_50_held()
    {
        var player = Boot();
        player.Gold = 39;
        var shop = OpenPotionShop("HP 물약(소)");
        // Two potions at 20 gold each cost 40, one more than the 39 held, so the purchase is
        // refused and nothing changes.
        Tap(shop.mPurchaseCountUp);
        Tap(shop.mPurchaseCountUp);
        Click(shop.mPurchaseButton);
        Info("골드가 부족합니다.");
        Assert.Equal(39d, (double)player.Gold);
        Assert.Equal(0, Count("ExpendabilityItem/HP 물약(소)"));
        Click(shop.mBtnClose);

        player.Gold = 1000;
        Give("ExpendabilityItem/HP 물약(소)", 40);
        shop = OpenPotionShop("HP 물약(소)");
        var up = shop.mPurchaseCountUp.GetComponent<EventTrigger>();
        up.OnPointerDown(new PointerEventData(EventSystem.current));   // held: steps every 0.1 s after 0.5 s
        // After the hold starts, the repeat would pass 10 steps in two seconds, but the count
        // stops at 10 because 40 potions are held and the limit is 50.
        EngineHost.RunSeconds(2f);
        up.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal("10", shop.mPurchaseCountText.text);
        Click(shop.mPurchaseButton);
        Assert.Equal(50, Count("ExpendabilityItem/HP 물약(소)"));
        // Ten potions cost 200 gold: 1000 − 200 = 800.
        Assert.Equal(800d, (double)player.Gold);
        // With 50 held, Up leaves the count at 0 and the buy button stays disabled.
        Tap(shop.mPurchaseCountUp);
        Assert.Equal("0", shop.mPurchaseCountText.text);
        Assert.False(shop.mPurchaseButton.interactable, "50 held");
        Click(shop.mBtnClose);

        // With every slot filled, a new kind of potion has no slot to go into; the refusal comes
        // as a popup, not a notice banner.
        Fill();
        shop = OpenPotionShop("MP 물약(소)");
        Tap(shop.mPurchaseCountUp);
        Click(shop.mPurchaseButton);
        Assert.Equal("인벤토리가 부족합니다.", TakePopup());
        Assert.Equal(0, Count("ExpendabilityItem/MP 물약(소)"));
        Assert.Equal(800d, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_store_school_and_camp_refuse_without_gold_and_the_store_and_camp_without_a_free_slot()
    {
        var player = Boot();
        player.Gold = 9;
        Touch(Store);
        var store = TownManager.instance.mRandomStoreUI.GetComponent<RandomStoreUI>();
        // Nine gold is below whatever price this opening drew, and also below the school's and the
        // camp's ten per minute, so each of the three refuses.
        Click(store.mButton_Yes);
        Info("보유 골드가 부족합니다.");
        Click(store.mButton_No);
        Touch(School);
        Click(TownManager.instance.mTrainingSchoolEntranceUI.GetComponent<TrainingSchoolEntranceUI>().mEnterButton);
        Info("보유 골드가 부족합니다.");
        Click(TownManager.instance.mTrainingSchoolEntranceUI.GetComponent<TrainingSchoolEntranceUI>().mCloseButton);
        Touch(Camp);
        Click(MineEntrance.mEnterButton);
        Info("보유 골드가 부족합니다.");
        Click(MineEntrance.mCloseButton);
        Assert.Equal(9d, (double)player.Gold);

        player.Gold = 100000;
        // Every slot is filled, so the store and the camp refuse for lack of room even with plenty
        // of gold.
        Fill();
        Touch(Store);
        Click(store.mButton_Yes);
        Info("인벤토리 공간이 부족하여 구매할 수 없습니다.");
        Click(store.mButton_No);
        Touch(Camp);
        Click(MineEntrance.mEnterButton);
        Info("인벤토리 슬롯을 비워야합니다.");
        Assert.Equal(100000d, (double)player.Gold);
        // The refused camp entry leaves the player in town.
        Assert.Equal("브라이튼 마을", Map);
        Assert.Empty(EngineHost.Errors);
    }
}
