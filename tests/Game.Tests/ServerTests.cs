// The server clock (from the server's time, one tick a second, a new day flags the quest refresh) and the
// server check after each map change (maintenance popups, retry on no answer), through the MainSystem scene.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    static DateTime Clock => TorusTimeManager.instance.mCurrentTime;
    /// <summary>
    /// Popups are indexed by the enum's integer value, so PopupObjects must follow the enum's
    /// order.
    /// </summary>
    static GameObject Popup(DEFAULTPOPUP_TYPE type) { return DefaultPopupManager.instance.PopupObjects[(int)type]; }
    /// <summary>
    /// Steps one frame, then invokes the popup's first result button directly.
    /// </summary>
    static void Press(DEFAULTPOPUP_TYPE type) { EngineHost.Step(); Popup(type).transform.Find("ResultPanel/Btn_0").GetComponent<Button>().onClick.Invoke(); }
    /// <summary>
    /// Rewrites the shared server's data file, which the server re-reads on each request; here 1
    /// lets play go on while 0 and 2 bring up the closed popup.
    /// </summary>
    static void ServerState(int state) { GameServer.Shared.Edit(d => d["server"]["state"] = state); }

    [Fact]
    public void The_clock_starts_from_the_servers_time_ticks_each_second_and_a_new_day_asks_for_new_quests()
    {
        ServerState(1);
        MapTests.Boot();
        // The server runs on this machine, so once the clock is within 5 s of local time it has
        // taken the server's time.
        World.Until(() => Math.Abs((Clock - DateTime.Now).TotalSeconds) < 5, 5f, "the server's time");
        Assert.True(QuestManager.instance.isNeedRefresh);                 // a first connect counts as a new day
        var start = Clock;
        // 3.05 s so the third one-second tick falls inside the run; the clock then stands exactly
        // 3 s after start.
        EngineHost.RunSeconds(3.05f);
        Assert.Equal(start.AddSeconds(3), Clock);

        QuestManager.instance.isNeedRefresh = false;
        EngineHost.RunSeconds(1.05f);
        Assert.False(QuestManager.instance.isNeedRefresh);                // same day
        SaveDataManager.instance.SetLastConnectTime(Clock.AddDays(-1));   // last played yesterday
        EngineHost.RunSeconds(1.05f);
        Assert.True(QuestManager.instance.isNeedRefresh);
        // The last connect time now matches the clock; compared as strings, which drops fractions
        // of a second.
        Assert.Equal(Clock.ToString(), SaveDataManager.instance.GetLastConnectTime().ToString());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Maintenance_found_at_a_map_change_stops_the_game_with_the_servers_text_and_its_button_quits()
    {
        // The finally puts state 1 back even when an assertion fails, since later tests share this
        // server.
        try
        {
            // The JSON holds a backslash-r-backslash-n text, and the popup must show a real line
            // break there; title, description and expected time are joined by newlines.
            GameServer.Shared.Edit(d => { d["server"]["state"] = 0; d["server"]["title"] = "점검"; d["server"]["description"] = "줄1\\r\\n줄2"; d["server"]["expectedTime"] = "12시"; });
            MapTests.Boot();                                               // the boot's first map change
            World.Until(() => Popup(DEFAULTPOPUP_TYPE.server_closed).activeSelf, 5f, "closed popup");
            Assert.Equal("점검" + Environment.NewLine + "줄1\r\n줄2" + Environment.NewLine + "12시",
                Popup(DEFAULTPOPUP_TYPE.server_closed).GetComponentInChildren<Text>().text);
            EngineHost.RunSeconds(1f);
            Assert.True(MainSystem.instance.GamePaused);
            Press(DEFAULTPOPUP_TYPE.server_closed);
            Assert.True(EngineHost.QuitRequested);

            ServerState(1);
            MapTests.Boot();
            // Boot passed on state 1; state 2 is set only after, so the next map change finds
            // maintenance, shown with the game's own text.
            ServerState(2);
            MapTests.StandAt(39.2f);                                       // into the field
            World.Until(() => Popup(DEFAULTPOPUP_TYPE.server_closed).activeSelf, 5f, "closed popup (state 2)");
            Assert.Equal("서버 점검중에 있습니다.\r\n추후에 접속해주시기 바랍니다.", Popup(DEFAULTPOPUP_TYPE.server_closed).GetComponentInChildren<Text>().text);
            EngineHost.RunSeconds(1f);
            Assert.True(MainSystem.instance.GamePaused);
            Assert.Empty(EngineHost.Errors);
        }
        finally { ServerState(1); }
    }

    [Fact]
    public void A_map_change_without_an_answer_offers_retry_which_resumes_the_game_once_the_server_answers()
    {
        ServerState(1);
        MapTests.Boot();
        // With no URL, the check after the next map change gets no answer.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        MapTests.StandAt(39.2f);
        World.Until(() => Popup(DEFAULTPOPUP_TYPE.network_retry).activeSelf, 5f, "retry popup");
        EngineHost.RunSeconds(1f);
        Assert.True(MainSystem.instance.GamePaused);
        Press(DEFAULTPOPUP_TYPE.network_retry);                           // still no answer: asked again
        World.Until(() => Popup(DEFAULTPOPUP_TYPE.network_retry).activeSelf, 5f, "retry popup again");

        // Restored before the second press, so the retry reaches the server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Shared.Url);
        Press(DEFAULTPOPUP_TYPE.network_retry);
        Assert.False(Popup(DEFAULTPOPUP_TYPE.network_retry).activeSelf);
        World.Until(() => !MainSystem.instance.GamePaused, 5f, "the game resumed");
        // The game resumes in the field rather than undoing the map change.
        Assert.Equal(MapTests.Field, SceneManager.instance.GetCurrentMap().mMapName);
        Assert.Empty(EngineHost.Errors);
    }
}
