/*
 * Runs the cash-shop window. Awake publishes the static instance, which CashProduct uses, and
 * wires the category, close and purchase buttons. Enabling or disabling the window resets it to
 * the event scroll view with no category (index -1). A category click swaps between the normal and
 * equipment description views and clears the selected product. SetCurrentCashProduct moves the
 * highlight onto the clicked product and fills the description. OnPurchase checks inventory space
 * and the slot cap, then calls InAppPurchaser.BuyProductID.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 캐시샵 UI 메서드.
/// </summary>
public class CashShopUIManager : MonoBehaviour
{
    // 캐시 구매 중 팝업.
    public GameObject mPurchasingPopupObject;

    // 선택된 버튼 이펙트.
    public Transform mCategorySelectImage;

    // 캐시템 상품 이펙트.
    public Transform mProductSelectImage;

    // 캐시템 카테고리 버튼.
    public Button[] mCategoryButtons;

    // 스크롤 뷰.
    public Transform[] mProductScrollViews;

    // 이벤트 스크롤 뷰.
    public Transform mProductScrollView_Event;

    // 현재 선택된 카테고리의 인덱스.
    private int mSelectCategoryIndex;

    // Description을 넣을 변수.
    public Text mDescription;

    // 창 닫기 버튼.
    public Button mBtnClose;

    // 구매 버튼.
    public Button mBtnPurchase;

    public GameObject mScrollView_Normal;
    public GameObject mScrollView_Equipments;
    public Text mItemTitle;
    public Text mLeftDescription;
    public Text mEquipmentsDescription;
    public Text mEquipmentsUniqueOption;
    public Text mRightDescription;
    /// <summary>
    /// Null while nothing is selected; OnPurchase does nothing in that case.
    /// </summary>
    private CashProduct mCurrentCashProduct;
    
    /// <summary>
    /// Height toggling in DescriptionReset uses hlg; the equipment preview uses hlg_Equipments.
    /// </summary>
    public VerticalLayoutGroup hlg;
    public VerticalLayoutGroup hlg_Equipments;

    SoundClipBehaviour mSoundClipBehaviour;

    /// <summary>
    /// 클릭한 상품을 셋팅합니다.
    /// </summary>
    public void SetCurrentCashProduct(CashProduct product)
    {
        mCurrentCashProduct = product;

        // With null the highlight is reparented back to this window before it is hidden, so it no
        // longer sits under the old product.
        if (mCurrentCashProduct == null)
        {
            mBtnPurchase.interactable = false;
            mProductSelectImage.transform.SetParent(transform);
            if (mProductSelectImage.gameObject.activeInHierarchy)
            {
                mProductSelectImage.gameObject.SetActive(false);
            }
            mDescription.text = string.Empty;
            mItemTitle.text = string.Empty;
            mLeftDescription.text = string.Empty;
            mEquipmentsDescription.text = string.Empty;
            mEquipmentsUniqueOption.text = string.Empty;
            mRightDescription.text = string.Empty;
        }
        else
        {
            mBtnPurchase.interactable = true;
            if (!mProductSelectImage.gameObject.activeInHierarchy)
            {
                mProductSelectImage.gameObject.SetActive(true);
            }
            // Placed at the product's marker and then parented to the product so it follows the
            // product as it scrolls.
            mProductSelectImage.position = product.GetSelectedPos().position;
            mProductSelectImage.transform.SetParent(product.transform);

            mDescription.text = string.Empty;
            mItemTitle.text = string.Empty;
            mLeftDescription.text = string.Empty;
            mEquipmentsDescription.text = string.Empty;
            mEquipmentsUniqueOption.text = string.Empty;
            mRightDescription.text = string.Empty;
            
            // Only category 0 builds the equipment preview. Other categories, including the event
            // view at index -1, show the plain description. Both coroutines run on this component,
            // so disabling the window stops them.
            if (mSelectCategoryIndex == 0)
            {
                StartCoroutine(mCurrentCashProduct.SetDescriptionEquipments(hlg_Equipments, mItemTitle, mLeftDescription, mEquipmentsDescription, mRightDescription, mEquipmentsUniqueOption));
            }
            else
            {
                StartCoroutine(DescriptionReset());
            }
        }
    }
    
    /// <summary>
    /// Same layout toggle as the equipment preview: height control off, one frame, set text, one
    /// frame, height control back on.
    /// </summary>
    private IEnumerator DescriptionReset()
    {
        hlg.childForceExpandHeight = false;
        hlg.childControlHeight = false;

        yield return new WaitForEndOfFrame();
        mDescription.text = mCurrentCashProduct.GetProductDescription();

        yield return new WaitForEndOfFrame();

        hlg.childForceExpandHeight = true;
        hlg.childControlHeight = true;
    }

    private void OnEnable()
    {
        if (!mScrollView_Normal.gameObject.activeInHierarchy)
        {
            mScrollView_Normal.gameObject.SetActive(true);
        }
        if (mScrollView_Equipments.gameObject.activeInHierarchy)
        {
            mScrollView_Equipments.gameObject.SetActive(false);
        }
        
        // -1 means no category is selected; CategoryButtonClick uses it to skip hiding a previous
        // scroll view.
        mSelectCategoryIndex = -1;
        mCategorySelectImage.gameObject.SetActive(false);
        mProductSelectImage.gameObject.SetActive(false);

        for (int i = 0; i < mProductScrollViews.Length; ++i)
        {
            mProductScrollViews[i].gameObject.SetActive(false);
        }
        // The event list is scrolled back to its start and is the only product list visible after
        // opening.
        mProductScrollView_Event.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
        mProductScrollView_Event.gameObject.SetActive(true);

        mDescription.text = string.Empty;
    }

    /// <summary>
    /// Leaves the same state as OnEnable, so the window is already reset before it is shown again.
    /// </summary>
    private void OnDisable()
    {
        mSelectCategoryIndex = -1;
        mCategorySelectImage.gameObject.SetActive(false);
        mProductSelectImage.gameObject.SetActive(false);

        for (int i = 0; i < mProductScrollViews.Length; ++i)
        {
            mProductScrollViews[i].gameObject.SetActive(false);
        }
        mProductScrollView_Event.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
        mProductScrollView_Event.gameObject.SetActive(true);

        mDescription.text = string.Empty;
    }

    void Awake()
    {
        // Set in Awake, so the most recently awakened manager becomes the instance that
        // CashProduct and others reach.
        instance = this;
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();

        for (int i = 0; i < mCategoryButtons.Length; ++i)
        {
            // Copied per pass so each listener keeps its own index instead of sharing the loop
            // variable.
            int index = i;
            mCategoryButtons[i].onClick.AddListener(() =>
            {
                CategoryButtonClick(index);
            });
        }

        mBtnClose.onClick.AddListener(CloseUI);
        mBtnPurchase.onClick.AddListener(OnPurchase);
    }

    /// <summary>
    /// 창 닫기 버튼을 누르면 창 닫기.
    /// </summary>
    void CloseUI()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 카테고리 버튼을 누르면...
    /// </summary>
    void CategoryButtonClick(int index)
    {
        // Clicking the selected category again does nothing, which keeps its scroll position and
        // selection.
        if (mSelectCategoryIndex == index)
            return;

        SoundManager.instance.PlayDefaultBtnSound();
        
        // Index 0 is the equipment category and pairs with the equipment preview in
        // SetCurrentCashProduct.
        if (index == 0)
        {
            if (mScrollView_Normal.gameObject.activeInHierarchy)
            {
                mScrollView_Normal.gameObject.SetActive(false);
            }
            if (!mScrollView_Equipments.gameObject.activeInHierarchy)
            {
                mScrollView_Equipments.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!mScrollView_Normal.gameObject.activeInHierarchy)
            {
                mScrollView_Normal.gameObject.SetActive(true);
            }
            if (mScrollView_Equipments.gameObject.activeInHierarchy)
            {
                mScrollView_Equipments.gameObject.SetActive(false);
            }
        }
        
        // Changing category always drops the selected product and clears every description text.
        SetCurrentCashProduct(null);

        mDescription.text = string.Empty;

        // 카테고리 선택 이미지가 비활성화 상태라면 활성화 시켜줍니다.
        if (!mCategorySelectImage.gameObject.activeInHierarchy)
        {
            mCategorySelectImage.gameObject.SetActive(true);
        }

        if (mProductScrollView_Event.gameObject.activeInHierarchy)
            mProductScrollView_Event.gameObject.SetActive(false);

        // mCategoryButtons and mProductScrollViews are index-aligned: button i shows scroll view
        // i.
        mCategorySelectImage.transform.position = mCategoryButtons[index].transform.position;
        mProductScrollViews[index].GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
        mProductScrollViews[index].gameObject.SetActive(true);
        // The previous view is hidden only when a category was selected before; -1 marks the event
        // view, which is hidden above.
        if (mSelectCategoryIndex != -1)
            mProductScrollViews[mSelectCategoryIndex].gameObject.SetActive(false);

        mSelectCategoryIndex = index;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 구매 버튼을 눌렀을 때.
    /// </summary>
    void OnPurchase()
    {
        if (mCurrentCashProduct == null)
            return;

        SoundManager.instance.PlayDefaultBtnSound();
        // 인벤토리가 가득 찼을 경우 구매할 수 없습니다.
        if (mCurrentCashProduct.mGiveItemList.Count > 0
            && InventorySystemManager.instance.mPlayerInventory.FindBlankSlot() == false)
        {
            InfoPopupManager.instance.EnterInfoText("인벤토리 공간이 부족하여 구매할 수 없습니다.");
            return;
        }

        // For "#inventory$N" products the purchase is refused when the added slots would pass the
        // cap. With a maximum of 200, 195 slots and N = 10, it is refused. If the text after '$'
        // is not a number, TryParse fails and the check is skipped.
        if (((string)mCurrentCashProduct.mExtraTrigger).IndexOf("#inventory") == 0)
        {
            string key = mCurrentCashProduct.mExtraTrigger;
            int amount;
            if (int.TryParse(key.Substring(key.IndexOf("$") + 1), out amount)
                && InventorySystemManager.instance.mPlayerInventory.GetSlotItemCount() > (DefaultStatsPerLv.InventoryMaximumSlot - amount))
            {
                InfoPopupManager.instance.EnterInfoText("인벤토리는 최대 " +
                                                        DefaultStatsPerLv.InventoryMaximumSlot + "칸을 넘을 수 없습니다.");
                return;
            }
        }

        // Only starts the store purchase; no reward is given in this method.
        InAppPurchaser.instance.BuyProductID(mCurrentCashProduct.GetProductID());
    }
    
    public void PlayPurchaseSFX()
    {
        mSoundClipBehaviour.PlaySFX(0);
    }
    
    public static CashShopUIManager instance = null;
}
