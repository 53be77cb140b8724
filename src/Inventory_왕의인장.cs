/*
 * Drives a panel where one equipment item from the player's inventory is re-rolled with a
 * consumable held in a separate slot. Init must run first: it stores that consumable slot from
 * InventoryUIManager, clears the panel and moves the player inventory under this panel's list.
 * SetItem then shows the chosen item and decides whether the re-roll button is usable.
 * SetTransducer calls ChangeBaseStatMax on the item, saves its slot, uses up one consumable and
 * redraws. SetSpecDescription fills two text columns, current stats on the left and a preview on
 * the right, through one shared StringBuilder whose length the GetLeftStatValue helpers read to
 * pick line separators.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// #Inventory #UI 왕의인장(재분배)
/// </summary>
public class Inventory_왕의인장 : MonoBehaviour
{
    /// <summary>
    /// Taken from this GameObject in Awake; SFX index 0 plays only when a re-roll actually goes
    /// ahead in SetTransducer.
    /// </summary>
    SoundClipBehaviour mSoundClipBehaviour = null;

    /// <summary>
    /// Assigned in Awake, so whichever instance wakes last is the one other code reaches.
    /// </summary>
    public static Inventory_왕의인장 instance;

    /// <summary>
    /// Root of the visible panel; the close button hides it after handing the player inventory
    /// back.
    /// </summary>
    public GameObject mChild;
    /// <summary>
    /// Init reparents the player inventory here; the close button moves it back to
    /// InventoryParents[0].
    /// </summary>
    public Transform mItemListParent;

    /// <summary>
    /// Slot whose item is on display; null after Init and after closing, so SetTransducer does
    /// nothing until SetItem has run.
    /// </summary>
    InventorySlot mCurrentSlot;

    // 슬롯에 담을 수 있는 아이템 설명과 아이템 아이콘
    [Header("InventoryUI Image And Text")]
    public Image mItemImage;
    /// <summary>
    /// Shows the frame sprite picked from InventorySystemManager.m_ItemPanelSprites by the slot's
    /// m_ItemPanel index.
    /// </summary>
    public Image mItemImagePanel;
    public Text mItemDan;
    /// <summary>
    /// Reinforcement badge; hidden with a null sprite whenever the slot's reinforcement is 0 or
    /// less.
    /// </summary>
    public Image mItemReinforce;

    /// <summary>
    /// SetItem, SetTransducer and SetSpecDescription all set its interactable flag, and the
    /// coroutine runs a frame later, so its check can override the others.
    /// </summary>
    public Button mTransducerButton = null;  // 변환기 버튼

    /// <summary>
    /// Left column shows the item exactly as it is now.
    /// </summary>
    [Header("Inventory Left Item Information")]
    public Text Left_ItemTitle;
    public Text Left_Quality;
    public Text Left_Spec;
    public Text Left_UniqueOption;
    public Text Left_Description;

    /// <summary>
    /// Right column previews the result: attack, defense and magic defense come from a maxed copy,
    /// every other line repeats the current values.
    /// </summary>
    [Header("Inventory Right Item Information")]
    public Text Right_ItemTitle;
    public Text Right_Quality;
    public Text Right_Spec;
    public Text Right_UniqueOption;
    public Text Right_Description;

    /// <summary>
    /// Consumable slot captured in Init from InventoryUIManager's current slot; its count gates the
    /// button and one unit is used per re-roll.
    /// </summary>
    InventorySlot 재부여기Slot;

    [Space(10)]
    public Button mCloseBtn;
    /// <summary>
    /// Highlight that SetSelectBox moves onto a chosen slot; Init and the close button hide it.
    /// </summary>
    public RectTransform mSelectBox;

    /// <summary>
    /// Layout groups wrapping the text columns; SetSpecDescription turns their height control off
    /// while the texts are rewritten.
    /// </summary>
    public VerticalLayoutGroup hlg = null;
    public VerticalLayoutGroup hlg2 = null;

    /// <summary>
    /// Shared by SetSpecDescription and the GetLeftStatValue helpers: the helpers read its Length
    /// to decide whether a line break goes first, so it must hold only the section being built.
    /// </summary>
    StringBuilder _setspecbuilder;

    /// <summary>
    /// Shows the highlight if hidden and attaches it to the given RectTransform.
    /// </summary>
    public void SetSelectBox(RectTransform transform)
    {
        if (!mSelectBox.gameObject.activeInHierarchy)
        {
            mSelectBox.gameObject.SetActive(true);
        }
        // Reparent first, then zero the anchored position, so the box sits on the new parent's
        // anchor point whatever offset it had under the old one.
        mSelectBox.transform.SetParent(transform);
        mSelectBox.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        Debug.Log("SelectBox");
    }

    private void Awake()
    {
        // Singleton and sound component are set up here, before any button can fire.
        instance = this;
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        mCurrentSlot = null;

        // The re-roll button runs SetTransducer on every click.
        mTransducerButton.onClick.AddListener(SetTransducer);
        // Closing resets the panel the same way Init does, then returns control and the player
        // inventory to the main inventory UI.
        mCloseBtn.onClick.AddListener(()=> {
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
            Left_Quality.text = string.Empty;
            Left_Spec.text = string.Empty;
            Left_UniqueOption.text = string.Empty;
            Left_Description.text = string.Empty;

            Right_ItemTitle.text = string.Empty;
            Right_Quality.text = string.Empty;
            Right_Spec.text = string.Empty;
            Right_UniqueOption.text = string.Empty;
            Right_Description.text = string.Empty;

            if (mSelectBox.gameObject.activeInHierarchy)
            {
                mSelectBox.gameObject.SetActive(false);
            }

            // Order matters: the active UI is switched back and the inventory shown and moved to
            // InventoryParents[0] before this panel hides itself.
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
    /// 왕의인장 재분배 
    /// </summary>
    private void SetTransducer()
    {
        // The button sound plays on every click, even when the guards below make the click do
        // nothing.
        SoundManager.instance.PlayDefaultBtnSound();

        // Needs a displayed slot holding an equipment item; the cast below relies on this type
        // check.
        if (mCurrentSlot != null && mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo itemInfo = (EquipItemInfo)mCurrentSlot.GetItem();

            // Rings and avatars are refused here as well as in SetItem, so a button left enabled
            // cannot re-roll them.
            if (itemInfo.ItemParts == EQUIPPARTS.반지 || itemInfo.ItemParts == EQUIPPARTS.아바타)
            {
                return;
            }
            
            mSoundClipBehaviour.PlaySFX(0);

            // ChangeBaseStatMax changes the item in place; the save that follows writes the
            // changed item.
            itemInfo.ChangeBaseStatMax();

            // The save is keyed by the slot's position in the player inventory, looked up each
            // time.
            int slotIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
            SaveDataManager.instance.SetItemSlot(slotIndex, mCurrentSlot);
            // Redraws both columns; the coroutine waits a frame and its quality check can then
            // disable the button.
            StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));

            // The consumable is used only after the stat change and save have gone through.
            InventoryUIManager.instance.ActionItem재부여기_RealUse(재부여기Slot);

            // Once the last consumable is spent, further clicks are blocked.
            if (재부여기Slot.GetItemCount() <= 0)
            {
                mTransducerButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Must run before SetItem or SetTransducer: both read 재부여기Slot, which is set only here.
    /// </summary>
    public void Init()
    {
        // Whatever slot InventoryUIManager has selected at this moment becomes the consumable
        // source for the whole session.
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
        Left_Quality.text = string.Empty;
        Left_Spec.text = string.Empty;
        Left_UniqueOption.text = string.Empty;
        Left_Description.text = string.Empty;

        Right_ItemTitle.text = string.Empty;
        Right_Quality.text = string.Empty;
        Right_Spec.text = string.Empty;
        Right_UniqueOption.text = string.Empty;
        Right_Description.text = string.Empty;

        if (mSelectBox.gameObject.activeInHierarchy)
        {
            mSelectBox.gameObject.SetActive(false);
        }

        // Marks this panel as the active UI and puts the player inventory inside it so the player
        // can pick an item.
        InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.왕의인장;
        InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
        InventorySystemManager.instance.mPlayerInventory.transform.SetParent(mItemListParent);
    }

    /// <summary>
    /// 왕의인장 슬롯에 장비 장착
    /// </summary>
    public void SetItem(InventorySlot slot)
    {
        // Shows the slot's icon, frame, reinforcement badge and grade text, then sets the button
        // and starts the description coroutine.
        mCurrentSlot = slot;
        mItemImage.enabled = true;
        mItemImage.sprite = mCurrentSlot.m_MainSpr;
        mItemImagePanel.enabled = true;
        // m_ItemPanel must be a valid index into m_ItemPanelSprites.
        mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[mCurrentSlot.m_ItemPanel];

        // Badge sprites are indexed from 0, so reinforcement 3 shows m_ItemReinforceSprites[2].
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

        // Only equipment gets a description; any other item type just disables the button and
        // leaves the texts as they were.
        if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo itemInfo = (EquipItemInfo)mCurrentSlot.GetItem();

            if (itemInfo.ItemParts == EQUIPPARTS.반지)
            {
                mTransducerButton.interactable = false;
            }
            else if (itemInfo.ItemParts == EQUIPPARTS.아바타)
            {
                mTransducerButton.interactable = false;
            }
            else
            {
                // Enabled here, but SetSpecDescription may disable it a frame later when the
                // quality reads 최상급, and the count check below may disable it now.
                mTransducerButton.interactable = true;
            }

            StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));
        }
        else
        {
            mTransducerButton.interactable = false;
        }

        // With no consumable left, the button stays disabled whatever the item is.
        if (재부여기Slot.GetItemCount() <= 0)
        {
            mTransducerButton.interactable = false;
        }
    }

    /// <summary>
    /// Coroutine that rebuilds both columns for the given item, wrapping the text update between
    /// two end-of-frame waits.
    /// </summary>
    public IEnumerator SetSpecDescription(BaseItem infos)
    {
        // Height control stays off across the text update and is given back only after the second
        // end-of-frame wait.
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;

        hlg2.childForceExpandHeight = false;
        hlg2.childControlHeight = false;

        yield return new WaitForEndOfFrame();

        // The builder is created once and emptied on later calls, so each call starts with length
        // 0.
        if (_setspecbuilder == null)
            _setspecbuilder = new StringBuilder();
        else
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

        if (infos.BaseItemType == BASEITEMTYPE.장비아이템)
        {
            EquipItemInfo slotinfo = (EquipItemInfo)infos;

            // 아이템 등급별 이름 컬러
            string[] itemTypeColors = { "#ffffff", "#4368cf", "#4ae031", "#ef9a06", "#ed14bd", "#ef9a06" };

            string tempcolor = string.Empty;
            string colorend = "</color>";
            string reinforce_str = string.Empty;

            string _itemname = string.Empty;
            // The preview column always shows the top quality label, whatever the item's current
            // quality.
            string _right_quality = "<color=\"#ef9a06\">최상급</color>";
            if (slotinfo.Reinforce > 0)
            {
                // Reinforcement 3 gives the suffix " (+3)", placed inside the colour tag after the
                // name.
                reinforce_str = string.Format(" (+{0})", slotinfo.Reinforce);
            }
            // ItemType is used as an index into the six-entry colour table, so its value must lie
            // between 0 and 5.
            tempcolor = string.Format("<color=\"{0}\">", itemTypeColors[(int)slotinfo.ItemType]);
            // Everything up to and including the first " - " is dropped, so "A - B" is shown as
            // "B".
            if (slotinfo.ItemName.IndexOf(" - ") != -1)
            {
                string _itemname_temp = slotinfo.ItemName.Substring(slotinfo.ItemName.IndexOf(" - ") + 3);
                _itemname = string.Format("{0}{1}{2}{3}", tempcolor, _itemname_temp, reinforce_str, colorend);
            }
            else
            {
                _itemname = string.Format("{0}{1}{2}{3}", tempcolor, slotinfo.ItemName, reinforce_str, colorend);
            }

            // 아이템 스펙
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", slotinfo.BaseStatsResult.ATK, slotinfo.BaseOptions_ReinforceResult.ATK));
            // Each helper returns an empty string for values of 0.001 or less and starts with a
            // line break only when the builder already holds text, so zero stats leave no gaps.
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", slotinfo.BaseStatsResult.DEF, slotinfo.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", slotinfo.BaseStatsResult.MagicDEF, slotinfo.BaseOptions_ReinforceResult.MagicDEF));
            // Only the exact speeds 1, 1.2, 1.5, 1.8 and 2.2 get a label; any other positive speed
            // adds just the line break.
            if (slotinfo.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();
                if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1f) { _setspecbuilder.Append("매우느린 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.2) { _setspecbuilder.Append("느린 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.5) { _setspecbuilder.Append("보통 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.8) { _setspecbuilder.Append("빠른 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 2.2) { _setspecbuilder.Append("매우빠른 공격속도"); }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", slotinfo.BaseStatsResult.StumblePower, slotinfo.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", slotinfo.BaseStatsResult.Weight));
            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", slotinfo.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.BaseStatsResult.RecoveryHPPerDan_Rate));

            // Special stats follow the base block with no heading; percentage entries pass true to
            // get a "%" suffix.
            _setspecbuilder.Append(GetLeftStatValue("힘 : ", slotinfo.SpecialStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", slotinfo.SpecialStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", slotinfo.SpecialStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", slotinfo.SpecialStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", slotinfo.SpecialStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", slotinfo.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", slotinfo.SpecialStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", slotinfo.SpecialStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", slotinfo.SpecialStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", slotinfo.SpecialStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", slotinfo.SpecialStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", slotinfo.SpecialStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", slotinfo.SpecialStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.SpecialStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.SpecialStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.SpecialStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", slotinfo.SpecialStatsResult.MoveSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.SpecialStatsResult.ATKSpeedRate, true));

            // Legend stats are appended to the same block, so a stat can appear up to three times
            // under the same title.
            _setspecbuilder.Append(GetLeftStatValue("힘 : ", slotinfo.LegendStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", slotinfo.LegendStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", slotinfo.LegendStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", slotinfo.LegendStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", slotinfo.LegendStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", slotinfo.LegendStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", slotinfo.LegendStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", slotinfo.LegendStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", slotinfo.LegendStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", slotinfo.LegendStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", slotinfo.LegendStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", slotinfo.LegendStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", slotinfo.LegendStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.LegendStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.LegendStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.LegendStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", slotinfo.LegendStatsResult.DrainHPperHit));
            _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", slotinfo.LegendStatsResult.DrainMPperHit));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", slotinfo.LegendStatsResult.DrainSPperHit));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.LegendStatsResult.ATKSpeedRate, true));

            string _specvalue = string.Empty;
            // Text shorter than two characters is treated as no spec at all.
            if (_setspecbuilder.Length < 2)
            {
                _specvalue = string.Empty;
            }
            else
            {
                _specvalue = _setspecbuilder.ToString();
            }

            // Emptied so the quality label is built on its own and the length checks start from
            // zero.
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // 품질.
            EQUIPPARTS _curEquipParts = slotinfo.ItemParts;
            // Random rates of the stats that define quality for this part; rings add none, as does
            // any part not listed.
            List<double> _lists = new List<double>();

            // Helmets average DEF and MagicDEF; bracelets and amulets use MagicDEF; weapons use
            // ATK; other listed parts use DEF.
            switch (_curEquipParts)
            {
                case EQUIPPARTS.투구:
                    _lists.Add(slotinfo.BaseStatsRandomRate.DEF);
                    _lists.Add(slotinfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.상의:
                    _lists.Add(slotinfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.하의:
                    _lists.Add(slotinfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.신발:
                    _lists.Add(slotinfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.장갑:
                    _lists.Add(slotinfo.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.팔찌:
                    _lists.Add(slotinfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.아뮬렛:
                    _lists.Add(slotinfo.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.무기:
                    _lists.Add(slotinfo.BaseStatsRandomRate.ATK);
                    break;
                case EQUIPPARTS.반지:
                    break;
            }

            double _qualityvalue = 0d;
            string[] _qualitytyle = { "#ef9a06", "#ba934f", "#cdc7ba", "#809294", "#51676b" };

            // With no rates the quality text stays empty. Example: a helmet with DEF rate -4 and
            // MagicDEF rate -8 averages -6, which falls in the 중급 band.
            if (_lists.Count > 0)
            {
                for(int i = 0; i < _lists.Count; ++i)
                {
                    _qualityvalue += _lists[i];
                }
                _qualityvalue /= (double)_lists.Count;

                // Only an average of exactly 0 is top quality; averages above 0 or below -20 match
                // no band and leave the label empty.
                if (_qualityvalue == 0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _qualitytyle[0], "최상급", colorend);
                }
                else if (_qualityvalue < 0 && _qualityvalue >= -5)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _qualitytyle[1], "상급", colorend);
                }
                else if (_qualityvalue < -5 && _qualityvalue >= -10)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _qualitytyle[2], "중급", colorend);
                }
                else if (_qualityvalue < -10 && _qualityvalue >= -15)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _qualitytyle[3], "하급", colorend);
                }
                else if (_qualityvalue < -15 && _qualityvalue >= -20)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", _qualitytyle[4], "최하급", colorend);
                }
            }
            string _quality = _setspecbuilder.ToString();
            // An item already at top quality cannot be re-rolled, so the button is disabled here,
            // one frame after SetItem or SetTransducer enabled it.
            if (_quality.IndexOf("최상급") != -1)
            {
                mTransducerButton.interactable = false;
            }

            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // 특성 설명
            string _unique_option_value = string.Empty;
            // Items with a description for their unique option get either a stat list or that
            // description; all others show nothing.
            if (slotinfo.UniqueOption.UniqueOption_Description.Length > 0)
            {
                // An option name starting with "$" replaces the description with the extra legend
                // stats, formatted like the spec block.
                if (slotinfo.UniqueOption.UniqueOption.IndexOf("$") == 0)
                {
                    // Cleared again so the first extra stat has no leading line break.
                    _setspecbuilder.Remove(0, _setspecbuilder.Length);
                    _setspecbuilder.Append(GetLeftStatValue("힘 : ", slotinfo.ExtraLegendStatsResult.STR));
                    _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", slotinfo.ExtraLegendStatsResult.VIT));
                    _setspecbuilder.Append(GetLeftStatValue("덱스 : ", slotinfo.ExtraLegendStatsResult.DEX));
                    _setspecbuilder.Append(GetLeftStatValue("회피율 : ", slotinfo.ExtraLegendStatsResult.EVA));
                    _setspecbuilder.Append(GetLeftStatValue("명중율 : ", slotinfo.ExtraLegendStatsResult.ACC));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", slotinfo.ExtraLegendStatsResult.CriticalChance, true));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", slotinfo.ExtraLegendStatsResult.CriticalDamage));
                    _setspecbuilder.Append(GetLeftStatValue("방어력 : ", slotinfo.ExtraLegendStatsResult.DEF));
                    _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", slotinfo.ExtraLegendStatsResult.MagicDEF));
                    _setspecbuilder.Append(GetLeftStatValue("체력 : ", slotinfo.ExtraLegendStatsResult.HP));
                    _setspecbuilder.Append(GetLeftStatValue("마나 : ", slotinfo.ExtraLegendStatsResult.MP));
                    _setspecbuilder.Append(GetLeftStatValue("공격력 : ", slotinfo.ExtraLegendStatsResult.ATK));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", slotinfo.ExtraLegendStatsResult.SP));
                    _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.ExtraLegendStatsResult.RecoveryMP));
                    _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.ExtraLegendStatsResult.RecoveryHP));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.ExtraLegendStatsResult.RecoverySP));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", slotinfo.ExtraLegendStatsResult.DrainHPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", slotinfo.ExtraLegendStatsResult.DrainMPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", slotinfo.ExtraLegendStatsResult.DrainSPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.ExtraLegendStatsResult.ATKSpeedRate, true));

                    _unique_option_value = _setspecbuilder.ToString();
                }
                else
                {
                    // Otherwise the stored description text is shown as it is.
                    _unique_option_value = slotinfo.UniqueOption.UniqueOption_Description;
                }
            }
            else
            {
                _unique_option_value = string.Empty;
            }

            // 아이템 설명
            string _info_description = slotinfo.Description;

            // The left column gets the item as it currently stands.
            Left_ItemTitle.text     = _itemname;
            Left_Quality.text       = _quality;
            Left_Spec.text          = _specvalue;
            Left_UniqueOption.text  = _unique_option_value;
            Left_Description.text   = _info_description;

            // 강화 비교.
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // Instantiate copies the item, so ChangeBaseStatMax affects only the copy and the real
            // item stays unchanged until SetTransducer runs.
            EquipItemInfo _temp = Instantiate(slotinfo);
            _temp.ChangeBaseStatMax();

            // 아이템 스펙
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", _temp.BaseStatsResult.ATK, _temp.BaseOptions_ReinforceResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", _temp.BaseStatsResult.DEF, _temp.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", _temp.BaseStatsResult.MagicDEF, _temp.BaseOptions_ReinforceResult.MagicDEF));
            // The copy's GameObject is destroyed right after its three base values have been read.
            DestroyObject(_temp.gameObject);
            
            // From here the preview repeats the current item's values, because a re-roll changes
            // only what the copy supplied above.
            if (slotinfo.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();
                if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1f) { _setspecbuilder.Append("매우느린 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.2) { _setspecbuilder.Append("느린 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.5) { _setspecbuilder.Append("보통 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 1.8) { _setspecbuilder.Append("빠른 공격속도"); }
                else if (slotinfo.BaseStatsResult.WeaponATKSpeed == 2.2) { _setspecbuilder.Append("매우빠른 공격속도"); }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", slotinfo.BaseStatsResult.StumblePower, slotinfo.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", slotinfo.BaseStatsResult.Weight));
            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", slotinfo.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.BaseStatsResult.RecoveryHPPerDan_Rate));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", slotinfo.SpecialStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", slotinfo.SpecialStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", slotinfo.SpecialStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", slotinfo.SpecialStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", slotinfo.SpecialStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", slotinfo.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", slotinfo.SpecialStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", slotinfo.SpecialStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", slotinfo.SpecialStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", slotinfo.SpecialStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", slotinfo.SpecialStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", slotinfo.SpecialStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", slotinfo.SpecialStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.SpecialStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.SpecialStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.SpecialStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", slotinfo.SpecialStatsResult.MoveSpeedRate, true));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.SpecialStatsResult.ATKSpeedRate, true));
            
            _setspecbuilder.Append(GetLeftStatValue("힘 : ", slotinfo.LegendStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", slotinfo.LegendStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", slotinfo.LegendStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", slotinfo.LegendStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", slotinfo.LegendStatsResult.ACC));
            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", slotinfo.LegendStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", slotinfo.LegendStatsResult.CriticalDamage));
            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", slotinfo.LegendStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", slotinfo.LegendStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", slotinfo.LegendStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", slotinfo.LegendStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", slotinfo.LegendStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", slotinfo.LegendStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", slotinfo.LegendStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", slotinfo.LegendStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", slotinfo.LegendStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", slotinfo.LegendStatsResult.DrainHPperHit));
            _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", slotinfo.LegendStatsResult.DrainMPperHit));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", slotinfo.LegendStatsResult.DrainSPperHit));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", slotinfo.LegendStatsResult.ATKSpeedRate, true));

            string _right_specvalue = string.Empty;
            // Same rule as the left column: under two characters shows nothing.
            if (_setspecbuilder.Length < 2)
            {
                _right_specvalue = string.Empty;
            }
            else
            {
                _right_specvalue = _setspecbuilder.ToString();
            }

            // Left empty for the next call, though the start of SetSpecDescription clears it
            // anyway.
            _setspecbuilder.Remove(0, _setspecbuilder.Length);
            
            // Title, unique option and description are shared by both columns; only quality and
            // spec differ.
            Right_ItemTitle.text    = _itemname;
            Right_Quality.text      = _right_quality;
            Right_Spec.text         = _right_specvalue;
            Right_UniqueOption.text = _unique_option_value;
            Right_Description.text  = _info_description;
        }
        else
        {
            // Anything other than equipment blanks both columns.
            Left_ItemTitle.text     = string.Empty;
            Left_Quality.text       = string.Empty;
            Left_Spec.text          = string.Empty;
            Left_UniqueOption.text  = string.Empty;
            Left_Description.text   = string.Empty;
            Right_ItemTitle.text    = string.Empty;
            Right_Quality.text      = string.Empty;
            Right_Spec.text         = string.Empty;
            Right_UniqueOption.text = string.Empty;
            Right_Description.text  = string.Empty;
        }

        yield return new WaitForEndOfFrame();

        // Restores height control after the text has had a frame to settle.
        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;

        hlg2.childForceExpandHeight = true;
        hlg2.childControlHeight = true;
    }

    /// <summary>
    /// Formats a stat whose value already includes reinforcement: the base part is value minus
    /// reinforce, and the bonus follows in grey.
    /// </summary>
    private string GetLeftStatValue_Base(string title, double value, double reinforce)
    {
        // Values of 0.001 or less, negatives included, produce no line.
        if (value > 0.001f)
        {
            string strformat = "F2";
            // The format is picked from the total value: "F2" unless its last digit is 0, then
            // "F1". Example: value 120 and reinforce 20 give "100.0" and "(+20.0)".
            if (value.ToString(strformat).Substring(value.ToString(strformat).Length - 1).CompareTo("0") == 0)
            {
                strformat = "F1";
            }

            // The separator depends on the shared builder's length, so callers must append each
            // result to that builder before formatting the next stat.
            if (_setspecbuilder.Length > 0)
            {
                if (reinforce > 0)
                {
                    return string.Format("\r\n{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(strformat), reinforce.ToString(strformat));
                }
                return string.Format("\r\n{0}{1}", title, value.ToString(strformat));    
            }
            if (reinforce > 0)
            {
                return string.Format("{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(strformat), reinforce.ToString(strformat));
            }
            return string.Format("{0}{1}", title, value.ToString(strformat));
        }
        return string.Empty;
    }

    /// <summary>
    /// Same visibility and separator rules as the other helpers, but prints the title with "??" in
    /// green instead of the number.
    /// </summary>
    private string GetLeftStatValue_Unknown(string title, double value)
    {
        if (value > 0.001f)
        {
            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n<color=\"#00e100\">{0}{1}</color>", title, "??");
            }
            return string.Format("<color=\"#00e100\">{0}{1}</color>", title, "??");
        }
        return string.Empty;
    }

    /// <summary>
    /// Formats one stat line. Example: 12.5 becomes "12.50", ends in 0, so "F1" gives "12.5"; 12.34
    /// stays "12.34"; 12 gives "12.0".
    /// </summary>
    private string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        if (value > 0.001f)
        {
            string _percent = string.Empty;
            // The "%" is added only to the text; the value itself is shown as stored, not scaled.
            if (isPercent)
            {
                _percent = "%";
            }

            string strformat = "F2";
            if (value.ToString(strformat).Substring(value.ToString(strformat).Length - 1).CompareTo("0") == 0)
            {
                strformat = "F1";
            }

            // A line break goes first only when earlier text from this section is already in the
            // shared builder.
            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n{0}{1}{2}", title, value.ToString(strformat), _percent);
            }
            return string.Format("{0}{1}{2}", title, value.ToString(strformat), _percent);
        }
        return string.Empty;
    }
}
