// The logo's start-up checks, the title, the slot select and the loading scene, through the scenes host/ builds.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots a scene with World.Start and waits on scene or popup state with World.Until.
/// Several tests finish with ServerOpen, which leaves the shared server data in the state the logo
/// checks accept.
/// </summary>
public class BootTests
{
    /// <summary>
    /// These values let the logo pass: server state 1 and a minimum version of 1.0.0. The
    /// maintenance test shows that states 0 and 2 both stop at the closed popup instead.
    /// </summary>
    static void ServerOpen() { GameServer.Shared.Edit(d => { d["server"]["state"] = 1; d["version"]["minimum_version"] = "1.0.0"; }); }
    /// <summary>
    /// Reads the found object's own activeSelf flag, not activeInHierarchy.
    /// </summary>
    static bool Shown(string name) { return EngineHost.Find(name).activeSelf; }
    /// <summary>
    /// Invokes the Button's onClick listeners directly, with no pointer input or raycast involved.
    /// </summary>
    static void Click(string name) { EngineHost.Find(name).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void Logo_checks_pass_and_the_title_opens_with_the_server_clock()
    {
        ServerOpen();
        World.Start(GameScenes.Logo);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title scene");
        // The server clock handed to the title must be within five seconds of local time, in
        // either direction.
        Assert.InRange((TorusTimeManager.instance.mCurrentTime - DateTime.Now).TotalSeconds, -5, 5);
    }

    [Fact]
    public void Server_maintenance_shows_the_servers_text_and_its_button_quits()
    {
        // The description holds a literal backslash-r-backslash-n. The expected text below has a
        // real CR LF, so the popup turns the escape into a line break.
        GameServer.Shared.Edit(d => { d["server"]["state"] = 0; d["server"]["title"] = "점검"; d["server"]["description"] = "줄1\\r\\n줄2"; d["server"]["expectedTime"] = "12시"; });
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("ServerClosedPopup"), what: "closed popup");
        // The first Text under the popup is read with inactive children included. Its text is the
        // title, description and expected time joined by Environment.NewLine.
        Assert.Equal("점검" + Environment.NewLine + "줄1\r\n줄2" + Environment.NewLine + "12시", EngineHost.Find("ServerClosedPopup").GetComponentInChildren<Text>(true).text);
        Click("Btn_ServerClosed");
        Assert.True(EngineHost.QuitRequested);

        // Only the state changes here. Title and description stay set, yet the popup text starts
        // with a fixed sentence instead.
        GameServer.Shared.Edit(d => d["server"]["state"] = 2);
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("ServerClosedPopup"), what: "closed popup (state 2)");
        Assert.StartsWith("서버 점검중에 있습니다.", EngineHost.Find("ServerClosedPopup").GetComponentInChildren<Text>(true).text);
        // A closed server keeps the game on the logo scene.
        Assert.Equal(GameScenes.Logo, EngineHost.CurrentScene);
        ServerOpen();
    }

    [Fact]
    public void A_higher_minimum_version_sends_the_player_to_the_market()
    {
        // With GAME_VERSION unset, a minimum of 1.0.1 is already enough to raise the update popup.
        GameServer.Shared.Edit(d => d["version"]["minimum_version"] = "1.0.1");
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("UpdateAvailablePopup"), what: "update popup");
        Click("Btn_GotoMarket");
        // Single also proves the button opened exactly one URL.
        Assert.Equal("market://details?id=com.example.game", EngineHost.OpenedURLs.Single());
        Assert.True(EngineHost.QuitRequested);

        // Parts compare as numbers: 1.2.10 is older than 1.3.0.
        GameServer.Shared.Edit(d => d["version"]["minimum_version"] = "1.3.0");
        Environment.SetEnvironmentVariable("GAME_VERSION", "1.2.10");
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("UpdateAvailablePopup"), what: "update popup for 1.2.10");
        // The override is cleared once the popup shows, so later boots use the default version
        // again.
        Environment.SetEnvironmentVariable("GAME_VERSION", null);
        ServerOpen();
    }

    [Fact]
    public void An_unreachable_server_or_an_answer_that_is_no_JSON_object_offers_a_retry_that_resumes_the_checks()
    {
        JToken state = null;
        // The original server entry is kept in state, and the entry becomes a plain JSON string.
        GameServer.Shared.Edit(d => { state = d["server"]; d["server"] = "점검 페이지"; });
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("NetworkRetryPopup"), what: "retry popup for a page that is no JSON object");
        // Restores the kept entry so the next part starts from valid data.
        GameServer.Shared.Edit(d => d["server"] = state);

        ServerOpen();
        // server: false boots with the server unreachable.
        World.Start(GameScenes.Logo, server: false);
        World.Until(() => Shown("NetworkRetryPopup"), what: "retry popup");
        // The server URL is only set after the popup appears, so the retry reaches a server the
        // first attempt could not.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Shared.Url);
        Click("Btn_NetworkRetry");
        // The popup hides at once on the click, before the checks resume.
        Assert.False(Shown("NetworkRetryPopup"));
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title after retry");
    }

    [Fact]
    public void Without_a_signed_in_player_the_logo_waits_about_ten_seconds_then_retry_signs_in()
    {
        ServerOpen();
        // An empty playerId boots with no signed-in player.
        World.Start(GameScenes.Logo, playerId: "");
        EngineHost.RunSeconds(9f);
        Assert.False(Shown("NetworkRetryPopup"));
        // No popup at nine seconds, then a popup within eight more: the wait ends somewhere
        // between 9 and 17 seconds.
        World.Until(() => Shown("NetworkRetryPopup"), 8f, "retry popup after the sign-in wait");
        // The id is set before the retry, so the renewed sign-in picks it up.
        Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player-7");
        Click("Btn_NetworkRetry");
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title after signing in");
        Assert.Equal("player-7", TorusGoogleManager.instance.GetUserGUID());
    }

    [Fact]
    public void Title_plays_the_opening_once_warns_once_and_a_tap_loads_the_main_scene_through_the_loading_bar()
    {
        // A fresh data directory means no saved flags, so the opening plays as on a first run. The
        // second boot reuses the same directory.
        var data = System.IO.Directory.CreateTempSubdirectory("gamedata").FullName;
        World.Start(GameScenes.Title, dataDir: data);
        var opening = EngineHost.Find("OpeningText").transform;
        // Ten frames in, the scrolling text has already moved up.
        EngineHost.Step(10);
        Assert.True(opening.localPosition.y > 0 && EngineHost.Find("Opening").activeSelf);
        Input.SetMouseButton(0, true);                       // holding speeds the scroll up
        World.Until(() => !EngineHost.Find("Opening").activeSelf, 15f, "end of the opening");
        Input.SetMouseButton(0, false);
        // The warning must follow within a second of the opening ending.
        World.Until(() => Shown("WarningPopup"), 1f, "data-loss warning");
        Input.Tap(Vector3.zero);
        EngineHost.RunSeconds(2f);
        Assert.Equal(GameScenes.Title, EngineHost.CurrentScene);   // no start before the warning is dismissed
        Click("Btn_WarningOk");
        Input.Tap(Vector3.zero);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Loading, 5f, "loading scene");
        var bar = EngineHost.Find("ProgressBar").GetComponent<Image>();
        // The bar reaches full while the scene is still Loading; the main scene comes afterwards.
        World.Until(() => bar.fillAmount == 1f, 10f, "full loading bar");
        Assert.Equal(GameScenes.Loading, EngineHost.CurrentScene);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Main, 5f, "main scene");
        // Starting from the title selects slot 0.
        Assert.Equal(0, (int)SaveDataManager.instance.mSelectSlot);

        World.Start(GameScenes.Title, dataDir: data);
        // With the saved flags from the first run, the opening is skipped and the title image
        // shows. Two steps later, the warning has not come back.
        EngineHost.Step(2);
        Assert.False(EngineHost.Find("Opening").activeSelf);
        Assert.True(EngineHost.Find("TitleImage").activeSelf);
        EngineHost.Step(2);
        Assert.False(Shown("WarningPopup"));
    }

    [Fact]
    public void Slot_select_loads_the_main_scene_on_the_chosen_slot_and_remove_all_clears_every_save()
    {
        World.Start(GameScenes.SlotSelect);
        SaveDataManager.instance.mSelectSlot = 2;
        // Tutorial flags are keyed per slot. This one is set on slot 2 and then checked on slot 0.
        SaveDataManager.instance.SetTutorial("오프닝");
        SaveDataManager.instance.mSelectSlot = 0;
        Assert.False(SaveDataManager.instance.GetTutorial("오프닝"));   // slots don't share keys
        SaveDataManager.instance.SetTutorial("오프닝");
        EngineHost.Step();
        // RemoveAllBtn clears the flag on slot 0 and on slot 2 alike.
        Click("RemoveAllBtn");
        Assert.False(SaveDataManager.instance.GetTutorial("오프닝"));
        SaveDataManager.instance.mSelectSlot = 2;
        Assert.False(SaveDataManager.instance.GetTutorial("오프닝"));
        Click("Slot_1");
        // The click sets the slot immediately, before the scene change.
        Assert.Equal(1, (int)SaveDataManager.instance.mSelectSlot);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Main, 10f, "main scene");
        Assert.Equal(1, (int)SaveDataManager.instance.mSelectSlot);
    }
}
