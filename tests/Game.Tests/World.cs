// Test helpers: the game server stand-in started on a free loopback port, and a fresh engine run of the
// game's scenes as host/ builds them, on a data folder of the test's own.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameServer : IDisposable
{
    static GameServer s_Shared;
    readonly Process m_Process;
    public string Url { get; }
    public string DataPath { get; }

    /// <summary>One server for the whole run; each test sets the data it needs.</summary>
    public static GameServer Shared => s_Shared ?? (s_Shared = new GameServer());

    GameServer()
    {
        var dir = Directory.CreateTempSubdirectory("gameserver").FullName;
        DataPath = Path.Combine(dir, "server.json");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "server.json"), DataPath);
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" 0 \"{DataPath}\"") { RedirectStandardOutput = true, UseShellExecute = false };
        m_Process = Process.Start(psi);
        Url = m_Process.StandardOutput.ReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Dispose();
    }

    /// <summary>Changes the server's data (it re-reads the file on every request).</summary>
    public void Edit(Action<JObject> change)
    {
        var data = JObject.Parse(File.ReadAllText(DataPath));
        change(data);
        File.WriteAllText(DataPath, data.ToString());
    }

    public void Dispose() { try { if (!m_Process.HasExited) m_Process.Kill(); } catch (InvalidOperationException) { } }
}

public static class World
{
    static bool s_Registered;

    /// <summary>A fresh engine run: settings pointed at the test's server and data folder, then the scene loaded.</summary>
    public static void Start(string scene, string playerId = "player-1", string dataDir = null, bool server = true)
    {
        if (!s_Registered) { GameScenes.Register(); s_Registered = true; }
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server ? GameServer.Shared.Url : null);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? Directory.CreateTempSubdirectory("gamedata").FullName);
        Environment.SetEnvironmentVariable("GAME_PLAYER_ID", playerId);
        EngineHost.Reset();
        EngineHost.LoadScene(scene);
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    public static GameObject Go(string name) { return GameObject.Find(name); }

    /// <summary>A fresh run of the main scene with the first tutorials seen, stepped until the player stands in a map.</summary>
    public static PlayerManager Boot(string dataDir = null)
    {
        Start(GameScenes.Main, dataDir: dataDir);
        SaveDataManager.instance.SetTutorial("기본UI설명과마을사람");
        SaveDataManager.instance.SetTutorial("일시정지메뉴설명");
        return UntilPlayerInMap();
    }

    /// <summary>The villagers' idle chatter draws random numbers on its own clock; tests that seed a roll keep it out.</summary>
    public static void HushVillagers()
    {
        foreach (var chatter in UnityEngine.Object.FindObjectsOfType<NPCtextbox>()) chatter.gameObject.SetActive(false);
    }

    /// <summary>Steps until a map change is over: the player stands in a map and the fade is done.</summary>
    public static PlayerManager UntilPlayerInMap(string what = "player in a map")
    {
        Until(() => EngineHost.CurrentScene == GameScenes.Main && PlayerManager.getInstance() != null
            && SceneManager.instance.GetCurrentMap() != null && !MainSystem.instance.ChangingMap, 10f, what);
        return PlayerManager.getInstance();
    }

    /// <summary>Steps until the condition holds; fails the test with the scripts' own errors if it never does.</summary>
    public static void Until(Func<bool> condition, float seconds = 30f, string what = "condition")
    {
        if (!EngineHost.RunUntil(condition, seconds))
            Assert.Fail(what + " not reached in " + seconds + " s of game time" + (EngineHost.Errors.Any() ? "; errors: " + string.Join("\n", EngineHost.Errors) : ""));
    }
}
