/*
 * Runs a panel that rerolls the base stats of one equipment item by using up a consumable from
 * another inventory slot. Init stores the consumable slot, clears both columns and moves the
 * player inventory under this panel. SetItem then takes the chosen item, shows its icon and
 * enables the button only if the item can be rerolled. SetTransducer changes the stats, saves the
 * slot, redraws both columns and uses up one consumable. The closing button clears the panel and
 * returns the inventory to its first parent; SetSpecDescription and its helpers share one
 * StringBuilder, whose length decides line breaks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
public class Inventory_기본옵션재부여기 : MonoBehaviour
{
	/// <summary>
	/// Taken from this GameObject in Awake; SetTransducer plays its first clip when a reroll goes
	/// through.
	/// </summary>
	private SoundClipBehaviour mSoundClipBehaviour;

	/// <summary>
	/// Set to the latest instance in Awake so other code can reach the panel without a reference.
	/// </summary>
	public static Inventory_기본옵션재부여기 instance;

	public GameObject mChild;

	public Transform mItemListParent;

	/// <summary>
	/// The item being rerolled, or null until SetItem runs; Init and the closing button reset it to
	/// null.
	/// </summary>
	private InventorySlot mCurrentSlot;

	public Image mItemImage;

	public Image mItemImagePanel;

	public Text mItemDan;

	public Image mItemReinforce;

	public Button mTransducerButton;

	public Text Left_ItemTitle;

	public Text Left_Quality;

	public Text Left_Spec;

	public Text Left_UniqueOption;

	public Text Left_Description;

	public Text Right_ItemTitle;

	public Text Right_Quality;

	public Text Right_Spec;

	public Text Right_UniqueOption;

	public Text Right_Description;

	/// <summary>
	/// Slot holding the consumable, copied from InventoryUIManager.instance.mCurrentSlot in Init;
	/// SetItem and SetTransducer read its count, so Init must run before either.
	/// </summary>
	private InventorySlot 재부여기Slot;

	public Button mCloseBtn;

	public RectTransform mSelectBox;

	/// <summary>
	/// hlg and hlg2 are the two layout groups whose height control SetSpecDescription turns off
	/// while the texts change.
	/// </summary>
	public VerticalLayoutGroup hlg;

	public VerticalLayoutGroup hlg2;

	/// <summary>
	/// Created on first use and reused; the stat helpers check its Length to decide whether their
	/// line needs a leading "\r\n", so it must hold only the block being built.
	/// </summary>
	private StringBuilder _setspecbuilder;
	/// <summary>
	/// Moves the highlight box under the given slot and zeroes its anchored position so it sits at
	/// that slot's pivot, turning it on first if hidden.
	/// </summary>
	public void SetSelectBox(RectTransform transform)
	{
		if (!mSelectBox.gameObject.activeInHierarchy)
		{
			mSelectBox.gameObject.SetActive(true);
		}
		mSelectBox.transform.SetParent(transform);
		mSelectBox.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		Debug.Log("SelectBox");
	}

	private void Awake()
	{
		instance = this;
		mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
		mCurrentSlot = null;
		// Both buttons are wired once here, so Init and SetItem only change content and
		// interactable state.
		mTransducerButton.onClick.AddListener(SetTransducer);
		// Closing clears the same fields Init clears, then gives the player inventory back to
		// InventoryParents[0] and hands the active UI back to the inventory before hiding the
		// panel's child.
		mCloseBtn.onClick.AddListener(delegate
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
	/// Does nothing unless an equipment item that is neither 반지 nor 아바타 is selected. The stat
	/// change runs first, then the slot is saved at its index in the player inventory, so the save
	/// holds the new stats. The redraw coroutine reads the item after a frame, then one consumable
	/// is used and the button is disabled once the count drops to zero or below.
	/// </summary>
	private void SetTransducer()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		if (mCurrentSlot == null || mCurrentSlot.GetItem().BaseItemType != BASEITEMTYPE.장비아이템)
		{
			return;
		}
		EquipItemInfo equipItemInfo = (EquipItemInfo)mCurrentSlot.GetItem();
		if (equipItemInfo.ItemParts == EQUIPPARTS.반지 || equipItemInfo.ItemParts == EQUIPPARTS.아바타)
		{
			return;
		}
		mSoundClipBehaviour.PlaySFX(0);
		equipItemInfo.ChangeBaseStat();
		int slotIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
		SaveDataManager.instance.SetItemSlot(slotIndex, mCurrentSlot);
		StartCoroutine(SetSpecDescription(mCurrentSlot.GetItem()));
		if (!InventoryUIManager.instance.ActionItem재부여기_RealUse(재부여기Slot))
		{
		}
		if (재부여기Slot.GetItemCount() <= 0)
		{
			mTransducerButton.interactable = false;
		}
	}

	/// <summary>
	/// Must run before SetItem: it captures the consumable slot that InventoryUIManager has
	/// selected, then blanks every display field. Setting mCurrentActiveUI to 기본옵션재부여기 and
	/// parenting the player inventory under mItemListParent puts the item list inside this panel.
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
		InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.기본옵션재부여기;
		InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
		InventorySystemManager.instance.mPlayerInventory.transform.SetParent(mItemListParent);
	}

	/// <summary>
	/// Shows the picked slot's icon, frame and 단 text, and redraws the stats for equipment. The
	/// button becomes interactable only for equipment other than 반지 and 아바타, and the final count
	/// check turns it off again when no consumable is left, whatever the item.
	/// </summary>
	public void SetItem(InventorySlot slot)
	{
		mCurrentSlot = slot;
		mItemImage.enabled = true;
		mItemImage.sprite = mCurrentSlot.m_MainSpr;
		mItemImagePanel.enabled = true;
		mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[mCurrentSlot.m_ItemPanel];
		// Reinforce sprites are indexed from zero for level one, so m_ItemReinforce 3 uses
		// m_ItemReinforceSprites[2]; level 0 hides the badge.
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
		if (재부여기Slot.GetItemCount() <= 0)
		{
			mTransducerButton.interactable = false;
		}
	}

	/// <summary>
	/// Builds both columns: the left shows the item's actual values, the right shows the same item
	/// with attack, defense and magic defense as "??". The builder is cleared before each block
	/// (spec, quality, unique option, right spec), so the first line of a block gets no leading
	/// line break from the helpers.
	/// </summary>
	public IEnumerator SetSpecDescription(BaseItem infos)
	{
		// Height control is off while the texts change and turned back on a frame later, so both
		// groups lay out their rows again with the new text heights.
		hlg.childForceExpandHeight = false;
		hlg.childControlHeight = false;
		hlg2.childForceExpandHeight = false;
		hlg2.childControlHeight = false;
		yield return new WaitForEndOfFrame();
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
			// Hex colors for the title, picked by (int)ItemType, so ItemType values must lie
			// between 0 and 5.
			string[] array = new string[6] { "#ffffff", "#4368cf", "#4ae031", "#ef9a06", "#ed14bd", "#ef9a06" };
			string value = string.Empty;
			string value2 = "</color>";
			string text = string.Empty;
			string value3 = string.Empty;
			// Fixed green "??" shown as the right column's quality.
			string value4 = "<color=\"#00e100\">??</color>";
			string text2 = string.Empty;
			string value5;
			string text3;
			string text4;
			string text5;
			if (equipItemInfo.Reinforce > 0)
			{
				// A reinforce of 3 adds " (+3)" after the name; 0 adds nothing.
				text = string.Format(" (+{0})", equipItemInfo.Reinforce);
			}
			value = $"<color=\"{array[(int)equipItemInfo.ItemType]}\">";
			// Only the part after the first " - " is kept, so a name "A - B" shows as "B"; names
			// without the separator show whole.
			if (equipItemInfo.ItemName.IndexOf(" - ") != -1)
			{
				string arg = equipItemInfo.ItemName.Substring(equipItemInfo.ItemName.IndexOf(" - ") + 3);
				value3 = string.Format("{0}{1}{2}{3}", value, arg, text, value2);
			}
			else
			{
				value3 = string.Format("{0}{1}{2}{3}", value, equipItemInfo.ItemName, text, value2);
			}
			// The three base stats pass the reinforce bonus so it is shown split from the base
			// value; the other lines show one number each.
			_setspecbuilder.Append(GetLeftStatValue_Base("공격력 : ", equipItemInfo.BaseStatsResult.ATK, equipItemInfo.BaseOptions_ReinforceResult.ATK));
			_setspecbuilder.Append(GetLeftStatValue_Base("방어력 : ", equipItemInfo.BaseStatsResult.DEF, equipItemInfo.BaseOptions_ReinforceResult.DEF));
			_setspecbuilder.Append(GetLeftStatValue_Base("마법방어력 : ", equipItemInfo.BaseStatsResult.MagicDEF, equipItemInfo.BaseOptions_ReinforceResult.MagicDEF));
			// A weapon attack speed adds a line with a word label only for exactly 1.0, 1.2, 1.5,
			// 1.8 or 2.2; other positive values add only the line break.
			if (equipItemInfo.BaseStatsResult.WeaponATKSpeed > 0.0)
			{
				_setspecbuilder.AppendLine();
				if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.0)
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
			_setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.SpecialStatsResult.STR));
			_setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.SpecialStatsResult.VIT));
			_setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.SpecialStatsResult.DEX));
			_setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.SpecialStatsResult.EVA));
			_setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.SpecialStatsResult.ACC));
			_setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.SpecialStatsResult.CriticalChance, isPercent: true));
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
			_setspecbuilder.Append(GetLeftStatValue("이동속도 : ", equipItemInfo.SpecialStatsResult.MoveSpeedRate, isPercent: true));
			_setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.SpecialStatsResult.ATKSpeedRate, isPercent: true));
			_setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.LegendStatsResult.STR));
			_setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.LegendStatsResult.VIT));
			_setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.LegendStatsResult.DEX));
			_setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.LegendStatsResult.EVA));
			_setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.LegendStatsResult.ACC));
			_setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.LegendStatsResult.CriticalChance, isPercent: true));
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
			_setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.LegendStatsResult.ATKSpeedRate, isPercent: true));
			// A result shorter than two characters is treated as having no stats and shown empty.
			if (_setspecbuilder.Length < 2)
			{
				text2 = string.Empty;
			}
			else
			{
				text2 = _setspecbuilder.ToString();
			}
			_setspecbuilder.Remove(0, _setspecbuilder.Length);
			EQUIPPARTS itemParts = equipItemInfo.ItemParts;
			// Collects the random rates of the stats that matter for this part: DEF and MagicDEF
			// for 투구, DEF for 상의/하의/신발/장갑, MagicDEF for 팔찌/아뮬렛, ATK for 무기. Other parts leave the
			// list empty and get no quality text.
			List<double> list = new List<double>();
			switch (itemParts)
			{
			case EQUIPPARTS.투구:
				list.Add(equipItemInfo.BaseStatsRandomRate.DEF);
				list.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
				break;
			case EQUIPPARTS.상의:
				list.Add(equipItemInfo.BaseStatsRandomRate.DEF);
				break;
			case EQUIPPARTS.하의:
				list.Add(equipItemInfo.BaseStatsRandomRate.DEF);
				break;
			case EQUIPPARTS.신발:
				list.Add(equipItemInfo.BaseStatsRandomRate.DEF);
				break;
			case EQUIPPARTS.장갑:
				list.Add(equipItemInfo.BaseStatsRandomRate.DEF);
				break;
			case EQUIPPARTS.팔찌:
				list.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
				break;
			case EQUIPPARTS.아뮬렛:
				list.Add(equipItemInfo.BaseStatsRandomRate.MagicDEF);
				break;
			case EQUIPPARTS.무기:
				list.Add(equipItemInfo.BaseStatsRandomRate.ATK);
				break;
			}
			double num = 0.0;
			// Tier colors, from the best tier to the worst.
			string[] array2 = new string[5] { "#ef9a06", "#ba934f", "#cdc7ba", "#809294", "#51676b" };
			if (list.Count > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					num += list[i];
				}
				// The average picks the tier: 0 gives "최상급", 0 to -5 "상급", -5 to -10 "중급", -10 to
				// -15 "하급", -15 to -20 "최하급". A 투구 with DEF -4 and MagicDEF -8 averages -6 and
				// shows "중급"; averages above 0 or below -20 leave the text empty.
				num /= (double)list.Count;
				if (num == 0.0)
				{
					_setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", array2[0], "최상급", value2);
				}
				else if (num < 0.0 && num >= -5.0)
				{
					_setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", array2[1], "상급", value2);
				}
				else if (num < -5.0 && num >= -10.0)
				{
					_setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", array2[2], "중급", value2);
				}
				else if (num < -10.0 && num >= -15.0)
				{
					_setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", array2[3], "하급", value2);
				}
				else if (num < -15.0 && num >= -20.0)
				{
					_setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", array2[4], "최하급", value2);
				}
			}
			value5 = _setspecbuilder.ToString();
			_setspecbuilder.Remove(0, _setspecbuilder.Length);
			// With no unique option description the column is empty. Otherwise an option string
			// that starts with "$" lists the ExtraLegendStatsResult values instead of showing the
			// description text.
			if (equipItemInfo.UniqueOption.UniqueOption_Description.Length > 0)
			{
				if (equipItemInfo.UniqueOption.UniqueOption.IndexOf("$") == 0)
				{
					_setspecbuilder.Remove(0, _setspecbuilder.Length);
					_setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.ExtraLegendStatsResult.STR));
					_setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.ExtraLegendStatsResult.VIT));
					_setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.ExtraLegendStatsResult.DEX));
					_setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.ExtraLegendStatsResult.EVA));
					_setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.ExtraLegendStatsResult.ACC));
					_setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.ExtraLegendStatsResult.CriticalChance, isPercent: true));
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
					_setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.ExtraLegendStatsResult.ATKSpeedRate, isPercent: true));
					text3 = _setspecbuilder.ToString();
				}
				else
				{
					text3 = equipItemInfo.UniqueOption.UniqueOption_Description;
				}
			}
			else
			{
				text3 = string.Empty;
			}
			text4 = equipItemInfo.Description;
			// The left column gets the real values; title, unique option and description are
			// reused in the right column below.
			Left_ItemTitle.text = value3;
			Left_Quality.text = value5;
			Left_Spec.text = text2;
			Left_UniqueOption.text = text3;
			Left_Description.text = text4;
			_setspecbuilder.Remove(0, _setspecbuilder.Length);
			// Right spec: the three base stats become green "??" lines, but only where the left
			// column would show them (value above 0.001), and stumble power still shows its real
			// value.
			_setspecbuilder.Append(GetLeftStatValue_Unknown("공격력 : ", equipItemInfo.BaseStatsResult.ATK));
			_setspecbuilder.Append(GetLeftStatValue_Unknown("방어력 : ", equipItemInfo.BaseStatsResult.DEF));
			_setspecbuilder.Append(GetLeftStatValue_Unknown("마법방어력 : ", equipItemInfo.BaseStatsResult.MagicDEF));
			if (equipItemInfo.BaseStatsResult.WeaponATKSpeed > 0.0)
			{
				_setspecbuilder.AppendLine();
				if (equipItemInfo.BaseStatsResult.WeaponATKSpeed == 1.0)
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
			_setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.SpecialStatsResult.STR));
			_setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.SpecialStatsResult.VIT));
			_setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.SpecialStatsResult.DEX));
			_setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.SpecialStatsResult.EVA));
			_setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.SpecialStatsResult.ACC));
			_setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.SpecialStatsResult.CriticalChance, isPercent: true));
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
			_setspecbuilder.Append(GetLeftStatValue("이동속도 : ", equipItemInfo.SpecialStatsResult.MoveSpeedRate, isPercent: true));
			_setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.SpecialStatsResult.ATKSpeedRate, isPercent: true));
			_setspecbuilder.Append(GetLeftStatValue("힘 : ", equipItemInfo.LegendStatsResult.STR));
			_setspecbuilder.Append(GetLeftStatValue("바이탈 : ", equipItemInfo.LegendStatsResult.VIT));
			_setspecbuilder.Append(GetLeftStatValue("덱스 : ", equipItemInfo.LegendStatsResult.DEX));
			_setspecbuilder.Append(GetLeftStatValue("회피율 : ", equipItemInfo.LegendStatsResult.EVA));
			_setspecbuilder.Append(GetLeftStatValue("명중율 : ", equipItemInfo.LegendStatsResult.ACC));
			_setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ", equipItemInfo.LegendStatsResult.CriticalChance, isPercent: true));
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
			_setspecbuilder.Append(GetLeftStatValue("공격속도 : ", equipItemInfo.LegendStatsResult.ATKSpeedRate, isPercent: true));
			if (_setspecbuilder.Length < 2)
			{
				text5 = string.Empty;
			}
			else
			{
				text5 = _setspecbuilder.ToString();
			}
			_setspecbuilder.Remove(0, _setspecbuilder.Length);
			// Quality is always the fixed "??" on this side, whatever tier the left side shows.
			Right_ItemTitle.text = value3;
			Right_Quality.text = value4;
			Right_Spec.text = text5;
			Right_UniqueOption.text = text3;
			Right_Description.text = text4;
		}
		else
		{
			// Items that are not equipment clear both columns rather than leaving the last item's
			// text.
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
		}
		// Waits a frame after the texts are set before height control comes back on.
		yield return new WaitForEndOfFrame();
		hlg.childForceExpandHeight = true;
		hlg.childControlHeight = true;
		hlg2.childForceExpandHeight = true;
		hlg2.childControlHeight = true;
	}

	/// <summary>
	/// Returns "" for values up to 0.001. Otherwise it shows the base part (value minus reinforce)
	/// with the bonus after it in a gray tag; value 15 and reinforce 3 give "15.00", which ends in
	/// "0", so F1 applies to both: "title12.0(+3.0)". A leading "\r\n" is added when the builder
	/// already has text.
	/// </summary>
	private string GetLeftStatValue_Base(string title, double value, double reinforce)
	{
		if (value > 0.001)
		{
			string text = "F2";
			// The format is picked from the total value and then used for both numbers; 12.34
			// keeps F2, while 12.50 and 3.00 drop to F1.
			if (value.ToString(text).Substring(value.ToString(text).Length - 1).CompareTo("0") == 0)
			{
				text = "F1";
			}
			if (_setspecbuilder.Length > 0)
			{
				if (reinforce > 0.0)
				{
					return string.Format("\r\n{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(text), reinforce.ToString(text));
				}
				return string.Format("\r\n{0}{1}", title, value.ToString(text));
			}
			if (reinforce > 0.0)
			{
				return string.Format("{0}{1}<color=\"#B4B4B4B4\">(+{2})</color>", title, (value - reinforce).ToString(text), reinforce.ToString(text));
			}
			return string.Format("{0}{1}", title, value.ToString(text));
		}
		return string.Empty;
	}

	/// <summary>
	/// Hides a stat's real value: any value above 0.001 becomes the title with "??" in green, and
	/// smaller values give "", so the line appears only where the real stat exists.
	/// </summary>
	private string GetLeftStatValue_Unknown(string title, double value)
	{
		if (value > 0.001)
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
	/// Formats one stat line, or "" when the value is 0.001 or less, so zero stats leave no gap.
	/// Two decimals become one when the second is 0 (7.25 stays "7.25", 7.20 becomes "7.2");
	/// isPercent adds "%", and a leading "\r\n" is added only when the builder already holds text.
	/// </summary>
	private string GetLeftStatValue(string title, double value, bool isPercent = false)
	{
		if (value > 0.001)
		{
			string text = string.Empty;
			if (isPercent)
			{
				text = "%";
			}
			string text2 = "F2";
			if (value.ToString(text2).Substring(value.ToString(text2).Length - 1).CompareTo("0") == 0)
			{
				text2 = "F1";
			}
			if (_setspecbuilder.Length > 0)
			{
				return string.Format("\r\n{0}{1}{2}", title, value.ToString(text2), text);
			}
			return string.Format("{0}{1}{2}", title, value.ToString(text2), text);
		}
		return string.Empty;
	}
}
