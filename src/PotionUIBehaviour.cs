/*
 * Quick-use potion buttons for HP and MP. RefreshPotionData gathers the inventory slots of each
 * configured potion item into one group per kind, sorts the groups strongest first and selects the
 * first. SetSelected updates the button image and recovery value, or hides the button when no
 * group is left. Using a potion drinks from the last slot of the selected group, drops emptied
 * slots and emptied groups and starts a 3-second cooldown, which FixedUpdate counts down behind a
 * black mask and a seconds label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PotionUIBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one reachable here.
    /// </summary>
    public static PotionUIBehaviour instance;
    public BaseItem[] HPPotionData;
    public BaseItem[] MPPotionData;
    public Image HPPotionImage;
    public Image MPPotionImage;
    public Image HPPotionImage_BlackMask;
    public Image MPPotionImage_BlackMask;
    public Text HPPotionImage_CoolText;
    public Text MPPotionImage_CoolText;

    //캐쉬
    private Button HPPotionButton;
    private Button MPPotionButton;

    /// <summary>
    /// Each inner list holds the inventory slots found for one potion item; the outer list is kept
    /// sorted by restore amount, highest first.
    /// </summary>
    private List<List<InventorySlot>> mHPPotionList;
    private List<List<InventorySlot>> mMPPotionList;
    /// <summary>
    /// Index of the selected group; each refresh sets it to 0, which picks the strongest potion.
    /// </summary>
    private int mSelectHPPotion;
    private int mSelectMPPotion;
    private double HPRecovery;
    private double MPRecovery;

    //Cool Time
    [HideInInspector]
    public float HPRecovery_CoolTime;
    [HideInInspector]
    public float MPRecovery_CoolTime;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        HPPotionButton = HPPotionImage.GetComponent<Button>();
        MPPotionButton = MPPotionImage.GetComponent<Button>();
        HPPotionButton.onClick.AddListener(UseHPPotion);
        MPPotionButton.onClick.AddListener(UseMPPotion);
        // Created in Awake so they exist before Start's refresh or any other component's call.
        mHPPotionList = new List<List<InventorySlot>>();
        mMPPotionList = new List<List<InventorySlot>>();
    }

    void Start()
    {
        mSelectHPPotion = 0;
        mSelectMPPotion = 0;
        HPRecovery_CoolTime = 0;
        MPRecovery_CoolTime = 0;
        RefreshPotionData();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // While paused the cooldowns are frozen.
        if (MainSystem.instance.GamePaused == true) { return; }
        if (HPRecovery_CoolTime > 0)
        {
            if (HPPotionImage_BlackMask.gameObject.activeInHierarchy == false)
            {
                HPPotionImage_BlackMask.gameObject.SetActive(true);
            }
            HPRecovery_CoolTime -= Time.deltaTime;
            // Ceiling keeps the label at least 1 until the end: 2.3 seconds left shows 3, 0.2
            // shows 1.
            HPPotionImage_CoolText.text = Mathf.CeilToInt(HPRecovery_CoolTime).ToString();
            if (HPRecovery_CoolTime <= 0)
            {
                if (HPPotionImage_BlackMask.gameObject.activeInHierarchy == true)
                {
                    HPPotionImage_BlackMask.gameObject.SetActive(false);
                }
                HPPotionImage_CoolText.text = string.Empty;
            }
        }
        if (MPRecovery_CoolTime > 0)
        {
            if (MPPotionImage_BlackMask.gameObject.activeInHierarchy == false)
            {
                MPPotionImage_BlackMask.gameObject.SetActive(true);
            }
            MPRecovery_CoolTime -= Time.deltaTime;
            MPPotionImage_CoolText.text = Mathf.CeilToInt(MPRecovery_CoolTime).ToString();
            if (MPRecovery_CoolTime <= 0)
            {
                if (MPPotionImage_BlackMask.gameObject.activeInHierarchy == true)
                {
                    MPPotionImage_BlackMask.gameObject.SetActive(false);
                }
                MPPotionImage_CoolText.text = string.Empty;
            }
        }
    }

    public void SetSelectedHPPotion()
    {
        // With no potions of this kind the button is hidden and the recovery value reset to 0.
        if (mHPPotionList.Count == 0)
        {
            HPPotionButton.gameObject.SetActive(false);
            HPRecovery = 0;
        }
        else
        {
            HPPotionButton.gameObject.SetActive(true);
            HPPotionImage.sprite = mHPPotionList[mSelectHPPotion][0].GetItem().ItemImage;
            // The cast requires every configured HP potion to be an ExpendabilityItemInfo.
            ExpendabilityItemInfo item = (ExpendabilityItemInfo)mHPPotionList[mSelectHPPotion][0].GetItem();
            HPRecovery = item.AddHP;
        }
    }

    public void UseHPPotion()
    {
        if (mHPPotionList.Count > 0 && HPRecovery_CoolTime <= 0)
        {
            Debug.Log("USE HP POTION");
            // The last slot of the selected group is used first.
            int LastPotion = mHPPotionList[mSelectHPPotion].Count - 1;
            // Each use starts a fixed 3-second cooldown, set before the heal so that a heal still
            // short of 0 HP does not drink the next potion from inside this one.
            HPRecovery_CoolTime = 3;
            mHPPotionList[mSelectHPPotion][LastPotion].UseItem();
            // An emptied slot is removed so the next use takes the slot before it.
            if (mHPPotionList[mSelectHPPotion][LastPotion].GetisEmpty() == true)
            {
                mHPPotionList[mSelectHPPotion].RemoveAt(LastPotion);
            }
            // Remaining potions are summed over all slots in the group; a group whose slots all
            // emptied sums to 0 and is dropped.
            int PotionCount = 0;
            for (int i = 0; i < mHPPotionList[mSelectHPPotion].Count; i++)
            {
                PotionCount += mHPPotionList[mSelectHPPotion][i].GetItemCount();
            }
            if (PotionCount == 0)
            {
                mHPPotionList.RemoveAt(mSelectHPPotion);
                // Stepping back keeps the index in range: with groups [strong, weak] and weak
                // (index 1) emptied, selection moves to strong; if index 0 empties it stays 0 and
                // lands on the next group.
                if (mSelectHPPotion > 0) { mSelectHPPotion--; }
                SetSelectedHPPotion();
            }
            else
            {
                //남았으면 회복량 표시 갱신은 불필요
            }
        }
    }

    public void SetSelectedMPPotion()
    {
        if (mMPPotionList.Count == 0)
        {
            MPPotionButton.gameObject.SetActive(false);
            MPRecovery = 0;
        }
        else
        {
            MPPotionButton.gameObject.SetActive(true);
            MPPotionImage.sprite = mMPPotionList[mSelectMPPotion][0].GetItem().ItemImage;
            ExpendabilityItemInfo item = (ExpendabilityItemInfo)mMPPotionList[mSelectMPPotion][0].GetItem();
            MPRecovery = item.AddMP;
        }
    }

    public void UseMPPotion()
    {
        if (mMPPotionList.Count > 0 && MPRecovery_CoolTime <= 0)
        {
            int LastPotion = mMPPotionList[mSelectMPPotion].Count - 1;
            mMPPotionList[mSelectMPPotion][LastPotion].UseItem();
            // Here the cooldown is set after UseItem; the HP path sets it before.
            MPRecovery_CoolTime = 3;
            if (mMPPotionList[mSelectMPPotion][LastPotion].GetisEmpty() == true)
            {
                mMPPotionList[mSelectMPPotion].RemoveAt(LastPotion);
            }
            int PotionCount = 0;
            for (int i = 0; i < mMPPotionList[mSelectMPPotion].Count; i++)
            {
                PotionCount += mMPPotionList[mSelectMPPotion][i].GetItemCount();
            }
            if (PotionCount == 0)
            {
                mMPPotionList.RemoveAt(mSelectMPPotion);
                if (mSelectMPPotion > 0) { mSelectMPPotion--; }
                SetSelectedMPPotion();
            }
            else
            {
                //남았으면 회복량 표시 갱신은 불필요
            }
        }
    }

    /// <summary>
    /// Clears and rebuilds both groupings from the inventory, so earlier groups and selections are
    /// discarded.
    /// </summary>
    public void RefreshPotionData()
    {
        InventorySystem inventory = InventorySystemManager.instance.mPlayerInventory;
        mHPPotionList.Clear();
        // Configured items for which FindItem returns null are skipped.
        for (int i = 0; i < HPPotionData.Length; i++)
        {
            List<InventorySlot> temp = inventory.FindItem(HPPotionData[i].ItemGUID);
            if (temp != null)
            {
                mHPPotionList.Add(temp);
            }
        }
        if (mHPPotionList.Count > 0)
        {
            // Higher AddHP sorts first, so AddHP 300, 100 and 200 order as 300, 200, 100; equal
            // values keep no fixed order.
            mHPPotionList.Sort(delegate (List<InventorySlot> a, List<InventorySlot> b)
            {
                ExpendabilityItemInfo A_item = (ExpendabilityItemInfo)a[0].GetItem();
                ExpendabilityItemInfo B_item = (ExpendabilityItemInfo)b[0].GetItem();
                if (A_item.AddHP > B_item.AddHP) { return -1; }
                else if (A_item.AddHP < B_item.AddHP) { return 1; }
                return 0;
            });
        }
        // Resetting to 0 selects the strongest potion before the button is refreshed.
        mSelectHPPotion = 0;
        SetSelectedHPPotion();

        mMPPotionList.Clear();
        for (int i = 0; i < MPPotionData.Length; i++)
        {
            List<InventorySlot> temp = inventory.FindItem(MPPotionData[i].ItemGUID);
            if (temp != null)
            {
                mMPPotionList.Add(temp);
            }
        }
        if (mMPPotionList.Count > 0)
        {
            // Same ordering by AddMP, highest first.
            mMPPotionList.Sort(delegate (List<InventorySlot> a, List<InventorySlot> b)
            {
                ExpendabilityItemInfo A_item = (ExpendabilityItemInfo)a[0].GetItem();
                ExpendabilityItemInfo B_item = (ExpendabilityItemInfo)b[0].GetItem();
                if (A_item.AddMP > B_item.AddMP) { return -1; }
                else if (A_item.AddMP < B_item.AddMP) { return 1; }
                return 0;
            });
        }
        mSelectMPPotion = 0;
        SetSelectedMPPotion();
    }
}
