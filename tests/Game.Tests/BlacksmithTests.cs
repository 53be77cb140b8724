// The blacksmith of 브라이튼 마을 and every item upgrade, through the main scene host/ builds: a touch
// on the smith opens the smithy; its shop, reinforce (강화) and upgrade (단) screens and the four re-rollers are
// driven by their buttons and by clicks on the inventory slots. Random outcomes are fixed by a 0 % or 100 %
// rate or by seeding the engine's Random right before the roll.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BlacksmithTests
{
    /// <summary>
    /// The world point a tap must hit to reach the smith. The first test taps 3 units to the right
    /// of it and expects the smithy to stay shut.
    /// </summary>
    static readonly Vector3 Smith = new Vector3(9f, 4f, 0f);

    /// <summary>
    /// Every test starts here and gets World.Boot's player, after HushVillagers has run. The tests
    /// then set its Gold and level directly.
    /// </summary>
    static PlayerManager Boot()
    {
        var player = World.Boot();
        World.HushVillagers();
        return player;
    }

    /// <summary>
    /// A property rather than a cached field, so each use reads whichever InventorySystem the
    /// manager holds at that moment.
    /// </summary>
    static InventorySystem Inventory => InventorySystemManager.instance.mPlayerInventory;

    /// <summary>Touches the smith and presses one of the smithy's menu buttons.</summary>
    static void OpenSmithy(string button)
    {
        // A step count is given after the tap and after the button press, so the asserts and later
        // clicks run once the screens have opened, not in the frame of the input.
        Input.Tap(Smith);
        EngineHost.Step(3);
        Assert.True(TownManager.instance.mBlacksmithUI.gameObject.activeSelf, "the smithy opens on a touch");
        // The menu button is looked up by path under the smithy's Buttons child, so the argument
        // is a child name such as Btn_Enchant, Btn_Upgrade or Btn_Shop.
        Click(TownManager.instance.mBlacksmithUI.transform.Find("Buttons/" + button).GetComponent<Button>());
        EngineHost.Step(2);
    }

    static void Click(Button button)
    {
        // onClick.Invoke on its own ignores both interactable and visibility. This assert stops a
        // test from pressing a button a player could not press.
        Assert.True(button.interactable && button.gameObject.activeInHierarchy, button.name + " can be pressed");
        button.onClick.Invoke();
    }

    /// <summary>
    /// The slot is clicked through its interface's icon handler with a fresh PointerEventData, the
    /// same way a pointer tap reaches it, rather than by calling a selection method.
    /// </summary>
    static void ClickSlot(InventorySlot slot) { slot.getInterface().m_IconButtonHandler.OnPointerClick(new PointerEventData(EventSystem.current)); }

    /// <summary>The one-button popup's text (null when none is up); closes it.</summary>
    static string TakePopup()
    {
        // Only PopupObjects[0] is examined, so a message shown by any other popup object would
        // read as no popup.
        var popup = DefaultPopupManager.instance.PopupObjects[0];
        if (!popup.activeSelf) return null;
        popup.transform.Find("ResultPanel/Btn_0").GetComponent<Button>().onClick.Invoke();
        return popup.transform.Find("ResultPanel/Text").GetComponent<Text>().text;
    }

    /// <summary>Items as a drop gives them (InventorySystem.ObtainItem); the slot holding them.</summary>
    static InventorySlot Give(string path, int count = 1)
    {
        // Units are obtained one at a time and each must succeed, so stackable items stack as
        // repeated drops would stack them. The slot returned is the first one FindItem lists.
        var item = Resources.Load<BaseItem>(path);
        for (int i = 0; i < count; i++) Assert.True(Inventory.ObtainItem(item));
        return Inventory.FindItem(item.ItemGUID)[0];
    }

    /// <summary>
    /// Adds up the counts over every slot holding the item. FindItem gives null when nothing is
    /// held (the shop test asserts this), and ?. with ?? turn that into 0.
    /// </summary>
    static int Count(string path) { return Inventory.FindItem(Resources.Load<BaseItem>(path).ItemGUID)?.Sum(s => s.GetItemCount()) ?? 0; }

    /// <summary>Equipment of a grade and dan as a drop gives it; the slot holding it.</summary>
    static InventorySlot GiveEquip(string path, EQUIPITEMTYPE type, int dan)
    {
        // Last() is taken instead of [0], so when copies of the same item already exist, the slot
        // returned is the last one FindItem lists.
        var item = Resources.Load<BaseItem>(path);
        Assert.True(Inventory.ObtainEquipItem(item, type, dan));
        return Inventory.FindItem(item.ItemGUID).Last();
    }

    /// <summary>
    /// The cast throws if the slot holds something other than equipment, so it is used only on
    /// slots that hold gear.
    /// </summary>
    static EquipItemInfo Equip(InventorySlot slot) { return (EquipItemInfo)slot.GetItem(); }

    /// <summary>Presses the screen's upgrade button and steps until the effect has rolled and the screen is free again.</summary>
    static void Roll(Button upgrade, GameObject antiClick, int? seed = null)
    {
        // antiClick must already be on right after the press, which shows the result waits for the
        // effect. The wait below then runs until antiClick is off again, up to World.Until's 10f
        // limit.
        Click(upgrade);
        Assert.True(antiClick.activeSelf, "input is blocked while the effect plays");
        // Reseeded each frame until the roll, so the town's other random draws during the effect don't move it.
        World.Until(() => { if (seed.HasValue) Random.InitState(seed.Value); return !antiClick.activeSelf; }, 10f, "the roll");
    }

    [Fact]
    public void A_touch_on_the_smith_opens_the_smithy_whose_screens_borrow_the_inventory_and_give_it_back()
    {
        Boot();
        // A tap 3 units to the right of the smith must not open the smithy.
        Input.Tap(Smith + new Vector3(3f, 0f, 0f));
        EngineHost.Step(3);
        Assert.False(TownManager.instance.mBlacksmithUI.gameObject.activeSelf, "a touch beside the smith");

        OpenSmithy("Btn_Enchant");
        // While the reinforce screen is open, the inventory object is moved under
        // InventoryParents[2] and shown. The upgrade screen further down uses InventoryParents[1].
        Assert.True(ReinforceUI.instance.gameObject.activeInHierarchy);
        Assert.Equal(ACTIVEUI.REINFORCEMANAGER, InventorySystemManager.instance.mCurrentActiveUI);
        Assert.Same(InventorySystemManager.instance.InventoryParents[2], Inventory.transform.parent);
        Assert.True(Inventory.gameObject.activeInHierarchy);
        // A second touch on the smith while a smithy screen is open is expected to be refused,
        // which IsOpenAvailable reports as false.
        Input.Tap(Smith);
        EngineHost.Step(3);
        Assert.False(TownManager.instance.IsOpenAvailable(), "one town screen at a time");

        // Closing hands the inventory back to MainSystem's transform and hides it.
        Click(ReinforceUI.instance.CloseButton);
        Assert.False(TownManager.instance.mBlacksmithUI.gameObject.activeSelf);
        Assert.Same(MainSystem.instance.transform, Inventory.transform.parent);
        Assert.False(Inventory.gameObject.activeSelf);

        OpenSmithy("Btn_Upgrade");
        Assert.True(UpgradeDanUI.instance.gameObject.activeInHierarchy);
        Assert.Equal(ACTIVEUI.UPGRADEDANMANAGER, InventorySystemManager.instance.mCurrentActiveUI);
        Assert.Same(InventorySystemManager.instance.InventoryParents[1], Inventory.transform.parent);
        // Each test in this class ends by requiring that EngineHost.Errors stays empty.
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_shop_lists_the_normal_gear_and_sells_it_free_at_level_1_at_the_players_dan()
    {
        var player = Boot();
        OpenSmithy("Btn_Shop");
        var shop = BlackSmithShopUI.instance;
        var products = shop.mContent.GetComponentsInChildren<NormalProduct>();
        // 26 normal products are expected in the shop's content list.
        Assert.Equal(26, products.Length);
        EngineHost.Step(2);

        Click(products.Single(p => p.mProductItem.ItemName == "롱소드").Icon.GetComponent<Button>());
        EngineHost.Step(2);
        Assert.Equal("롱소드", shop.mItemTitle.text);
        Assert.Equal("구매하기", shop.mPurchaseButtonText.text);
        Click(shop.mPurchaseButton);

        // The bought sword is found by its GUID, so the checks read the copy actually held in the
        // inventory.
        var sword = Equip(Inventory.FindItem(products.Single(p => p.mProductItem.ItemName == "롱소드").mProductItem.ItemGUID)[0]);
        // At level 1 the sword comes at dan 1 with an ATK random rate of -10. Its ATK is therefore
        // 25 cut by 10 %, (20 + 5) * 0.9 = 22.5. Gold still reads 50 after the free purchase, and
        // no popup follows.
        Assert.Equal(1, (int)sword.Dan);
        Assert.Equal(-10d, (double)sword.BaseStatsRandomRate.ATK);
        Assert.Equal((20 + 5) * 0.9, (double)sword.BaseStatsResult.ATK, 6);
        Assert.Equal(50d, (double)player.Gold);
        Assert.Null(TakePopup());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Shop_charges_500_gold_a_level_past_15_and_refuses_without_gold_or_room()
    {
        var player = Boot();
        // At level 20 the price line reads 10000 gold, which is 500 per level: 20 × 500.
        player.SetLevel(20);
        OpenSmithy("Btn_Shop");
        var shop = BlackSmithShopUI.instance;
        EngineHost.Step(2);
        var boots = shop.mContent.GetComponentsInChildren<NormalProduct>().Single(p => p.mProductItem.ItemName == "판금 갑옷 신발");
        Click(boots.Icon.GetComponent<Button>());
        Assert.Equal("(10000골드)구매하기", shop.mPurchaseButtonText.text);

        // 9999 is one gold short. The refusal popup appears and no boots are added.
        player.Gold = 9999;
        Click(shop.mPurchaseButton);
        Assert.Equal("보유 골드가 부족합니다.", TakePopup());
        Assert.Null(Inventory.FindItem(boots.mProductItem.ItemGUID));

        player.Gold = 10000;
        Click(shop.mPurchaseButton);
        Assert.Equal(0d, (double)player.Gold);
        // The bought boots take the player's level, 20, as their dan.
        Assert.Equal(20, Equip(Inventory.FindItem(boots.mProductItem.ItemGUID)[0]).GetDan());

        while (Inventory.FindBlankSlot()) Give("EquipItemsPrefab/Normal/갑옷류/가죽갑옷장갑");
        // The loop above has filled every blank slot with spare gloves, so this purchase finds no
        // room. It is refused without taking any of the 10000 gold.
        player.Gold = 10000;
        Click(shop.mPurchaseButton);
        Assert.Equal("인벤토리 공간이 부족하여 구매할 수 없습니다.", TakePopup());
        Assert.Equal(10000d, (double)player.Gold);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Reinforce_with_a_soul_stone_and_gold_adds_one_and_saves_the_item()
    {
        var player = Boot();
        // A normal long sword at dan 10. One success is expected to take its reinforce from 0 to
        // 1.
        var slot = GiveEquip("EquipItemsPrefab/Normal/무기/롱소드", EQUIPITEMTYPE.일반아이템, 10);
        Give("SoulStone/완전한 소울스톤");
        player.Gold = 10000;
        OpenSmithy("Btn_Enchant");
        var ui = ReinforceUI.instance;

        ClickSlot(slot);
        // The three lines are joined by \r\n. With a 100.0 % success rate and a 0 % break rate,
        // this test can roll without a seed.
        Assert.Equal("성공확률 : 100.0%\r\n강화비용 : 10,000골드\r\n강화깨짐확률 : 0%", ui.mItemDescription.text);
        // ATK is read before the roll so the gain can be checked against it: after +1 it must be
        // atk × 1.05.
        double atk = Equip(slot).BaseStatsResult.ATK;
        Roll(ui.UpgradeButton, ui.mAntiClick);

        Assert.Equal("강화에 성공하였습니다.", TakePopup());
        Assert.Equal(1, Equip(slot).GetReinforce());
        Assert.Equal(atk * 1.05, (double)Equip(slot).BaseStatsResult.ATK, 6);
        // Exactly the one stone and the whole 10,000 gold are used, leaving 0 of each.
        Assert.Equal(0, Count("SoulStone/완전한 소울스톤"));
        Assert.Equal(0d, (double)player.Gold);
        Assert.Equal("BlackSmithReinforce_Success", SoundManager.instance.m_AudioSource_Voice.clip.name);
        // The saved slot list must already hold the new reinforce value straight after the roll.
        Assert.Contains("\"Reinforce\": 1", TorusPrefs.GetString(SaveDataManager.instance.KeySet("PlayerInventorySlotList"), ""));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Reinforce_failure_resets_the_item_unless_a_stabiliser_is_set_which_is_used_up()
    {
        var player = Boot();
        var slot = GiveEquip("EquipItemsPrefab/Normal/무기/롱소드", EQUIPITEMTYPE.일반아이템, 10);
        // Brings the sword from +0 to +9. At that level the description shows a 5 % success rate
        // and a 100 % break rate.
        Equip(slot).DoReinforce(9);
        Give("SoulStone/찬란한 소울스톤", 2);
        var stabiliser = Give("HelpItem/비전 안정장치");
        // Exactly enough gold for two attempts at 5,120,000 each.
        player.Gold = 2 * 5120000;
        OpenSmithy("Btn_Enchant");
        var ui = ReinforceUI.instance;

        ClickSlot(slot);
        Assert.Equal("성공확률 : 5.0%\r\n강화비용 : 5,120,000골드\r\n강화깨짐확률 : 100%", ui.mItemDescription.text);
        Roll(ui.UpgradeButton, ui.mAntiClick, seed: 1);   // the 5 % roll misses
        // Without a stabiliser, the miss resets the sword to +0 and still costs one stone and one
        // attempt's gold: 2 stones become 1, and 10,240,000 gold becomes 5,120,000.
        Assert.Equal("강화에 실패했습니다.\r\n강화가 초기화되었습니다.", TakePopup());
        Assert.Equal(0, Equip(slot).GetReinforce());
        Assert.Equal(1, Count("SoulStone/찬란한 소울스톤"));
        Assert.Equal(5120000d, (double)player.Gold);

        Equip(slot).DoReinforce(9);
        ClickSlot(slot);
        // Clicking the stabiliser after the sword sets it as the helper item, which the test sees
        // as the helper image turning on.
        ClickSlot(stabiliser);
        Assert.True(ui.mHelpItemImage.enabled);
        // The same seed misses again. This time no popup appears, +9 is kept, and the stabiliser,
        // the last stone and the last gold are all used up.
        Roll(ui.UpgradeButton, ui.mAntiClick, seed: 1);
        Assert.Null(TakePopup());
        Assert.Equal(9, Equip(slot).GetReinforce());
        Assert.Equal(0, Count("HelpItem/비전 안정장치"));
        Assert.False(ui.mHelpItemImage.enabled);
        Assert.Equal(0, Count("SoulStone/찬란한 소울스톤"));
        Assert.Equal(0d, (double)player.Gold);
        // The failure voice still plays even though the stabiliser kept the level.
        Assert.Equal("BlackSmithReinforce_Fail", SoundManager.instance.m_AudioSource_Voice.clip.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Reinforce_is_refused_without_a_stone_without_gold_past_the_stones_limit_and_for_rings()
    {
        var player = Boot();
        var slot = GiveEquip("EquipItemsPrefab/Normal/갑옷류/사슬갑옷상의", EQUIPITEMTYPE.일반아이템, 10);
        // A ring at dan 1, used to show that the reinforce screen takes no rings.
        var ring = GiveEquip("EquipItemsPrefab/Unique/Drop_Ring/제사장 반지", EQUIPITEMTYPE.반지아이템, 1);
        OpenSmithy("Btn_Enchant");
        var ui = ReinforceUI.instance;
        ClickSlot(slot);
        // With no soul stone held, the button is disabled as soon as the item is picked.
        Assert.False(ui.UpgradeButton.interactable, "no soul stone");
        Click(ui.CloseButton);

        Give("SoulStone/소울스톤 파편");
        player.Gold = 9999;
        OpenSmithy("Btn_Enchant");
        ClickSlot(ring);
        // The click on the ring leaves the item image off, so the ring is never taken in.
        Assert.False(ui.mItemImage.enabled, "rings are not reinforced");
        ClickSlot(slot);
        // The button is pressable because a stone is now held. Gold is checked only on the press,
        // and 9999 is short, so the low-gold popup appears.
        Click(ui.UpgradeButton);
        Assert.Equal("골드가 부족합니다.", TakePopup());
        // After the refusal no effect starts, and neither the stone nor any gold is spent.
        Assert.False(ui.mAntiClick.activeSelf);
        Assert.Equal(1, Count("SoulStone/소울스톤 파편"));
        Assert.Equal(9999d, (double)player.Gold);

        // Once the sword is at +3, clicking the slot again refreshes the screen: the button is
        // disabled and the limit text is shown.
        Equip(slot).DoReinforce(3);
        ClickSlot(slot);
        Assert.False(ui.UpgradeButton.interactable, "the fragment reaches +3 at most");
        Assert.Equal("해당 소울스톤으로 더이상 강화할 수 없습니다", ui.mItemDescription.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Upgrade_with_a_crystal_and_gold_raises_the_dan_by_one()
    {
        var player = Boot();
        // A plate helm at dan 3, with one crystal and exactly the 15,000 gold cost the description
        // shows.
        var slot = GiveEquip("EquipItemsPrefab/Normal/갑옷류/판금갑옷머리", EQUIPITEMTYPE.일반아이템, 3);
        Give("Crystal/강렬한 푸른빛 크리스탈");
        player.Gold = 15000;
        OpenSmithy("Btn_Upgrade");
        var ui = UpgradeDanUI.instance;

        ClickSlot(slot);
        Assert.Equal("성공확률 : 100.0%\r\n승단비용 : 15,000골드\r\n승단하강확률 : 20%", ui.mItemDescription.text);
        Roll(ui.UpgradeButton, ui.mAntiClick);

        Assert.Equal("승단에 성공하였습니다.", TakePopup());
        Assert.Equal(4, Equip(slot).GetDan());
        // Both the item's dan and the screen's dan label must read 4 after the roll.
        Assert.Equal("4", ui.mItemDan.text);
        Assert.Equal(0, Count("Crystal/강렬한 푸른빛 크리스탈"));
        Assert.Equal(0d, (double)player.Gold);
        Assert.Equal("BlackSmithUpgradeDan_Success", SoundManager.instance.m_AudioSource_Voice.clip.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Upgrade_failure_may_drop_a_dan_unless_a_time_fragment_is_set_which_is_used_up()
    {
        var player = Boot();
        // At dan 100 the success rate is 0.2 %. The seeds therefore decide both the success roll
        // and the roll that may drop a dan.
        var slot = GiveEquip("EquipItemsPrefab/Normal/무기/팔치온", EQUIPITEMTYPE.일반아이템, 100);
        Give("Crystal/푸른 크리스탈", 3);
        var fragment = Give("HelpItem/시간의 파편");
        player.Gold = 3 * 500000;
        OpenSmithy("Btn_Upgrade");
        var ui = UpgradeDanUI.instance;

        ClickSlot(slot);
        Assert.Equal("성공확률 : 0.2%\r\n승단비용 : 500,000골드\r\n승단하강확률 : 20%", ui.mItemDescription.text);
        Roll(ui.UpgradeButton, ui.mAntiClick, seed: 1);   // the 0.2 % roll misses, the drop roll lands under 20
        // This failure drops the dan from 100 to 99 and uses one crystal and 500,000 gold, leaving
        // 2 crystals and 1,000,000 gold.
        Assert.Equal("승단에 실패했습니다.\r\n단 수치가 하락하였습니다.", TakePopup());
        Assert.Equal(99, Equip(slot).GetDan());
        Assert.Equal(2, Count("Crystal/푸른 크리스탈"));
        Assert.Equal(1000000d, (double)player.Gold);

        // The item stays selected after a roll, so this second attempt runs at dan 99 without
        // clicking the slot again.
        Roll(ui.UpgradeButton, ui.mAntiClick, seed: 2);   // the drop roll lands at 20 or above
        Assert.Equal("승단에 실패했습니다.", TakePopup());
        Assert.Equal(99, Equip(slot).GetDan());

        // The time fragment is clicked while the item stays selected, which sets it as the helper.
        ClickSlot(fragment);
        // Seed 1 would drop a dan as in the first roll, but the fragment keeps dan 99. The
        // fragment is used up along with the last of the three crystals.
        Roll(ui.UpgradeButton, ui.mAntiClick, seed: 1);
        Assert.Null(TakePopup());
        Assert.Equal(99, Equip(slot).GetDan());
        Assert.Equal(0, Count("HelpItem/시간의 파편"));
        Assert.Equal(0, Count("Crystal/푸른 크리스탈"));
        Assert.Equal("BlackSmithUpgradeDan_Fail", SoundManager.instance.m_AudioSource_Voice.clip.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Upgrade_is_refused_without_a_crystal_without_gold_and_at_the_crystals_limit()
    {
        var player = Boot();
        var slot = GiveEquip("EquipItemsPrefab/Normal/무기/레이피어", EQUIPITEMTYPE.일반아이템, 10);
        OpenSmithy("Btn_Upgrade");
        var ui = UpgradeDanUI.instance;
        ClickSlot(slot);
        Assert.False(ui.UpgradeButton.interactable, "no crystal");
        Click(ui.CloseButton);

        // Two crystals are held. The faded crystal is the one first picked: its count stays 1
        // after the refused press, and nextButton later shows the other one.
        Give("Crystal/크리스탈 조각");
        Give("Crystal/빛바랜 크리스탈");
        // 49999 gold is not enough for the faded crystal's upgrade, so the press is refused and
        // nothing is spent.
        player.Gold = 49999;
        OpenSmithy("Btn_Upgrade");
        ClickSlot(slot);
        Click(ui.UpgradeButton);
        Assert.Equal("골드가 부족합니다.", TakePopup());
        Assert.Equal(1, Count("Crystal/빛바랜 크리스탈"));
        Assert.Equal(49999d, (double)player.Gold);

        // nextButton switches to the crystal fragment. At dan 10 that crystal's limit is already
        // reached, so the button is disabled and the limit text replaces the rates.
        Click(ui.nextButton);
        Assert.Equal(Resources.Load<BaseItem>("Crystal/크리스탈 조각").ItemImage, ui.mCrystalImage.sprite);
        Assert.False(ui.UpgradeButton.interactable, "the fragment reaches dan 10 at most");
        Assert.Equal("해당 크리스탈로 더이상 승단할 수 없습니다", ui.mItemDescription.text);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Opens the inventory, uses the re-roller from its detail panel and picks the item in the re-roller's window.</summary>
    static void UseReRoller(InventorySlot reRoller, InventorySlot item, GameObject window)
    {
        // The re-rollers are used from the inventory's detail panel. The inventory opens, the
        // re-roller slot is selected, and Detail_Action opens that re-roller's window.
        MainSystem.instance.OnInventoryUI();
        EngineHost.Step(2);
        ClickSlot(reRoller);
        Click(InventoryUIManager.instance.Detail_Action);
        Assert.True(window.activeSelf);
        // The inventory moves into the window's ItemList, where the next slot click picks the item
        // to work on.
        Assert.Same(window.transform.Find("ItemList"), Inventory.transform.parent);
        ClickSlot(item);
        EngineHost.Step(2);
    }

    [Fact]
    public void The_base_option_re_roller_re_rolls_the_free_base_options_and_keeps_the_fixed_one()
    {
        Boot();
        var slot = GiveEquip("EquipItemsPrefab/Unique/Drop/롱소드 - 트윈벡터", EQUIPITEMTYPE.유니크아이템, 30);
        // DoRandomFix(-10f) is applied before the re-roll. Afterwards at least one free option
        // must differ from -10 for the roll to count as a change.
        Equip(slot).DoRandomFix(-10f);
        // Two re-rollers are given, so after one use one is left and the button stays usable.
        var reRoller = Give("EquipItemTransducer/기본옵션 재부여기", 2);
        var tool = Inventory_기본옵션재부여기.instance;
        UseReRoller(reRoller, slot, tool.mChild);

        // Seeding right before the click fixes every draw the re-roll makes.
        Random.InitState(5);
        Click(tool.mTransducerButton);
        var rate = Equip(slot).BaseStatsRandomRate;
        // ATK is the fixed option and must read 0. The seven free options must each land between
        // -20 and 0.
        Assert.Equal(0d, (double)rate.ATK);
        var free = new[] { rate.DEF, rate.MagicDEF, rate.ATKSpeedRate, rate.MPPerDan, rate.RecoveryHPPerDan_Rate, rate.RecoveryMPPerDan_Rate, rate.RecoverySPPerDan_Rate }.Select(v => (double)v).ToArray();
        Assert.All(free, v => Assert.InRange(v, -20d, 0d));
        Assert.Contains(free, v => v != -10d);
        Assert.Equal(1, Count("EquipItemTransducer/기본옵션 재부여기"));
        Assert.True(tool.mTransducerButton.interactable);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_special_option_re_roller_picks_new_special_and_legend_options()
    {
        Boot();
        var slot = GiveEquip("EquipItemsPrefab/Unique/Cash/일섬", EQUIPITEMTYPE.레전드아이템, 40);
        var item = Equip(slot);
        // ToList copies the old options, so the comparison after the roll is against the earlier
        // values, not the same list object.
        var before = item.SpecialStatSelectList.ToList();
        var reRoller = Give("EquipItemTransducer/특수옵션 재부여기");
        var tool = Inventory_특수옵션재부여기.instance;
        UseReRoller(reRoller, slot, tool.mChild);

        Random.InitState(2);
        Click(tool.mTransducerButton);
        // After the roll there must be three distinct special options in a new list and a single
        // legend option. Each chosen option's value, read by reflection from SpecialStatsResult,
        // must be above 0.
        Assert.Equal(3, item.SpecialStatSelectList.Distinct().Count());
        Assert.NotEqual(before, item.SpecialStatSelectList);
        Assert.Single(item.LegendStatSelectList);
        foreach (var stat in item.SpecialStatSelectList)
            Assert.True((double)(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble)typeof(SpecialEquipItemStats).GetField(stat).GetValue(item.SpecialStatsResult) > 0, stat);
        Assert.Equal(0, Count("EquipItemTransducer/특수옵션 재부여기"));
        // With the only re-roller used, the button is disabled.
        Assert.False(tool.mTransducerButton.interactable, "none left");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Special_options_are_re_rolled_only_on_graded_gear_not_on_normal_items()
    {
        Boot();
        var normal = GiveEquip("EquipItemsPrefab/Normal/무기/롱소드", EQUIPITEMTYPE.일반아이템, 10);
        var reRoller = Give("EquipItemTransducer/특수옵션 재부여기");
        var tool = Inventory_특수옵션재부여기.instance;
        UseReRoller(reRoller, normal, tool.mChild);
        // The normal item is refused on click, and the re-roller is not spent.
        Assert.False(tool.mItemImage.enabled, "a normal item is not taken");
        Assert.Equal(1, Count("EquipItemTransducer/특수옵션 재부여기"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_kings_seal_sets_every_base_option_to_top_quality()
    {
        Boot();
        var slot = GiveEquip("EquipItemsPrefab/Normal/갑옷류/판금갑옷상의", EQUIPITEMTYPE.일반아이템, 30);
        Equip(slot).DoRandomFix(-10f);
        var seal = Give("EquipItemTransducer/왕의 인장", 2);
        var tool = Inventory_왕의인장.instance;
        UseReRoller(seal, slot, tool.mChild);
        // The seal can be used before it is applied because the options are not yet all top
        // quality.
        Assert.True(tool.mTransducerButton.interactable);

        Click(tool.mTransducerButton);
        EngineHost.Step(2);
        var rate = Equip(slot).BaseStatsRandomRate;
        Assert.All(new[] { rate.DEF, rate.MagicDEF, rate.ATK, rate.ATKSpeedRate, rate.MPPerDan }, v => Assert.Equal(0d, (double)v));
        // With every rate at 0, DEF for this dan-30 chest piece is 30 / 1 * 7 * 1.3 = 273.
        Assert.Equal(30 / 1 * 7 * 1.3, (double)Equip(slot).BaseStatsResult.DEF, 6);
        Assert.Equal(1, Count("EquipItemTransducer/왕의 인장"));
        // Now that every rate is 0 the seal no longer applies, so the button is disabled even
        // though one seal is left.
        Assert.False(tool.mTransducerButton.interactable, "already top quality");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void The_reconstruction_scroll_turns_a_unique_into_a_legend_on_a_5_percent_roll()
    {
        Boot();
        var slot = GiveEquip("EquipItemsPrefab/Unique/Drop/롱소드 - 트윈벡터", EQUIPITEMTYPE.유니크아이템, 30);
        var scroll = Give("EquipItemTransducer/재구성 주문서", 2);
        var tool = Inventory_재구성주문서.instance;
        UseReRoller(scroll, slot, tool.mChild);

        Random.InitState(95);   // first draw 35: inside the 35-39 window
        // A successful roll must turn the unique into a legend with exactly one legend option,
        // using one of the two scrolls.
        Click(tool.mTransducerButton);
        Assert.Equal("변환에 성공하였습니다.", TakePopup());
        Assert.Equal(EQUIPITEMTYPE.레전드아이템, Equip(slot).ItemType);
        Assert.Single(Equip(slot).LegendStatSelectList);
        Assert.Equal(1, Count("EquipItemTransducer/재구성 주문서"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Reconstruction_takes_only_uniques_and_a_missed_roll_still_uses_the_scroll()
    {
        Boot();
        // A long sword of the 고급아이템 type sits below unique, so the reconstruction window must
        // refuse it.
        var normal = GiveEquip("EquipItemsPrefab/Normal/무기/롱소드", EQUIPITEMTYPE.고급아이템, 30);
        var unique = GiveEquip("EquipItemsPrefab/Unique/SpecifyDrop/그레이트 소드 - 드라쿠르", EQUIPITEMTYPE.유니크아이템, 30);
        var scroll = Give("EquipItemTransducer/재구성 주문서");
        var tool = Inventory_재구성주문서.instance;
        UseReRoller(scroll, normal, tool.mChild);
        Assert.False(tool.mItemImage.enabled, "below unique is not taken");

        ClickSlot(unique);
        // Seed 1 makes the roll miss. The item stays unique, and the only scroll is used up
        // anyway.
        Random.InitState(1);
        Click(tool.mTransducerButton);
        Assert.Equal("변환에 실패하였습니다.", TakePopup());
        Assert.Equal(EQUIPITEMTYPE.유니크아이템, Equip(unique).ItemType);
        Assert.Equal(0, Count("EquipItemTransducer/재구성 주문서"));
        Assert.Empty(EngineHost.Errors);
    }
}
