// "MainSystem": the main scene, where every job runs. Maps are prefabs swapped in by the game's
// SceneManager; this builder creates the managers, canvases and HUD the scripts find or are wired to.
// Wake order: the player is added in the first ChangeNextScene callback, so everything
// that reads the player in Awake/OnEnable/Start starts inactive: the InventorySystem object (which
// ObjectManager.AddPlayer activates) and the objects in Initializer.InitActiveArr (PlayerDependent).
// The areas are split over MainScene.*.cs: World (containers, cameras, loading, map title),
// Hud (MainUICanvas), Menus (pause-menu screens), Town (NPC canvases and the blacksmith), Popups.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>Objects that start inactive and that Initializer turns on once the player exists.</summary>
    static readonly List<GameObject> s_PlayerDependent = new List<GameObject>();
    /// <summary>The inventory manager being built: its InventoryParents are the inventory, upgrade and reinforce screens.</summary>
    static InventorySystemManager s_Inventories;
    static InventorySystem s_PlayerInventory;

    static void BuildMainSystem()
    {
        s_PlayerDependent.Clear();
        PersistentManagers();
        BuildWorld();

        var main = Obj("MainSystem").AddComponent<MainSystem>();
        var init = Obj("Initializer").AddComponent<Initializer>();
        BuildManagers();
        BuildHud(main);
        BuildMenus(main);
        BuildTown();
        BuildPopups();
        init.InitActiveArr = s_PlayerDependent.ToArray();
    }

    /// <summary>The managers without a screen of their own.</summary>
    static void BuildManagers()
    {
        Obj("ObjectManager").AddComponent<ObjectManager>();
        Obj("SoundManager").AddComponent<SoundManager>().mDefaultButtonSFXClip = Resources.Load<AudioClip>("Sounds/UI/button");
        var drop = Obj("ItemDropManager").AddComponent<ItemDropManager>();
        drop.PlayerItemsParent = Obj("PlayerItems", drop.transform).transform;
        Obj("LegendOptionManager").AddComponent<LegendOptionManager>();
        Obj("MonsterDataManager").AddComponent<MonsterDataManager>();
        var quests = Obj("QuestManager").AddComponent<QuestManager>();
        quests.HPPotionData = Potions("HP");
        quests.MPPotionData = Potions("MP");
        quests.EquipItemData = Resources.LoadAll<EquipItemInfo>("EquipItemsPrefab/Unique/SpecifyDrop");
        var inv = s_Inventories = Obj("InventorySystemManager").AddComponent<InventorySystemManager>();
        inv.m_ItemPanelSprites = Art("ui_itempanel_", System.Enum.GetValues(typeof(EQUIPITEMTYPE)).Length);
        inv.m_ItemReinforceSprites = Art("ui_reinforce_", 10);
        inv.InventoryParents = new Transform[3];
        // The player's inventory, added before the HUD's potion buttons so that its Start loads the saved slots
        // before theirs reads them; the inventory screen takes it into its slot list.
        s_PlayerInventory = Obj("InventorySystem", null, false).AddComponent<InventorySystem>();
    }

    /// <summary>The four potions of a kind ("HP"/"MP") in tier order 소, 중, 대, 특대.</summary>
    static BaseItem[] Potions(string kind) { return System.Array.ConvertAll(new[] { "소", "중", "대", "특대" }, t => Resources.Load<BaseItem>("ExpendabilityItem/" + kind + " 물약(" + t + ")")); }

    /// <summary>A canvas object; screens the code opens by SetActive start inactive.</summary>
    static Canvas Cnv(string name, bool active = true, Transform parent = null) { return Add<Canvas>(name, parent, active); }

    /// <summary>An Image on an object that also carries a Button (the code takes the Button from the image).</summary>
    static Image ImgBtn(string name, Transform parent) { return Btn(name, parent).GetComponent<Image>(); }

    /// <summary>Every screen that GetComponent&lt;SoundClipBehaviour&gt;()s for its click sounds.</summary>
    static T Screen<T>(GameObject go) where T : Component { go.AddComponent<SoundClipBehaviour>(); return go.AddComponent<T>(); }
}
