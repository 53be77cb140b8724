// The host's device (host/HostInput.cs): a control named by its parents' names, and a tap on it sent as
// Unity's event system sends a finger's.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DeviceTests
{
    [Fact]
    public void A_control_is_found_by_its_parents_names_and_a_click_is_a_fingers_enter_down_up_click_and_exit()
    {
        // Starts from an empty host, so only the controls built below can match the lookups.
        EngineHost.Reset();
        var log = new List<string>();
        Button settings = null, book = null;
        EngineHost.Build(() =>
        {
            settings = GameScenes.Btn("mCloseBtn", GameScenes.Obj("SettingUI").transform);
            book = GameScenes.Btn("mCloseBtn", GameScenes.Obj("StoryBookUI").transform);
            // Two children share the name Tile, so a path to one of them needs an index after #.
            GameScenes.Btn("Tile", book.transform);
            GameScenes.Btn("Tile", book.transform);
            var trigger = settings.gameObject.AddComponent<EventTrigger>();
            foreach (var id in new[] { EventTriggerType.PointerEnter, EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick, EventTriggerType.PointerExit })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                // Each foreach pass has its own id, so each listener logs its own event type.
                entry.callback.AddListener(e => log.Add(id.ToString()));
                trigger.triggers.Add(entry);
            }
            settings.onClick.AddListener(() => log.Add("onClick"));
        });
        // Both close buttons are named mCloseBtn, so the bare name matches two controls and finds
        // nothing; a parent's name settles which one is meant.
        Assert.Null(HostInput.Find("mCloseBtn"));
        Assert.Same(book.gameObject, HostInput.Find("StoryBookUI/mCloseBtn"));
        Assert.Same(book.transform.GetChild(1).gameObject, HostInput.Find("mCloseBtn/Tile#1"));

        HostInput.Apply("click SettingUI/mCloseBtn");
        // The first step delivers only enter and down; the second brings up, then the button's
        // onClick before PointerClick, then exit.
        EngineHost.Step();
        Assert.Equal(new[] { "PointerEnter", "PointerDown" }, log);
        EngineHost.Step();
        Assert.Equal(new[] { "PointerEnter", "PointerDown", "PointerUp", "onClick", "PointerClick", "PointerExit" }, log);
    }
}
