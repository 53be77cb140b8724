/*
 * Runs the blacksmith dan-upgrade panel. SetItem and SetHelpItem receive the target equipment slot
 * and an optional help item slot, and the prev and next buttons browse the crystals the player
 * owns. Crystal stacks are gathered from the player inventory into a list sorted by
 * UpgradeDanBojung, and the selected crystal sets the success rate and gold cost shown. An upgrade
 * plays the EnchantAnimation coroutine, whose callback raises or may lower the item's dan, saves
 * the slot, then spends the help item, one crystal and the quoted gold. Opening resets the panel
 * and rebuilds the crystal list; closing also closes the parent SmithCanvasUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UpgradeDanUI : MonoBehaviour
{
	SoundClipBehaviour mSoundClipBehaviour;

	/// <summary>
	/// Crystal item definitions to look for; RefreshCrystal searches the player inventory for each
	/// one's ItemGUID.
	/// </summary>
	public List<UpgradeDanCrystalItemInfo> mCrystalDatas;

	public static UpgradeDanUI instance;
	/// <summary>
	/// Drops the item and help item references and blanks their displays; the upgrade button stays
	/// off until SetSuccessChance turns it on.
	/// </summary>
	public void OnDisable()
	{
		mCurrentSlot = null;
		mCurrentHelpItemSlot = null;
		mItemImage.sprite = null;
		mItemImage.enabled = false;
		mItemImagePanel.sprite = null;
		mItemImagePanel.enabled = false;
		mItemReinforce.sprite = null;
		mItemReinforce.enabled = false;
		mItemDan.text = string.Empty;
		mItemCount.text = string.Empty;
		mItemDescription.text = string.Empty;
		UpgradeButton.interactable = false;
		mHelpItemImage.enabled = false;
		mHelpItemCountText.enabled = false;
	}

	/// <summary>
	/// Repeats the disable reset, then rebuilds the crystal list; mCrystalList already exists here
	/// because Unity runs Awake before OnEnable.
	/// </summary>
	public void OnEnable()
	{
		mCurrentSlot = null;
		mCurrentHelpItemSlot = null;
		mItemImage.sprite = null;
		mItemImage.enabled = false;
		mItemImagePanel.sprite = null;
		mItemImagePanel.enabled = false;
		mItemReinforce.sprite = null;
		mItemReinforce.enabled = false;
		mItemDan.text = string.Empty;
		mItemCount.text = string.Empty;
		mItemDescription.text = string.Empty;
		UpgradeButton.interactable = false;
		mHelpItemImage.enabled = false;
		mHelpItemCountText.enabled = false;

		RefreshCrystal();
	}

	/// <summary>
	/// Rebuilds mCrystalList with one entry per crystal type found in the inventory, each entry
	/// holding every slot of that crystal, then selects the first entry.
	/// </summary>
	public void RefreshCrystal()
	{

		mCrystalList.Clear();

		InventorySystem inventory = InventorySystemManager.instance.mPlayerInventory;

		for (int i = 0; i < mCrystalDatas.Count; ++i)
		{
			List<InventorySlot> item = inventory.FindItem(mCrystalDatas[i].ItemGUID);
			// Crystal types the player lacks are skipped when FindItem returns null.
			if (item != null)
			{
				mCrystalList.Add(item);
			}
		}

		if (mCrystalList.Count > 0)
		{
			// Orders crystals from highest to lowest UpgradeDanBojung, reading the item from each
			// entry's first slot; for values 5 and 3 the comparer returns -1, so 5 comes first.
			mCrystalList.Sort(delegate(List<InventorySlot> a, List<InventorySlot> b)
			{
				UpgradeDanCrystalItemInfo aa = (UpgradeDanCrystalItemInfo)a[0].GetItem();
				UpgradeDanCrystalItemInfo bb = (UpgradeDanCrystalItemInfo)b[0].GetItem();

				if (aa.UpgradeDanBojung > bb.UpgradeDanBojung)
				{
					return -1;
				}
				else if (aa.UpgradeDanBojung < bb.UpgradeDanBojung)
				{
					return 1;
				}
				return 0;
			});
		}

		// Index 0 is therefore the crystal with the largest UpgradeDanBojung.
		mSelectCrystal = 0;

		SetSelectedCrystal();

	}

	/// <summary>
	/// Refreshes the browse buttons and the crystal display for mSelectCrystal and, when an item is
	/// selected, recomputes its chance and cost.
	/// </summary>
	public void SetSelectedCrystal()
	{

		prevButton.interactable = true;
		nextButton.interactable = true;

		if (mSelectCrystal <= 0)
		{
			prevButton.interactable = false;
		}
		// With a single crystal, index 0 is both first and last, so both buttons end up disabled.
		if (mSelectCrystal >= mCrystalList.Count - 1)
		{
			nextButton.interactable = false;
		}

		if (mCrystalList.Count == 0)
		{
			prevButton.interactable = false;
			nextButton.interactable = false;

			mCrystalImage.enabled = false;
			mCrystalCountText.enabled = false;
			UpgradeButton.interactable = false;
		}
		else
		{
			mCrystalImage.enabled = true;
			mCrystalCountText.enabled = true;

            mCrystalImage.sprite = mCrystalList[mSelectCrystal][0].GetItem ().ItemImage;
			// Shows the total across all slots of this crystal; for example, slots of 3 and 2 give
			// 5.
			int count = 0;
			for (int i = 0; i < mCrystalList[mSelectCrystal].Count; ++i)
			{
				count += mCrystalList[mSelectCrystal][i].GetItemCount();
			}
			mCrystalCountText.text = count.ToString();


			if (mCurrentSlot != null)
			{
				SetSuccessChance();
			}
		}



	}
  
	/// <summary>
	/// Spends one help item; when the slot empties the help selection is cleared, otherwise its
	/// count display is refreshed.
	/// </summary>
	private void UseHelpItem()
	{
		mCurrentHelpItemSlot.RemoveItem(1);
		if (mCurrentHelpItemSlot.GetisEmpty() == true)
		{
			ClearHelpItem();
		}
		else
		{
			SetHelpItem(mCurrentHelpItemSlot);
		}
	}

	/// <summary>
	/// Takes one crystal from the last slot of the selected crystal, dropping that slot once it is
	/// empty, and charges mCurrentNeedGold.
	/// </summary>
	private void UseCrystalnGold()
	{
		int last = mCrystalList[mSelectCrystal].Count - 1;
		mCrystalList[mSelectCrystal][last].RemoveItem(1);
		if (mCrystalList[mSelectCrystal][last].GetisEmpty())
		{
			mCrystalList[mSelectCrystal].RemoveAt(last);
		}

		int count = 0;
		for (int i = 0; i < mCrystalList[mSelectCrystal].Count; ++i)
		{
			count += mCrystalList[mSelectCrystal][i].GetItemCount();
		}

		// When no crystals of this type remain, the entry is removed and the selection steps back;
		// removing index 2 of 3 leaves index 1, the new last entry.
		if (count == 0)
		{
			mCrystalList.RemoveAt(mSelectCrystal);

			if (mSelectCrystal > 0)
			{
				mSelectCrystal--;
			}

			SetSelectedCrystal();
		}
		else
		{
			mCrystalCountText.text = count.ToString();
		}

		// The deduction uses mCurrentNeedGold, which DoUpgradeDan restores to the quoted cost just
		// before this call.
		PlayerManager.getInstance().AddGold(-mCurrentNeedGold);

	}

	/// <summary>
	/// Sets the static instance and wires the button handlers. It also finds the success and fail
	/// VoiceTrigger components on this object by trigger name; a trigger matching neither name is
	/// ignored.
	/// </summary>
	void Awake()
	{
		instance = this;

		mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

		mCurrentSlot = null;
		mCurrentHelpItemSlot = null;
		mCrystalList = new List<List<InventorySlot>>();
		UpgradeButton.onClick.AddListener(() =>
		{
			DoUpgradeDan();
		});
		prevButton.onClick.AddListener(() =>
		{
			PrevButtonClick();
		});
		nextButton.onClick.AddListener(() =>
		{
			NextButtonClick();
		});
		CloseButton.onClick.AddListener(() =>
		{
			CloseUpgradeUI();
		});


		UpgradeButton.interactable = false;
		// Clicking the help item image cancels the help item selection.
		mHelpItemImage.GetComponent<Button>().onClick.AddListener(ClearHelpItem);

		var vts = GetComponents<VoiceTrigger>();
		for (int i = 0; i < vts.Length; ++i)
		{
			var vt = vts[i];
			if (vt.mTriggerName.CompareTo("BlackSmithUpgradeDan_Success") == 0)
			{
				mSuccessVoice = vt;
			}
			else if (vt.mTriggerName.CompareTo("BlackSmithUpgradeDan_Fail") == 0)
			{
				mFailVoice = vt;
			}
		}
	}

	/// <summary>
	/// Only forgets the help item reference and hides its display; nothing is removed from the
	/// inventory slot.
	/// </summary>
	protected void ClearHelpItem()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		Debug.Log("ClearHelpItem");
		mCurrentHelpItemSlot = null;
		mHelpItemImage.enabled = false;
		mHelpItemCountText.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// The count text shows 1 directly for a single item; otherwise it reuses the slot's own count
	/// text.
	/// </summary>
	public void SetHelpItem(InventorySlot slot)
	{
		mCurrentHelpItemSlot = slot;
		mHelpItemImage.enabled = true;
		mHelpItemCountText.enabled = true;
		mHelpItemImage.sprite = mCurrentHelpItemSlot.m_MainSpr;
		if (mCurrentHelpItemSlot.GetItemCount() == 1) {
			mHelpItemCountText.text = "1";
        }
		else
		{
			mHelpItemCountText.text = mCurrentHelpItemSlot.m_ItemCountText;
		}
	}

	/// <summary>
	/// Shows the slot's sprite, panel frame, reinforce badge, dan and count. The upgrade button
	/// starts disabled and only SetSuccessChance can enable it. That call runs only for
	/// BASEITEMTYPE.장비아이템 items while the selected crystal's first slot holds at least one crystal.
	/// </summary>
	public void SetItem(InventorySlot slot)
	{
		mCurrentSlot = slot;

		mItemImage.enabled = true;
		mItemImage.sprite = mCurrentSlot.m_MainSpr;

		mItemImagePanel.enabled = true;
		mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[(int)mCurrentSlot.m_ItemPanel];

		if (mCurrentSlot.m_ItemReinforce > 0)
		{
			// Reinforce sprites are zero-based, so reinforce level 1 uses element 0.
			mItemReinforce.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[mCurrentSlot.m_ItemReinforce - 1];
			mItemReinforce.enabled = true;
		}
		else
		{
			mItemReinforce.sprite = null;
			mItemReinforce.enabled = false;
		}

		mItemDan.text = mCurrentSlot.m_ItemDan;

		mItemCount.text = mCurrentSlot.m_ItemCountText;

		if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
		{
			UpgradeButton.interactable = false;

			if (mCrystalList.Count > 0)
			{
				if (mCrystalList[mSelectCrystal].Count > 0)
				{
					if (mCrystalList[mSelectCrystal][0].GetItemCount() > 0)
					{
						SetSuccessChance();
					}
				}
			}
		}
		else
		{
			UpgradeButton.interactable = false;
		}

	}

	/// <summary>
	/// Asks the selected crystal whether it can upgrade the item's current dan. If so, it stores
	/// the success rate and a cost of 5000 gold per current dan, and enables the upgrade button;
	/// dan 3, for example, costs 15000, shown as 15,000. Otherwise the button is disabled and a
	/// message replaces the description.
	/// </summary>
	private void SetSuccessChance()
	{
		UpgradeDanCrystalItemInfo item = (UpgradeDanCrystalItemInfo)mCrystalList[mSelectCrystal][0].GetItem();

		if (item.isAvailableDan(mCurrentSlot.GetItem().GetDan()) == true)
		{
			mCurrentChance = item.GetSuccessRate(mCurrentSlot.GetItem().GetDan());
			mCurrentNeedGold = 5000 * mCurrentSlot.GetItem().GetDan();
			mItemDescription.text = string.Format("성공확률 : {0}%\r\n승단비용 : {1}골드\r\n승단하강확률 : {2}%", mCurrentChance.ToString("F1"), mCurrentNeedGold.ToString("#,##0"), 20);
			UpgradeButton.interactable = true;
		}
		else
		{
			UpgradeButton.interactable = false;
			mItemDescription.text = "해당 크리스탈로 더이상 승단할 수 없습니다";
		}
	}

	/// <summary>
	/// Refuses with a popup when gold is below the quoted cost. Otherwise it locks all buttons,
	/// raises mAntiClick for the animation, and resolves the result in the EnchantAnimation
	/// callback.
	/// </summary>
	public void DoUpgradeDan()
	{
		if (PlayerManager.getInstance().Gold < mCurrentNeedGold)
		{
			DefaultPopupManager.instance.ShowPopup_Btn1Style("골드가 부족합니다.", null);
			return;
		}
		SoundManager.instance.PlayDefaultBtnSound();
		mAntiClick.SetActive(true);

		UpgradeButton.interactable = false;
		prevButton.interactable = false;
		nextButton.interactable = false;
		CloseButton.interactable = false;
		// The quoted cost is kept locally because a successful upgrade calls SetItem, which can
		// recompute mCurrentNeedGold for the new dan before gold is charged.
		double needGold = mCurrentNeedGold;
		StartCoroutine(mEnchantAnimation.EffectAnimation(mCurrentChance, (isSuccess) =>
		{
			if (isSuccess == true)
			{
				EquipItemInfo equip = (EquipItemInfo)mCurrentSlot.GetItem();
				// Success raises the dan by one and saves the slot at its inventory index.
				equip.DoUpgradeDan(equip.Dan + 1);
				mCurrentSlot.RefreshUI();
				SetItem(mCurrentSlot);

				int findSlotIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
				SaveDataManager.instance.SetItemSlot(findSlotIndex, mCurrentSlot);

				mSuccessVoice.ExternalTriggerPlay();
				mSoundClipBehaviour.PlaySFX(0);
				Debug.Log("성공");

				DefaultPopupManager.instance.ShowPopup_Btn1Style("승단에 성공하였습니다.", null);

			}
            else
            {
				// Without a help item, a failure has a 20 percent roll to lower the dan by one,
				// matching the description text; dan 1 never drops. A help item skips this roll.
				if (mCurrentHelpItemSlot == null)
				{
					float random = UnityEngine.Random.Range(0f, 100f);
					if (random < 20)
					{
						EquipItemInfo equip = (EquipItemInfo)mCurrentSlot.GetItem();
						if (equip.Dan > 1)
						{
							equip.DoUpgradeDan(equip.Dan - 1);
							mCurrentSlot.RefreshUI();
							SetItem(mCurrentSlot);

							int findSlotIndex = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
							SaveDataManager.instance.SetItemSlot(findSlotIndex, mCurrentSlot);

							DefaultPopupManager.instance.ShowPopup_Btn1Style("승단에 실패했습니다.\r\n단 수치가 하락하였습니다.", null);
						}
					}
					else
					{
						DefaultPopupManager.instance.ShowPopup_Btn1Style("승단에 실패했습니다.", null);
					}
				}
				mSoundClipBehaviour.PlaySFX(1);
				mFailVoice.ExternalTriggerPlay();

				Debug.Log("실패");
			}

			// Any help item is consumed whatever the outcome.
			if (mCurrentHelpItemSlot != null)
			{
				UseHelpItem();
			}

			// Restores the pre-attempt cost so the charge matches the price shown when upgrade was
			// pressed.
			mCurrentNeedGold = needGold;
			UseCrystalnGold();

			CloseButton.interactable = true;
			// Re-evaluates the browse buttons and the chance for the possibly changed dan and
			// crystal stock.
			SetSelectedCrystal();
			mAntiClick.SetActive(false);
		}));
	}



	/// <summary>
	/// Steps to the previous crystal, clamped at 0.
	/// </summary>
	public void PrevButtonClick()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		mSelectCrystal--;
		if (mSelectCrystal < 0)
		{
			mSelectCrystal = 0;
		}
		SetSelectedCrystal();
	}

	/// <summary>
	/// Steps to the next crystal, clamped at the last index.
	/// </summary>
	public void NextButtonClick()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		mSelectCrystal++;
		if (mSelectCrystal > mCrystalList.Count - 1)
		{
			mSelectCrystal = mCrystalList.Count - 1;
		}
		SetSelectedCrystal();
	}

	/// <summary>
	/// Needs this object's parent to carry SmithCanvasUI, whose CloseCanvas also hides the panels
	/// and returns the player inventory.
	/// </summary>
	public void CloseUpgradeUI()
	{
		SoundManager.instance.PlayDefaultBtnSound();
		gameObject.SetActive(false);
		transform.parent.GetComponent<SmithCanvasUI>().CloseCanvas();
	}

	public Sprite[] reinforce_number;
	public Text ReinforceInfotext;
	public Button UpgradeButton;

	public Button prevButton;

	public Button nextButton;
	public Button CloseButton;


	public EnchantAnimation mEnchantAnimation;

	public Image mItemImage;
	public Image mItemImagePanel;
	public Text mItemDan;
	public Text mItemCount;
	public Image mItemReinforce;
	public Text mItemDescription;
	private InventorySlot mCurrentSlot;

	public Image mCrystalImage;
	public Text mCrystalCountText;

	/// <summary>
	/// One entry per crystal type, each a list of the inventory slots holding it; mSelectCrystal
	/// indexes into it.
	/// </summary>
	private List<List<InventorySlot>> mCrystalList;
	private int mSelectCrystal;

	private ObscuredFloat mCurrentChance;
	private ObscuredDouble mCurrentNeedGold;

	public Image mHelpItemImage;
	public Text mHelpItemCountText;

	/// <summary>
	/// Optional help item; when set, it is spent on each attempt and prevents the failure dan drop.
	/// </summary>
	private InventorySlot mCurrentHelpItemSlot;

	private VoiceTrigger mSuccessVoice;
	private VoiceTrigger mFailVoice;

	/// <summary>
	/// Shown during the upgrade animation and hidden when the callback finishes.
	/// </summary>
	public GameObject mAntiClick;
}
