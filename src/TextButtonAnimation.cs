/*
 * Gives a button a pressed look by moving its child label: pointer down lowers the label 8 units
 * from its resting position, and pointer up or pointer exit puts it back. The three triggers are
 * added at runtime through an EventTrigger component. Every move is skipped while the button is
 * not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TextButtonAnimation : MonoBehaviour
{
    Button mButton;
    Text mText;
    private EventTrigger Btn_Trigger;
    /// <summary>
    /// Resting anchored position of the label, captured once in Start; all moves are relative to
    /// it.
    /// </summary>
    private Vector3 OriginPos;
    


    // Use this for initialization
    void Start()
    {
        mButton = GetComponent<Button>();
        mText = GetComponentInChildren<Text>();

        Btn_Trigger = mButton.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((e) => PushAnim(e as PointerEventData));


        Btn_Trigger.triggers.Add(entry);

        EventTrigger.Entry e_entry = new EventTrigger.Entry();
        e_entry.eventID = EventTriggerType.PointerUp;
        e_entry.callback.AddListener((e) => PopAnim(e as PointerEventData));

        Btn_Trigger.triggers.Add(e_entry);

        EventTrigger.Entry exitEvent = new EventTrigger.Entry();
        // Pointer exit also restores the label, so dragging off a pressed button does not leave it
        // lowered.
        exitEvent.eventID = EventTriggerType.PointerExit;
        exitEvent.callback.AddListener((e) => ExitBtn(e as PointerEventData));

        Btn_Trigger.triggers.Add(exitEvent);

        OriginPos = mText.GetComponent<RectTransform>().anchoredPosition3D;
    }
    // Update is called once per frame
    void Update()
    {

    }

    private void PushAnim(PointerEventData e)
    {
        if(mButton.interactable)
        {
            // Z is set to 0 rather than to OriginPos.z.
            mText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y - 8f, 0);
        }
    }
    private void PopAnim(PointerEventData e)
    {
        if(mButton.interactable)
        {
            mText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y, 0);
        }
    }

    private void ExitBtn(PointerEventData e)
    {
        if (mButton.interactable)
        {
            mText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y, 0);
        }
    }
}
