// The start of the game here: registers the game's scenes with the engine stand-in, loads scene 0 (or the
// scene named by the one argument, e.g. "SlotSelect") and runs frames in real time until Application.Quit.
// Standard input drives the device (HostInput), one line an input: "tap [x y]", "key <KeyCode> [frames]",
// "click <control>", "hold <control> <frames>", "drag <control> <control>", "type <control> <text>", "texts", "buttons".
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        GameScenes.Register();
        var lines = new ConcurrentQueue<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l); }) { IsBackground = true }.Start();
        if (args.Length > 0) EngineHost.LoadScene(args[0]); else EngineHost.LoadScene(0);
        var clock = Stopwatch.StartNew();
        long frame = 0;
        string scene = null;
        while (!EngineHost.QuitRequested)
        {
            while (lines.TryDequeue(out var line)) HostInput.Apply(line);
            EngineHost.Step();
            if (scene != EngineHost.CurrentScene) Console.WriteLine("scene: " + (scene = EngineHost.CurrentScene));
            frame++;
            long wait = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }
}
