/*
 * Runs a panel that rerolls the special options of one equipment item while drawing from a
 * separate 재부여기 item stack. Init must run first: it stores InventoryUIManager's current slot as
 * 재부여기Slot, clears the preview, sets the active UI to 특수옵션재부여기 and moves the player inventory
 * under mItemListParent. SetItem then loads a chosen slot and sets whether the button is usable.
 * SetTransducer calls ChangeSpecialStat, saves the slot and redraws. SetSpecDescription fills both
 * text columns through the shared _setspecbuilder, whose current length the Get…Value helpers read
 * to decide on a leading line break. The close button undoes Init and returns the inventory to
 * InventoryParents[0].
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake stores this component in the static instance field, so if more than one copy wakes, the
/// last one to run Awake is the one other code reaches.
/// </summary>
public class Inventory_특수옵션재부여기: MonoBehaviour
{

    /// <summary>
    /// Taken from the same GameObject in Awake; SetTransducer plays clip 0 on it only when a reroll
    /// actually happens.
    /// </summary>
    private SoundClipBehaviour mSoundClipBehaviour;

    public static Inventory_특수옵션재부여기 instance;
    /// <summary>
    /// The close listener deactivates this root. Init never activates it, so showing the panel has
    /// to happen outside these methods.
    /// </summary>
    [SerializeField] public GameObject mChild;
    /// <summary>
    /// Init reparents the shared player inventory under this transform so it shows inside the
    /// panel; closing moves it back to InventoryParents[0].
    /// </summary>
    [SerializeField] public Transform mItemListParent;

    /// <summary>
    /// The slot whose item gets rerolled. It is null after Init and after closing, and
    /// SetTransducer does nothing beyond the button sound while it is null.
    /// </summary>
    private InventorySlot mCurrentSlot;

    /// <summary>
    /// These image fields are filled by SetItem and emptied, with their Image components disabled,
    /// by both Init and the close listener.
    /// </summary>
    [SerializeField] public Image mItemImage;
    [SerializeField] public Image mItemImagePanel;

    [SerializeField] public Text mItemDan;
    [SerializeField] public Image mItemReinforce;

    [SerializeField] public Button mTransducerButton;

    /// <summary>
    /// Left column: full stat listing (base, special and legend stats), the unique-option text and
    /// the description.
    /// </summary>
    [SerializeField] public Text Left_ItemTitle;
    [SerializeField] public Text Left_Spec;
    [SerializeField] public Text Left_UniqueOption;
    [SerializeField] public Text Left_Description;

    /// <summary>
    /// Right column: the same title, unique option and description, but only base stats plus a
    /// green block whose number of lines depends on the item tier.
    /// </summary>
    [SerializeField] public Text Right_ItemTitle;
    [SerializeField] public Text Right_Spec;
    [SerializeField] public Text Right_UniqueOption;
    [SerializeField] public Text Right_Description;

    /// <summary>
    /// The slot captured from InventoryUIManager.mCurrentSlot in Init. SetItem and SetTransducer
    /// both call GetItemCount on it, so Init must run before either or they dereference null.
    /// </summary>
    private InventorySlot 재부여기Slot;

    [SerializeField] public Button mCloseBtn;

    /// <summary>
    /// A highlight that SetSelectBox moves onto whichever slot transform it is given; Init and
    /// closing hide it.
    /// </summary>
    [SerializeField] public RectTransform mSelectBox;

    /// <summary>
    /// SetSpecDescription turns off child height control on both groups before rewriting the texts
    /// and turns it back on one frame-end after the texts are set.
    /// </summary>
    [SerializeField] public VerticalLayoutGroup hlg;
    [SerializeField] public VerticalLayoutGroup hlg2;

    /// <summary>
    /// One builder reused for every section. It is created on first use and cleared between
    /// sections, because the stat helpers add a leading "\r\n" only when its Length is above zero.
    /// </summary>
    private StringBuilder _setspecbuilder;

    /// <summary>
    /// Activates the box if hidden, parents it to the target and zeroes its anchored position, so
    /// it sits at the target's anchor reference point whatever its old world position was.
    /// </summary>
    public void SetSelectBox(RectTransform transform)
    {
        if(!mSelectBox.gameObject.activeInHierarchy)
        {
            mSelectBox.gameObject.SetActive(true);
        }
        mSelectBox.transform.SetParent(transform);
        // Zeroing after SetParent matters: SetParent keeps the world position by default, so
        // without this line the box would stay where it was.
        mSelectBox.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        Debug.Log("SelectBox");
    }
    /// <summary>
    /// Sets up the singleton and both button listeners. The listeners are added here once, so Init
    /// can run many times without stacking duplicate handlers.
    /// </summary>
    private void Awake()
    {
        instance = this;

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        mCurrentSlot = null;

        mTransducerButton.onClick.AddListener(SetTransducer);

        // Closing mirrors Init: it clears the same preview fields, hides the select box, and sets
        // mCurrentActiveUI back to INVENTORYUIMANAGER. It then re-shows the player inventory under
        // InventoryParents[0] before deactivating mChild.
        mCloseBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();
            mCurrentSlot = null;

            mItemImage.sprite = null;
            mItemImage.enabled = false;
            mItemImagePanel.sprite = null;
            mItemImagePanel.enabled = false;
            mItemReinforce.sprite = null;
            mItemReinforce.enabled = false;

            mItemDan.text = string.Empty;

            Left_ItemTitle.text = string.Empty;
            Left_Spec.text = string.Empty;
            Left_UniqueOption.text = string.Empty;
            Left_Description.text = string.Empty;

            Right_ItemTitle.text = string.Empty;
            Right_Spec.text = string.Empty;
            Right_UniqueOption.text = string.Empty;
            Right_Description.text = string.Empty;

            if (mSelectBox.gameObject.activeInHierarchy)
            {
                mSelectBox.gameObject.SetActive(false);
            }

            InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.INVENTORYUIMANAGER;

            InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
            InventorySystemManager.instance.mPlayerInventory.transform.SetParent(InventorySystemManager.instance.InventoryParents[0]);

            mChild.SetActive(false);
        });
    }
    private void OnEnable()
    {
    }

    /// <summary>
    /// Rerolls the current item only if a slot is selected, it holds equipment, and its part is
    /// neither 반지 nor 아바타. Any other case returns after the button sound alone. A successful call
    /// mutates the item, saves it, redraws both columns and passes 재부여기Slot to InventoryUIManager.
    /// If that slot's count is then zero or less, the button is disabled.
    /// </summary>
    private void SetTransducer()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        if (mCurrentSlot != null && mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            // The cast relies on every item whose BaseItemType is 장비아이템 being an EquipItemInfo;
            // any other runtime type would throw InvalidCastException here.
            EquipItemInfo equipItemInfo = (EquipItemInfo)mCurrentSlot.GetItem();

            if (equipItemInfo.ItemParts == EQUIPPARTS.반지)
            { return; }
            if (equipItemInfo.ItemParts == EQUIPPARTS.아바타)
            { return; }

            mSoundClipBehaviour.PlaySFX(0);
            // ChangeSpecialStat works on the item object held by the slot, so the save step and
            // the redraw below read the rerolled values from that same object.
            equipItemInfo.ChangeSpecialStat();

            // The index comes from the player inventory's own lookup and is the key SetItemSlot
            // writes the changed slot under, so persistence follows the slot's position in that
            // inventory.
            int mCurrentIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);

            SaveDataManager.instance.SetItemSlot(mCurrentIndex, mCurrentSlot);

            StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));

            // The 재부여기 action runs after the reroll has been saved and redrawn, and the count
            // check right after it sees the count as the action leaves it.
            InventoryUIManager.instance.ActionItem재부여기_RealUse(재부여기Slot);

            if (재부여기Slot.GetItemCount() <= 0)
            {
                mTransducerButton.interactable = false;
                return;
            }
        }
    }


    /// <summary>
    /// Prepares the panel for a new session. The caller must have set
    /// InventoryUIManager.instance.mCurrentSlot to the 재부여기 slot beforehand, because that is read
    /// once here. mTransducerButton.interactable is not reset, so it keeps its last state until
    /// SetItem runs.
    /// </summary>
    public void Init()
    {
        재부여기Slot = InventoryUIManager.instance.mCurrentSlot;

        mCurrentSlot = null;

        mItemImage.sprite = null;
        mItemImage.enabled = false;
        mItemImagePanel.sprite = null;
        mItemImagePanel.enabled = false;
        mItemReinforce.sprite = null;
        mItemReinforce.enabled = false;

        mItemDan.text = string.Empty;

        Left_ItemTitle.text = string.Empty;
        Left_Spec.text = string.Empty;
        Left_UniqueOption.text = string.Empty;
        Left_Description.text = string.Empty;

        Right_ItemTitle.text = string.Empty;
        Right_Spec.text = string.Empty;
        Right_UniqueOption.text = string.Empty;
        Right_Description.text = string.Empty;

        if (mSelectBox.gameObject.activeInHierarchy)
        {
            mSelectBox.gameObject.SetActive(false);
        }

        // Marks this panel as the active UI. The close listener restores INVENTORYUIMANAGER, so
        // the two must stay paired.
        InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.특수옵션재부여기;

        InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
        InventorySystemManager.instance.mPlayerInventory.transform.SetParent(mItemListParent);
    }


    /// <summary>
    /// Loads a slot into the preview; slot must not be null. The button is enabled only for
    /// equipment whose part is neither 반지 nor 아바타, and the final check disables it again whenever
    /// 재부여기Slot is empty. Only equipment starts the description coroutine.
    /// </summary>
    public void SetItem(InventorySlot slot)
    {
        mCurrentSlot = slot;

        mItemImage.enabled = true;
        mItemImage.sprite = mCurrentSlot.m_MainSpr;

        mItemImagePanel.enabled = true;
        // m_ItemPanel is used directly as an index into m_ItemPanelSprites, so it must be within
        // that array's bounds.
        mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[mCurrentSlot.m_ItemPanel];

        // Reinforce levels are 1-based against a 0-based sprite array: level 3 shows
        // m_ItemReinforceSprites[2], and a level of 0 or less hides the overlay.
        if (mCurrentSlot.m_ItemReinforce > 0)
        {
            mItemReinforce.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[mCurrentSlot.m_ItemReinforce - 1];
            mItemReinforce.enabled = true;
        }
        else
        {
            mItemReinforce.sprite = null;
            mItemReinforce.enabled = false;
        }
        mItemDan.text = mCurrentSlot.m_ItemDan;

        if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo equipItemInfo = (EquipItemInfo)mCurrentSlot.GetItem();

            if (equipItemInfo.ItemParts == EQUIPPARTS.반지)
            {
                mTransducerButton.interactable = false;
            }
            else if (equipItemInfo.ItemParts == EQUIPPARTS.아바타)
            {
                mTransducerButton.interactable = false;
            }
            else
            {
                mTransducerButton.interactable = true;
            }
            StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));
        }
        else
        {
            mTransducerButton.interactable = false;
        }

        // This runs after the part checks, so an empty 재부여기 stack overrides any earlier true.
        if (재부여기Slot.GetItemCount() <= 0)
        {
            mTransducerButton.interactable = false;
        }
    }


    /// <summary>
    /// Rebuilds both text columns for infos. It waits for end of frame before writing, and again
    /// before giving height control back to the layout groups. Non-equipment items clear all eight
    /// texts. Each section is built in _setspecbuilder and copied out, with the builder cleared in
    /// between so the helpers' line-break test starts fresh.
    /// </summary>
    public IEnumerator SetSpecDescription(BaseItem infos)
    {
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;
        hlg2.childForceExpandHeight = false;
        hlg2.childControlHeight = false;

        yield return new WaitForEndOfFrame();

        // After the first run the builder is reused; clearing it here keeps the first stat line
        // from getting a stray leading break.
        if (_setspecbuilder == null)
        {
            _setspecbuilder = new StringBuilder();
        }
        else
        {
            _setspecbuilder.Remove(0, _setspecbuilder.Length);
        }

        if (infos.BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo equipItemInfo = (EquipItemInfo)infos;

            // Indexed by (int)ItemType, so the six entries cover ItemType values 0 through 5 and
            // pick the title colour tag.
            string[] titleColor = { "#ffffff", "#4368cf", "#4ae031", "#ef9a06", "#ed14bd", "#ef9a06" };
            string itemKind = string.Empty;
            string colorEnd = "</color>";
            string reinforceString = string.Empty;
            string TitleText = string.Empty;
            string UOText;
            string BlankColorText = "<color=\"#00e100\">??</color>";
            string LeftSpec = string.Empty;
            string RightSpec = string.Empty;
            string UniqueOption = string.Empty;
            string LeftDescription = string.Empty;

            // For example, Reinforce 3 produces " (+3)" after the name; 0 adds nothing.
            if (equipItemInfo.Reinforce > 0)
            {
                reinforceString = string.Format(" (+{0})", equipItemInfo.Reinforce);
            }

            itemKind = string.Format("<color=\"{0}\">", titleColor[(int)equipItemInfo.ItemType]);

            // Keeps only the text after the first " - ": a name "A - B" shows as "B". The +3 skips
            // the three-character separator.
            if (equipItemInfo.ItemName.IndexOf(" - ") != -1)
            {
                string newName = equipItemInfo.ItemName.Substring(equipItemInfo.ItemName.IndexOf(" - ") + 3);
                TitleText = string.Format("{0}{1}{2}{3}", itemKind, newName, reinforceString, colorEnd);
            }
            else
            {
                TitleText = string.Format("{0}{1}{2}{3}", itemKind, equipItemInfo.ItemName, reinforceString, colorEnd);
            }

            // The first three base stats go through the _Base helper, which splits off the
            // reinforcement part. ATK 25 with reinforcement 5 appears as "공격력 : 20.0" followed by
            // a grey "(+5.0)".
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", equipItemInfo.BaseStatsResult.ATK, equipItemInfo.BaseOptions_ReinforceResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", equipItemInfo.BaseStatsResult.DEF, equipItemInfo.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", equipItemInfo.BaseStatsResult.MagicDEF, equipItemInfo.BaseOptions_ReinforceResult.MagicDEF));
            // A positive weapon speed always adds a line break, even when the builder is still
            // empty. A label follows only for the exact values 1, 1.2, 1.5, 1.8 and 2.2; any other
            // positive value leaves the break with no label.
            if (equipItemInfo.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();
                if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1)
                {
                    _setspecbuilder.Append("매우느린 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.2)
                {
                    _setspecbuilder.Append("느린 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.5)
                {
                    _setspecbuilder.Append("보통 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.8)
                {
                    _setspecbuilder.Append("빠른 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 2.2)
                {
                    _setspecbuilder.Append("매우빠른 공격속도");
                }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", equipItemInfo.BaseStatsResult.StumblePower, equipItemInfo.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", equipItemInfo.BaseStatsResult.Weight));
            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", equipItemInfo.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", equipItemInfo.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", equipItemInfo.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", equipItemInfo.BaseStatsResult.RecoveryHPPerDan_Rate));

            // Special stats and then legend stats follow the base stats in one list, so a label
            // such as 공격력 can appear once per source. The true flag adds a percent sign.
            _setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.SpecialStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.SpecialStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.SpecialStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.SpecialStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.SpecialStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", equipItemInfo.SpecialStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", equipItemInfo.SpecialStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", equipItemInfo.SpecialStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", equipItemInfo.SpecialStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", equipItemInfo.SpecialStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", equipItemInfo.SpecialStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", equipItemInfo.SpecialStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", equipItemInfo.SpecialStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", equipItemInfo.SpecialStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", equipItemInfo.SpecialStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", equipItemInfo.SpecialStatsResult.MoveSpeedRate, true));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.SpecialStatsResult.ATKSpeedRate, true));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.LegendStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.LegendStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.LegendStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.LegendStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.LegendStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.LegendStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", equipItemInfo.LegendStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", equipItemInfo.LegendStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", equipItemInfo.LegendStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", equipItemInfo.LegendStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", equipItemInfo.LegendStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", equipItemInfo.LegendStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", equipItemInfo.LegendStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", equipItemInfo.LegendStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", equipItemInfo.LegendStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", equipItemInfo.LegendStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", equipItemInfo.LegendStatsResult.DrainHPperHit));
            _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", equipItemInfo.LegendStatsResult.DrainMPperHit));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", equipItemInfo.LegendStatsResult.DrainSPperHit));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.LegendStatsResult.ATKSpeedRate, true));

            // Text shorter than two characters, such as a lone one-character line break from the
            // weapon-speed branch, is shown as empty.
            if (_setspecbuilder.Length < 2)
            {
                LeftSpec = string.Empty;
            }
            else
            {
                LeftSpec = _setspecbuilder.ToString();
            }
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // Gathers the random-rate values of each part's main base stats. 투구 contributes DEF
            // and MagicDEF, 무기 ATK, 팔찌 and 아뮬렛 MagicDEF, the other armour parts DEF. 반지 and any
            // unlisted part contribute nothing, so they get no grade text.
            EQUIPPARTS mParts = equipItemInfo.ItemParts;
            List<double> mBaseRanodomList = new List<double>();
            switch (mParts)
            {
                case EQUIPPARTS.투구:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.DEF);
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.상의:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.하의:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.신발:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.장갑:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.팔찌:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.아뮬렛:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.무기:
                    mBaseRanodomList.Add(equipItemInfo.BaseStatsRandomRate.ATK);
                    break;
                case EQUIPPARTS.반지:
                    break;
            }
            // The average picks a grade: exactly 0 is 최상급, [-5,0) 상급, [-10,-5) 중급, [-15,-10) 하급,
            // [-20,-15) 최하급. Averages above 0 or below -20 append nothing. Example: 투구 with DEF -4
            // and MagicDEF -8 averages -6, giving 중급.
            double basedefault = 0;
            string[] basequalitycolor = { "#ef9a06", "#ba934f", "#cdc7ba", "#809294", "#51676b" };
            if (mBaseRanodomList.Count > 0)
            {
                for (int i = 0; i < mBaseRanodomList.Count; i++)
                {
                    basedefault += mBaseRanodomList[i];
                }
                basedefault = basedefault / mBaseRanodomList.Count;

                if (basedefault == 0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", basequalitycolor[0], "최상급", colorEnd);
                }
                else if (basedefault < 0 && basedefault >= -5)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", basequalitycolor[1], "상급", colorEnd);
                }
                else if (basedefault < -5 && basedefault >= -10)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", basequalitycolor[2], "중급", colorEnd);
                }
                else if (basedefault < -10 && basedefault >= -15)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", basequalitycolor[3], "하급", colorEnd);
                }
                else if (basedefault < -15 && basedefault >= -20)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", basequalitycolor[4], "최하급", colorEnd);
                }
            }
            UOText = _setspecbuilder.ToString();
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // A non-empty unique-option description shows in one of two ways. When the
            // UniqueOption string starts with "$", the ExtraLegendStatsResult values are listed
            // instead of the description text; otherwise the description is shown as is.
            if (equipItemInfo.UniqueOption.UniqueOption_Description.Length > 0)
            {
                if (equipItemInfo.UniqueOption.UniqueOption.IndexOf("$") == 0)
                {
                    // Clearing here makes the first extra stat line start without a leading break.
                    _setspecbuilder.Remove(0, _setspecbuilder.Length);

                    _setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.ExtraLegendStatsResult.STR));
                    _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.ExtraLegendStatsResult.VIT));
                    _setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.ExtraLegendStatsResult.DEX));
                    _setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.ExtraLegendStatsResult.EVA));
                    _setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.ExtraLegendStatsResult.ACC));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.ExtraLegendStatsResult.CriticalChance, true));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", equipItemInfo.ExtraLegendStatsResult.CriticalDamage));
                    _setspecbuilder.Append(GetLeftStatValue("방어력 : ", equipItemInfo.ExtraLegendStatsResult.DEF));
                    _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", equipItemInfo.ExtraLegendStatsResult.MagicDEF));
                    _setspecbuilder.Append(GetLeftStatValue("체력 : ", equipItemInfo.ExtraLegendStatsResult.HP));
                    _setspecbuilder.Append(GetLeftStatValue("마나 : ", equipItemInfo.ExtraLegendStatsResult.MP));
                    _setspecbuilder.Append(GetLeftStatValue("공격력 : ", equipItemInfo.ExtraLegendStatsResult.ATK));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", equipItemInfo.ExtraLegendStatsResult.SP));
                    _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", equipItemInfo.ExtraLegendStatsResult.RecoveryMP));
                    _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", equipItemInfo.ExtraLegendStatsResult.RecoveryHP));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", equipItemInfo.ExtraLegendStatsResult.RecoverySP));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", equipItemInfo.ExtraLegendStatsResult.DrainHPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", equipItemInfo.ExtraLegendStatsResult.DrainMPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", equipItemInfo.ExtraLegendStatsResult.DrainSPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.ExtraLegendStatsResult.ATKSpeedRate, true));

                    UniqueOption = _setspecbuilder.ToString();
                }
                else
                {
                    UniqueOption = equipItemInfo.UniqueOption.UniqueOption_Description;
                }
            }
            else
            {
                UniqueOption = string.Empty;
            }
            LeftDescription = equipItemInfo.Description;

            // The left column is written before the right column's text is built, because the
            // builder is reused for the right column below.
            Left_ItemTitle.text = TitleText;
            Left_Spec.text = LeftSpec;
            Left_UniqueOption.text = UniqueOption;
            Left_Description.text = LeftDescription;


            // The right column repeats the base-stat block exactly as on the left, leaving out
            // special and legend stats.
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", equipItemInfo.BaseStatsResult.ATK, equipItemInfo.BaseOptions_ReinforceResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", equipItemInfo.BaseStatsResult.DEF, equipItemInfo.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", equipItemInfo.BaseStatsResult.MagicDEF, equipItemInfo.BaseOptions_ReinforceResult.MagicDEF));
            if (equipItemInfo.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();
                if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1)
                {
                    _setspecbuilder.Append("매우느린 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.2)
                {
                    _setspecbuilder.Append("느린 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.5)
                {
                    _setspecbuilder.Append("보통 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.8)
                {
                    _setspecbuilder.Append("빠른 공격속도");
                }
                else if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 2.2)
                {
                    _setspecbuilder.Append("매우빠른 공격속도");
                }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", equipItemInfo.BaseStatsResult.StumblePower, equipItemInfo.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", equipItemInfo.BaseStatsResult.Weight));
            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", equipItemInfo.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", equipItemInfo.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", equipItemInfo.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", equipItemInfo.BaseStatsResult.RecoveryHPPerDan_Rate));

            // Adds a green block with one "??" line per tier step: 고급 1, 레어 2, 유니크 3, 레전드 4. Any
            // other ItemType leaves only the opening and closing colour tags.
            _setspecbuilder.AppendLine();
            _setspecbuilder.Append("<color=\"#00e100\">");

            if (equipItemInfo.ItemType == EQUIPITEMTYPE.고급아이템)
            {
                _setspecbuilder.Append("??");
            }
            else if (equipItemInfo.ItemType == EQUIPITEMTYPE.레어아이템)
            {
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
            }
            else if (equipItemInfo.ItemType == EQUIPITEMTYPE.유니크아이템)
            {
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
            }
            else if (equipItemInfo.ItemType == EQUIPITEMTYPE.레전드아이템)
            {
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
                _setspecbuilder.AppendLine();
                _setspecbuilder.Append("??");
            }

            _setspecbuilder.Append("</color>");

            if (_setspecbuilder.Length < 2)
            {
                RightSpec = string.Empty;
            }
            else
            {
                RightSpec = _setspecbuilder.ToString();
            }

            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // Title, unique-option text and description are shared with the left column, so both
            // columns differ only in their spec text.
            Right_ItemTitle.text = TitleText;
            Right_Spec.text = RightSpec;
            Right_UniqueOption.text = UniqueOption;
            Right_Description.text = LeftDescription;
        }
        else
        {
            // Non-equipment items blank both columns instead of leaving the previous item's text.
            Left_ItemTitle.text = string.Empty;
            Left_Spec.text = string.Empty;
            Left_UniqueOption.text = string.Empty;
            Left_Description.text = string.Empty;

            Right_ItemTitle.text = string.Empty;
            Right_Spec.text = string.Empty;
            Right_UniqueOption.text = string.Empty;
            Right_Description.text = string.Empty;
        }

        // Height control returns only after another end of frame, so the layout groups pick up the
        // new text sizes with control restored.
        yield return new WaitForEndOfFrame();

        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
        hlg2.childForceExpandHeight = true;
        hlg2.childControlHeight = true;
        yield break;
    }


    /// <summary>
    /// Returns one base-stat line, or empty when value is 0.001 or below, so zero and negative
    /// stats are hidden. The decimal count is F2, or F1 when the F2 text ends in 0 (12.34 stays
    /// "12.34", 12.5 becomes "12.5", 12 becomes "12.0"). With reinforce above 0, it shows value
    /// minus reinforce, then "(+reinforce)" in grey, both using the format chosen from value.
    /// </summary>
    string GetLeftStatValue_Base(string title, double value, double reinforce)
    {
        if (value > 0.001)
        {
            string ip = "F2";

            if (value.ToString(ip).Substring(value.ToString(ip).Length - 1).CompareTo("0") == 0)
            {
                ip = "F1";
            }

            // The caller passes this result to Append, so Length is read before the line is added.
            // A non-empty builder means a line already exists, and this one gets a "\r\n" prefix.
            if (_setspecbuilder.Length > 0)
            {
                if (reinforce > 0)
                {
                    return string.Format("\r\n{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(ip), reinforce.ToString(ip));
                }
                return string.Format("\r\n{0}{1}", title, value.ToString(ip));
            }
            else
            {
                if (reinforce > 0)
                {
                    return string.Format("{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(ip), reinforce.ToString(ip));
                }
                return string.Format("{0}{1}", title, value.ToString(ip));
            }
        }
        else
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Same threshold and line-break rule as the other helpers, but it prints the title followed by
    /// "??" in green rather than the number.
    /// </summary>
    string GetLeftStatValue_Unknown(string title, double value)
    {
        if (value > 0.001)
        {
            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n<color=\"#00e100\">{0}{1}</color>", title, "??");
            }
            else
            {
                return string.Format("<color=\"#00e100\">{0}{1}</color>", title, "??");
            }
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Formats one stat line with the same 0.001 threshold, F2/F1 choice and "\r\n" prefix rule as
    /// the _Base helper. When isPercent is true it appends "%": CriticalChance 3.25 gives "치명타 확률 :
    /// 3.25%", and 3.2 gives "3.2%".
    /// </summary>
    string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        if (value > 0.001)
        {
            string calcString = string.Empty;
            if (isPercent)
            {
                calcString = "%";
            }
            string ip = "F2";

            if (value.ToString(ip).Substring(value.ToString(ip).Length - 1).CompareTo("0") == 0)
            {
                ip = "F1";
            }

            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n{0}{1}{2}", title, value.ToString(ip), calcString);
            }
            else
            {
                return string.Format("{0}{1}{2}", title, value.ToString(ip), calcString);
            }
        }
        else
        {
            return string.Empty;
        }
    }
}
