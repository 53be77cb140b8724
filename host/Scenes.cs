// The game's scenes as Unity's scene files held them: each builder creates the GameObjects with the
// game's components, their tags, layers and inactive objects, and wires the game's own classes together.
// Engine widgets and art that are not wired here get the stand-in's blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    public const string Logo = "LogoScene", Title = "TitleScene", Loading = "LoadingScene", Main = "MainSystem", SlotSelect = "SlotSelect";

    /// <summary>
    /// The indexes are the build order: Program loads index 0 unless given a scene name.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, Logo, BuildLogo);
        EngineHost.RegisterScene(1, Title, BuildTitle);
        EngineHost.RegisterScene(2, Loading, BuildLoading);
        EngineHost.RegisterScene(3, Main, BuildMainSystem);
        EngineHost.RegisterScene(4, SlotSelect, BuildSlotSelect);
    }

    // ---- building helpers ----
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        // Passing false to SetParent keeps the child's local position instead of its world
        // position.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // The object is deactivated only after it is created, so its components are added to an
        // object that is already inactive.
        if (!active) go.SetActive(false);
        return go;
    }
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component { return Obj(name, parent, active).AddComponent<T>(); }
    /// <summary>
    /// The Image sits on the same object as the Button, which lets ImgBtn fetch it with
    /// GetComponent.
    /// </summary>
    public static Button Btn(string name, Transform parent) { var b = Add<Button>(name, parent); b.gameObject.AddComponent<Image>(); return b; }
    /// <summary>
    /// The label is a child object named "Text" under the button.
    /// </summary>
    public static Button Btn(string name, Transform parent, string label) { var b = Btn(name, parent); Txt("Text", b.transform).text = label; return b; }
    public static Text Txt(string name, Transform parent) { return Add<Text>(name, parent); }
    /// <summary>
    /// A placeholder sprite that carries only a name.
    /// </summary>
    public static Sprite Art(string name) { return new Sprite { name = name }; }
    /// <summary>
    /// For example, Art("loading_", 4) gives loading_0 through loading_3.
    /// </summary>
    public static Sprite[] Art(string prefix, int count) { var a = new Sprite[count]; for (int i = 0; i < count; i++) a[i] = Art(prefix + i); return a; }

    /// <summary>The managers that live from the logo scene on (each keeps the first copy).</summary>
    static void PersistentManagers()
    {
        // The logo, title, slot-select and MainSystem builders call this, but the loading builder
        // does not.
        Obj("TorusTimeManager").AddComponent<TorusTimeManager>();
        Obj("TorusGoogleManager").AddComponent<TorusGoogleManager>();
        Obj("SaveDataManager").AddComponent<SaveDataManager>();
    }

    // ---- build index 0: the logo and the start-up checks ----
    static void BuildLogo()
    {
        PersistentManagers();
        var canvas = Add<Canvas>("Canvas").transform;
        var logo = Obj("LogoScene").AddComponent<LogoScene>();
        // The popups start inactive and hold their description and button objects as children.
        logo.mUpdateAvailablePopup = Obj("UpdateAvailablePopup", canvas, false);
        logo.mUpdateAvailablePopup_Description = Txt("Description", logo.mUpdateAvailablePopup.transform);
        logo.mUpdateAvailablePopup_Btn_Yes = Btn("Btn_GotoMarket", logo.mUpdateAvailablePopup.transform);
        logo.mNetworkRetryPopup = Obj("NetworkRetryPopup", canvas, false);
        Txt("Description", logo.mNetworkRetryPopup.transform).text = NetworkRetryWords;
        logo.mNetworkRetryPopup_Btn_Yes = Btn("Btn_NetworkRetry", logo.mNetworkRetryPopup.transform, "다시 시도");
        logo.mNetworkRetryPopup_Btn_No = Btn("Btn_ExitApp", logo.mNetworkRetryPopup.transform, "종료");
        logo.mServerClosedPopup = Obj("ServerClosedPopup", canvas, false);
        logo.mServerClosedPopup_Description = Txt("Description", logo.mServerClosedPopup.transform);
        logo.mServerClosedPopup_Btn_Yes = Btn("Btn_ServerClosed", logo.mServerClosedPopup.transform);
    }

    // ---- build index 1: the title ----
    static void BuildTitle()
    {
        PersistentManagers();
        var canvas = Add<Canvas>("Canvas").transform;
        var go = Obj("TitleScene");
        // A placeholder clip named "title" is placed on the scene object's AudioSource.
        go.AddComponent<AudioSource>().clip = new AudioClip { name = "title" };
        var title = go.AddComponent<TitleScene>();
        title.mTutorialObject = Obj("Opening", canvas);
        title.mTutorialTextTransform = (RectTransform)Txt("OpeningText", title.mTutorialObject.transform).transform;
        // Fixed 1000 by 600 size for the opening text's rect.
        title.mTutorialTextTransform.sizeDelta = new Vector2(1000, 600);
        title.mTitleSprites = new[] { Art("title_rain"), Art("title_sun"), Art("title_elf") };
        // The title image starts inactive; the touch-to-start image next to it starts active.
        title.mTitleImage = Add<Image>("TitleImage", canvas, false);
        title.mTitleFont = Add<Image>("TouchToStart", canvas);
        title.mWarningPopup = Obj("WarningPopup", canvas, false);
        title.mWarningPopup_Btn = Btn("Btn_WarningOk", title.mWarningPopup.transform);
        title.mBlackPanel = Add<Image>("BlackPanel", canvas);
        // Black with alpha 0, so the panel starts fully transparent.
        title.mBlackPanel.color = new Color(0, 0, 0, 0);
    }

    // ---- "LoadingScene": the bar shown while MainSystem loads ----
    static void BuildLoading()
    {
        var canvas = Add<Canvas>("Canvas").transform;
        var loading = Obj("LoadingSceneManager").AddComponent<LoadingSceneManager>();
        loading.mLoadingSprites = Art("loading_", 4);
        loading.mLoadingImage = Add<Image>("LoadingImage", canvas);
        var bar = Add<Image>("ProgressBar", canvas);
        bar.fillAmount = 0f;
        // progressBar is non-public, so it is set by reflection; if that field is renamed,
        // GetField returns null and SetValue throws.
        typeof(LoadingSceneManager).GetField("progressBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(loading, bar);
    }

    // ---- the slot-select scene (nothing in the game loads it; the host starts there when asked) ----
    static void BuildSlotSelect()
    {
        PersistentManagers();
        var canvas = Add<Canvas>("Canvas").transform;
        var select = Obj("PlayerSlotSelectManager").AddComponent<PlayerSlotSelectManager>();
        // The loading object starts hidden under the canvas.
        select.Loading = Obj("Loading", canvas, false);
        select.RemoveAllBtn = Btn("RemoveAllBtn", canvas);
        // The three slot buttons are listed in order, so list index i is Slot_i.
        select.SlotList = new List<Button> { Btn("Slot_0", canvas), Btn("Slot_1", canvas), Btn("Slot_2", canvas) };
    }
}
