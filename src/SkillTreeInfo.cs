/*
 * Builds one skill-tree slot: Awake finds the slot's child widgets and wires a level-up button, an
 * icon click handler and press, release and drag triggers on the icon, all reading and writing the
 * player's skill manager and the shared skill UI manager. Refresh recomputes whether the level-up
 * button shows, the icon sprite and material, and the level number and its colour. Leveling up
 * saves and then asks the UI manager to refresh all UI. Dragging moves one shared drag image owned
 * by the UI manager: press shows it, drag moves it and release hides it and may equip the skill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreeInfo : MonoBehaviour
{
    /// <summary>
    /// Key into SkillInfoList and into every GetSkillLevel call, so it must match an entry there or
    /// the dictionary lookups throw.
    /// </summary>
    public string SkillName;

    private UI_SkillLevelupBtnAnim Btn_Plus;
    private Image Icon;
    private Text NumberText;
    private Button Icon_Btn;
    private EventTrigger Icon_Trigger;
    /// <summary>
    /// Holds whatever material the icon had when Awake ran; Refresh puts it back while the skill is
    /// unlearned and clears it once learned.
    /// </summary>
    private Material mGrayscaleMat;

    void Awake()
    {
        // Each Find chain assumes a child named SkillIconFrame with these children; a missing one
        // makes the chained call throw a NullReferenceException.
        Btn_Plus = this.transform.Find("SkillIconFrame").Find("Btn_Plus").GetComponent<UI_SkillLevelupBtnAnim>();
        Icon = this.transform.Find("SkillIconFrame").Find("Icon").GetComponent<Image>();
        NumberText = this.transform.Find("SkillIconFrame").Find("NumberText").GetComponent<Text>();

        // Hidden until Refresh decides from points, level caps and prerequisites whether it may
        // show.
        Btn_Plus.gameObject.SetActive(false);
        // Both conditions are rechecked here because the button may still be visible after points
        // or levels changed elsewhere. Example: SkillPoint 1, level 2, MaxLevel 3 raises the level
        // to 3 and leaves 0 points.
        Btn_Plus.SetOnClickListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();

            //스킬포인트 < 0 이거나 MaxLevel에 도달했을 때 실행 X
            if (0 < PlayerManager.getInstance().mSkillManager.SkillPoint &&
                PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true) <
                PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].MaxLevel)
            {
                PlayerManager.getInstance().mSkillManager.AddSkillLevel(SkillName, 1);
                PlayerManager.getInstance().mSkillManager.SkillPoint -= 1;

                SaveDataManager.instance.SetSkillPoint();   //세이브
                SkillUIManager.instance.RefreshAllUI();     //UI갱신
            }
        });

        // Must run before the first Refresh, which may set the material to null and would lose the
        // original reference.
        mGrayscaleMat = Icon.material;

        Icon_Btn = Icon.GetComponent<Button>();
        // A click either equips the skill by click or opens its details, depending on whether
        // mSkillAddByClick is zero or more.
        Icon_Btn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();

            if (0 <= SkillUIManager.instance.mSkillAddByClick)//스킬강화창을 열었는지
            {
                // Always-passive skills are never equipped, so the click does nothing in this
                // mode.
                if (PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].SkillType == SKILLTYPE.SKILLTYPE_ALWAYSPASSIVE)//상시패시브 스킬일 때
                {
                    return;
                }

                if (0 < PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false))//스킬 레벨 1이상일 때
                {
                    SkillUIManager.instance.SetClickInSkillSlot(Icon.sprite, SkillName);//스킬 장착      
                }
            }
            else
            {               
                SkillUIManager.instance.ShowDetail(SkillName);//스킬 세부정보 확인                
            }
        });

        // 아이콘을 스킬 슬롯으로 끌어다 놓는 이벤트 트리거
        Icon_Trigger = Icon.gameObject.AddComponent<EventTrigger>();
        // PointerDown, PointerUp and Drag entries are each built and added separately; the cast
        // yields null if the event data is not pointer data.
        EventTrigger.Entry pushTrigger = new EventTrigger.Entry();
        pushTrigger.eventID = EventTriggerType.PointerDown;
        pushTrigger.callback.AddListener((e) => IconTrigger_Push(e as PointerEventData));
        Icon_Trigger.triggers.Add(pushTrigger);
        EventTrigger.Entry popTrigger = new EventTrigger.Entry();
        popTrigger.eventID = EventTriggerType.PointerUp;
        popTrigger.callback.AddListener((e) => IconTrigger_Pop(e as PointerEventData));
        Icon_Trigger.triggers.Add(popTrigger);
        EventTrigger.Entry moveTrigger = new EventTrigger.Entry();
        moveTrigger.eventID = EventTriggerType.Drag;
        moveTrigger.callback.AddListener((e) => IconTrigger_Move(e as PointerEventData));
        Icon_Trigger.triggers.Add(moveTrigger);
    }

    private void IconTrigger_Move(PointerEventData e)
    {
        // Moves the drag image only for a learned skill; the position is converted from screen
        // space through the UI camera.
        if (0 < PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false))
        {
            Vector3 Pos = SkillUIManager.instance.UICamera.ScreenToWorldPoint(e.position);
            // Zeroed so the drag image stays on the z = 0 plane rather than the camera's depth.
            Pos.z = 0.0f;
            SkillUIManager.instance.SkillIconDragObject.rectTransform.position = Pos;
        }
    }

    private void IconTrigger_Push(PointerEventData e)
    {
        // In click-to-equip mode the press does not start a drag, so the drag image stays hidden.
        if (0 <= SkillUIManager.instance.mSkillAddByClick)//스킬강화창을 열었는지
        {
            return;
        }

        if (PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].SkillType == SKILLTYPE.SKILLTYPE_ALWAYSPASSIVE)//상시패시브 스킬일 때
        {
            return;
        }

        if (0 < PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false))//스킬 레벨 1이상일 때
        {
            if (!SkillUIManager.instance.SkillIconDragObject.gameObject.activeInHierarchy)
            {
                SkillUIManager.instance.SkillIconDragObject.gameObject.SetActive(true);
            }

            Vector3 Pos = SkillUIManager.instance.UICamera.ScreenToWorldPoint(e.position);
            Pos.z = 0.0f;
            SkillUIManager.instance.SkillIconDragObject.rectTransform.position = Pos;

            // The shared drag image takes this icon's sprite, so only one skill can be dragged at
            // a time.
            SkillUIManager.instance.SkillIconDragObject.sprite = Icon.sprite;
        }
    }

    private void IconTrigger_Pop(PointerEventData e)
    {
        if(0 < PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false))
        {
            if (SkillUIManager.instance.SkillIconDragObject.gameObject.activeInHierarchy)
            {
                SkillUIManager.instance.SkillIconDragObject.gameObject.SetActive(false);
            }

            // Clearing the sprite and moving the image to the origin resets the shared drag image
            // for the next press.
            SkillUIManager.instance.SkillIconDragObject.sprite = null;
            SkillUIManager.instance.SkillIconDragObject.rectTransform.position = Vector3.zero;

            // A non-negative mSnapIndex means the pointer was released over a slot; the UI manager
            // then decides whether to equip.
            if (0 <= SkillUIManager.instance.mSnapIndex)//장착가능한 스킬슬롯위에 위치해 있을 때
            {
                SkillUIManager.instance.SetDragInSkillSlot(Icon.sprite, SkillName);//장착여부 판단 및 스킬 장착
            }
        }
    }

    /// <summary>
    /// Start runs after every Awake, so the references found there are set before the first
    /// Refresh.
    /// </summary>
    void Start()
    {
        Refresh();
    }

    void Update()
    {

    }

    /// <summary>
    /// The level-up button shows only if there are skill points, the level is below MaxLevel, the
    /// player meets RequireLevel, and any prerequisite skill has reached Prerequisite_Level.
    /// Example: 2 points, level 1 of 5, RequireLevel 10 with player level 12, prerequisite at level
    /// 3 needing 2 shows the button; with the prerequisite at 1 it hides.
    /// </summary>
    public void Refresh()
    {
        //레벨업버튼 반동작 상태 세팅
        if (0 < PlayerManager.getInstance().mSkillManager.SkillPoint)//스킬 포인트가 0보다 클 때
        {
            if (PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true) <
                PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].MaxLevel)//스킬 레벨이 MaxLevel 도달할 때 X (내가 보유하고 잇는 레벨이 최대레벨이 아닐 때)
            {
                if (PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].RequireLevel <=
                    PlayerManager.getInstance().GetLevel())//레벨 조건 
                {
                    string PrerequisiteSkill =
                        PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Prerequisite;//선결 조건 스킬

                    int PrerequisiteSkillLevel =
                        PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Prerequisite_Level;//선결 조건 스킬 레벨

                    // An empty Prerequisite string means no prerequisite skill, so only the
                    // earlier checks apply.
                    if (0 == PrerequisiteSkill.Length)
                    {
                        if(false == Btn_Plus.gameObject.activeInHierarchy)
                        {
                            Btn_Plus.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (PrerequisiteSkillLevel <=
                            PlayerManager.getInstance().mSkillManager.GetSkillLevel(PrerequisiteSkill,true))//선결 조건레벨 체크
                        {
                            if (false == Btn_Plus.gameObject.activeInHierarchy)
                            {
                                Btn_Plus.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (true == Btn_Plus.gameObject.activeInHierarchy)
                            {
                                Btn_Plus.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    if (true == Btn_Plus.gameObject.activeInHierarchy)
                    {
                        Btn_Plus.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (true == Btn_Plus.gameObject.activeInHierarchy)
                {
                    Btn_Plus.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (true == Btn_Plus.gameObject.activeInHierarchy)
            {
                Btn_Plus.gameObject.SetActive(false);
            }
        }

        //아이콘 업데이트
        Icon.sprite = PlayerManager.getInstance().mSkillManager.SkillInfoList[SkillName].Icon;

        //흑백 처리 판단
        if (0 < PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false))
        {
            Icon.material = null;
        }
        else
        {
            Icon.material = mGrayscaleMat;
        }

        //스킬레벨 업데이트
        if(PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false) > PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, true))
        {
            NumberText.color = new Color(20f/255f, 230f / 255f, 40f / 255f);
        }
        else
        {
            NumberText.color = new Color(213f / 255f, 132f / 255f, 26f / 255f);
        }
        // Shows the level returned with false, the same value that decides the grayscale material.
        NumberText.text = string.Format("{0}", PlayerManager.getInstance().mSkillManager.GetSkillLevel(SkillName, false));
    }
}
