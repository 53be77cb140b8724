/*
 * Sets up one cash-shop product entry and grants its contents once it is bought. Start wires the
 * button to OnClickEvent, which hands this product to CashShopUIManager; that manager calls
 * SetDescriptionEquipments to preview the first listed item, or reads GetProductDescription.
 * GiveProduct shows the manager's purchasing popup, then adds gold, runs each ';'-separated
 * trigger key through GiveProductExtra, and gives items. When the item list is empty, GiveProduct
 * closes the popup, shows the completion message, plays the purchase sound and calls
 * TorusPrefs.Save. Otherwise the GiveItemToInventory coroutine does those four steps after the
 * last item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;

public class CashProduct : MonoBehaviour
{
    /// <summary>
    /// Returned by GetProductID, which CashShopUIManager.OnPurchase passes to
    /// InAppPurchaser.BuyProductID.
    /// </summary>
    [SerializeField] public ObscuredString ProductID;
    [SerializeField] public ObscuredString ProductName;
    [SerializeField] public ObscuredString ProductDescription;

    /// <summary>
    /// Used only for the cost label, formatted with "#,##0", so 12000 shows as "12,000" with the
    /// current culture's group separator.
    /// </summary>
    [SerializeField] private ObscuredInt ProductCost;

    [SerializeField] private Button mBtnClick;

    [SerializeField] private Transform mSelectedPos;

    [SerializeField] private Text ItemCostText;

    [SerializeField] private Text ItemNameText;

    public bool isEquipments = false;
    
    /// <summary>
    /// Reused for every text block the description builds; GetLeftStatValue reads its Length to
    /// decide whether a stat line starts with a line break, so it must be cleared before each new
    /// block.
    /// </summary>
    private StringBuilder _setspecbuilder = new StringBuilder();

    /// <summary>
    /// Index-aligned with mGiveItemList_Count: entry i is given mGiveItemList_Count[i] times, so
    /// the count list must be at least as long.
    /// </summary>
    public List<BaseItem> mGiveItemList;
    public List<int> mGiveItemList_Count;
    public ObscuredDouble mGiveGold;
    /// <summary>
    /// Either one key or keys joined by ';', each handled by GiveProductExtra, for example
    /// "#inventory$10;#skillreset".
    /// </summary>
    public ObscuredString mExtraTrigger;

    [HideInInspector]
    public BaseItem InfoItem;

    private void Awake()
    {
    }
    
    private void Start()
    {
        mBtnClick.onClick.AddListener(OnClickEvent);
        ItemCostText.text = ProductCost.ToString("#,##0");
        ItemNameText.text = ProductName;
    }

    private void Update()
    {
        // Rewritten every frame, so a change to ProductCost reaches the label without any other
        // call.
        ItemCostText.text = ProductCost.ToString("#,##0");
    }

    /// <summary>
    /// 구매자에게 상품을 지급해줍니다.
    /// </summary>
    public void GiveProduct()
    {
        // Opened before any reward is given; it is closed either in the else branch below or at
        // the end of GiveItemToInventory.
        CashShopUIManager.instance.mPurchasingPopupObject.SetActive(true);
        if (mGiveGold > 0)
        {
            PlayerManager.getInstance().AddGold(mGiveGold);
        }

        if (mExtraTrigger.Length > 0)
        {
            List<string> keyList = new List<string>();
            // "#inventory$10;#skillreset" splits into two keys. A trailing ';' leaves an empty
            // key, which matches no branch in GiveProductExtra and grants nothing.
            if (mExtraTrigger.ToString().IndexOf(";") != -1)
            {
                string[] keys = mExtraTrigger.ToString().Split(';');
                for (int i = 0; i < keys.Length; ++i)
                {
                    keyList.Add(keys[i]);
                }
            }
            else
            {
                keyList.Add(mExtraTrigger);
            }

            for (int i = 0; i < keyList.Count; ++i)
            {
                string key = keyList[i];
                GiveProductExtra(key);
            }
        }

        // Items are added over several frames by the coroutine, which then does the closing steps
        // itself; only an item-less product finishes here.
        if (mGiveItemList.Count > 0)
        {
            StartCoroutine(GiveItemToInventory());
        }
        else
        {
            CashShopUIManager.instance.mPurchasingPopupObject.SetActive(false);
            DefaultPopupManager.instance.ShowPopup_Btn1Style("상품 지급이 완료되었습니다.", () => { });
            CashShopUIManager.instance.PlayPurchaseSFX();
            TorusPrefs.Save();
        }
    }

    /// <summary>
    /// Walks mGiveItemList, waiting one frame after each entry, not after each copy. Equipment gets
    /// one clone per count, each added with quantity 1; any other item gets one clone added with
    /// the whole count. All clones are moved under ItemDropManager.PlayerItemsParent.
    /// </summary>
    private IEnumerator GiveItemToInventory()
    {
        for (int i = 0; i < mGiveItemList.Count; ++i)
        {
            BaseItem tempinfo = mGiveItemList[i];
            // The list asset is checked only for its type. The equipment branch casts every clone
            // to EquipItemInfo, so an entry of this type must be an EquipItemInfo.
            if (tempinfo.BaseItemType == BASEITEMTYPE.장비아이템)
            {
                for (int j = 0; j < mGiveItemList_Count[i]; j++)
                {
                    // Each pass clones the asset in the list, so every copy gets ObtainInit and
                    // its own roll from the same starting point.
                    tempinfo = Instantiate(mGiveItemList[i]);
                    tempinfo.ObtainInit();

                    EquipItemInfo equipinfo = (EquipItemInfo)tempinfo;
                    // Avatar and ring parts get only DoUpgradeDan(-1). Every other part gets
                    // DoRandomFix(-10) and an upgrade to the player's current level.
                    if (equipinfo.ItemParts == EQUIPPARTS.아바타)
                    {
                        equipinfo.DoUpgradeDan(-1);
                    }
                    else if (equipinfo.ItemParts == EQUIPPARTS.반지)
                    {
                        equipinfo.DoUpgradeDan(-1);
                    }
                    else
                    {
                        equipinfo.DoRandomFix(-10);
                        equipinfo.DoUpgradeDan((int)PlayerManager.getInstance().GetLevel());
                    }
                    
                    // Added with quantity 1 because each copy carries its own rolled stats.
                    InventorySystemManager.instance.mPlayerInventory.AddItem(tempinfo, 1);

                    // Reparented after AddItem so the clone stays under the player item root
                    // rather than the scene root.
                    tempinfo.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
                }
            }
            else
            {
                // Cloned once; the stack size comes from mGiveItemList_Count[i] in AddItem.
                tempinfo = Instantiate(tempinfo);
                tempinfo.ObtainInit();
                InventorySystemManager.instance.mPlayerInventory.AddItem(tempinfo, mGiveItemList_Count[i]);
                tempinfo.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
            }

            yield return new WaitForEndOfFrame();
        }

        CashShopUIManager.instance.mPurchasingPopupObject.SetActive(false);
        DefaultPopupManager.instance.ShowPopup_Btn1Style("상품 지급이 완료되었습니다.", null);
        CashShopUIManager.instance.PlayPurchaseSFX();
        TorusPrefs.Save();
    }

    /// <summary>
    /// 추가적인 기능을 수행하는 메서드.
    /// </summary>
    private void GiveProductExtra(string key)
    {
        // Keys are tested in order and only the first match runs: any key containing '$' takes the
        // first branch, even one that begins with "#skillreset".
        int amount = 1;
        if (key.IndexOf("$") != -1)
        {
            // Everything after the first '$' must parse as an int, so "#inventory$10" yields 10.
            amount = int.Parse(key.Substring(key.IndexOf("$") + 1));
            
            // A key with '$' that does not start with "#inventory" grants nothing.
            if (key.IndexOf("#inventory") == 0)
            {
                InventorySystemManager.instance.mPlayerInventory.AddSlot(amount);
            }
        }
        else if (key.IndexOf("#skillreset") == 0)
        {
            // 스킬포인트 초기화 하기.
            // 스킬을 다 지우기.
            // 스킬 포인트 셋팅하기.
            // 스킬칸 초기화하기.
            ObjectManager.instance.RemoveAllTypeSkill();
            // Clears the skill slots and resets skill levels before points are refunded, so the
            // refund starts from an empty build.
            PlayerManager.getInstance().mSkillManager.SkillSlots.Clear();
            PlayerManager.getInstance().mSkillManager.ResetSkillLevelList();
            SkillUIManager.instance.ResetAllSkillSlot();
            

            // One point per level above 1: a level-30 player gets 29 points.
            PlayerManager.getInstance().mSkillManager.SkillPoint = (int)PlayerManager.getInstance().GetLevel() - 1;
            SaveDataManager.instance.SetSkillPoint();

            // Every main-UI skill button and its saved slot are set to "#blank" so the cleared
            // slots persist.
            for (int i = 0, j = SkillUIManager.instance.MainUISkillBtn.Length; i < j; ++i)
            {
                SkillUIManager.instance.MainUISkillBtn[i].SetSkill("#blank");
                SaveDataManager.instance.SetSkillSlot(i, "#blank");
            }
        }
    else if (key.IndexOf("#지배자의 보물상자 - 비전술사") == 0)
        {
            amount = 50;
            // Grants up to 50 slots, capped at InventoryMaximumSlot. With a maximum of 200 and 170
            // slots now, amount becomes 30; at or above the maximum it becomes zero or less and
            // nothing is added.
            if (InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount() > (DefaultStatsPerLv.InventoryMaximumSlot - amount))
            {
                amount = DefaultStatsPerLv.InventoryMaximumSlot - InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount();
            }

            if(amount > 0)
                InventorySystemManager.instance.mPlayerInventory.AddSlot(amount);
        }
        else if (key.IndexOf("#지배자의 보물상자 - 광전사") == 0)
        {
            // Same 50-slot capped grant as the branch above.
            amount = 50;
            if (InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount() > (DefaultStatsPerLv.InventoryMaximumSlot - amount))
            {
                amount = DefaultStatsPerLv.InventoryMaximumSlot - InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount();
            }

            if(amount > 0)
                InventorySystemManager.instance.mPlayerInventory.AddSlot(amount);
        }
        else if (key.IndexOf("#지배자의 보물상자 - 수호자") == 0)
        {
            // Same 50-slot capped grant as the two branches above.
            amount = 50;
            if (InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount() > (DefaultStatsPerLv.InventoryMaximumSlot - amount))
            {
                amount = DefaultStatsPerLv.InventoryMaximumSlot - InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount();
            }

            if(amount > 0)
                InventorySystemManager.instance.mPlayerInventory.AddSlot(amount);
        }
    }

    /// <summary>
    /// 상품 ID 값을 리턴합니다.
    /// </summary>
    public string GetProductID()
    {
        return ProductID;
    }

    /// <summary>
    /// 상품 이름을 리턴합니다.
    /// </summary>
    public string GetProductName()
    {
        return ProductName;
    }

    /// <summary>
    /// 상품 설명을 리턴합니다.
    /// </summary>
    public string GetProductDescription()
    {
        return ProductDescription;
    }

    /// <summary>
    /// 캐시템 선택시 이동하는 이펙트가 붙는 위치를 가져옵니다.
    /// </summary>
    public Transform GetSelectedPos()
    {
        return mSelectedPos;
    }

    /// <summary>
    /// 캐시템을 클릭했을 때 디스크립션창에 내용 넣어줍니다.
    /// </summary>
    private void OnClickEvent()
    {
        // The manager moves the highlight to this product and fills the description panel.
        CashShopUIManager.instance.SetCurrentCashProduct(this);
    }

    /// <summary>
    /// Previews the first entry of mGiveItemList on a temporary clone, so the list must be
    /// non-empty and that entry must be an EquipItemInfo. The layout group's height control is
    /// turned off while the texts change and back on after the clone is destroyed, with a frame
    /// wait at each step.
    /// </summary>
    public IEnumerator SetDescriptionEquipments(VerticalLayoutGroup hlg, Text title, Text leftdescription,
        Text description, Text rightdescription, Text uniqueoption)
    {
        BaseItem mProductItem = mGiveItemList[0];
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;

        var tempitem = Instantiate(mProductItem);
        var info = (EquipItemInfo)tempitem;

        // Applies the same rolls as the general equipment branch of GiveItemToInventory, so the
        // previewed numbers match that path.
        info.DoRandomFix(-10);
        info.DoUpgradeDan((int)PlayerManager.getInstance().GetLevel());

        // Waits one frame between the rolls and reading the results.
        yield return new WaitForEndOfFrame();

        title.text = $"<color=\"#ef9a06\">{tempitem.ItemName}</color>";

        // Cleared because the builder may still hold text from an earlier preview.
        _setspecbuilder.Remove(0, _setspecbuilder.Length);
        _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.BaseStatsResult.ATK));
        _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.BaseStatsResult.DEF));
        _setspecbuilder.Append(GetLeftStatValue("마법방어력 : ", info.BaseStatsResult.MagicDEF));

        // An AppendLine is added for any positive speed, but only the five exact values listed
        // below add a label; any other positive speed leaves just the line break.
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

        // Each of these adds nothing when its stat is 0.001 or below, so only stats the item
        // actually has are listed.
        _setspecbuilder.Append(GetLeftStatValue("공격속도 : ", info.BaseStatsResult.ATKSpeedRate));
        _setspecbuilder.Append(GetLeftStatValue("스텀블파워 : ", info.BaseStatsResult.StumblePower));
        _setspecbuilder.Append(GetLeftStatValue("무게 : ", info.BaseStatsResult.Weight));
        _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", info.BaseStatsResult.MPPerDan));
        _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.BaseStatsResult.RecoveryMPPerDan_Rate));
        _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.BaseStatsResult.RecoverySPPerDan_Rate));
        _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.BaseStatsResult.RecoveryHPPerDan_Rate));
        _setspecbuilder.AppendLine();
        _setspecbuilder.Append("<color=\"#00e100\">");
        _setspecbuilder.Append("능력치 변동 1");
        _setspecbuilder.AppendLine();
        _setspecbuilder.Append("능력치 변동 2");
        _setspecbuilder.AppendLine();
        _setspecbuilder.Append("제련, 인챈트 가능");
        _setspecbuilder.Append("</color>");

        leftdescription.text = _setspecbuilder.ToString();

        _setspecbuilder.Remove(0, _setspecbuilder.Length);
        // Appended first into the just-cleared builder, so the rarity label has no leading line
        // break.
        _setspecbuilder.AppendFormat("<color=\"#ef9a06\">유니크</color>");

        _setspecbuilder.AppendLine();
        _setspecbuilder.Append($"{info.Dan}단");
        _setspecbuilder.AppendLine();

        // Renders as <color="#cdc7ba">중급</color>, with the closing tag passed in as the third
        // argument.
        _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", "#cdc7ba", "중급", "</color>");

        rightdescription.text = _setspecbuilder.ToString();

        // No description means the unique-option box is blank. An option string starting with '$'
        // lists the extra legend stats; otherwise the description text is shown as written.
        if (info.UniqueOption.UniqueOption_Description.Length > 0)
        {
            if (info.UniqueOption.UniqueOption.IndexOf("$") == 0)
            {
                // Cleared so the first legend stat has no leading line break and the right-hand
                // text does not carry over.
                _setspecbuilder.Remove(0, _setspecbuilder.Length);
                _setspecbuilder.Append(GetLeftStatValue("힘 : ", info.ExtraLegendStatsResult.STR));
                _setspecbuilder.Append(GetLeftStatValue("바이탈 : ", info.ExtraLegendStatsResult.VIT));
                _setspecbuilder.Append(GetLeftStatValue("덱스 : ", info.ExtraLegendStatsResult.DEX));
                _setspecbuilder.Append(GetLeftStatValue("회피율 : ", info.ExtraLegendStatsResult.EVA));
                _setspecbuilder.Append(GetLeftStatValue("명중율 : ", info.ExtraLegendStatsResult.ACC));
                _setspecbuilder.Append(GetLeftStatValue("치명타 확률 : ",
                    info.ExtraLegendStatsResult.CriticalChance, true));
                _setspecbuilder.Append(GetLeftStatValue("치명타 데미지 : ",
                    info.ExtraLegendStatsResult.CriticalDamage));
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
                uniqueoption.text = _setspecbuilder.ToString();
            }
            else
            {
                uniqueoption.text = info.UniqueOption.UniqueOption_Description;
            }
        }
        else
        {
            uniqueoption.text = string.Empty;
        }

        description.text = $"{tempitem.Description}";

        // The preview clone is removed once its texts are read, so repeated clicks do not pile up
        // objects.
        DestroyObject(tempitem.gameObject);
        yield return new WaitForEndOfFrame();

        // Height control is switched back on one frame after the last text change.
        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
    }
    
    
    /// <summary>
    /// Formats one "title value" line, or returns an empty string when value is 0.001 or less (zero
    /// and negatives are omitted). The line starts with "\r\n" only if the shared builder already
    /// has text.
    /// </summary>
    private string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        if (value > 0.001)
        {
            string per = string.Empty;
            if (isPercent) per = "%";

            // Uses two decimals, or one when the second is 0: 12.5 → "12.50" → "12.5", 3.14 stays
            // "3.14", 7 → "7.0".
            string format = "F2";
            if (value.ToString(format).Substring(value.ToString(format).Length - 1).CompareTo("0") == 0) format = "F1";

            if (_setspecbuilder.Length > 0)
            {
                return
                    string.Format("\r\n{0}{1}{2}", title, value.ToString(format), per);
            }
            else
            {
                return
                    string.Format("{0}{1}{2}", title, value.ToString(format), per);
            }
        }

        return string.Empty;
    }
}
