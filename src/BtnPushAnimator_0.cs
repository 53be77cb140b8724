/*
 * Gives a UI button a pressed look by moving it down 5 units while a pointer is held on it, and
 * putting it back on release or when the pointer leaves. Start records the button's resting
 * anchored position and adds an EventTrigger with three entries that all write to the same
 * RectTransform, so every move is measured from the position saved once at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BtnPushAnimator_0 : MonoBehaviour {

    Button mButton;

    Vector3 OriginPos;
    EventTrigger Btn_Trigger;

	// Use this for initialization
	void Start () {
        mButton = GetComponent<Button>();
        // Captured only once, so if anything else moves the button after Start, releasing or
        // leaving puts it back at this older position.
        OriginPos = mButton.GetComponent<RectTransform>().anchoredPosition3D;

        Btn_Trigger = mButton.gameObject.AddComponent<EventTrigger>();

        var enter = new EventTrigger.Entry();
        enter.eventID = EventTriggerType.PointerDown;
        enter.callback.AddListener((e) => PushAnim(e as PointerEventData));
        Btn_Trigger.triggers.Add(enter);

        var enter1 = new EventTrigger.Entry();
        enter1.eventID = EventTriggerType.PointerUp;
        enter1.callback.AddListener((e) => PopAnim(e as PointerEventData));
        Btn_Trigger.triggers.Add(enter1);

        // Leaving also restores the resting position, so the button rises as soon as the pointer
        // slides off it, even while the pointer is still held down.
        var enter2 = new EventTrigger.Entry();
        enter2.eventID = EventTriggerType.PointerExit;
        enter2.callback.AddListener((e) => ExitBtn(e as PointerEventData));
        Btn_Trigger.triggers.Add(enter2);
    }

    // Update is called once per frame
    void Update () {
		
	}

    private void ExitBtn(PointerEventData e)
    {
        GetComponent<RectTransform>().anchoredPosition3D = OriginPos;
    }

    private void PushAnim(PointerEventData e)
    {
        // Z is forced to 0 rather than kept from OriginPos; for example, a resting position of
        // (100, 40, 0) becomes (100, 35, 0).
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y - 5, 0);
    }

    private void PopAnim(PointerEventData e)
    {
        GetComponent<RectTransform>().anchoredPosition3D = OriginPos;
    }
}
