/*
 * Gives a button press feedback. Pointer down lowers it by 5 units. Pointer up restores it and,
 * only if the press was not cancelled, calls the callback set through SetOnClickListener. Moving
 * the pointer off the button cancels the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_SkillLevelupBtnAnim : MonoBehaviour
{
    Button mButton;
    Vector3 OriginPos;
    EventTrigger Btn_Trigger;
    /// <summary>
    /// Called on a completed release; while it is null, a release only restores the position.
    /// </summary>
    System.Action outcallback;

    public bool isPush { get; set; }

    void Awake()
    {
        isPush = false;

        mButton = GetComponent<Button>();
        // The rest position is captured in Awake, before Start adds the triggers.
        OriginPos = mButton.GetComponent<RectTransform>().anchoredPosition3D;
    }

    public void SetOnClickListener(System.Action outcallback)
    {
        this.outcallback = outcallback;
    }
    // Start is called before the first frame update
    void Start()
    {
        Btn_Trigger = mButton.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry DownEntry = new EventTrigger.Entry();
        DownEntry.eventID = EventTriggerType.PointerDown;
        DownEntry.callback.AddListener((e) => PushAnim(e as PointerEventData));
        Btn_Trigger.triggers.Add(DownEntry);

        EventTrigger.Entry UpEntry = new EventTrigger.Entry();
        UpEntry.eventID = EventTriggerType.PointerUp;
        UpEntry.callback.AddListener((e) => PopAnim(e as PointerEventData));
        Btn_Trigger.triggers.Add(UpEntry);

        EventTrigger.Entry ExitEntry = new EventTrigger.Entry();
        ExitEntry.eventID = EventTriggerType.PointerExit;
        ExitEntry.callback.AddListener((e) => ExitBtn(e as PointerEventData));
        Btn_Trigger.triggers.Add(ExitEntry);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clearing isPush here means a release after dragging off the button does not fire the
    /// callback.
    /// </summary>
    void ExitBtn(PointerEventData e)
    {
        isPush = false;
        GetComponent<RectTransform>().anchoredPosition3D = OriginPos;
    }

    void PushAnim(PointerEventData e)
    {
        isPush = true;
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y - 5.0f, 0.0f);
    }

    void PopAnim(PointerEventData e)
    {
        // The callback runs only when a press started on the button and was not cancelled by
        // PointerExit.
        if(isPush)
        {
            isPush = false;
            GetComponent<RectTransform>().anchoredPosition3D = OriginPos;
            if (outcallback != null)
                outcallback();
        }
    }
}
