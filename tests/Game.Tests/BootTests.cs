// J1–J4: the logo's start-up checks, the title, the slot select and the loading scene, through the scenes host/ builds.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    static void ServerOpen() { GameServer.Shared.Edit(d => { d["server"]["state"] = 1; d["version"]["minimum_version"] = "1.0.0"; }); }
    static bool Shown(string name) { return EngineHost.Find(name).activeSelf; }
    static void Click(string name) { EngineHost.Find(name).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void Logo_checks_pass_and_the_title_opens_with_the_server_clock()
    {
        ServerOpen();
        World.Start(GameScenes.Logo);
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title scene");
        Assert.InRange((TorusTimeManager.instance.mCurrentTime - DateTime.Now).TotalSeconds, -5, 5);
    }

    [Fact]
    public void Server_maintenance_shows_the_servers_text_and_its_button_quits()
    {
        GameServer.Shared.Edit(d => { d["server"]["state"] = 0; d["server"]["title"] = "점검"; d["server"]["description"] = "줄1\\r\\n줄2"; d["server"]["expectedTime"] = "12시"; });
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("ServerClosedPopup"), what: "closed popup");
        Assert.Equal("점검" + Environment.NewLine + "줄1\r\n줄2" + Environment.NewLine + "12시", EngineHost.Find("ServerClosedPopup").GetComponentInChildren<Text>(true).text);
        Click("Btn_ServerClosed");
        Assert.True(EngineHost.QuitRequested);

        GameServer.Shared.Edit(d => d["server"]["state"] = 2);
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("ServerClosedPopup"), what: "closed popup (state 2)");
        Assert.StartsWith("서버 점검중에 있습니다.", EngineHost.Find("ServerClosedPopup").GetComponentInChildren<Text>(true).text);
        Assert.Equal(GameScenes.Logo, EngineHost.CurrentScene);
        ServerOpen();
    }

    [Fact]
    public void A_higher_minimum_version_sends_the_player_to_the_market()
    {
        GameServer.Shared.Edit(d => d["version"]["minimum_version"] = "1.0.1");
        World.Start(GameScenes.Logo);
        World.Until(() => Shown("UpdateAvailablePopup"), what: "update popup");
        Click("Btn_GotoMarket");
        Assert.Equal("market://details?id=com.example.game", EngineHost.OpenedURLs.Single());
        Assert.True(EngineHost.QuitRequested);
        ServerOpen();
    }

    [Fact]
    public void An_unreachable_server_offers_a_retry_that_resumes_the_checks()
    {
        ServerOpen();
        World.Start(GameScenes.Logo, server: false);
        World.Until(() => Shown("NetworkRetryPopup"), what: "retry popup");
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Shared.Url);
        Click("Btn_NetworkRetry");
        Assert.False(Shown("NetworkRetryPopup"));
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title after retry");
    }

    [Fact]
    public void Without_a_signed_in_player_the_logo_waits_about_ten_seconds_then_retry_signs_in()
    {
        ServerOpen();
        World.Start(GameScenes.Logo, playerId: "");
        EngineHost.RunSeconds(9f);
        Assert.False(Shown("NetworkRetryPopup"));
        World.Until(() => Shown("NetworkRetryPopup"), 3f, "retry popup after the sign-in wait");
        Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player-7");
        Click("Btn_NetworkRetry");
        World.Until(() => EngineHost.CurrentScene == GameScenes.Title, what: "title after signing in");
        Assert.Equal("player-7", TorusGoogleManager.instance.GetUserGUID());
    }
}
