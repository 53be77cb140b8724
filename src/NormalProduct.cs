/*
 * Displays one shop entry and reports clicks on it. Start shows the item icon, and for equipment
 * it also shows a grade panel; a click passes this product to the callback given through
 * SetSelectFunc. SetCost stores the price that both description methods print.
 * SetDescriptionEquipments is a coroutine that builds stat text from a temporary copy of the item,
 * then restores the layout's height control a frame end later. GetLeftStatValue formats each stat
 * line and uses the shared builder's length to decide whether a line break comes first.
 */
using System.Collections;
using System.Collections.Generic;
using Torus;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Entum;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class NormalProduct : MonoBehaviour
{

    public BaseItem mProductItem;

    public Image Panel;
    public Image Icon;
    [HideInInspector]
    public Button Icon_Click;

    int mPrice;

    //아이템 선택 시에 실행시킬 알림 event
    public delegate void SelectProduct(NormalProduct product);
    /// <summary>
    /// Invoked with no null check, so SetSelectFunc must be called before the first click.
    /// </summary>
    private SelectProduct SelectFunc;

    StringBuilder _setspecbuilder;

    void Start()
    {
        _setspecbuilder = new StringBuilder();
        // Obtained here rather than in the inspector; it stays null until Start runs.
        Icon_Click = Icon.GetComponent<Button>();

        if (mProductItem.BaseItemType == BASEITEMTYPE.장비아이템)
        {
            Panel.gameObject.SetActive(true);
            // The panel sprite is picked by the integer value of the item's panel grade.
            Panel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[(int)mProductItem.GetPanelGrade()];
        }
        else
        {
            Panel.gameObject.SetActive(false);
        }
       
        Icon.sprite = mProductItem.ItemImage;
        Icon.gameObject.SetActive(true);

        Icon_Click.onClick.AddListener(OnItemClick);
    }

    public void SetSelectFunc(SelectProduct select)
    {
        SelectFunc = select;
    }

    void Update()
    {
        
    }

    public void SetCost(int price)
    {
        mPrice = price;
    }

    void OnItemClick()
    {
        SelectFunc(this);
    }

    public void SetDescription(Text description)
    {
        description.text = string.Format("{0}\r\n\r\n가격 : {1}골드", mProductItem.Description, mPrice);
    }

    public IEnumerator SetDescriptionEquipments(VerticalLayoutGroup hlg,Text leftdescription, Text description, Text rightdescription)
    {

        // Height control is turned off while the texts change and turned back on after the wait
        // below.
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;

        // Works on a clone so that the random fix and upgrade below leave mProductItem unchanged.
        // The cast throws if the item is not an EquipItemInfo.
        BaseItem tempitem = Instantiate(mProductItem) as BaseItem;

        EquipItemInfo info;
        info = (EquipItemInfo)tempitem;


        info.DoRandomFix(-10f);
        info.DoUpgradeDan((int)PlayerManager.getInstance().GetLevel());

        // Clearing the builder matters because GetLeftStatValue puts a leading line break only
        // when the builder already has text.
        _setspecbuilder.Remove(0, _setspecbuilder.Length);
        _setspecbuilder.Append(GetLeftStatValue("공격력 : ", info.BaseStatsResult.ATK));
        _setspecbuilder.Append(GetLeftStatValue("방어력 : ", info.BaseStatsResult.DEF));
        _setspecbuilder.Append(GetLeftStatValue("마법방어력 : ", info.BaseStatsResult.MagicDEF));

        if (info.BaseStatsResult.WeaponATKSpeed > 0)
        {
            _setspecbuilder.AppendLine();
            // Exact comparisons against five values; any other positive speed adds only the line
            // break.
            if (info.BaseStatsResult.WeaponATKSpeed == 1.0)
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
        _setspecbuilder.Append(GetLeftStatValue("스텀블파워 : ", info.BaseStatsResult.StumblePower));
        _setspecbuilder.Append(GetLeftStatValue("무게 : ", info.BaseStatsResult.Weight));
        _setspecbuilder.Append(GetLeftStatValue("최대마나 : ", info.BaseStatsResult.MPPerDan));
        _setspecbuilder.Append(GetLeftStatValue("마나회복량 : ", info.BaseStatsResult.RecoveryMPPerDan_Rate));
        _setspecbuilder.Append(GetLeftStatValue("스태미너회복량 : ", info.BaseStatsResult.RecoverySPPerDan_Rate));
        _setspecbuilder.Append(GetLeftStatValue("체력회복량 : ", info.BaseStatsResult.RecoveryHPPerDan_Rate));        

        leftdescription.text = _setspecbuilder.ToString();
 
        _setspecbuilder.Remove(0, _setspecbuilder.Length);

        _setspecbuilder.Append("일반");
        _setspecbuilder.AppendLine();
        _setspecbuilder.Append(string.Format("{0}단", info.Dan));
        _setspecbuilder.AppendLine();
        // Wraps the text in a rich-text color tag.
        _setspecbuilder.AppendFormat("<color=\"{0}\">{1}{2}", "#cdc7ba", "중급", "</color>");

        rightdescription.text = _setspecbuilder.ToString();

        description.text = string.Format("{0}\r\n\r\n가격 : {1}골드", tempitem.Description, mPrice);

        // The clone exists only to produce these texts and is destroyed once they are set.
        DestroyObject(tempitem.gameObject);

        yield return new WaitForEndOfFrame();

        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
    }
   
    /// <summary>
    /// Returns an empty string for values of 0.001 or less, so such stats are omitted. Uses two
    /// decimals unless the second one is 0: 12.50 gives "12.5", and 12.00 gives "12.0".
    /// </summary>
    string GetLeftStatValue(string title, double value, bool isPercent = false)
    {
        if (value > 0.001)
        {
            string attach = string.Empty;
            if (isPercent)
            {
                attach = "%";
            }

            string format = "F2";
            if (value.ToString(format).Substring(value.ToString(format).Length - 1).CompareTo("0") == 0)
            {
                format = "F1";
            }

            if (_setspecbuilder.Length > 0)
            {
                return string.Format("\r\n{0}{1}{2}", title, value.ToString(format), attach);
            }
            else
            {
                return string.Format("{0}{1}{2}", title, value.ToString(format), attach);
            }
        }
        return string.Empty;
    }
}
