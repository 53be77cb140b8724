// MainSystem: the town's NPC canvases that TownManager opens (mine entrance, potion shop, general
// store, blacksmith, quest board, training school). They start hidden; the blacksmith holds the
// upgrade (단) and reinforce screens, whose inventory holders are InventoryParents[1] and [2].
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
        town.mTrainingSchoolEntranceUI = Cnv("TrainingSchoolEntranceUI", false);

        Screen<PotionShopUICanvas>(town.mPotionShopUI.gameObject);

        var smith = town.mBlacksmithUI.transform;
        var dan = Screen<UpgradeDanUI>(Obj("UpgradeDanUI", smith, false));
        dan.mHelpItemImage = ImgBtn("HelpItem", dan.transform);
        dan.mEnchantAnimation = Obj("EnchantAnimation", dan.transform).AddComponent<EnchantAnimation>();
        s_Inventories.InventoryParents[1] = Obj("InventoryParent", dan.transform).transform;
        var reinforce = Screen<ReinforceUI>(Obj("ReinforceUI", smith, false));
        reinforce.mHelpItemImage = ImgBtn("HelpItem", reinforce.transform);
        reinforce.mEnchantAnimation = Obj("EnchantAnimation", reinforce.transform).AddComponent<EnchantAnimation>();
        s_Inventories.InventoryParents[2] = Obj("InventoryParent", reinforce.transform).transform;
    }
}
