/*
 * Runs a store that sells one random item for gold. Each time the panel is enabled, OnEnable rolls
 * one price tier, sets the price from the player's level and fills a 100-card deck whose category
 * mix depends on that tier. The yes button runs Purchase, which checks gold and inventory space,
 * takes the gold, draws a card and calls the action at the same index in mCategoryActions. Each
 * action builds an item and hands it to the inventory, and SetResult shows what was obtained.
 * mCostSelect is the shared state that links price, category odds and the level spread of
 * equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

using Random = UnityEngine.Random;


// 환자와 금전거래를 하는 수상한 상점
// 상점과 비슷한 방식으로 인벤토리 아이템을 드랍
public class RandomStoreUI : MonoBehaviour {
	/// <summary>
	/// Percent added to the base price, chosen by mCostSelect: index 0 halves the price and index 8
	/// triples it.
	/// </summary>
	private ObscuredFloat[] mCostRandomBase = {-50f, -30f, -10f, 0f, 30f, 60f, 100f, 140f, 200f };		// 랜덤하게 추가되는 퍼센트 %
	/// <summary>
	/// Category names in dispatch order. Purchase matches the drawn card against these, and index i
	/// runs mCategoryActions[i].
	/// </summary>
	private ObscuredString[] mCategoryBase = { "일반", "고급", "레어", "유니크", "소울스톤", "크리스탈", "특수소비" };
	/// <summary>
	/// Exclusive upper bound on how many levels an equipment drop may fall below the player's
	/// level. It is indexed by mCostSelect, so dearer tiers give levels closer to the player's.
	/// </summary>
	private ObscuredInt[] mDanRandomRange = { 15, 14, 13, 12, 10, 8, 6, 4, 2 };
	public Text mText;
	public Button mButton_Yes;
	public Button mButton_No;

	public GameObject mResultObject;
	public Image mResult_ItemImage;
	public Image mResult_Panel;
	public Text mResult_Text;
	public Button mResult_Button_OK;



	private ObscuredInt mCost;
	/// <summary>
	/// Tier index from 0 to 8, rolled in OnEnable. It indexes mCostRandomBase, mDanRandomRange and
	/// the switch in SetCategoryRate, so all three must keep nine entries.
	/// </summary>
	private ObscuredInt mCostSelect;
	private ObscuredInt mCategoryRandomSelect;
	/// <summary>
	/// Weighted deck in which each category appears as many times as its weight, so a uniform draw
	/// of one card gives the weighted odds.
	/// </summary>
	private List<ObscuredString> mCategoryCard;
	/// <summary>
	/// Must stay in the same order as mCategoryBase, because Purchase dispatches by shared index.
	/// </summary>
	private System.Action[] mCategoryActions;


	private VoiceTrigger mVoice_Purchase;


	private SoundClipBehaviour mSoundClipBehaviour;


	void Awake() {
		mVoice_Purchase = GetComponent<VoiceTrigger>();
		mCategoryCard = new List<ObscuredString>();
		mCategoryActions = new System.Action[7];
		mCategoryActions[0] = Action_일반;
		mCategoryActions[1] = Action_고급;
		mCategoryActions[2] = Action_레어;
		mCategoryActions[3] = Action_유니크;
		mCategoryActions[4] = Action_소울스톤;
		mCategoryActions[5] = Action_크리스탈;
		mCategoryActions[6] = Action_특수소비;

		mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
	}


	// Use this for initialization
	void Start () {
		// Listeners are added in Start, which runs once, and not in OnEnable, which runs on every
		// opening and would stack duplicate handlers.
		mButton_Yes.onClick.AddListener(Purchase);
		mButton_No.onClick.AddListener(CloseUI);
		mResult_Button_OK.onClick.AddListener(CloseUI);
	}

	void CloseUI() {
		SoundManager.instance.PlayDefaultBtnSound();
		mResultObject.SetActive(false);
		gameObject.SetActive(false);
	}

	
	void Purchase() {
		SoundManager.instance.PlayDefaultBtnSound();
		// Both checks run before any gold is taken, so a refusal leaves gold unchanged.
		if (PlayerManager.getInstance().Gold < mCost) {
			InfoPopupManager.instance.EnterInfoText("보유 골드가 부족합니다.");
			return; 
		}

		if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot()) {
			InfoPopupManager.instance.EnterInfoText("인벤토리 공간이 부족하여 구매할 수 없습니다.");
			return;
		}
	

		PlayerManager.getInstance().AddGold(-mCost);

		string CardName = GetCard();

		// Cards only come from mCategoryBase, so exactly one entry matches and break stops the
		// search there.
		for (int i = 0; i < mCategoryBase.Length; i++) {
			if (CardName.CompareTo(mCategoryBase[i]) == 0) {
				mCategoryActions[i]();
				break;
			}
		}
	}


	// Update is called once per frame
	void Update () {
		
	}
	
	
	void OnEnable() {
		mResultObject.SetActive(false);
		// Clearing is needed because AddCategoryCard appends; without it the previous deck would
		// stay and skew the odds.
		mCategoryCard.Clear();

		float cost = (int)PlayerManager.getInstance().GetLevel() * 2000;

		mCostSelect = Random.Range(0, mCostRandomBase.Length);
		// Example at level 10: the base is 20000, tier 0 adds -50% for 10000 and tier 8 adds 200%
		// for 60000. The int cast drops any fraction.
		cost += cost * (mCostRandomBase[mCostSelect] * 0.01f);
		mCost = (int)cost;


		SetCategoryRate();

		mText.text = string.Format("궁금하지 않나?\r\n그럼 {0} G만 내라구", mCost.ToString("#,##0"));
	}

	/// <summary>
	/// Grade 0 hides the frame image. A positive grade picks that entry of the inventory manager's
	/// panel sprites, so it must be a valid index there.
	/// </summary>
	void SetResult(BaseItem item, int grade = 0) {
		mResult_ItemImage.sprite = item.ItemImage;

		if (grade > 0) {
			mResult_Panel.enabled = true;

			Debug.Log("item.GetPanelGrade() : " + item.GetPanelGrade());

			mResult_Panel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[grade];
		} else {
			mResult_Panel.enabled = false;
			mResult_Panel.sprite = null;
		}

		string str = item.ItemName;
		// Keeps only the text after the first " - ", so "A - B" shows as "B". Names without the
		// separator are shown whole.
		if (str.IndexOf(" - ") != -1) {
			string t = str.Substring(str.IndexOf(" - ") + 3);
			str = t;
		}

		mSoundClipBehaviour.PlaySFX(0);
		mVoice_Purchase.ExternalTriggerPlay();
		mResult_Text.text = string.Format("{0} 획득하였습니다.", str);
		mResultObject.SetActive(true);
	}

	/// <summary>
	/// Gives a random equipment item at a level near the player's. The three equipment actions
	/// differ only in the item type and the frame grade, which is 0, 1 or 2.
	/// </summary>
	void Action_일반() {
		BaseItem item = ItemDropManager.instance.SelectRandomItem_장비_일반();
		// Integer Random.Range excludes its upper bound. At level 10, tier 0 subtracts 0 to 14,
		// giving 10 down to 1 after the Max clamp, and tier 8 subtracts 0 or 1, giving 10 or 9.
		int randomDan = System.Math.Max(1, (int)PlayerManager.getInstance().GetLevel() - Random.Range(0, mDanRandomRange[mCostSelect]));


		if (InventoryUIManager.instance.Inventory.ObtainEquipItem(item, EQUIPITEMTYPE.일반아이템, randomDan)) {
			SetResult(item);
		}
	}

	void Action_고급() {
		BaseItem item = ItemDropManager.instance.SelectRandomItem_장비_일반();
		int randomDan = System.Math.Max(1, (int)PlayerManager.getInstance().GetLevel() - Random.Range(0, mDanRandomRange[mCostSelect]));
		
		if (InventoryUIManager.instance.Inventory.ObtainEquipItem(item, EQUIPITEMTYPE.고급아이템, randomDan)) {
			SetResult(item,1);
		}
	}

	void Action_레어() {
		BaseItem item = ItemDropManager.instance.SelectRandomItem_장비_일반();
		int randomDan = System.Math.Max(1, (int)PlayerManager.getInstance().GetLevel() - Random.Range(0, mDanRandomRange[mCostSelect]));
		
		if (InventoryUIManager.instance.Inventory.ObtainEquipItem(item, EQUIPITEMTYPE.레어아이템, randomDan)) {
			SetResult(item, 2);
		}
	}

	/// <summary>
	/// Even values of 0..99 make up half the range, so this is a 50/50 split between equipment with
	/// a rolled level and a ring passed with -1. Both use the unique type and frame grade 3.
	/// </summary>
	void Action_유니크() {
		BaseItem item = null;
		int randomDan = 0;

		if (Random.Range(0, 100) % 2 == 0) {
			item = ItemDropManager.instance.SelectRandomItem_장비_유니크();
			randomDan = System.Math.Max(1, (int)PlayerManager.getInstance().GetLevel() - Random.Range(0, mDanRandomRange[mCostSelect]));
		} else {
			item = ItemDropManager.instance.SelectRandomItem_장비_반지();
			randomDan = -1;
		}

		if (InventoryUIManager.instance.Inventory.ObtainEquipItem(item, EQUIPITEMTYPE.유니크아이템, randomDan)) {
			SetResult(item, 3);
		}
	}


	/// <summary>
	/// Rolls a tier from 0..99, then loads that tier's asset. No frame is shown.
	/// </summary>
	void Action_소울스톤() {
		BaseItem item = null;
		int ranIndex = Random.Range(0, 100);
		SOULSTONEINFO stone = SOULSTONEINFO.소울스톤_파편;
		if (ranIndex < 1) {	// 1%
			stone = SOULSTONEINFO.완전한_소울스톤;
		} else if (ranIndex >= 1 && ranIndex < 6) {	// 5%
			stone = SOULSTONEINFO.불안정_소울스톤;
		} else if (ranIndex >= 6 && ranIndex < 30) {	// 24%
			stone = SOULSTONEINFO.빛바랜_소울스톤;
		} else if (ranIndex >= 30 && ranIndex < 100) {	// 70%
			stone = SOULSTONEINFO.소울스톤_파편;
		}

		if (stone == SOULSTONEINFO.소울스톤_파편) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/소울스톤 파편");
		} else if (stone == SOULSTONEINFO.빛바랜_소울스톤) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/빛바랜 소울스톤");
		} else if (stone == SOULSTONEINFO.불안정_소울스톤) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/불안정 소울스톤");
		} else if (stone == SOULSTONEINFO.완전한_소울스톤) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("SoulStone/완전한 소울스톤");
		}

		if (InventoryUIManager.instance.Inventory.ObtainItem(item)) {
			SetResult(item);
		}
	}


	/// <summary>
	/// Uses the same pattern with five tiers. The bands are separate ifs but they don't overlap, so
	/// only one assignment takes effect.
	/// </summary>
	void Action_크리스탈() {
		BaseItem item = null;
		int ranIndex = Random.Range(0, 100);
		CRYSTALINFO crystal = CRYSTALINFO.크리스탈_조각;
		if (ranIndex < 3) {
			// 3%
			crystal = CRYSTALINFO.상급_크리스탈;
		}

		if (ranIndex >= 3 && ranIndex < 12) {
			// 9% : 총 12 %
			crystal = CRYSTALINFO.중급_크리스탈;
		}

		if (ranIndex >= 12 && ranIndex < 30) {
			// 18% : 총 30 %
			crystal = CRYSTALINFO.하급_크리스탈;
		}

		if (ranIndex >= 30 && ranIndex < 60) {
			// 30% : 총 60 %
			crystal = CRYSTALINFO.빛바랜_크리스탈;
		}

		if (ranIndex >= 60 && ranIndex < 100) {
			// 40% : 총 100 %
			crystal = CRYSTALINFO.크리스탈_조각;
		}

		if (crystal == CRYSTALINFO.크리스탈_조각) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/크리스탈 조각");
		} else if (crystal == CRYSTALINFO.빛바랜_크리스탈) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/빛바랜 크리스탈");
		} else if (crystal == CRYSTALINFO.하급_크리스탈) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/하급 크리스탈");
		} else if (crystal == CRYSTALINFO.중급_크리스탈) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/중급 크리스탈");
		} else if (crystal == CRYSTALINFO.상급_크리스탈) {
			item = Torus.AssetsLoader.getInstance().LoadAsset<BaseItem>("Crystal/상급 크리스탈");
		}

		if (InventoryUIManager.instance.Inventory.ObtainItem(item)) {
			SetResult(item);
		}
	}

	/// <summary>
	/// The list must not be empty.
	/// </summary>
	void Action_특수소비() {
		List<BaseItem> list = ItemDropManager.instance.ExpendabilityBuffItem_list;
		BaseItem item = list[Random.Range(0, list.Count)];
		// Integer Range excludes 5, so 1 to 4 copies of the same item are added, one ObtainItem
		// call each. The result panel names the item once.
		int countRandom = Random.Range(1, 5);


		for (int i = 0; i < countRandom; i++) {
			InventoryUIManager.instance.Inventory.ObtainItem(item);
		}

		SetResult(item);
	}

	
	/// <summary>
	/// Each tier's weights total 100, so a weight is a percent. For example, tier 0 gives index 6
	/// 20%, and index 3 can be drawn only in tiers 7 and 8.
	/// </summary>
	private void SetCategoryRate() {
		// 일반, 고급, 레어, 유니크, 소울스톤, 크리스탈, 특수소비
		switch ((int)mCostSelect) {
			case 0:
				AddCategoryCard(mCategoryBase[0], 60);
				AddCategoryCard(mCategoryBase[1], 8);
				AddCategoryCard(mCategoryBase[2], 2);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 5);
				AddCategoryCard(mCategoryBase[5], 5);
				AddCategoryCard(mCategoryBase[6], 20);
				break;
			case 1:
				AddCategoryCard(mCategoryBase[0], 55);
				AddCategoryCard(mCategoryBase[1], 15);
				AddCategoryCard(mCategoryBase[2], 5);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 5);
				AddCategoryCard(mCategoryBase[5], 5);
				AddCategoryCard(mCategoryBase[6], 15);
				break;
			case 2:
				AddCategoryCard(mCategoryBase[0], 50);
				AddCategoryCard(mCategoryBase[1], 20);
				AddCategoryCard(mCategoryBase[2], 10);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 5);
				AddCategoryCard(mCategoryBase[5], 5);
				AddCategoryCard(mCategoryBase[6], 10);
				break;
			case 3:
				AddCategoryCard(mCategoryBase[0], 45);
				AddCategoryCard(mCategoryBase[1], 25);
				AddCategoryCard(mCategoryBase[2], 15);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 5);
				AddCategoryCard(mCategoryBase[5], 5);
				AddCategoryCard(mCategoryBase[6], 5);
				break;
			case 4:
				AddCategoryCard(mCategoryBase[0], 40);
				AddCategoryCard(mCategoryBase[1], 30);
				AddCategoryCard(mCategoryBase[2], 20);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 5);
				AddCategoryCard(mCategoryBase[5], 5);
				AddCategoryCard(mCategoryBase[6], 0);
				break;
			case 5:
				AddCategoryCard(mCategoryBase[0], 35);
				AddCategoryCard(mCategoryBase[1], 35);
				AddCategoryCard(mCategoryBase[2], 25);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 2);
				AddCategoryCard(mCategoryBase[5], 3);
				AddCategoryCard(mCategoryBase[6], 0);
				break;
			case 6:
				AddCategoryCard(mCategoryBase[0], 30);
				AddCategoryCard(mCategoryBase[1], 40);
				AddCategoryCard(mCategoryBase[2], 30);
				AddCategoryCard(mCategoryBase[3], 0);
				AddCategoryCard(mCategoryBase[4], 0);
				AddCategoryCard(mCategoryBase[5], 0);
				AddCategoryCard(mCategoryBase[6], 0);
				break;
			case 7:
				AddCategoryCard(mCategoryBase[0], 20);
				AddCategoryCard(mCategoryBase[1], 44);
				AddCategoryCard(mCategoryBase[2], 35);
				AddCategoryCard(mCategoryBase[3], 1);
				AddCategoryCard(mCategoryBase[4], 0);
				AddCategoryCard(mCategoryBase[5], 0);
				AddCategoryCard(mCategoryBase[6], 0);
				break;
			case 8:
				AddCategoryCard(mCategoryBase[0], 10);
				AddCategoryCard(mCategoryBase[1], 48);
				AddCategoryCard(mCategoryBase[2], 40);
				AddCategoryCard(mCategoryBase[3], 2);
				AddCategoryCard(mCategoryBase[4], 0);
				AddCategoryCard(mCategoryBase[5], 0);
				AddCategoryCard(mCategoryBase[6], 0);
				break;

		}
	}

	/// <summary>
	/// A count of 0 adds nothing, which leaves that category out of the deck.
	/// </summary>
	private void AddCategoryCard(string category, int count) {
		for (int i = 0; i < count; i++) {
			mCategoryCard.Add(category);
		}
	}

	/// <summary>
	/// With the 100-card deck that OnEnable builds, each card has a 1% chance.
	/// </summary>
	private string GetCard() {
		return mCategoryCard[Random.Range(0, mCategoryCard.Count)];
	}
}
