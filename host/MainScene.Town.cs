// MainSystem: the town's NPC canvases that TownManager opens (mine entrance, potion shop, general
// store, blacksmith, quest board, training school). They start hidden; the blacksmith canvas is the
// smithy (SmithCanvasUI): its menu buttons open the shop, the reinforce (강화) and the upgrade (단)
// screens, whose inventory holders are InventoryParents[2] and [1]. The potion shop lists the HP and MP
// potions as product tiles, its count and buy controls in one group (shown once a potion is chosen); the
// training school and mine entrances are wired by the NPCs in the town map.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    static void BuildTown()
    {
        var town = Obj("TownManager").AddComponent<TownManager>();
        town.mMineEntranceUI = Cnv("MineEntranceUI", false);
        town.mPotionShopUI = Cnv("PotionShopUI", false);
        town.mRandomStoreUI = Cnv("RandomStoreUI", false);
        town.mBlacksmithUI = Cnv("BlacksmithUI", false);
        town.mQuestBoardUI = Cnv("QuestBoardUI", false);
        QuestBoard(town.mQuestBoardUI.transform);
        town.mTrainingSchoolEntranceUI = Cnv("TrainingSchoolEntranceUI", false);

        var potions = Screen<PotionShopUICanvas>(town.mPotionShopUI.gameObject);
        potions.mContent = Obj("Content", potions.transform).transform;
        foreach (var item in Potions("HP").Concat(Potions("MP")))
        {
            var tile = Obj(item.ItemName, potions.mContent).AddComponent<NormalProduct>();
            tile.mProductItem = item;
            tile.Panel = Add<Image>("Panel", tile.transform);
            tile.Icon = ImgBtn("Icon", tile.transform);
        }
        var purchase = potions.mPurchaseCountObjects = Obj("PurchaseCountObjects", potions.transform, false).transform;
        potions.mPurchaseCountText = Txt("mPurchaseCountText", purchase);
        potions.mPurchaseCountUp = Btn("mPurchaseCountUp", purchase);
        potions.mPurchaseCountDown = Btn("mPurchaseCountDown", purchase);
        potions.mPurchaseButton = Btn("mPurchaseButton", purchase);
        potions.mPurchaseButtonText = Txt("mPurchaseButtonText", potions.mPurchaseButton.transform);
        PurchaseSounds(potions.gameObject, "PotionShop");
        PurchaseSounds(Screen<RandomStoreUI>(town.mRandomStoreUI.gameObject).gameObject, "RandomStore");
        town.mTrainingSchoolEntranceUI.gameObject.AddComponent<TrainingSchoolEntranceUI>();
        town.mMineEntranceUI.gameObject.AddComponent<MineEntranceUI>();

        var smith = town.mBlacksmithUI.transform;
        var smithy = smith.gameObject.AddComponent<SmithCanvasUI>();
        smithy.Buttons = Obj("Buttons", smith);
        Btn("Btn_Shop", smithy.Buttons.transform).onClick.AddListener(smithy.OpenShop);
        Btn("Btn_Enchant", smithy.Buttons.transform).onClick.AddListener(smithy.OpenEnchant);
        Btn("Btn_Upgrade", smithy.Buttons.transform).onClick.AddListener(smithy.OpenUpgrade);
        Btn("Btn_Close", smithy.Buttons.transform).onClick.AddListener(smithy.CloseCanvas);
        Obj("TownCanvas").AddComponent<TownCanavasUI>().mSmithCanvas = smith.gameObject;

        var shop = Screen<BlackSmithShopUI>(Obj("BlackSmithShopUI", smith, false));
        smithy.ShopPanelObj = shop.gameObject;
        shop.mContent = Obj("Content", shop.transform).transform;
        shop.ProductPrefab = Obj("Product", shop.mContent, false).AddComponent<NormalProduct>();
        shop.ProductPrefab.Panel = Add<Image>("Panel", shop.ProductPrefab.transform);
        shop.ProductPrefab.Icon = ImgBtn("Icon", shop.ProductPrefab.transform);

        var dan = Screen<UpgradeDanUI>(Obj("UpgradeDanUI", smith, false));
        smithy.UpgradePanelObj = dan.gameObject;
        dan.mCrystalDatas = new List<UpgradeDanCrystalItemInfo>(Resources.LoadAll<UpgradeDanCrystalItemInfo>("Crystal"));
        dan.mHelpItemImage = ImgBtn("HelpItem", dan.transform);
        dan.mEnchantAnimation = Enchant(dan.transform);
        dan.mAntiClick = Obj("AntiClick", dan.transform, false);
        Voices(dan.gameObject, "BlackSmithUpgradeDan");
        s_Inventories.InventoryParents[1] = Obj("InventoryParent", dan.transform).transform;
        var reinforce = Screen<ReinforceUI>(Obj("ReinforceUI", smith, false));
        smithy.EnchantPanelObj = reinforce.gameObject;
        reinforce.mSoulStoneDatas = new List<ReinforceSoulStoneItemInfo>(Resources.LoadAll<ReinforceSoulStoneItemInfo>("SoulStone"));
        reinforce.mHelpItemImage = ImgBtn("HelpItem", reinforce.transform);
        reinforce.mEnchantAnimation = Enchant(reinforce.transform);
        reinforce.mAntiClick = Obj("AntiClick", reinforce.transform, false);
        Voices(reinforce.gameObject, "BlackSmithReinforce");
        s_Inventories.InventoryParents[2] = Obj("InventoryParent", reinforce.transform).transform;
    }

    /// <summary>A town shop's purchase sound (SFX_List[TownAudioClipDefine.PurchaseSFX]) and the merchant's line ("{name}_Purchase").</summary>
    static void PurchaseSounds(GameObject shop, string name)
    {
        shop.GetComponent<SoundClipBehaviour>().SFX_List = new[] { new AudioClip { name = "purchase" } };
        var voice = shop.AddComponent<VoiceTrigger>();
        voice.mTriggerName = name + "_Purchase";
        voice.mType = VOICETRIGGERTYPE.외부트리거;
        voice.mRepeatAudioClips = new[] { new AudioClip { name = name + "_Purchase" } };
    }

    /// <summary>The quest board's rows (QuestManager's order: attendance, monster hunt, boss hunt) and its close button.</summary>
    static void QuestBoard(Transform board)
    {
        var rows = EngineHost.Find("QuestManager").GetComponent<QuestManager>().mQuestInfoList = new List<QuestInfo>();
        for (int i = 0; i < 3; i++)
        {
            var row = Obj("Quest_" + i, board).AddComponent<QuestInfo>();
            row.mQuestIndex = Txt("Index", row.transform);
            row.mQuestDescription = Txt("Description", row.transform);
            row.mRewardDescription = Txt("Reward", row.transform);
            row.mQuestMonster = Add<Image>("Monster", row.transform, false);
            row.mStamp = Add<Image>("Stamp", row.transform, false);
            rows.Add(row);
        }
        Btn("Btn_Close", board).onClick.AddListener(() => board.gameObject.SetActive(false));
    }

    /// <summary>The smith's glow-and-fill effect (three glows, one fill) that rolls the outcome at its end.</summary>
    static EnchantAnimation Enchant(Transform parent)
    {
        var effect = Obj("EnchantAnimation", parent).AddComponent<EnchantAnimation>();
        effect.BrighterImage = new[] { Add<Image>("Brighter_0", effect.transform), Add<Image>("Brighter_1", effect.transform), Add<Image>("Brighter_2", effect.transform) };
        effect.FullImage = Add<Image>("Full", effect.transform);
        effect.Duration = 0.5f;
        return effect;
    }

    /// <summary>The smith's success and fail lines ("{name}_Success", "{name}_Fail"), played by the screen.</summary>
    static void Voices(GameObject screen, string name)
    {
        foreach (var result in new[] { "_Success", "_Fail" })
        {
            var voice = screen.AddComponent<VoiceTrigger>();
            voice.mTriggerName = name + result;
            voice.mType = VOICETRIGGERTYPE.외부트리거;
            voice.mRepeatAudioClips = new[] { new AudioClip { name = name + result } };
        }
    }
}
