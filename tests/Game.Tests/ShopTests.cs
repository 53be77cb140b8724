// Coupons (Settings → coupon field → the game server stand-in's /coupon/use and /coupon/provide) and the
// cash shop (pause menu → shop → category → product tile → purchase → the billing stand-in, unpaid unless the
// test marks the next purchase paid).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Delivered = "상품 지급이 완료되었습니다.";

    /// <summary>The main scene on a player of the test's own (the server keeps used coupons per player), tutorials seen.</summary>
    static PlayerManager Boot(string player, bool server = true)
    {
        // A new app process starts with the store uninitialised; the engine run keeps the game's statics.
        foreach (var f in new[] { "storeController", "extensionProvider" })
            typeof(InAppPurchaser).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        World.Start(GameScenes.Main, player + "-" + Guid.NewGuid().ToString("N"), server: server);
        SaveDataManager.instance.SetTutorial("기본UI설명과마을사람");
        SaveDataManager.instance.SetTutorial("일시정지메뉴설명");
        World.UntilPlayerInMap("player in a map");
        return PlayerManager.getInstance();
    }

    static void Click(string name, Transform under = null)
    {
        var go = under == null ? EngineHost.Find(name) : under.Find(name).gameObject;
        go.GetComponent<Button>().onClick.Invoke();
        EngineHost.Step();
    }

    /// <summary>The pause button, then a pause-menu entry.</summary>
    static void PauseMenu(string button) { Click("Btn_Pause"); Click(button, EngineHost.Find("PauseUI").transform); }

    static string PopupText => EngineHost.Find("Popup_" + DEFAULTPOPUP_TYPE.버튼1개스타일).transform.Find("ResultPanel/Text").GetComponent<Text>().text;
    static bool PopupShows(string text) => EngineHost.Find("Popup_" + DEFAULTPOPUP_TYPE.버튼1개스타일).activeSelf && PopupText == text;

    static void SendCoupon(string code)
    {
        var setting = World.Find<SettingUIManager>();
        setting.mCouponField.text = code;
        setting.mCouponBtn.onClick.Invoke();
    }

    [Fact]
    public void A_coupon_typed_in_the_settings_grants_its_gold_and_EXP()
    {
        var player = Boot("coupon");
        PauseMenu("Btn_Setting");
        SendCoupon("GOLD-EXP2025");   // the dashes are dropped before it is sent
        World.Until(() => PopupShows(Delivered), 10f, "delivered popup");

        Assert.Equal(50d + 10000d, (double)player.Gold);
        // 500 EXP from level 1: 100 + 120 + 144 to reach level 4, 136 left over.
        Assert.Equal(4, (int)player.GetLevel());
        Assert.Equal(136d, player.GetCurrentExp(), 3);
        Assert.Equal("", World.Find<SettingUIManager>().mCouponField.text);
        Assert.StartsWith("Client ID : coupon-", World.Find<SettingUIManager>().mClientID.text);

        // A coupon with an item: the item from the catalogue lands in the inventory, limited to the coupon's 7 days.
        EngineHost.Find("Popup_" + DEFAULTPOPUP_TYPE.버튼1개스타일).SetActive(false);
        SendCoupon("ITEMGIFT2025");
        World.Until(() => PopupShows(Delivered), 10f, "item coupon delivered");
        var slot = Assert.Single(InventorySystemManager.instance.mPlayerInventory.FindItem("00d6bfb8-3f03-58db-b89e-6e3a80d72094"));
        Assert.Equal("롱소드", slot.GetItem().ItemName);
        Assert.Equal(7, (slot.GetItem().ExpiredDate - TorusTimeManager.instance.mCurrentTime).TotalDays, 0);
        Assert.Equal(50d + 11000d, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_used_an_unknown_an_empty_and_an_unfitting_coupon_are_refused_and_grant_nothing()
    {
        var player = Boot("coupon-refused");
        PauseMenu("Btn_Setting");
        SendCoupon("GOLDEXP2025");
        World.Until(() => PopupShows(Delivered), 10f, "first use delivered");
        double gold = player.Gold;

        SendCoupon("GOLDEXP2025");
        World.Until(() => PopupShows("이미 사용한 쿠폰입니다."), 10f, "already used");
        SendCoupon("NOSUCHCOUPON");
        World.Until(() => PopupShows("쿠폰이 존재하지 않습니다."), 10f, "no such coupon");
        SendCoupon("");
        Assert.True(PopupShows("쿠폰을 입력해주세요."));

        // A coupon with an item needs a free slot for it: refused before anything is granted or the coupon is spent.
        FillInventory();
        for (int i = 0; i < 2; i++)
        {
            SendCoupon("ITEMGIFT2025");
            World.Until(() => PopupShows("인벤토리 공간이 부족하여\r\n보상을 받을 수 없습니다.\r\n(총 1칸 필요)"), 10f, "no room");
            EngineHost.Find("Popup_" + DEFAULTPOPUP_TYPE.버튼1개스타일).SetActive(false);
        }
        Assert.Equal(gold, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);

        // No server: five failed requests, then the unknown-error notice.
        player = Boot("coupon-offline", server: false);
        PauseMenu("Btn_Setting");
        SendCoupon("GOLDEXP2025");
        World.Until(() => PopupShows("알수없는 오류가 발생하였습니다.\r\n나중에 다시 시도해주세요."), 10f, "unknown error");
        Assert.Equal(50d, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Fills every inventory slot with a one-per-slot item.</summary>
    static void FillInventory()
    {
        var item = new GameObject("시험용 잡템").AddComponent<BaseItem>();
        item.ItemGUID = "test-item";
        item.ItemName = "시험용 잡템";
        item.ItemMaxCount = 1;
        var inventory = InventorySystemManager.instance.mPlayerInventory;
        while (inventory.FindBlankSlot()) inventory.AddItem(UnityEngine.Object.Instantiate(item), 1);
    }

    /// <summary>Opens the shop from the pause menu, picks a category and the product tile, and presses purchase.</summary>
    static CashShopUIManager Purchase(int category, string product, bool open = true)
    {
        if (open) PauseMenu("Btn_Shop");
        var shop = CashShopUIManager.instance;
        Click("Btn_Category_" + category, shop.transform);
        Click("mBtnClick", EngineHost.Find(product).transform);
        EngineHost.Step(3);
        shop.mBtnPurchase.onClick.Invoke();
        EngineHost.Step();
        return shop;
    }

    static int Slots => InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount();
    static bool InfoShows(string text) => InfoPopupManager.instance.mInfoText.text == text;
    static bool PurchaseSoundPlayed => Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.OneShots.Exists(c => c.name == "purchase"));

    [Fact]
    public void A_purchase_the_billing_marks_paid_grants_exactly_its_product()
    {
        var player = Boot("shop-paid");
        StandInBilling.MarkNextPurchasePaid();
        var shop = Purchase(1, "gold_10000");
        Assert.Equal("1,200", EngineHost.Find("gold_10000").transform.Find("ItemCostText").GetComponent<Text>().text);
        Assert.Equal("골드 10,000을 지급합니다.", shop.mDescription.text);
        World.Until(() => PopupShows(Delivered), 5f, "delivered popup");

        Assert.Equal(50d + 10000d, (double)player.Gold);
        Assert.Equal(20, Slots);
        Assert.Equal(20, InventorySystemManager.instance.mPlayerInventory.FindBlankSlotCount());
        Assert.False(shop.mPurchasingPopupObject.activeSelf);
        Assert.True(PurchaseSoundPlayed);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void A_purchase_the_player_makes_is_declined_by_the_billing_and_grants_nothing()
    {
        var player = Boot("shop-unpaid");
        var shop = Purchase(1, "gold_60000");
        EngineHost.RunSeconds(1f);

        Assert.Equal(50d, (double)player.Gold);
        Assert.False(PopupShows(Delivered));
        Assert.False(shop.mPurchasingPopupObject.activeSelf);
        Assert.False(PurchaseSoundPlayed);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void An_equipment_tile_previews_its_item_is_refused_while_the_inventory_is_full_and_once_paid_gives_the_item()
    {
        var player = Boot("shop-equipment");
        FillInventory();
        StandInBilling.MarkNextPurchasePaid();
        var shop = Purchase(0, "equip_fear_ring");
        Assert.Equal("<color=\"#ef9a06\">공포의 반지</color>", shop.mItemTitle.text);
        Assert.NotEqual("", shop.mLeftDescription.text);
        World.Until(() => InfoShows("인벤토리 공간이 부족하여 구매할 수 없습니다."), 5f, "no room notice");
        Assert.Equal(20, Slots);
        Assert.False(PopupShows(Delivered));

        // The paid mark was never taken: once the inventory has room the same purchase goes through.
        InventorySystemManager.instance.mPlayerInventory.AddSlot(1);
        shop.mBtnPurchase.onClick.Invoke();
        World.Until(() => PopupShows(Delivered), 5f, "delivered popup");
        Assert.Equal("공포의 반지", InventorySystemManager.instance.mPlayerInventory.GetSlot(20).GetItem().ItemName);
        Assert.Equal(0, InventorySystemManager.instance.mPlayerInventory.FindBlankSlotCount());
        Assert.Equal(50d, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Slot_products_stop_at_the_inventory_maximum_and_the_skill_reset_gives_the_points_back()
    {
        var player = Boot("shop-slots");
        var inventory = InventorySystemManager.instance.mPlayerInventory;
        inventory.AddSlot(160);
        StandInBilling.MarkNextPurchasePaid();
        Purchase(3, "chest_visionmage");   // 50 slots, cut to the 20 left under the maximum
        World.Until(() => PopupShows(Delivered), 5f, "chest delivered");
        Assert.Equal(DefaultStatsPerLv.InventoryMaximumSlot, Slots);

        Purchase(2, "inventory_10", false);
        World.Until(() => InfoShows("인벤토리는 최대 200칸을 넘을 수 없습니다."), 5f, "maximum notice");
        Assert.Equal(200, Slots);
        Assert.Equal(200, (int)SaveDataManager.instance.GetInventoryMaxSlot());

        player.SetLevel(5);
        player.mSkillManager.AddSkillLevel("Vitality", 2);
        player.mSkillManager.SkillPoint = 1;
        SaveDataManager.instance.SetSkillSlot(0, "Vitality");
        StandInBilling.MarkNextPurchasePaid();
        Purchase(2, "skillreset", false);
        World.Until(() => (int)player.mSkillManager.SkillPoint == 4, 5f, "points back");
        Assert.Equal(0, player.mSkillManager.GetSkillLevel("Vitality"));
        Assert.Equal(4, (int)SaveDataManager.instance.GetSkillPoint());
        Assert.Equal("#blank", SaveDataManager.instance.GetSkillSlot(0));
        Assert.Empty(EngineHost.Errors);
    }
}
