/*
 * Runs a popup in which the player picks an inventory item and spends a held consumable on a 5%
 * attempt to turn that item's unique grade into the legend grade. Init must run first: it stores
 * the consumable's slot, clears every field and moves the shared player inventory panel into this
 * popup. SetItem then shows the chosen slot's icons and starts SetSpecDescription, which fills a
 * left text column with the current stats and a right column with the same stats in another
 * colour. SetTransducer rolls the attempt, saves and redraws on success, and uses up one
 * consumable either way. The close button undoes Init's changes and hands the inventory panel back
 * to the main inventory UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// MonoBehaviour for the popup, reached by other code through the static instance. It expects a
/// SoundClipBehaviour on the same GameObject and all the serialized UI references to be assigned.
/// </summary>
public class Inventory_재구성주문서 : MonoBehaviour
{
    /// <summary>
    /// Fetched in Awake from the same GameObject. PlaySFX(0) is the success sound and PlaySFX(1)
    /// the failure sound.
    /// </summary>
    SoundClipBehaviour mSoundClipBehaviour;
    /// <summary>
    /// Set in Awake, so if several copies exist, the one that woke last is the one stored here.
    /// </summary>
    public static Inventory_재구성주문서 instance;

    #region 공개 전역 변수
    public GameObject mChild;
    public Transform mItemListParent;
    #endregion

    #region 비공개 전역 변수
    /// <summary>
    /// The item slot the player picked to convert. It is null until SetItem runs, and Init and the
    /// close button set it back to null, so SetTransducer does nothing while it is null.
    /// </summary>
    InventorySlot mCurrentSlot;


    public Image mItemImage;
    public Image mItemImagePanel;
    public Text mItemDan;
    public Image mItemReinforce;
    public Button mTransducerButton;//재부여 버튼

    public Text Left_ItemTitle;
    public Text Left_Spec;
    public Text Left_UniqueOption;
    public Text Left_Description;

    public Text Right_ItemTitle;
    public Text Right_Spec;
    public Text Right_UniqueOption;
    public Text Right_Description;

    /// <summary>
    /// Slot holding the consumable spent on each attempt. It is copied from
    /// InventoryUIManager.instance.mCurrentSlot in Init, and SetItem and SetTransducer read its
    /// count without a null check, so Init must run before either of them.
    /// </summary>
    InventorySlot 재부여기Slot;
    #endregion

    public Button mCloseBtn;

    /// <summary>
    /// Highlight frame that SetSelectBox moves onto a slot. Init and the close button hide it.
    /// </summary>
    public RectTransform mSelectBox;

    /// <summary>
    /// The two layout groups that SetSpecDescription turns off and back on around each text
    /// rebuild.
    /// </summary>
    public VerticalLayoutGroup hlg;
    public VerticalLayoutGroup hlg2;

    /// <summary>
    /// One builder shared by SetSpecDescription and the GetLeftStatValue helpers. The helpers read
    /// its current Length to decide whether to put a line break before their text.
    /// </summary>
    StringBuilder _setspecbuilder;

    /// <summary>
    /// Shows the highlight frame if it is hidden and makes it a child of the given transform.
    /// </summary>
    public void SetSelectBox(RectTransform transform)
    {
        if (!mSelectBox.gameObject.activeInHierarchy)
        {
            mSelectBox.gameObject.SetActive(true);
        }
        mSelectBox.transform.SetParent(transform);
        // With the parent changed, a zero anchored position puts the frame on the slot's anchor
        // point.
        mSelectBox.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        Debug.Log("SelectBox");

    }


    /// <summary>
    /// Stores the static instance, caches the sound component and connects both buttons. Nothing
    /// else is set up until Init runs.
    /// </summary>
    private void Awake()
    {
        instance = this;
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mCurrentSlot = null;
        mTransducerButton.onClick.AddListener(SetTransducer);

        // The close handler clears the same fields that Init clears, then does the reverse of
        // Init's last steps.
        mCloseBtn.onClick.AddListener
        (
            delegate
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

                if (mSelectBox.gameObject.activeInHierarchy == true)
                {
                    mSelectBox.gameObject.SetActive(false);

                }


                // Moves the shared player inventory panel back under InventoryParents[0] and marks
                // the main inventory UI as active again, then hides this popup's root.
                InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.INVENTORYUIMANAGER;
                InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
                InventorySystemManager.instance.mPlayerInventory.transform.SetParent(InventorySystemManager.instance.InventoryParents[0]);

                mChild.SetActive(false);



            }
        );
    }
    private void OnEnable()
    {

    }
    //재부여
    void SetTransducer()
    {
        // One attempt on the selected item. Only 장비아이템 items whose parts are not 반지 or 아바타 go on.
        // Any other item, or no selection, returns before the consumable is touched.
        SoundManager.instance.PlayDefaultBtnSound();
        if (mCurrentSlot != null)
        {
            if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
            {
                EquipItemInfo equip = ((EquipItemInfo)mCurrentSlot.GetItem());
                if(equip.ItemParts == EQUIPPARTS.반지 || equip.ItemParts == EQUIPPARTS.아바타 )
                {
                    return;
                }
                // Random.Range with int bounds returns 0 to 99, so the five values 35 to 39
                // succeed, giving a 5% chance.
                int randomValue = UnityEngine.Random.Range(0, 100);
                if (randomValue >= 35 && randomValue < 40)
                {
                    // After the grade change, the slot is saved under its index in the player
                    // inventory before the text and slot UI are rebuilt, so the stored data
                    // already holds the new grade.
                    equip.ChangeUniqueToLegend();
                    int SlotIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
                    SaveDataManager.instance.SetItemSlot(SlotIndex, mCurrentSlot);
                    // The item is now 레전드아이템, so the rebuild blanks the right-hand column and
                    // turns off the button.
                    StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));
                    DefaultPopupManager.instance.ShowPopup_Btn1Style("변환에 성공하였습니다.", null);
                    mCurrentSlot.RefreshUI();
                    mSoundClipBehaviour.PlaySFX(0);
                }
                else
                {
                    DefaultPopupManager.instance.ShowPopup_Btn1Style("변환에 실패하였습니다.", null);
                    mSoundClipBehaviour.PlaySFX(1);
                }

                // This call runs after both success and failure, so every attempt that gets this
                // far spends the consumable. Its bool result leaves the rest of this method
                // unchanged.
                if (!InventoryUIManager.instance.ActionItem재부여기_RealUse(재부여기Slot))
                {

                }

                // When no consumables are left, the button turns off, so no more attempts can be
                // made until it is turned on again.
                if (재부여기Slot.GetItemCount() <= 0)
                {
                    mTransducerButton.interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Opens the popup for a fresh selection. The consumable slot is taken from whatever
    /// InventoryUIManager has selected at this moment, so the caller must select that slot before
    /// calling Init.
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

        if (mSelectBox.gameObject.activeInHierarchy == true)
        {
            mSelectBox.gameObject.SetActive(false);

        }


        // Marks this popup as the active UI and moves the player inventory panel under
        // mItemListParent, so the item list appears inside the popup.
        InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.재구성주문서;
        InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
        InventorySystemManager.instance.mPlayerInventory.transform.SetParent(mItemListParent);


    }
    /// <summary>
    /// Shows the chosen slot and decides whether the convert button is usable. The button ends up
    /// enabled only for 장비아이템 items that are not 반지 or 아바타, that are not already 레전드아이템, and only
    /// while consumables are left.
    /// </summary>
    public void SetItem(InventorySlot slot)
    {
        mCurrentSlot = slot;

        mItemImage.enabled = true;
        mItemImage.sprite = mCurrentSlot.m_MainSpr;

        mItemImagePanel.enabled = true;
        // The sprite arrays are indexed straight from the slot's values. For example, reinforce
        // level 3 uses m_ItemReinforceSprites[2], and level 0 hides the image.
        mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[mCurrentSlot.m_ItemPanel];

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
            EquipItemInfo equip = ((EquipItemInfo)mCurrentSlot.GetItem());
            if(equip.ItemParts == EQUIPPARTS.반지 || equip.ItemParts == EQUIPPARTS.아바타)
            {
                mTransducerButton.interactable = false;
            }
            else
            {
                mTransducerButton.interactable = true;
            }
            // Only equipment reaches this coroutine, which matches the cast at its start.
            StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));
        }
        else
        {
            mTransducerButton.interactable = false;
        }

        // This check runs last, so an empty consumable slot disables the button even for an item
        // that could be converted.
        if (재부여기Slot.GetItemCount() <= 0)
        {
            mTransducerButton.interactable = false;
        }
    }

    //?로만 나오는 레전드
    #region SetDescription
    public IEnumerator SetSpecDescription(BaseItem infos)
    {
        // Fills both columns for one item. The code before the first yield runs at once inside
        // StartCoroutine, so the legend check disables the button before the caller continues.
        // Both callers only pass 장비아이템 items, so the cast works.
        EquipItemInfo info = ((EquipItemInfo)infos);
        if (info.ItemType == EQUIPITEMTYPE.레전드아이템)
        {
           mTransducerButton.interactable = false;

        }
        // Height control stays off while the texts change and is turned back on at the end, after
        // another end-of-frame wait, so the groups lay out again around the new text.
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;
        hlg2.childForceExpandHeight = false;
        hlg2.childControlHeight = false;
        yield return new WaitForEndOfFrame();
        // The builder is created once and emptied at the start of each call, because the helpers
        // decide line breaks from its Length.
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

            // Title colours indexed by the numeric value of info.ItemType, so the enum order must
            // line up with these six entries.
            string[] timeColor = new string[]
            {
                    /*노말*/                        "#ffffff",
                    /*매직*/                        "#4368cf",
                    /*유니크*/                      "#4ae031",
                    /*레전드*/                      "#ef9a06",
                    /*스페셜*/                      "#ed14bd",
                    /*빈지지직*/                    "#ef9a06"
            };
            string strTitle = string.Empty;
            string endColor = "</color>";
            string reinStr = string.Empty;
            string ItemName = string.Empty;
            string strLeftStatus;
            string strUnknown = "<color=\"#00e100\">??</color>";
            string strSpecString = string.Empty;
            string strUniqueOption = string.Empty;
            string strDescription = string.Empty;

            if (info.Reinforce > 0)
            {
                // The reinforce suffix is added only for positive levels, e.g. level 7 adds "
                // (+7)" to the title.
                reinStr = string.Format(" (+{0})", info.Reinforce);
            }
            strTitle = string.Format("<color=\"{0}\">", timeColor[((int)info.ItemType)]);

            // Shows only the text after the first " - ". For example, "Set - Sword" becomes
            // "Sword". Names without that separator are shown whole.
            if (info.ItemName.IndexOf(" - ") != -1)
            {
                string tempName = info.ItemName.Substring(info.ItemName.IndexOf(" - ") + 3);
                ItemName = string.Format("{0}{1}{2}{3}",
                    strTitle,
                    tempName,
                    reinStr,
                    endColor);
            }
            else
            {
                ItemName = string.Format("{0}{1}{2}{3}",
                    strTitle,
                    info.ItemName,
                    reinStr,
                    endColor);
            }




            //옵션 0
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", info.BaseStatsResult.ATK, info.BaseOptions_ReinforceResult.ATK));
            // The first line goes through GetLeftStatValue_Base with an empty builder, so it has
            // no leading line break, and every line after it starts on a new line.
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", info.BaseStatsResult.DEF, info.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", info.BaseStatsResult.MagicDEF, info.BaseOptions_ReinforceResult.MagicDEF));
            // The speed label matches only these exact values (1, 1.2, 1.5, 1.8, 2.2). Any other
            // positive speed leaves just the line break with no label.
            if (info.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();

                if (info.BaseStatsResult.WeaponATKSpeed == 1)
                {
                    _setspecbuilder.Append("매우느린 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.2)
                {
                    _setspecbuilder.Append("느린 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.5)
                {
                    _setspecbuilder.Append("보통 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.8)
                {
                    _setspecbuilder.Append("빠른 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 2.2)
                {
                    _setspecbuilder.Append("매우빠른 공격속도");
                }
            }
            // Each helper returns an empty string for values of 0.001 or less, so zero stats leave
            // no line at all.
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", info.BaseStatsResult.StumblePower, info.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", info.BaseStatsResult.Weight));

            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", info.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.BaseStatsResult.RecoveryHPPerDan_Rate));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", info.SpecialStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", info.SpecialStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", info.SpecialStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", info.SpecialStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", info.SpecialStatsResult.ACC));

            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", info.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", info.SpecialStatsResult.CriticalDamage));

            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.SpecialStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", info.SpecialStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", info.SpecialStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", info.SpecialStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.SpecialStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", info.SpecialStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.SpecialStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.SpecialStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.SpecialStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", info.SpecialStatsResult.MoveSpeedRate, true));

            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.SpecialStatsResult.ATKSpeedRate, true));


            //옵션 1
            _setspecbuilder.Append(GetLeftStatValue("힘 : ", info.LegendStatsResult.STR));
            // Legend stats appear only in the left column. The right column's stat block stops
            // after the special stats.
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", info.LegendStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", info.LegendStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", info.LegendStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", info.LegendStatsResult.ACC));

            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", info.LegendStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", info.LegendStatsResult.CriticalDamage));


            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.LegendStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", info.LegendStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", info.LegendStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", info.LegendStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.LegendStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", info.LegendStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.LegendStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.LegendStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.LegendStatsResult.RecoverySP));

            _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", info.LegendStatsResult.DrainHPperHit));
            _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", info.LegendStatsResult.DrainMPperHit));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", info.LegendStatsResult.DrainSPperHit));
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.LegendStatsResult.ATKSpeedRate, true));

            // A result shorter than two characters is treated as empty text.
            if (_setspecbuilder.Length < 2)
            {
                strLeftStatus = string.Empty;
            }
            else
            {
                strLeftStatus = _setspecbuilder.ToString();
            }


            //변질 레벨
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // Averages the random-roll rates that belong to the item's part: both DEF and MagicDEF
            // for 투구, one rate for the other listed parts, and none for 반지 or unlisted parts,
            // which leaves the tier text empty.
            EQUIPPARTS parts = info.ItemParts;

            List<double> temp = new List<double>();
            switch (parts)
            {
                case EQUIPPARTS.투구:
                    temp.Add(info.BaseStatsRandomRate.DEF);
                    temp.Add(info.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.상의:
                    temp.Add(info.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.하의:
                    temp.Add(info.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.신발:
                    temp.Add(info.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.장갑:
                    temp.Add(info.BaseStatsRandomRate.DEF);
                    break;
                case EQUIPPARTS.팔찌:
                    temp.Add(info.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.아뮬렛:
                    temp.Add(info.BaseStatsRandomRate.MagicDEF);
                    break;
                case EQUIPPARTS.무기:
                    temp.Add(info.BaseStatsRandomRate.ATK);
                    break;
                case EQUIPPARTS.반지:
                    break;

            }
            double finalrate = 0.0;

            string[] timeColor2 = new string[]
                        {
                    /*최상급*/                      "#ef9a06",
                    /*상급*/                        "#ba934f",
                    /*중급*/                        "#cdc7ba",
                    /*하급*/                        "#809294",
                    /*최하급*/                      "#51676b"
                        };

            if (temp.Count > 0)
            {
                for (int j = 0; j < temp.Count; j++)
                {
                    finalrate += temp[j];
                }
                // Maps the average to a tier. Exactly 0 gives 최상급, each further 5 points down is
                // one tier lower, and -20 is the lowest bound. For example, DEF -3 and MagicDEF -8
                // average to -5.5, which gives 중급. Positive averages or averages below -20 add no
                // text.
                finalrate /= temp.Count;
                if (finalrate == 0.0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", timeColor2[((int)0)], "최상급", endColor);
                }
                else if (finalrate < 0.0 && finalrate >= -5.0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", timeColor2[((int)1)], "상급", endColor);


                }
                else if (finalrate < -5.0 && finalrate >= -10.0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", timeColor2[((int)2)], "중급", endColor);


                }
                else if (finalrate < -10.0 && finalrate >= -15.0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", timeColor2[((int)3)], "하급", endColor);
                }
                else if (finalrate < -15.0 && finalrate >= -20.0)
                {
                    _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", timeColor2[((int)4)], "최하급", endColor);

                }
            }
            // strSpecString is built here but is not written to any text field in this method.
            strSpecString = _setspecbuilder.ToString();
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            //유니크옵션
            if (info.UniqueOption.UniqueOption_Description.Length > 0)
            {
                // An option whose UniqueOption string starts with "$" is shown as a list of the
                // ExtraLegendStatsResult stats. Any other option shows its description text as it
                // is.
                if (info.UniqueOption.UniqueOption.IndexOf("$") == 0)
                {
                    _setspecbuilder.Remove(0, _setspecbuilder.Length);
                    _setspecbuilder.Append(GetLeftStatValue("힘 : ", info.ExtraLegendStatsResult.STR));
                    _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", info.ExtraLegendStatsResult.VIT));
                    _setspecbuilder.Append(GetLeftStatValue("덱스 : ", info.ExtraLegendStatsResult.DEX));
                    _setspecbuilder.Append(GetLeftStatValue("회피율 : ", info.ExtraLegendStatsResult.EVA));
                    _setspecbuilder.Append(GetLeftStatValue("명중율 : ", info.ExtraLegendStatsResult.ACC));

                    _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", info.ExtraLegendStatsResult.CriticalChance, true));
                    _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", info.ExtraLegendStatsResult.CriticalDamage));


                    _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.ExtraLegendStatsResult.DEF));
                    _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", info.ExtraLegendStatsResult.MagicDEF));
                    _setspecbuilder.Append(GetLeftStatValue("체력 : ", info.ExtraLegendStatsResult.HP));
                    _setspecbuilder.Append(GetLeftStatValue("마나 : ", info.ExtraLegendStatsResult.MP));
                    _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.ExtraLegendStatsResult.ATK));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", info.ExtraLegendStatsResult.SP));
                    _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.ExtraLegendStatsResult.RecoveryMP));
                    _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.ExtraLegendStatsResult.RecoveryHP));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.ExtraLegendStatsResult.RecoverySP));

                    _setspecbuilder.Append(GetLeftStatValue("적중시 체력회복 : ", info.ExtraLegendStatsResult.DrainHPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("적중시 마나회복 : ", info.ExtraLegendStatsResult.DrainMPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("스태미너 흡수 : ", info.ExtraLegendStatsResult.DrainSPperHit));
                    _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.ExtraLegendStatsResult.ATKSpeedRate, true));
                    strUniqueOption = _setspecbuilder.ToString();
                }
                else
                {
                    strUniqueOption = info.UniqueOption.UniqueOption_Description;
                }
            }
            else
            {
                strUniqueOption = string.Empty;
            }
            //설명창
            strDescription = info.Description;



            // The left column shows the current item. Its unique option and description are also
            // reused by the right column below.
            Left_ItemTitle.text = ItemName;
            Left_Spec.text = strLeftStatus;
            Left_UniqueOption.text = strUniqueOption;
            Left_Description.text = strDescription;



            //오른쪽
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // The right column repeats the base and special stats without the legend block. It
            // then adds a line with a green tag that holds "??" only for 유니크아이템 items and is empty
            // for other items.
            _setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", info.BaseStatsResult.ATK, info.BaseOptions_ReinforceResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", info.BaseStatsResult.DEF, info.BaseOptions_ReinforceResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", info.BaseStatsResult.MagicDEF, info.BaseOptions_ReinforceResult.MagicDEF));
            if (info.BaseStatsResult.WeaponATKSpeed > 0)
            {
                _setspecbuilder.AppendLine();

                if (info.BaseStatsResult.WeaponATKSpeed == 1)
                {
                    _setspecbuilder.Append("매우느린 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.2)
                {
                    _setspecbuilder.Append("느린 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.5)
                {
                    _setspecbuilder.Append("보통 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 1.8)
                {
                    _setspecbuilder.Append("빠른 공격속도");
                }
                else if (info.BaseStatsResult.WeaponATKSpeed == 2.2)
                {
                    _setspecbuilder.Append("매우빠른 공격속도");
                }
            }
            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.BaseStatsResult.ATKSpeedRate));
            _setspecbuilder.Append(GetLeftStatValue_Base("스텀블파워 : ", info.BaseStatsResult.StumblePower, info.BaseOptions_ReinforceResult.StumblePower));
            _setspecbuilder.Append(GetLeftStatValue("무게 : ", info.BaseStatsResult.Weight));

            _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", info.BaseStatsResult.MPPerDan));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.BaseStatsResult.RecoveryMPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.BaseStatsResult.RecoverySPPerDan_Rate));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.BaseStatsResult.RecoveryHPPerDan_Rate));

            _setspecbuilder.Append(GetLeftStatValue("힘 : ", info.SpecialStatsResult.STR));
            _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", info.SpecialStatsResult.VIT));
            _setspecbuilder.Append(GetLeftStatValue("덱스 : ", info.SpecialStatsResult.DEX));
            _setspecbuilder.Append(GetLeftStatValue("회피율 : ", info.SpecialStatsResult.EVA));
            _setspecbuilder.Append(GetLeftStatValue("명중율 : ", info.SpecialStatsResult.ACC));

            _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", info.SpecialStatsResult.CriticalChance, true));
            _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ", info.SpecialStatsResult.CriticalDamage));


            _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.SpecialStatsResult.DEF));
            _setspecbuilder.Append(GetLeftStatValue("마법 방어력 : ", info.SpecialStatsResult.MagicDEF));
            _setspecbuilder.Append(GetLeftStatValue("체력 : ", info.SpecialStatsResult.HP));
            _setspecbuilder.Append(GetLeftStatValue("마나 : ", info.SpecialStatsResult.MP));
            _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.SpecialStatsResult.ATK));
            _setspecbuilder.Append(GetLeftStatValue("스태미너 : ", info.SpecialStatsResult.SP));
            _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.SpecialStatsResult.RecoveryMP));
            _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.SpecialStatsResult.RecoveryHP));
            _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.SpecialStatsResult.RecoverySP));
            _setspecbuilder.Append(GetLeftStatValue("이동속도 : ", info.SpecialStatsResult.MoveSpeedRate, true));

            _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.SpecialStatsResult.ATKSpeedRate, true));

            _setspecbuilder.AppendLine();
            _setspecbuilder.Append("<color=\"#00e100\">");
            if (info.ItemType == EQUIPITEMTYPE.유니크아이템)
            {
                _setspecbuilder.Append("??");
            }
            _setspecbuilder.Append("</color>");


            if (_setspecbuilder.Length < 2)
            {
                strLeftStatus = string.Empty;

            }
            else
            {
                strLeftStatus = _setspecbuilder.ToString();
            }
            _setspecbuilder.Remove(0, _setspecbuilder.Length);

            // Legend items get a blank right column. Every other item shows its name in the
            // #ed14bd colour, the fifth entry of the title colours.
            if (info.ItemType == EQUIPITEMTYPE.레전드아이템)
            {
                Right_ItemTitle.text = string.Empty;
                Right_Spec.text = string.Empty;
                Right_UniqueOption.text = string.Empty;
                Right_Description.text = string.Empty;
            }
            else
            {
                string strName2 = info.ItemName;
                // This test looks for a bare "-", while the cut position comes from " - ", so a
                // name must contain " - " for the shortened form to make sense.
                if (info.ItemName.IndexOf("-") != -1)
                {
                    strName2 = info.ItemName.Substring(info.ItemName.IndexOf(" - ") + 3);
                }

                Right_ItemTitle.text = string.Format("<color=\"#ed14bd\">{0}</color>", strName2);
                Right_Spec.text = strLeftStatus;
                Right_UniqueOption.text = strUniqueOption;
                Right_Description.text = strDescription;
            }
        }
        else
        {
            Left_ItemTitle.text = string.Empty;
            Left_Spec.text = string.Empty;
            Left_UniqueOption.text = string.Empty;
            Left_Description.text = string.Empty;
            Right_ItemTitle.text = string.Empty;
            Right_Spec.text = string.Empty;
            Right_UniqueOption.text = string.Empty;
            Right_Description.text = string.Empty;
        }


        // Waits for the frame with the new text to finish, then gives height control back to both
        // layout groups.
        yield return new WaitForEndOfFrame();
        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
        hlg2.childForceExpandHeight = true;
        hlg2.childControlHeight = true;
    }

    /// <summary>
    /// Formats a base stat as its value without reinforcement plus a grey "(+reinforce)". For
    /// example, value 120 and reinforce 20 give "공격력 : 100.0(+20.0)". When the shared builder is
    /// empty, this bracket is added even if reinforce is 0.
    /// </summary>
    string GetLeftStatValue_Base(string title, double value, double reinforce)
    {
        if (value > 0.001)
        {
            string myStr = "F2";
            // The decimal format comes from the total value: F2 normally, and F1 when the F2 text
            // ends in 0. For example, 12.50 becomes "12.5" and 3.14 stays "3.14". The same format
            // is then used for both the base part and the reinforce part.
            if (value.ToString(myStr).Substring(value.ToString(myStr).Length - 1).CompareTo("0") == 0)
            {
                myStr = "F1";
            }
            // A non-empty builder means earlier lines exist, so the text starts with CRLF. Here
            // the bracket is shown only when reinforce is positive.
            if (_setspecbuilder.Length > 0)
            {
                if (reinforce > 0)
                {
                    return string.Format("\r\n{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(myStr), reinforce.ToString(myStr));
                }
                else
                {
                    return string.Format("\r\n{0}{1}", title, value.ToString(myStr));
                }
            }
            else
            {
                return string.Format("{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(myStr), reinforce.ToString(myStr));
            }
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Gives the title followed by a green "??" in place of the value, using the same line-break
    /// rule as the other helpers. It also returns nothing for values of 0.001 or less.
    /// </summary>
    string GetLeftStatValue_Unknown(string title, double value)
    {
        if (value > 0.001)
        {
            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n<color=\"{0}\">{1}{2}</color>", "#00e100", title, "??");
            }
            else
            {
                return string.Format("<color=\"{0}\">{1}{2}</color>", "#00e100", title, "??");
            }
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Formats a stat as its title, the value and an optional "%". It returns nothing for values of
    /// 0.001 or less, e.g. 7.00 with isPercent gives "치명타 확률 : 7.0%".
    /// </summary>
    string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        if (value > 0.001)
        {
            string percent = string.Empty;
            if (isPercent)
            {
                percent = "%";
            }
            // The same F2-to-F1 rule as in GetLeftStatValue_Base: the format drops to one decimal
            // when the second decimal is 0.
            string myStr = "F2";
            if (value.ToString(myStr).Substring(value.ToString(myStr).Length - 1).CompareTo("0") == 0)
            {
                myStr = "F1";
            }
            // The result is appended to _setspecbuilder by the caller, so its Length before the
            // append decides whether this line starts with a line break.
            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n{0}{1}{2}", title, value.ToString(myStr), percent);
            }
            else
            {
                return string.Format("{0}{1}{2}", title, value.ToString(myStr), percent);
            }
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion
}
