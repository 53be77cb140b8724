// The host's device: turns a line of standard input into the engine stand-in's input for the next frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class HostInput
{
    public static void Apply(string line)
    {
        var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        switch (p[0])
        {
            case "tap":
                Input.Tap(p.Length >= 3 ? new Vector3(F(p[1]), F(p[2]), 0) : Vector3.zero);
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true);
                int frames = p.Length > 2 ? int.Parse(p[2]) : 1;
                Input.Hold(key);
                for (int i = 0; i < frames; i++) Input.Wait();
                Input.Release(key);
                break;
            case "click":
                var name = string.Join(" ", p.Skip(1));
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.interactable);
                if (button != null) button.onClick.Invoke(); else Console.WriteLine("No active button named " + name);
                break;
            case "buttons":
                Console.WriteLine(string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).Select(b => b.name).Distinct()));
                break;
            default:
                Console.WriteLine("Inputs: tap [x y] | key <KeyCode> [frames] | click <button name> | buttons");
                break;
        }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
