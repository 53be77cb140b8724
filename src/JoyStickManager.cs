/*
 * Finds the on-screen left, right, jump, attack and five skill buttons under the object tagged
 * MainUICanvas and exposes hooks that let other code attach input handlers to them. Awake runs
 * InitButtons, which adds an EventTrigger to each of the four main buttons with four entries:
 * PointerDown, PointerEnter, PointerUp and PointerExit. The Push methods attach a handler to the
 * Down and Enter entries and the Pop methods to the Up and Exit entries, so a button counts as
 * held while a pointer presses or slides onto it and as released when lifted or slid off. Skill
 * buttons instead take plain Actions stored per slot and fired together by UpdateSkillBtn.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoyStickManager : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        instance = this;

        InitButtons();
    }

    /// <summary>
    /// Set in Awake just before InitButtons creates the trigger entries, so handlers can only be
    /// added after this component's Awake has run.
    /// </summary>
    public static JoyStickManager instance = null;

    /// <summary>
    /// 발동될 조이스틱의 이벤트 트리거
    /// </summary>
    private EventTrigger Btn_Jump_Trigger;
    private EventTrigger Btn_Left_Trigger;
    private EventTrigger Btn_Right_Trigger;
    private EventTrigger Btn_Attack_Trigger;

    private Button Btn_Jump;
    private Button Btn_Left;
    private Button Btn_Right;
    private Button Btn_Attack;

    // 스킬 버튼 리스트
    public UI_SkillBtnAnim[] Btn_Skills;


    private EventTrigger.Entry pointerDown_jump;
    private EventTrigger.Entry pointerEnter_jump;
    private EventTrigger.Entry pointerUp_jump;
    private EventTrigger.Entry pointerExit_jump;

    private EventTrigger.Entry pointerDown_left;
    private EventTrigger.Entry pointerEnter_left;
    private EventTrigger.Entry pointerUp_left;
    private EventTrigger.Entry pointerExit_left;

    private EventTrigger.Entry pointerDown_Right;
    private EventTrigger.Entry pointerEnter_Right;
    private EventTrigger.Entry pointerUp_Right;
    private EventTrigger.Entry pointerExit_Right;

    private EventTrigger.Entry pointerDown_Attack;
    private EventTrigger.Entry pointerEnter_Attack;
    private EventTrigger.Entry pointerUp_Attack;
    private EventTrigger.Entry pointerExit_Attack;

    /// <summary>
    /// One Action per skill slot, sized to match the five Btn_Skills entries.
    /// </summary>
    private Action[] SkillBtnActions;
    private Action SkillBtnAction;

    /// <summary>
    /// Calls every slot in index order with no null check, so all five slots must be filled through
    /// AddSkillBtnPushAction before this runs.
    /// </summary>
    public void UpdateSkillBtn()
    {
        for (int i = 0; i < SkillBtnActions.Length; i++)
        {
            SkillBtnActions[i]();
        }
    }

    private void InitButtons()
    {
        // Find and GetComponent results are used without checks, so a missing tagged canvas or a
        // missing named child throws here.
        Transform root = GameObject.FindGameObjectWithTag("MainUICanvas").transform;

        // Jump, left and right use the Button on each object's child named real, while the attack
        // Button sits on Btn_Attack itself.
        Btn_Jump = root.Find("Btn_Jump").Find("real").GetComponent<Button>();
        Btn_Left = root.Find("Btn_Left").Find("real").GetComponent<Button>();
        Btn_Right = root.Find("Btn_Right").Find("real").GetComponent<Button>();
        Btn_Attack = root.Find("Btn_Attack").GetComponent<Button>();

        // Replaces any Inspector-assigned array with five entries looked up as Btn_Skill_0 through
        // Btn_Skill_4.
        Btn_Skills = new UI_SkillBtnAnim[5];

        for (int i = 0; i < Btn_Skills.Length; i++)
        {
            Btn_Skills[i] = root.Find(string.Format("Btn_Skill_{0}", i)).GetComponent<UI_SkillBtnAnim>();
        }

        SkillBtnActions = new Action[5];

        // 점프

        if (Btn_Jump_Trigger == null)
        {
            // The trigger fields start out null, so on the first run a new EventTrigger is always
            // added to the button object.
            Btn_Jump_Trigger = Btn_Jump.gameObject.AddComponent<EventTrigger>();
        }


        // Each entry starts with an empty callback that the Add methods fill later, and every
        // handler added for that event shares this one entry.
        pointerDown_jump = new EventTrigger.Entry();
        pointerDown_jump.eventID = EventTriggerType.PointerDown;
        Btn_Jump_Trigger.triggers.Add(pointerDown_jump);

        pointerEnter_jump = new EventTrigger.Entry();
        pointerEnter_jump.eventID = EventTriggerType.PointerEnter;
        Btn_Jump_Trigger.triggers.Add(pointerEnter_jump);

        pointerUp_jump = new EventTrigger.Entry();
        pointerUp_jump.eventID = EventTriggerType.PointerUp;
        Btn_Jump_Trigger.triggers.Add(pointerUp_jump);

        pointerExit_jump = new EventTrigger.Entry();
        pointerExit_jump.eventID = EventTriggerType.PointerExit;
        Btn_Jump_Trigger.triggers.Add(pointerExit_jump);

        // 왼쪽

        if (Btn_Left_Trigger == null)
        {
            Btn_Left_Trigger = Btn_Left.gameObject.AddComponent<EventTrigger>();
        }

        pointerDown_left = new EventTrigger.Entry();
        pointerDown_left.eventID = EventTriggerType.PointerDown;
        Btn_Left_Trigger.triggers.Add(pointerDown_left);

        pointerEnter_left = new EventTrigger.Entry();
        pointerEnter_left.eventID = EventTriggerType.PointerEnter;
        Btn_Left_Trigger.triggers.Add(pointerEnter_left);

        pointerUp_left = new EventTrigger.Entry();
        pointerUp_left.eventID = EventTriggerType.PointerUp;
        Btn_Left_Trigger.triggers.Add(pointerUp_left);

        pointerExit_left = new EventTrigger.Entry();
        pointerExit_left.eventID = EventTriggerType.PointerExit;
        Btn_Left_Trigger.triggers.Add(pointerExit_left);

        // 오른쪽
        if (Btn_Right_Trigger == null)
        {
            Btn_Right_Trigger = Btn_Right.gameObject.AddComponent<EventTrigger>();
        }

        pointerDown_Right = new EventTrigger.Entry();
        pointerDown_Right.eventID = EventTriggerType.PointerDown;
        Btn_Right_Trigger.triggers.Add(pointerDown_Right);

        pointerEnter_Right = new EventTrigger.Entry();
        pointerEnter_Right.eventID = EventTriggerType.PointerEnter;
        Btn_Right_Trigger.triggers.Add(pointerEnter_Right);

        pointerUp_Right = new EventTrigger.Entry();
        pointerUp_Right.eventID = EventTriggerType.PointerUp;
        Btn_Right_Trigger.triggers.Add(pointerUp_Right);

        pointerExit_Right = new EventTrigger.Entry();
        pointerExit_Right.eventID = EventTriggerType.PointerExit;
        Btn_Right_Trigger.triggers.Add(pointerExit_Right);

        // 공격
        if (Btn_Attack_Trigger == null)
        {
            Btn_Attack_Trigger = Btn_Attack.gameObject.AddComponent<EventTrigger>();
        }

        pointerDown_Attack = new EventTrigger.Entry();
        pointerDown_Attack.eventID = EventTriggerType.PointerDown;
        Btn_Attack_Trigger.triggers.Add(pointerDown_Attack);

        pointerEnter_Attack = new EventTrigger.Entry();
        pointerEnter_Attack.eventID = EventTriggerType.PointerEnter;
        Btn_Attack_Trigger.triggers.Add(pointerEnter_Attack);

        pointerUp_Attack = new EventTrigger.Entry();
        pointerUp_Attack.eventID = EventTriggerType.PointerUp;
        Btn_Attack_Trigger.triggers.Add(pointerUp_Attack);

        pointerExit_Attack = new EventTrigger.Entry();
        pointerExit_Attack.eventID = EventTriggerType.PointerExit;
        Btn_Attack_Trigger.triggers.Add(pointerExit_Attack);
    }

    public void AddLeftBtnPushAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        // Enter is paired with Down so that dragging a finger onto the button from elsewhere also
        // starts a press; with a mouse, hovering alone also fires Enter.
        pointerDown_left.callback.AddListener(action);
        pointerEnter_left.callback.AddListener(action);
    }

    public void AddLeftBtnPopAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        // Exit is paired with Up so sliding off the button ends the press while the pointer is
        // still down, which means the same handler can run on both exit and release.
        pointerUp_left.callback.AddListener(action);
        pointerExit_left.callback.AddListener(action);
    }

    public void AddRightBtnPushAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerDown_Right.callback.AddListener(action);
        pointerEnter_Right.callback.AddListener(action);
    }

    public void AddRightBtnPopAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerUp_Right.callback.AddListener(action);
        pointerExit_Right.callback.AddListener(action);
    }


    public void AddJumpBtnPushAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerDown_jump.callback.AddListener(action);
        pointerEnter_jump.callback.AddListener(action);
    }

    public void AddJumpBtnPopAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerUp_jump.callback.AddListener(action);
        pointerExit_jump.callback.AddListener(action);
    }

    /// <summary>
    /// Same Down and Enter pairing as the movement buttons, applied to the attack button's trigger.
    /// </summary>
    public void AddAttackBtnPushAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerDown_Attack.callback.AddListener(action);
        pointerEnter_Attack.callback.AddListener(action);
    }

    public void AddAttackBtnPopAction(UnityEngine.Events.UnityAction<BaseEventData> action)
    {
        pointerUp_Attack.callback.AddListener(action);
        pointerExit_Attack.callback.AddListener(action);
    }

    /// <summary>
    /// The slot must be 0 to 4, and assigning again replaces the slot's earlier action instead of
    /// adding to it.
    /// </summary>
    public void AddSkillBtnPushAction(int slot, Action action)
    {
        SkillBtnActions[slot] = action;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
