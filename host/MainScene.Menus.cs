// MainSystem: the screens MainSystem opens — pause menu, recall, skill tree, inventory (with the
// shared InventorySystem object and the four item-tool windows), status, cash shop, settings, story
// book, tutorial and the death panel. Buttons and texts not made here are the stand-in's placeholders,
// named after their fields.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    static void BuildMenus(MainSystem main)
    {
        main.PauseUI = Cnv("PauseUI", false);
        main.PauseUI.gameObject.AddComponent<PauseUIManager>();

        main.RecallUI = Cnv("RecallUI");
        var recall = Screen<RecallUIManager>(main.RecallUI.gameObject);
        recall.mGameObjects = Obj("RecallPanel", recall.transform);
        recall.GetComponent<SoundClipBehaviour>().SFX_List = new[] { Resources.Load<AudioClip>("Sounds/UI/recall") };
        recall.mTownList = new[] { Resources.Load<MapData>("MapPrefab/브라이튼 마을"), Resources.Load<MapData>("MapPrefab/엘리블루 마을") };
        recall.Btn_RecallBtn = new Button[recall.mTownList.Length];
        for (int i = 0; i < recall.mTownList.Length; i++) { recall.Btn_RecallBtn[i] = Btn("Btn_RecallBtn_" + i, recall.mGameObjects.transform); recall.Btn_RecallBtn[i].gameObject.SetActive(false); }

        main.SkillTreeUI = Cnv("SkillTreeUI");
        main.SkillTreeUI.enabled = false;
        var skills = Obj("SkillUI", main.SkillTreeUI.transform, false);
        var slots = Obj("SkillSlots", skills.transform).transform;
        for (int i = 0; i < 5; i++)
        {
            var slot = Btn("SkillSlot_" + i, slots).transform;
            slot.localPosition = new Vector3(120 * i, 0, 0);
            Add<Image>("Snap", slot, false);
            Obj("Lock", slot);
            Obj("Choice", slot, false);
        }
        var tree = Obj("SkillTree", skills.transform).transform;
        tree.localPosition = new Vector3(700, 300, 0);   // clear of the slots: a finger on a node's icon is no drop on a slot
        foreach (var skill in Resources.LoadAll<SkillBase>("Skills/")) if (!skill.isExtentionSkill) SkillNode(skill.name, tree);
        skills.AddComponent<SkillUIManager>().MainUISkillBtn = s_SkillButtons;
        s_PlayerDependent.Add(skills);

        BuildInventoryUI(main);

        main.StatusUI = Cnv("StatusUI", false);
        main.StatusUI.gameObject.AddComponent<StatusUIManager>();
        main.CashShopUI = Cnv("CashShopUI", false);
        BuildCashShop(Screen<CashShopUIManager>(main.CashShopUI.gameObject));
        main.SettingUI = Cnv("SettingUI", false);
        var setting = main.SettingUI.gameObject.AddComponent<SettingUIManager>();
        setting.BGMToggles = Toggles("BGM", setting.transform);
        setting.SFXToggles = Toggles("SFX", setting.transform);
        setting.VoiceToggles = Toggles("Voice", setting.transform);
        main.StoryBookUI = Cnv("StoryBookUI", false);
        var book = Screen<StoryBookUIManager>(main.StoryBookUI.gameObject);
        book.mBookPanelSprites = Art("ui_storybook_", 5);
        book.GetComponent<SoundClipBehaviour>().SFX_List = new[] { Resources.Load<AudioClip>("Sounds/UI/page") };
        book.mLeftText = BookPage("LeftText", book.transform);
        book.mRightText = BookPage("RightText", book.transform);

        main.TutorialCanvas = BuildTutorial();
        main.mGrayCameras = s_GrayCameras;
        main.mYouDiedCanvas = Cnv("YouDiedCanvas", false).gameObject.AddComponent<YouDiedPanel>();
        main.mYouDiedCanvas.MainPanel = Obj("MainPanel", main.mYouDiedCanvas.transform, false);
        main.mYouDiedCanvas.RetryBtn = Btn("RetryBtn", main.mYouDiedCanvas.MainPanel.transform);
        main.mYouDiedCanvas.mPanelText = Txt("PanelText", main.mYouDiedCanvas.transform);
    }

    /// <summary>The on/off pair of a setting (index 0 = on, 1 = off) in one ToggleGroup: turning one on turns the other off.</summary>
    static Toggle[] Toggles(string name, Transform parent)
    {
        var group = Add<ToggleGroup>(name, parent);
        var pair = new[] { Add<Toggle>(name + "_On", group.transform), Add<Toggle>(name + "_Off", group.transform) };
        foreach (var t in pair) t.group = group;
        return pair;
    }

    /// <summary>A story book page side: TextSplitCheck fills the left one up to 500 high, the rest goes right.</summary>
    static Text BookPage(string name, Transform parent)
    {
        var text = Txt(name, parent);
        text.rectTransform.sizeDelta = new Vector2(400, 500);
        text.fontSize = 36;
        return text;
    }

    /// <summary>A skill-tree node named after its skill prefab: the frame with the level-up button, the icon and the level.</summary>
    static void SkillNode(string name, Transform parent)
    {
        var node = Obj(name, parent);
        node.AddComponent<SkillTreeInfo>().SkillName = name;
        var frame = Obj("SkillIconFrame", node.transform).transform;
        Btn("Btn_Plus", frame).gameObject.AddComponent<UI_SkillLevelupBtnAnim>();
        Btn("Icon", frame);
        Txt("NumberText", frame);
    }

    /// <summary>The inventory screen: slot list (InventoryParents[0], holding the InventorySystem object),
    /// equipment panel (one slot per EQUIPPARTS, rings from 반지 on) and the item-tool windows.</summary>
    static void BuildInventoryUI(MainSystem main)
    {
        main.InventoryUI = Cnv("InventoryUI");
        main.InventoryUI.enabled = false;
        var ui = Screen<InventoryUIManager>(Obj("InventoryUIManager", main.InventoryUI.transform));
        ui.itCanvas = main.InventoryUI;
        ui.mScrollRect = Add<ScrollRect>("InventoryScroll", ui.transform);
        var content = Obj("Content", ui.mScrollRect.transform).transform;
        ui.mScrollRect.content = (RectTransform)content;
        s_Inventories.InventoryParents[0] = content;
        main.InventorySystem = s_PlayerInventory.gameObject;
        main.InventorySystem.transform.SetParent(content);
        ui.Inventory = s_PlayerInventory;
        ui.Inventory.mRings = new List<EquipItemInfo>(Resources.LoadAll<EquipItemInfo>("EquipItemsPrefab/Unique/Drop_Ring"));
        ui.Inventory.물약들 = new List<BaseItem>(Resources.LoadAll<BaseItem>("ExpendabilityItem"));
        ui.Inventory.크리스탈들 = new List<UpgradeDanCrystalItemInfo>(Resources.LoadAll<UpgradeDanCrystalItemInfo>("Crystal"));
        ui.Inventory.소울스톤들 = new List<ReinforceSoulStoneItemInfo>(Resources.LoadAll<ReinforceSoulStoneItemInfo>("SoulStone"));
        ui.Inventory.아바타들 = new List<EquipItemInfo>(Resources.LoadAll<EquipItemInfo>("EquipItemsPrefab/Avatar"));
        ui.PotionUI = s_PotionUI;
        ui.DetailPanel = Obj("DetailPanel", ui.transform, false);
        ui.hlg = ui.DetailPanel.AddComponent<VerticalLayoutGroup>();
        var spec = Obj("Spec", ui.DetailPanel.transform).transform;   // the two stat columns, hidden together for an item without stats
        ui.Detail_ItemLeftSpec = Txt("LeftSpec", spec);
        ui.Detail_ItemRightSpec = Txt("RightSpec", spec);
        Txt("Text", (ui.Detail_Action = Btn("Detail_Action", ui.DetailPanel.transform)).transform);   // the detail panel's action button and its label
        ui.mSlotMoveObject = (RectTransform)Obj("SlotMoveObject", ui.transform, false).transform;   // the dragged item's icon, shown while a long press drags it

        ui.EquipPanel = Obj("EquipPanel", ui.transform, false);
        var equip = ui.EquipPanel.AddComponent<InventoryEquipments>();
        equip.EquipSlots = new Transform[(int)EQUIPPARTS.반지 + 4];
        for (int i = 0; i < equip.EquipSlots.Length; i++)
        {
            var slot = equip.EquipSlots[i] = Obj("EquipSlot_" + (i < (int)EQUIPPARTS.반지 ? ((EQUIPPARTS)i).ToString() : "반지_" + (i - (int)EQUIPPARTS.반지)), ui.EquipPanel.transform).transform;
            Add<Image>("Panel", slot);
            var icon = ImgBtn("Icon", slot).transform;
            Txt("Dan", icon);
            Add<Image>("Reinforce", icon);
        }
        s_PlayerDependent.Add(ui.EquipPanel);

        var tools = Cnv("ItemToolCanvas").transform;
        ItemTool(Screen<Inventory_기본옵션재부여기>(Obj("Inventory_기본옵션재부여기", tools)));
        ItemTool(Screen<Inventory_특수옵션재부여기>(Obj("Inventory_특수옵션재부여기", tools)));
        ItemTool(Screen<Inventory_왕의인장>(Obj("Inventory_왕의인장", tools)));
        ItemTool(Screen<Inventory_재구성주문서>(Obj("Inventory_재구성주문서", tools)));
    }

    /// <summary>An item-tool window: always active (its Awake registers it), its panel mChild, with its two buttons, hidden.</summary>
    static void ItemTool(MonoBehaviour tool)
    {
        var child = Obj("Panel", tool.transform, false);
        tool.GetType().GetField("mChild").SetValue(tool, child);
        tool.GetType().GetField("mItemListParent").SetValue(tool, Obj("ItemList", child.transform).transform);
        foreach (var name in new[] { "mTransducerButton", "mCloseBtn" }) tool.GetType().GetField(name).SetValue(tool, Btn(name, child.transform));   // shown with the panel only
    }

    /// <summary>The tutorial canvas: one panel per TUTORIALLIST entry; the basic-UI tutorial opens 2.8 s after a first boot.</summary>
    static TutorialManager BuildTutorial()
    {
        var canvas = Cnv("TutorialCanvas", false);
        var tutorial = canvas.gameObject.AddComponent<TutorialManager>();
        var names = System.Enum.GetNames(typeof(TUTORIALLIST));
        tutorial.TutorialObjects = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++) tutorial.TutorialObjects[i] = Obj(names[i], canvas.transform, false);
        var villagers = tutorial.TutorialObjects[(int)TUTORIALLIST.마을사람들설명].transform;
        tutorial.m_마을사람Image = Add<Image>("VillagerImage", villagers);
        tutorial.m_마을사람설명Text = Txt("VillagerText", villagers);
        tutorial.Tutorial_마을사람설명_Text = new[]
        {
            "포션 상점에서는 체력과 마나 물약을 살 수 있습니다.",
            "대장간에서는 장비를 사고 단 업그레이드와 강화를 할 수 있습니다.",
            "잡화점에서는 여러 가지 물건을 살 수 있습니다.",
            "퀘스트 보드에서는 매일 새로운 퀘스트를 받을 수 있습니다.",
            "광산 입구에서는 광산에 들어갈 수 있습니다.",
            "훈련소에서는 훈련을 할 수 있습니다.",
        };
        tutorial.Tutorial_마을사람설명_Sprites = Art("tutorial_villager_", tutorial.Tutorial_마을사람설명_Text.Length);
        var pause = tutorial.TutorialObjects[(int)TUTORIALLIST.일시정지설명].transform;
        tutorial.m_일시정지설명Arrow = Add<Image>("Arrow", pause);
        tutorial.m_일시정지설명Text = Txt("PauseText", pause);
        tutorial.Tutorial_일시정지설명_ArrowSprites = Art("tutorial_arrow_", 4);
        tutorial.Tutorial_일시정지설명_Text = new[]
        {
            "스토리북에서 지금까지의 이야기를 볼 수 있습니다.",
            "귀환으로 등록된 마을로 돌아갈 수 있습니다.",
            "상태창에서 능력치를 볼 수 있습니다.",
            "인벤토리에서 아이템을 관리할 수 있습니다.",
            "스킬트리에서 스킬을 배우고 슬롯에 등록할 수 있습니다.",
            "상점에서 상품을 살 수 있습니다.",
            "설정에서 소리와 쿠폰을 관리할 수 있습니다.",
        };
        tutorial.Tutorial_일시정지설명_ArrowPos = new Vector2[tutorial.Tutorial_일시정지설명_Text.Length];
        for (int i = 0; i < tutorial.Tutorial_일시정지설명_ArrowPos.Length; i++) tutorial.Tutorial_일시정지설명_ArrowPos[i] = new Vector2(-300, 200 - 60 * i);
        return tutorial;
    }

    /// <summary>The cash shop's products: category, store product id, name, description, price (won), gold, ';'-separated triggers.
    /// Category 0 (equipment) tiles give their item (EquipItemsPrefab/Unique/Cash, by name); the chests give slots.</summary>
    static readonly (int cat, string id, string name, string desc, int cost, double gold, string trigger)[] s_CashProducts =
    {
        (1, "gold_10000", "골드 10,000", "골드 10,000을 지급합니다.", 1200, 10000, ""),
        (1, "gold_60000", "골드 60,000", "골드 60,000을 지급합니다.", 5900, 60000, ""),
        (2, "inventory_10", "인벤토리 확장 10칸", "인벤토리를 10칸 늘립니다. (최대 200칸)", 2500, 0, "#inventory$10"),
        (2, "skillreset", "스킬 초기화", "배운 스킬을 모두 지우고 스킬 포인트를 돌려받습니다.", 3300, 0, "#skillreset"),
        (3, "chest_visionmage", "지배자의 보물상자 - 비전술사", "인벤토리를 50칸 늘립니다. (최대 200칸)", 33000, 0, "#지배자의 보물상자 - 비전술사"),
        (3, "chest_berserker", "지배자의 보물상자 - 광전사", "인벤토리를 50칸 늘립니다. (최대 200칸)", 33000, 0, "#지배자의 보물상자 - 광전사"),
        (3, "chest_guardian", "지배자의 보물상자 - 수호자", "인벤토리를 50칸 늘립니다. (최대 200칸)", 33000, 0, "#지배자의 보물상자 - 수호자"),
        (0, "equip_fear_ring", "공포의 반지", "공포의 반지 1개를 지급합니다.", 12000, 0, ""),
        (0, "equip_kingdom_heart", "왕국의 심장", "왕국의 심장 1개를 지급합니다.", 12000, 0, ""),
        (0, "equip_ilseom", "일섬", "일섬 1개를 지급합니다.", 12000, 0, ""),
    };

    /// <summary>The cash shop: category buttons (0 = equipment), the equipment and normal views holding one product scroll
    /// view per category (the event view sits in the normal one), the product tiles (InAppPurchaser registers every
    /// CashProduct under Products) and the purchasing popup.</summary>
    static void BuildCashShop(CashShopUIManager shop)
    {
        var products = Obj("Products", shop.transform).transform;
        Obj("InAppPurchaser").AddComponent<InAppPurchaser>().mProductTransform = products;
        shop.mScrollView_Equipments = Obj("ScrollView_Equipments", products, false);
        shop.mScrollView_Normal = Obj("ScrollView_Normal", products);
        shop.mProductScrollView_Event = Add<ScrollRect>("ProductScrollView_Event", shop.mScrollView_Normal.transform).transform;
        shop.mCategoryButtons = new Button[4];
        shop.mProductScrollViews = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            shop.mCategoryButtons[i] = Btn("Btn_Category_" + i, shop.transform);
            shop.mProductScrollViews[i] = Add<ScrollRect>("ProductScrollView_" + i, (i == 0 ? shop.mScrollView_Equipments : shop.mScrollView_Normal).transform, false).transform;
        }
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        foreach (var p in s_CashProducts)
        {
            var tile = Obj(p.id, shop.mProductScrollViews[p.cat]).AddComponent<CashProduct>();
            tile.ProductID = p.id;
            tile.ProductName = p.name;
            tile.ProductDescription = p.desc;
            typeof(CashProduct).GetField("ProductCost", flags).SetValue(tile, (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)p.cost);
            tile.mGiveGold = p.gold;
            tile.mExtraTrigger = p.trigger;
            if (tile.isEquipments = p.cat == 0)
            {
                tile.mGiveItemList = new List<BaseItem> { Resources.Load<BaseItem>("EquipItemsPrefab/Unique/Cash/" + p.name) };
                tile.mGiveItemList_Count = new List<int> { 1 };
            }
        }
        shop.mPurchasingPopupObject = Obj("PurchasingPopup", shop.transform, false);
        shop.mPurchasingPopupObject.AddComponent<PurchasingPopup>();
        shop.GetComponent<SoundClipBehaviour>().SFX_List = new[] { new AudioClip { name = "purchase" } };
    }
}
