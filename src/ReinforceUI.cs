/*
 * Runs the equipment reinforce panel. SetItem picks the item, SetHelpItem an optional help item,
 * and the prev and next buttons move through owned soul stone types sorted by Bojung, highest
 * first. SetSuccessChance derives chance and gold cost from the selected stone and the item's
 * level and gates the upgrade button. DoReinforce locks input, plays EnchantAnimation, and in its
 * callback applies success or failure, then spends the help item, one stone and the gold before
 * unlocking. mSoulStoneList and mSelectSoulStone are shared by nearly every method and are rebuilt
 * by RefreshSoulStone on enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReinforceUI : MonoBehaviour
{
    public List<ReinforceSoulStoneItemInfo> mSoulStoneDatas;
    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static ReinforceUI instance;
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

    InventorySlot mCurrentSlot;

    public Image mSoulStoneImage;
    public Text mSoulStoneCountText;
    /// <summary>
    /// One entry per owned soul stone type, each the list of inventory slots holding it; inner
    /// lists shrink as stacks empty.
    /// </summary>
    List<List<InventorySlot>> mSoulStoneList;
    /// <summary>
    /// Index into mSoulStoneList; the prev and next handlers clamp it to the list bounds.
    /// </summary>
    int mSelectSoulStone;
    /// <summary>
    /// Written by SetSuccessChance and read by DoReinforce, so a reinforce uses the chance and cost
    /// last shown.
    /// </summary>
    ObscuredFloat mCurrentChance;
    ObscuredDouble mCurrentNeedGold;

    public Image mHelpItemImage;
    public Text mHelpItemCountText;

    /// <summary>
    /// Null means no help item; with one selected, a failed reinforce never resets the item's
    /// level.
    /// </summary>
    InventorySlot mCurrentHelpItemSlot;

    VoiceTrigger mSuccessVoice;
    VoiceTrigger mFailVoice;

    public GameObject mAntiClick;
    private SoundClipBehaviour mSoundClipBehaviour;

    /// <summary>
    /// Clears the chosen item and help item so the panel opens empty next time.
    /// </summary>
    public void OnDisable()
    {
        mCurrentSlot = null;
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
        mCurrentHelpItemSlot = null;
        mHelpItemImage.enabled = false;
        mHelpItemCountText.enabled = false;
    }

    public void OnEnable()
    {
        mCurrentSlot = null;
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
        // Rebuilds the stone list, since the inventory may have changed while the panel was
        // hidden.
        RefreshSoulStone();
    }

    //UI
    public void RefreshSoulStone()
    {
        mSoulStoneList.Clear();

        InventorySystem inv = InventorySystemManager.instance.mPlayerInventory;
        for (int i = 0; i < mSoulStoneDatas.Count; ++i)
        {
            List<InventorySlot> slots = inv.FindItem(mSoulStoneDatas[i].ItemGUID);
            // FindItem returning null skips stone types the player does not own.
            if (slots != null)
            {
                mSoulStoneList.Add(slots);
            }
        }

        if (mSoulStoneList.Count > 0)
        {
            mSoulStoneList.Sort((List<InventorySlot> a, List<InventorySlot> b) =>
                {
                    // Each type is compared through its first slot; higher Bojung sorts first, so
                    // 5 comes before 3.
                    ReinforceSoulStoneItemInfo a_info = (ReinforceSoulStoneItemInfo)a[0].GetItem();
                    ReinforceSoulStoneItemInfo b_info = (ReinforceSoulStoneItemInfo)b[0].GetItem();
                    // 큰항목이 상위로
                    if (a_info.Bojung > b_info.Bojung)
                        return -1;
                    else if (a_info.Bojung < b_info.Bojung)
                        return 1;
                    return 0;
                });
        }

        // Selection returns to the first, highest-Bojung type.
        mSelectSoulStone = 0;

        SetSelectedSoulStone();
    }

    public void SetSelectedSoulStone()
    {
        // Both buttons start enabled and are turned off at the ends: with 3 types, index 0
        // disables prev and index 2 disables next, and a single type disables both.
        prevButton.interactable = true;
        nextButton.interactable = true;

        if (mSelectSoulStone <= 0)
        {
            prevButton.interactable = false;
        }

        if (mSelectSoulStone >= mSoulStoneList.Count - 1)
        {
            nextButton.interactable = false;
        }

        // An empty list overrides the edge checks and also blocks upgrading.
        if (mSoulStoneList.Count == 0)
        {
            prevButton.interactable = false;
            nextButton.interactable = false;
            mSoulStoneImage.enabled = false;
            mSoulStoneCountText.enabled = false;
            UpgradeButton.interactable = false;
        }
        else
        {
            mSoulStoneImage.enabled = true;
            mSoulStoneCountText.enabled = true;
            mSoulStoneImage.sprite = mSoulStoneList[mSelectSoulStone][0].GetItem().ItemImage;

            int count = 0;
            // A type can span several stacks, so the shown count sums them all.
            for (int i = 0; i < mSoulStoneList[mSelectSoulStone].Count; ++i)
            {
                count += mSoulStoneList[mSelectSoulStone][i].GetItemCount();
            }
            mSoulStoneCountText.text = count.ToString();

            // Chance and cost are recalculated only once an item is selected.
            if (mCurrentSlot != null)
            {
                SetSuccessChance();
            }
        }
    }

    void UseHelpItem()
    {
        // Spends one help item, then clears the slot when it empties or refreshes the shown count
        // otherwise.
        mCurrentHelpItemSlot.RemoveItem(1);

        if (mCurrentHelpItemSlot.GetisEmpty())
        {
            ClearHelpItem();
        }
        else
        {
            SetHelpItem(mCurrentHelpItemSlot);
        }
    }

    void UseSoulStonenGold(double needGold)
    {
        // Stones are taken from the last slot of the type, and an emptied slot is dropped from the
        // inner list.
        int idx = mSoulStoneList[mSelectSoulStone].Count - 1;
        mSoulStoneList[mSelectSoulStone][idx].RemoveItem(1);
        if (mSoulStoneList[mSelectSoulStone][idx].GetisEmpty())
        {
            mSoulStoneList[mSelectSoulStone].RemoveAt(idx);
        }

        int count = 0;
        for (int i = 0; i < mSoulStoneList[mSelectSoulStone].Count; ++i)
        {
            count += mSoulStoneList[mSelectSoulStone][i].GetItemCount();
        }
        // When a type runs out it leaves the list and the selection steps back to stay valid:
        // removing index 2 of 3 leaves 2 types with index 1 selected.
        if (count == 0)
        {
            mSoulStoneList.RemoveAt(mSelectSoulStone);
            if (mSelectSoulStone > 0)
                --mSelectSoulStone;
            SetSelectedSoulStone();
        }
        else
        {
            mSoulStoneCountText.text = count.ToString();
        }
        // Gold is spent by adding the negated cost.
        PlayerManager.getInstance().AddGold(-needGold);
    }

    void Awake()
    {
        instance = this;

        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        mCurrentSlot = null;
        mCurrentHelpItemSlot = null;
        mSoulStoneList = new List<List<InventorySlot>>();

        // Listeners are attached once here, not on each enable.
        UpgradeButton.onClick.AddListener(delegate { DoReinforce(); });
        prevButton.onClick.AddListener(delegate { PrevButtonClick(); });
        nextButton.onClick.AddListener(delegate { NextButtonClick(); });
        CloseButton.onClick.AddListener(delegate { CloseUpgradeUI(); });

        UpgradeButton.interactable = false;

        // Clicking the help item image removes it from the panel.
        mHelpItemImage.GetComponent<Button>().onClick.AddListener(ClearHelpItem);

        //voice
        VoiceTrigger[] voices = GetComponents<VoiceTrigger>();
        for (int i = 0; i < voices.Length; ++i)
        {
            // Voices are matched by trigger name; with no match the field stays unset.
            if (voices[i].mTriggerName.CompareTo("BlackSmithReinforce_Success") == 0)
            {
                mSuccessVoice = voices[i];
            }
            else if (voices[i].mTriggerName.CompareTo("BlackSmithReinforce_Fail") == 0)
            {
                mFailVoice = voices[i];
            }
        }
    }

    protected void ClearHelpItem()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        Debug.Log("ClearHelpItem");
        mCurrentHelpItemSlot = null;
        mHelpItemImage.enabled = false;
        mHelpItemCountText.enabled = false;
    }

    void Update()
    {
    }

    public void SetHelpItem(InventorySlot slot)
    {
        mCurrentHelpItemSlot = slot;

        mHelpItemImage.enabled = true;
        mHelpItemCountText.enabled = true;

        mHelpItemImage.sprite = mCurrentHelpItemSlot.m_MainSpr;
        // A single item shows "1" explicitly; otherwise the slot's own count text is copied.
        if (mCurrentHelpItemSlot.GetItemCount() == 1)
        {
            mHelpItemCountText.text = "1";
        }
        else
        {
            mHelpItemCountText.text = mCurrentHelpItemSlot.m_ItemCountText;
        }
    }

    public void SetItem(InventorySlot slot)
    {
        mCurrentSlot = slot;

        mItemImage.enabled = true;
        mItemImage.sprite = mCurrentSlot.m_MainSpr;
        mItemImagePanel.enabled = true;
        mItemImagePanel.sprite = InventorySystemManager.instance.m_ItemPanelSprites[mCurrentSlot.m_ItemPanel];
        // The reinforce badge sprite is indexed by level minus one, so level 1 uses entry 0 and
        // level 0 shows no badge.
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
        mItemCount.text = mCurrentSlot.m_ItemCountText;

        // The button stays off until SetSuccessChance enables it, which needs equipment plus a
        // selected stone with a count above zero.
        if (mCurrentSlot.GetItem().BaseItemType == BASEITEMTYPE.장비아이템)
        {
            UpgradeButton.interactable = false;

            if (mSoulStoneList.Count > 0 && mSoulStoneList[mSelectSoulStone].Count > 0 &&
                mSoulStoneList[mSelectSoulStone][0].GetItemCount() > 0)
            {
                SetSuccessChance();
            }
        }
        else
        {
            UpgradeButton.interactable = false;
        }
    }

    void SetSuccessChance()
    {
        ReinforceSoulStoneItemInfo itemInfo = (ReinforceSoulStoneItemInfo)mSoulStoneList[mSelectSoulStone][0].GetItem();

        // The stone itself decides whether it can reinforce from the item's current level.
        if (itemInfo.isAvailableReinforce(mCurrentSlot.GetItem().GetReinforce()))
        {
            mCurrentChance = itemInfo.GetSuccessRate(mCurrentSlot.GetItem().GetReinforce());
            // Cost is 10000 doubled once per level and the break chance is level times 20, capped
            // at 100: at level 3 that is 80,000 gold and 60%.
            mCurrentNeedGold = 10000;
            for (int i = 0; i < mCurrentSlot.GetItem().GetReinforce(); ++i)
                mCurrentNeedGold *= 2;
            mItemDescription.text = string.Format("성공확률 : {0}%\r\n강화비용 : {1}골드\r\n강화깨짐확률 : {2}%", 
                mCurrentChance.ToString("F1"),    
                mCurrentNeedGold.ToString("#,##0"),
                Mathf.Min(100,mCurrentSlot.GetItem().GetReinforce() * 20f));
            UpgradeButton.interactable = true;
        }
        else
        {
            UpgradeButton.interactable = false;
            mItemDescription.text = "해당 소울스톤으로 더이상 강화할 수 없습니다";
        }
    }

    public void DoReinforce()
    {
        // Compared against the cost from the last SetSuccessChance.
        if(PlayerManager.getInstance().Gold < mCurrentNeedGold)
        {
            DefaultPopupManager.instance.ShowPopup_Btn1Style("골드가 부족합니다.", null);
            return;
        }            

        SoundManager.instance.PlayDefaultBtnSound();

        // The overlay and disabled buttons block input until the callback finishes.
        mAntiClick.SetActive(true);
        UpgradeButton.interactable = false;
        prevButton.interactable = false;
        nextButton.interactable = false;
        CloseButton.interactable = false;

        // Copied so the callback charges the cost as it was at the button press.
        double needGold = mCurrentNeedGold;

        StartCoroutine(mEnchantAnimation.EffectAnimation(mCurrentChance, delegate (bool isSuccess)
         {
             if (isSuccess)
             {
                 EquipItemInfo item = (EquipItemInfo)mCurrentSlot.GetItem();
                 // Success raises the level by one, redraws the slot, recalculates the panel
                 // through SetItem and saves the slot at its inventory index.
                 item.DoReinforce(item.Reinforce + 1);
                 mCurrentSlot.RefreshUI();
                 SetItem(mCurrentSlot);
                 int idx = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
                 SaveDataManager.instance.SetItemSlot(idx, mCurrentSlot);
                 mSoundClipBehaviour.PlaySFX(0);

                 mSuccessVoice.ExternalTriggerPlay();
                 Debug.Log("성공");
                 DefaultPopupManager.instance.ShowPopup_Btn1Style("강화에 성공하였습니다.", null);
             }
             else
             {
                 if (mCurrentHelpItemSlot == null)
                 {
                     // Without a help item a failure rolls for a reset at level times 20 percent:
                     // at level 2 the rate is 40, so a roll of 25 resets the level to 0 and 55
                     // only fails.
                     float ran = UnityEngine.Random.Range(0, 100f);

                     var stoneRate = mCurrentSlot.GetItem().GetReinforce() * 20f;

                     if (ran < stoneRate)
                     {
                         EquipItemInfo item = (EquipItemInfo)mCurrentSlot.GetItem();
                         if ((int)item.Reinforce > 0)
                         {
                             item.DoReinforce(0);
                             mCurrentSlot.RefreshUI();
                             SetItem(mCurrentSlot);
                             int idx = InventorySystemManager.instance.mPlayerInventory.FindSlotIndex(mCurrentSlot);
                             SaveDataManager.instance.SetItemSlot(idx, mCurrentSlot);
                             DefaultPopupManager.instance.ShowPopup_Btn1Style("강화에 실패했습니다.\r\n강화가 초기화되었습니다.", null);
                         }
                     }
                     else
                     {
                         DefaultPopupManager.instance.ShowPopup_Btn1Style("강화에 실패했습니다.", null);
                     }
                 }
                 mSoundClipBehaviour.PlaySFX(1);

                 mFailVoice.ExternalTriggerPlay();
                 Debug.Log("실패");
             }

             // The help item is spent whether the attempt succeeded or failed.
             if (mCurrentHelpItemSlot != null)
             {
                 UseHelpItem();
             }

             // One stone and the gold are spent on every attempt.
             UseSoulStonenGold(needGold);

             CloseButton.interactable = true;
             // Restores prev and next by position and recalculates the chance, which may re-enable
             // the upgrade button.
             SetSelectedSoulStone();

             mAntiClick.SetActive(false);
         }));
    }



    public void PrevButtonClick()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        mSelectSoulStone--;
        if (mSelectSoulStone < 0)
        {
            mSelectSoulStone = 0;
        }

        SetSelectedSoulStone();
    }

    public void NextButtonClick()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        mSelectSoulStone++;
        // Clamps to the last index; with an empty list this sets -1, which SetSelectedSoulStone
        // handles through its empty-list branch.
        if (mSelectSoulStone > mSoulStoneList.Count - 1)
        {
            mSelectSoulStone = mSoulStoneList.Count - 1;
        }

        SetSelectedSoulStone();
    }

    public void CloseUpgradeUI()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        gameObject.SetActive(false);
        // The parent must hold a SmithCanvasUI, which closes the wider canvas.
        transform.parent.GetComponent<SmithCanvasUI>().CloseCanvas();
    }
}
