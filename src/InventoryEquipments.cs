/*
 * Fills the equipment panel from the player's equipped items every time the component is enabled.
 * It reads the part-to-items dictionary from PlayerManager and sends each part through SetDatas.
 * Each part maps to an entry of EquipSlots by its enum value, and rings spread across the entries
 * that follow, so the array order must match EQUIPPARTS. Each slot needs a "Panel" image and an
 * "Icon" image; the Icon object carries a Button and has "Dan" text and "Reinforce" image
 * children. A null entry hides its slot, and a filled one gets its grade panel, icon, tier text
 * and a click that opens the equipment detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryEquipments : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)EQUIPPARTS; a part with several entries (rings) also uses the indices after
    /// its own.
    /// </summary>
    public Transform[] EquipSlots;

    void Start()
    {
        
    }

    /// <summary>
    /// Runs on every enable, so reopening the panel shows equipment that changed while it was
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        InitEquipments();
    }

    public void InitEquipments()
    {
        // 장비 정보를 들고옴
        Dictionary<EQUIPPARTS, EquipItemInfo[]> mInfo = PlayerManager.getInstance().mPlayerEquipments.mItemPartsDic;
        // Every part in the dictionary is redrawn, including parts whose array holds only null, so
        // an unequipped part is hidden instead of keeping an old icon.
        foreach (EQUIPPARTS parts in mInfo.Keys)
        {
            SetDatas(parts, mInfo[parts]);
        }
    }
    

    // Update is called once per frame
    void Update()
    {
    
    }

    /// <summary>
    /// Chooses one of three layouts by part: rings fill several slots, avatars show no tier or
    /// reinforcement badge, and every other part shows both.
    /// </summary>
    private void SetDatas(EQUIPPARTS part, EquipItemInfo [] info)
    {
        if (part == EQUIPPARTS.반지)
        {
            // Entry i goes to slot (int)part + i; for example, with two ring entries and a part
            // value of 5, slots 5 and 6 are filled.
            for (int i = 0; i < info.Length; i++)
            {
                Image panel = EquipSlots[(int)part + i].Find("Panel").GetComponent<Image>();
                Image image = EquipSlots[(int)part + i].Find("Icon").GetComponent<Image>();
                Button button = image.transform.GetComponent<Button>();
                // Listeners are cleared before any are added, because this runs on every enable
                // and would otherwise add one more detail-panel callback each time.
                button.onClick.RemoveAllListeners();
                Text dan = image.transform.Find("Dan").GetComponent<Text>();
                Image reinforceImage = image.transform.Find("Reinforce").GetComponent<Image>();
                
                // 옵션이 없다면 그냥 숨김
                if (info[i] == null)
                {
                    EquipSlots[(int)part + i].gameObject.SetActive(false);
                }
                else
                {
                    // Copies i because the lambda would otherwise capture the shared loop variable
                    // and, when clicked later, read its final value of info.Length, which is past
                    // the end of the array.
                    int index = i;
                    button.onClick.AddListener(() => { InventoryUIManager.instance.OpenDetailPanel_Equipments(info[index]); });
                    EquipSlots[(int)part + i].gameObject.SetActive(true);
                    // The panel grade is used directly as an index into m_ItemPanelSprites, so it
                    // must stay inside that array.
                    int iPanel = info[i].GetPanelGrade();
                    panel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[iPanel];
                    image.sprite = info[i].ItemImage;
                    dan.text = string.Empty;
                    dan.text = string.Format("{0}", info[i].GetDan());
                    // Rings never show a reinforcement badge.
                    reinforceImage.enabled = false;
                    reinforceImage.sprite = null;
                        
                }
            }
        }
        
        else if (part == EQUIPPARTS.아바타)
        {
            Image panelImage = EquipSlots[(int)part].Find("Panel").GetComponent<Image>();
            Image image = EquipSlots[(int)part].Find("Icon").GetComponent<Image>();
            Button button = image.transform.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            Text danText = image.transform.Find("Dan").GetComponent<Text>();
            // Avatars have no tier, so the text is switched off as well as emptied.
            danText.enabled = false;
            danText.text = string.Empty;
            Image reinforceImage = image.transform.Find("Reinforce").GetComponent<Image>();
            reinforceImage.enabled = false;
            reinforceImage.sprite = null;
                
            // 옵션이 없다면 그냥 숨김
            if (info[0] == null)
            {
                EquipSlots[(int)part].gameObject.SetActive(false);
            }
            else
            {
                button.onClick.AddListener(() => InventoryUIManager.instance.OpenDetailPanel_Equipments(info[0]));
                EquipSlots[(int)part].gameObject.SetActive(true);
                int iPanel = info[0].GetPanelGrade();
                panelImage.sprite = InventorySystemManager.instance.m_ItemPanelSprites[iPanel];
                image.sprite = info[0].ItemImage;
            }
        }
        
        else
        {
            Image panelImage = EquipSlots[(int)part].Find("Panel").GetComponent<Image>();
            Image image = EquipSlots[(int)part].Find("Icon").GetComponent<Image>();
            Button button = image.transform.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            Text danText = image.transform.Find("Dan").GetComponent<Text>();
            Image reinforceImage = image.transform.Find("Reinforce").GetComponent<Image>();
                
            // 옵션이 없다면 그냥 숨김
            if (info[0] == null)
            {
                EquipSlots[(int)part].gameObject.SetActive(false);
            }
            else
            {
                button.onClick.AddListener(() => InventoryUIManager.instance.OpenDetailPanel_Equipments(info[0]));
                EquipSlots[(int)part].gameObject.SetActive(true);
                int iPanel = info[0].GetPanelGrade();
                panelImage.sprite = InventorySystemManager.instance.m_ItemPanelSprites[iPanel];
                image.sprite = info[0].ItemImage;
                
                // The tier is printed whatever its value, including 0.
                danText.text = string.Format("{0}", info[0].GetDan());
                    
                // 강화 아이템 표시
                if (info[0].GetReinforce() > 0)
                {
                    reinforceImage.enabled = true;
                    // Reinforcement level n uses sprite n-1, so level 1 takes the first sprite and
                    // level 3 takes index 2.
                    reinforceImage.sprite = InventorySystemManager.instance.m_ItemReinforceSprites[info[0].GetReinforce() - 1];
                }
                else
                {
                    // Clearing the badge matters because the same slot objects are reused between
                    // refreshes and could still show the previous item's badge.
                    reinforceImage.enabled = false;
                    reinforceImage.sprite = null;
                }
            }
        }
    }

}
