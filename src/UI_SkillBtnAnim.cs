/*
 * Runs one skill slot button. SetSkill loads a skill prefab, or clears the slot with "#blank".
 * Each FixedUpdate reads the skill manager's cooldown dictionaries and greys the button out while
 * it is cooling, lacks a weapon or MP, or while a non-repeatable skill is still in use.
 * SkillTrigger spawns the skill, registers it with ObjectManager and writes its cooldown back to
 * the skill manager, keyed by skill name. Pointer down and up nudge the button as press feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_SkillBtnAnim : MonoBehaviour
{

    /// <summary>
    /// Applied while the button is disabled; a null material restores the normal look.
    /// </summary>
    public Material mGrayScaleMat;

    /// <summary>
    /// Null means an empty slot; FixedUpdate, SkillTrigger and the press handlers then do nothing.
    /// </summary>
    [HideInInspector]
    public SkillBase mSkillPrefab;

    SkillPassiveEffect PassiveEffectObject;

    Button Btn_Skill;
    EventTrigger Btn_Skill_Trigger;
    /// <summary>
    /// Resting anchored position; a press shifts the button 5 units below it.
    /// </summary>
    Vector3 OriginPos;

    Text mCoolNumberText;

    Image mCoolTimeCoverImage;

    float CoolTime;
    float MaxCoolTime;
    /// <summary>
    /// Last whole-second value written to the label, so the text changes only when the rounded-up
    /// cooldown changes.
    /// </summary>
    float prevCool;

    /// <summary>
    /// Holds the state returned by SetStartAnimation on the last trigger.
    /// </summary>
    [HideInInspector]
    public PLAYERSTATE NeedState;

    /// <summary>
    /// True from pointer down until pointer up or SkillTrigger on an active skill.
    /// </summary>
    [HideInInspector]
    public bool isPush;

    string mCurrentSkillName;

    public string GetCurrentSkillName()
    {
        return mCurrentSkillName;
    }

    // Start is called before the first frame update
    void Start()
    {
        NeedState = PLAYERSTATE.STATE_IDLE;
        isPush = false;
        CoolTime = 0f;
        MaxCoolTime = 0f;
        prevCool = 0f;

        Btn_Skill = GetComponent<Button>();
        // The listeners are added in code so that press and release each move the button.
        Btn_Skill_Trigger = Btn_Skill.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry DownEntry = new EventTrigger.Entry();
        DownEntry.eventID = EventTriggerType.PointerDown;
        DownEntry.callback.AddListener((e) => PushAnim(e as PointerEventData));
        Btn_Skill_Trigger.triggers.Add(DownEntry);

        EventTrigger.Entry UpEntry = new EventTrigger.Entry();
        UpEntry.eventID = EventTriggerType.PointerUp;
        UpEntry.callback.AddListener((e) => PopAnim(e as PointerEventData));
        Btn_Skill_Trigger.triggers.Add(UpEntry);

        OriginPos = GetComponent<RectTransform>().anchoredPosition3D;
        // Passing true also finds the effect object while it is inactive.
        PassiveEffectObject = transform.GetComponentInChildren<SkillPassiveEffect>(true);

        // Requires a child named "Cool" with an Image, which in turn has a child named "Number"
        // with a Text.
        mCoolTimeCoverImage = transform.Find("Cool").GetComponent<Image>();
        mCoolNumberText = mCoolTimeCoverImage.transform.Find("Number").GetComponent<Text>();
    }

    private void FixedUpdate()
    {
        if (mSkillPrefab != null)
        {
            CoolTime = PlayerManager.getInstance().mSkillManager.SkillCoolTime[mSkillPrefab.mSkillInfo.SkillName];
            MaxCoolTime = PlayerManager.getInstance().mSkillManager.SkillMaxCoolTime[mSkillPrefab.mSkillInfo.SkillName];

            // While cooling, the cover fill is remaining over maximum, so 2.5 of 10 s gives 0.25.
            // The button is disabled and the other checks are skipped.
            if (CoolTime > 0.0f)
            {
                mCoolTimeCoverImage.fillAmount = (CoolTime / MaxCoolTime);
                SetCoolNumber();

                // raycastTarget also serves as the enabled flag, so material and raycast are
                // written only when the state actually changes.
                if (Btn_Skill.GetComponent<Image>().raycastTarget)
                {
                    Btn_Skill.GetComponent<Image>().material = mGrayScaleMat;
                    Btn_Skill.GetComponent<Image>().raycastTarget = false;
                }
                return;
            }

            // The button is disabled when the first weapon slot entry is empty, when isMPAvailable
            // is false, or when a non-repeatable skill is still in use. Otherwise it is
            // re-enabled.
            if (PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic[EQUIPPARTS.무기][0] == null)
            {
                if (Btn_Skill.GetComponent<Image>().raycastTarget)
                {
                    Btn_Skill.GetComponent<Image>().material = mGrayScaleMat;
                    Btn_Skill.GetComponent<Image>().raycastTarget = false;
                }
            }
            else
            {
                if (!mSkillPrefab.isMPAvailable())
                {
                    if (Btn_Skill.GetComponent<Image>().raycastTarget)
                    {
                        Btn_Skill.GetComponent<Image>().material = mGrayScaleMat;
                        Btn_Skill.GetComponent<Image>().raycastTarget = false;
                    }
                }
                else
                {
                    if (!mSkillPrefab.mSkillInfo.isAllowRepeat)
                    {
                        if (PlayerManager.getInstance().mSkillManager.isSkillUsing[mSkillPrefab.mSkillInfo.SkillName])
                        {
                            if (Btn_Skill.GetComponent<Image>().raycastTarget)
                            {
                                Btn_Skill.GetComponent<Image>().material = mGrayScaleMat;
                                Btn_Skill.GetComponent<Image>().raycastTarget = false;
                            }
                        }
                        else
                        {
                            if (Btn_Skill.GetComponent<Image>().raycastTarget == false)
                            {
                                Btn_Skill.GetComponent<Image>().material = null;
                                Btn_Skill.GetComponent<Image>().raycastTarget = true;
                            }
                        }
                    }
                    else
                    {
                        if (Btn_Skill.GetComponent<Image>().raycastTarget == false)
                        {
                            Btn_Skill.GetComponent<Image>().material = null;
                            Btn_Skill.GetComponent<Image>().raycastTarget = true;
                        }
                    }
                }
            }

            // Once the cooldown is over, the cover is cleared and SetCoolNumber hides the label.
            mCoolTimeCoverImage.fillAmount = 0.0f;
            SetCoolNumber();
        }
    }

    public void SkillTrigger(MoveColliderChecker player)
    {
        if (mSkillPrefab == null)
            return;

        isPush = false;
        string SkillName = mSkillPrefab.mSkillInfo.SkillName;

        NeedState = mSkillPrefab.SetStartAnimation(player);

        // If Greatsacrifice is already active, no new instance is made. When ReiterationSkill
        // returns true, the cooldown restarts with the stored MaxCoolTime and the label shows the
        // active icon's GetCoolTime.
        if (SkillName.CompareTo("Greatsacrifice") == 0)
        {
            if (PlayerManager.getInstance().mSkillManager.ActPassiveList_Icon.ContainsKey(SkillName))
            {
                if (PlayerManager.getInstance().mSkillManager.ActPassiveList_Icon[SkillName].ReiterationSkill())
                {
                    PlayerManager.getInstance().mSkillManager.SkillCoolTime[SkillName] = MaxCoolTime;
                    PlayerManager.getInstance().mSkillManager.SkillMaxCoolTime[SkillName] = MaxCoolTime;
                    CoolTime = (float)PlayerManager.getInstance().mSkillManager.ActPassiveList_Icon[SkillName].GetCoolTime();
                    SetCoolNumber();
                }
                return;
            }
        }

        // The copy is registered with ObjectManager and initialised before its cooldown is read.
        // Both cooldown dictionaries are then set to that value.
        SkillBase tSkillPrefab = GameObject.Instantiate(mSkillPrefab) as SkillBase;
        ObjectManager.instance.AddSkill(tSkillPrefab.transform ,tSkillPrefab.mSkillInfo.RetainType);
        tSkillPrefab.Init();
        MaxCoolTime = (float)tSkillPrefab.GetCoolTime();
        PlayerManager.getInstance().mSkillManager.SkillCoolTime[SkillName] = MaxCoolTime;
        PlayerManager.getInstance().mSkillManager.SkillMaxCoolTime[SkillName] = MaxCoolTime;
        CoolTime = MaxCoolTime;
        SetCoolNumber();
    }

    public void SetSkill(string _name)
    {
        // "#blank" clears the slot, resets the cooldown and the cover, hides the passive effect
        // and restores the default button sprite.
        if (_name.CompareTo("#blank") == 0)
        {
            mSkillPrefab = null;
            transform.GetComponent<Image>().sprite = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("UI/ui_skillbutton");
            CoolTime = 0.0f;
            MaxCoolTime = 0.0f;
            mCoolTimeCoverImage.fillAmount = 0.0f;
            PassiveEffectObject.gameObject.SetActive(false);
            SetCoolNumber();
            mCurrentSkillName = _name;
        }
        else
        {
            // The prefab loads from the path "Skills/<name>". CoolTime is taken from the skill
            // manager, so a cooldown already running carries over into the slot.
            mSkillPrefab = Torus.AssetsLoader.getInstance().LoadAsset<SkillBase>(string.Format("Skills/{0}", _name));
            if (mSkillPrefab.mSkillInfo.SkillType == SKILLTYPE.SKILLTYPE_PASSIVE)
            {
                PassiveEffectObject.gameObject.SetActive(true);
            }
            else
            {
                PassiveEffectObject.gameObject.SetActive(false);
            }
            CoolTime = PlayerManager.getInstance().mSkillManager.SkillCoolTime[mSkillPrefab.mSkillInfo.SkillName];
            transform.GetComponent<Image>().sprite = mSkillPrefab.mSkillInfo.Icon;
            mCurrentSkillName = _name;
        }
    }

    void SetCoolNumber()
    {
        // Rounds up, so 2.1 s shows 3. The label is touched only when this value changes. Because
        // prevCool starts at 0, a cooldown of 0 before any other value leaves the label as it was.
        var result = Mathf.CeilToInt(CoolTime);
        if (prevCool != result)
        {
            prevCool = result;
        }
        else
        {
            return;
        }

        if (CoolTime > 0)
        {
            if (mCoolNumberText.gameObject.activeInHierarchy == false)
                mCoolNumberText.gameObject.SetActive(true);

            mCoolNumberText.text = string.Format("{0}", result);
        }
        else
        {
            if (mCoolNumberText.gameObject.activeInHierarchy == true)
                mCoolNumberText.gameObject.SetActive(false);
        }
    }

    void PushAnim(PointerEventData e)
    {
        if (mSkillPrefab == null)
            return;

        // Passive skills get no press movement and never set isPush.
        if (mSkillPrefab.mSkillInfo.SkillType == SKILLTYPE.SKILLTYPE_PASSIVE)
            return;

        isPush = true;
        // Moves the button 5 units down and sets z to 0.
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(OriginPos.x, OriginPos.y - 5.0f, 0.0f);
    }

    void PopAnim(PointerEventData e)
    {
        if (mSkillPrefab == null)
            return;

        if (mSkillPrefab.mSkillInfo.SkillType == SKILLTYPE.SKILLTYPE_PASSIVE)
            return;

        isPush = false;
        GetComponent<RectTransform>().anchoredPosition3D = OriginPos;
    }
}
