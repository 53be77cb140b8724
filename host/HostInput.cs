// The host's device: turns a line of standard input into the engine stand-in's input for the next frames —
// a touch at a world position, a finger on a UI control (as Unity's event system passes it on), a key, a
// keyboard's text — and prints what the screen shows. A control is named by its object's name or, where names
// repeat, by a path of parent names ("Slot_3/Item/Icon"; "Product(Clone)#2" is the third sibling of that name),
// among the objects shown now.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class HostInput
{
    /// <summary>Frames a drag holds the finger down before it moves: past the inventory's 0.5 s long press.</summary>
    const int DragHold = 40;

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
                Touch(Find(string.Join(" ", p.Skip(1))), 1);
                break;
            case "hold":
                Touch(Find(string.Join(" ", p.Skip(1).Take(p.Length - 2))), int.Parse(p[p.Length - 1]));
                break;
            case "drag":
                var from = Find(p[1]);
                var onto = from != null ? Find(p[2]) : null;
                if (onto != null) Touch(from, DragHold, onto);
                break;
            case "type":
                var field = Find(p[1])?.GetComponent<InputField>();
                var text = string.Join(" ", p.Skip(2));
                if (field != null) Input.Do(() => Call(() => { field.text = text; field.onEndEdit.Invoke(text); }));
                break;
            case "texts":
                var shown = Shown();
                foreach (var t in shown.Select(s => s.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text.Trim().Length > 0))
                    Console.WriteLine(Label(t.transform, shown) + ": " + t.text.Replace("\r", "").Replace("\n", " / "));
                break;
            case "buttons":
                shown = Shown();
                Console.WriteLine(string.Join(", ", shown.Where(s => Handlers<IEventSystemHandler>(s.gameObject).Any() || s.GetComponent<InputField>() != null).Select(s => Label(s, shown))));
                break;
            case "world":   // what the world view shows: the player and the monsters, where they stand and their HP (and the player's MP)
                var player = PlayerManager.getInstance();
                if (player != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player x {0:F1} y {1:F1} HP {2:F0}/{3:F0} MP {4:F0}/{5:F0}", player.transform.position.x, player.transform.position.y, (double)player.CurrentHP, (double)player.TotalHP, (double)player.CurrentMP, (double)player.TotalMP));
                foreach (var m in UnityEngine.Object.FindObjectsOfType<MonsterInfo>())
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} x {1:F1} y {2:F1} HP {3:F0}", m.MonsterName, m.transform.position.x, m.transform.position.y, (double)m.MonsterStats.HP));
                break;
            default:
                Console.WriteLine("Inputs: tap [x y] | key <KeyCode> [frames] | click <control> | hold <control> <frames> | drag <control> <control> | type <control> <text> | texts | buttons | world");
                break;
        }
    }

    /// <summary>A finger on a control, as Unity's event system passes it on: PointerEnter and PointerDown, the frames
    /// held, then for a drag a move onto the other control (PointerExit, PointerEnter, Drag), and on lifting PointerUp,
    /// PointerClick (unless it dragged) and PointerExit. Mouse button 0 is down meanwhile, at the control's position.</summary>
    public static void Touch(GameObject control, int frames, GameObject onto = null)
    {
        var target = Landing(onto);
        control = Landing(control);
        if (control == null || onto != null && target == null) return;
        onto = target;
        var data = new PointerEventData(EventSystem.current) { position = control.transform.position };
        GameObject over = control;
        Input.SetMousePosition(control.transform.position);
        Input.SetMouseButton(0, true);
        Input.Do(() =>
        {
            Hover(control, null, data, true);
            data.pointerPress = Send<IPointerDownHandler>(Handler<IPointerDownHandler>(control), h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(control);
        });
        for (int i = 0; i < frames; i++) Input.Wait();
        if (onto != null)
        {
            Input.SetMousePosition(onto.transform.position);
            Input.Do(() =>
            {
                Hover(control, onto, data, false);
                Hover(onto, control, data, true);
                over = onto;
                data.position = onto.transform.position;
                Send<IDragHandler>(Handler<IDragHandler>(control), h => h.OnDrag(data));
            });
            Input.Wait();
        }
        Input.SetMouseButton(0, false);
        Input.Do(() =>
        {
            Send<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (onto == null && data.pointerPress == Handler<IPointerClickHandler>(control)) Send<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            Hover(over, null, data, false);
        });
    }

    /// <summary>Where a finger on the control lands: on what is drawn, the control's own graphic or else the first one
    /// inside it that takes touches; null (and says so) when its graphic takes none now.</summary>
    static GameObject Landing(GameObject control)
    {
        if (control == null) return null;
        var graphic = control.GetComponent<Graphic>() ?? control.GetComponentsInChildren<Graphic>().FirstOrDefault(g => g.enabled && g.raycastTarget);
        if (graphic == null) return control;
        if (graphic.enabled && graphic.raycastTarget) return graphic.gameObject;
        Console.WriteLine(control.name + " takes no touch now");
        return null;
    }

    /// <summary>PointerEnter (or Exit) on the object and its parents, up to the first that also holds the other object.</summary>
    static void Hover(GameObject go, GameObject other, PointerEventData data, bool enter)
    {
        for (var t = go.transform; t != null && (other == null || !other.transform.IsChildOf(t)); t = t.parent)
            if (enter) Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data)); else Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
    }

    /// <summary>The object itself or its nearest parent with an enabled handler of the kind.</summary>
    static GameObject Handler<T>(GameObject go) where T : class
    {
        for (var t = go.transform; t != null; t = t.parent) if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
        return null;
    }

    static IEnumerable<T> Handlers<T>(GameObject go) where T : class
    {
        return go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();
    }

    /// <summary>Calls the object's enabled handlers of the kind; the object if it had any.</summary>
    static GameObject Send<T>(GameObject go, Action<T> call) where T : class
    {
        if (go == null) return null;
        var handlers = Handlers<T>(go).ToArray();
        foreach (var h in handlers) Call(() => call(h));
        return handlers.Length > 0 ? go : null;
    }

    /// <summary>As Unity's event system, a handler's exception is logged and the game goes on.</summary>
    static void Call(Action a) { try { a(); } catch (Exception ex) { Debug.LogException(ex); } }

    /// <summary>The one object shown whose name, and its parents' names before it, end as the path; says so if none or many.</summary>
    public static GameObject Find(string path)
    {
        var shown = Shown();
        var found = Matches(path, shown);
        if (found.Count == 1) return found[0].gameObject;
        Console.WriteLine(found.Count == 0 ? "Nothing shown is named " + path : path + " is one of: " + string.Join(", ", found.Select(t => Label(t, shown))));
        return null;
    }

    /// <summary>The active objects that sit in no switched-off canvas.</summary>
    static Transform[] Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t =>
        {
            for (var p = t; p != null; p = p.parent) if (p.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
            return true;
        }).ToArray();
    }

    /// <summary>The shown objects whose names, and their parents' names before them, end as the path; a name "Name#n"
    /// is the n-th (from 0) of the siblings of that name.</summary>
    static List<Transform> Matches(string path, Transform[] shown)
    {
        var names = path.Split('/');
        return shown.Where(t =>
        {
            var p = t;
            for (int i = names.Length - 1; i >= 0; i--, p = p.parent) if (p == null || p.name != names[i] && !(names[i].StartsWith(p.name + "#") && Segment(p) == names[i])) return false;
            return true;
        }).ToList();
    }

    /// <summary>The object's name, with "#n" when its parent has other children of that name.</summary>
    static string Segment(Transform t)
    {
        if (t.parent == null) return t.name;
        int n = 0, twins = 0;
        for (int i = 0; i < t.parent.childCount; i++) if (t.parent.GetChild(i).name == t.name) { if (t.parent.GetChild(i) == t) n = twins; twins++; }
        return twins > 1 ? t.name + "#" + n : t.name;
    }

    /// <summary>The shortest path of parent names that names only this object among those shown.</summary>
    static string Label(Transform t, Transform[] shown)
    {
        string path = Segment(t);
        for (var p = t.parent; p != null && Matches(path, shown).Count > 1; p = p.parent) path = Segment(p) + "/" + path;
        return path;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
