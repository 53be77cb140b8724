/*
 * Runs the blacksmith shop panel. On Start it clones one NormalProduct slot for each equipment
 * asset found in a Resources folder, then gives every active slot a callback into SelectProduct.
 * Selecting a slot moves the highlight box onto it, fills the detail area and stores a level-based
 * price in ProductTotalCost. OnPurchase later charges that stored price and adds a fresh copy of
 * the item to the player inventory. Enabling or disabling the panel resets the selection to null,
 * so it opens with nothing chosen and the purchase button disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackSmithShopUI : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; a later Awake on another instance overwrites it.
    /// </summary>
    public static BlackSmithShopUI instance;
    public Transform mContent;
    public Text mItemTitle;
    public Text mLeftDescription;
    public Text mDescription;
    public Text mRightDescription;
    public RectTransform mSelectBox;
    public Image mDetailPanel;
    public Image mDetailIcon;
    public VerticalLayoutGroup hlg;
    public Button mPurchaseButton;
    public Text mPurchaseButtonText;
    public Button mBtnClose;

    NormalProduct[] mProductSlots;
    NormalProduct mCurrentProduct;
    InventorySystem inventorysystem;
    public NormalProduct ProductPrefab;
    /// <summary>
    /// Written by SelectProduct and read by OnPurchase, so the amount charged matches the price
    /// shown on the button when the slot was chosen.
    /// </summary>
    int ProductTotalCost;
    SoundClipBehaviour mSoundClipBehaviour;
    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // OnEnable can run before Start on first activation; the null path only touches serialized
        // UI references, so it works before any slots exist.
        SelectProduct(null);
    }
    void OnDisable()
    {
        // Clearing on disable also returns the select box to this panel, so it is not left
        // parented under a slot.
        SelectProduct(null);
    }

    // Use this for initialization
    void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        ProductTotalCost = 0;

        // Each loaded EquipItemInfo asset becomes one shop slot; an empty folder gives an empty
        // shop.
        EquipItemInfo[] mEquipitemInfos = Resources.LoadAll<EquipItemInfo>("EquipItemsPrefab/Normal");

        for (int i = 0; i < mEquipitemInfos.Length; i++)
        {
            // Clones go under the prefab's own parent; the search below finds them only if that
            // parent lies under mContent.
            NormalProduct nP = Instantiate(ProductPrefab, ProductPrefab.transform.parent);
            

            nP.mProductItem = mEquipitemInfos[i];
            nP.gameObject.SetActive(true);
        }

        if(inventorysystem == null)
        {
            inventorysystem = InventorySystemManager.instance.mPlayerInventory;
        }

        // GetComponentsInChildren without includeInactive returns only active objects, so only
        // slots active at this point receive the select callback.
        mProductSlots = mContent.GetComponentsInChildren<NormalProduct>();
        for (int i = 0; i < mProductSlots.Length; i++)
        {
            mProductSlots[i].SetSelectFunc(new NormalProduct.SelectProduct(SelectProduct));
        }
        
        mPurchaseButton.onClick.AddListener(OnPurchase);
        mBtnClose.onClick.AddListener(() => {
            SoundManager.instance.PlayDefaultBtnSound();

            // Deactivating first triggers OnDisable, which clears the selection before the parent
            // canvas is closed.
            gameObject.SetActive(false);
            transform.parent.GetComponent<SmithCanvasUI>().CloseCanvas();
        });
    }

    void OnPurchase()
    {
        SoundManager.instance.PlayDefaultBtnSound();

        if (mCurrentProduct != null)
        {
            // Both checks return before any gold is taken, so a failed purchase only shows a popup
            // and changes nothing.
            if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot()) // 비어있는칸이 없으면.
            {
                DefaultPopupManager.instance.ShowPopup_Btn1Style("인벤토리 공간이 부족하여 구매할 수 없습니다.", null);

                return;
            }

            // Uses the price stored at selection; for example, a selection at level 20 stored
            // 10000, so the player needs at least 10000 gold.
            int total = ProductTotalCost;
            if (PlayerManager.getInstance().Gold < total)
            {
                DefaultPopupManager.instance.ShowPopup_Btn1Style("보유 골드가 부족합니다.", null);

                return;
            }


            PlayerManager.getInstance().AddGold(-total);

            mSoundClipBehaviour.PlaySFX(0);

            // The casts below rely on every product item being an EquipItemInfo, which Start
            // ensures by assigning only EquipItemInfo assets.
            BaseItem nItem = mCurrentProduct.mProductItem;
            // Instantiate makes a new item object, so the random fix and upgrade below apply to
            // the copy and not to the loaded template asset.
            nItem = Instantiate(nItem);
            nItem.ObtainInit(0);
            ((EquipItemInfo)nItem).DoRandomFix(-10f);
            ((EquipItemInfo)nItem).DoUpgradeDan((int)PlayerManager.getInstance().GetLevel()); // 플레이어 레벨에 따라 단수 업

            inventorysystem.AddItem(nItem, 1);

            // Moves the new item object under the item manager's player-items parent after it
            // joins the inventory.
            nItem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);                                        
        }       
    }


    public void SelectProduct(NormalProduct product)
    {
        // Reselecting the current slot is ignored. Null always falls through, so the panel can be
        // reset even when nothing is selected.
        if (product != null && product == mCurrentProduct)
        {
            return;
        }

        mCurrentProduct = product;

        if (mCurrentProduct != null)
        {
            if (mSelectBox.gameObject.activeInHierarchy == false)
            {
                mSelectBox.gameObject.SetActive(true);
            }

            mSelectBox.transform.position = mCurrentProduct.transform.position;
            // Parenting the box to the slot keeps the highlight on it when the list moves.
            mSelectBox.transform.SetParent(mCurrentProduct.transform);

            if (mDetailIcon.gameObject.activeInHierarchy == false)
            {
                mDetailIcon.gameObject.SetActive(true);
            }

            mDetailIcon.sprite = mCurrentProduct.mProductItem.ItemImage;

            // 장비의 경우 판넬과 특별한 표기가 필요함
            if (mCurrentProduct.mProductItem.BaseItemType == BASEITEMTYPE.장비아이템)
            {
                if (mDetailPanel.gameObject.activeInHierarchy == false)
                {
                    mDetailPanel.gameObject.SetActive(true);
                }

                mDetailPanel.sprite = mCurrentProduct.Panel.sprite;
            }
            else
            {
                if (mDetailPanel.gameObject.activeInHierarchy == true)
                {
                    mDetailPanel.gameObject.SetActive(false);
                }

                mDetailPanel.sprite = null;
            }

            // The level is truncated to int. Up to 15 the item is free; above that it costs 500
            // per level. For example, level 16 gives 8000, while level 15.9 becomes 15 and gives
            // 0.
            if ((int)PlayerManager.getInstance().GetLevel() <= 15)
            {
                ProductTotalCost = 0;
            }
            else
            {
                ProductTotalCost = 500 * (int)PlayerManager.getInstance().GetLevel();
            }

            // The slot displays the same price that OnPurchase will charge.
            mCurrentProduct.SetCost(ProductTotalCost);
            
            mItemTitle.text = mCurrentProduct.mProductItem.ItemName;
            
            // The coroutine runs on this panel, so it stops if the panel is deactivated before it
            // finishes.
            StartCoroutine(mCurrentProduct.SetDescriptionEquipments(hlg, mLeftDescription,mDescription,mRightDescription)); // 지연 초기화

            mPurchaseButton.interactable = true;

            // With a zero price the button text leaves out the gold amount.
            if (ProductTotalCost > 0)
            {
                mPurchaseButtonText.text = string.Format("({0}골드)구매하기", ProductTotalCost);
            }
            else
                mPurchaseButtonText.text = "구매하기";
        }
        else
        {
            if (mSelectBox.gameObject.activeInHierarchy == true)
            {
                // Reparenting before deactivating puts the box back under the panel instead of
                // under the last selected slot.
                mSelectBox.transform.SetParent(transform);
                mSelectBox.gameObject.SetActive(false);
            }

            if (mDetailIcon.gameObject.activeInHierarchy == true)
            {
                mDetailIcon.gameObject.SetActive(false);
            }

            mDetailIcon.sprite = null;

            if (mDetailPanel.gameObject.activeInHierarchy == true)
            {
                mDetailPanel.gameObject.SetActive(false);
            }

            mDetailPanel.sprite = null;

            mDescription.text = string.Empty;
            mPurchaseButton.interactable = false;
            mPurchaseButtonText.text = "구매하기";
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
