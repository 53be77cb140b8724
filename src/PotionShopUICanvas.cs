/*
 * Runs the potion shop panel: slots under mContent report clicks to SelectProduct, which fills the
 * select box, detail icon, description and price, and resets the purchase quantity. The up and
 * down buttons change that quantity, one step per short press or repeatedly while held (driven
 * from Update). The quantity is capped so that owned plus bought stays at or below 50. OnPurchase
 * checks inventory room and gold, takes the price and adds a copy of the product item to the
 * player inventory. Start must run before any count or purchase, because it fetches the inventory
 * and wires the slots and buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PotionShopUICanvas : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance so other code can reach the shop panel.
    /// </summary>
    public static PotionShopUICanvas instance;

    public Transform mContent;
    public Text mDescription;                   // 설명창
    public RectTransform mSelectBox;            // 셀렉트 박스
    public Image mDetailPanel;                  // 아이템의 디테일 패널
    public Image mDetailIcon;                   // 아이템의 정보 - 아이콘 이미지
    public Transform mPurchaseCountObjects;     // 구매 UI 전체
    public Text mPurchaseCountText;             // 구매 수량
    public Button mPurchaseCountUp;             // 구매 수량 증감
    public Button mPurchaseCountDown;           // 구매 수량 증감
    public Button mPurchaseButton;              // 구매 버튼
    public Text mPurchaseButtonText;            // 구매 버튼의 텍스트
    public Button mBtnClose;                    // 닫기 버튼
    /// <summary>
    /// Filled once in Start from the active NormalProduct components found under mContent.
    /// </summary>
    private NormalProduct[] mProductSlots;      // 슬롯 배열
    private NormalProduct mCurrentProduct;      // 현재 선택한 상품
    /// <summary>
    /// Quantity to buy, kept in 0..50 by CountUp and CountDown, and reset to 0 on a selection
    /// change and after a purchase.
    /// </summary>
    private int mPurchaseCount;                 // 구매 수량
    private InventorySystem inventorysystem;    // 플레이어의 인벤토리

    private UnityEngine.EventSystems.EventTrigger Btn_Trigger_CountUp;
    private UnityEngine.EventSystems.EventTrigger Btn_Trigger_CountDown;
    /// <summary>
    /// Set on PointerDown and cleared on PointerUp or PointerExit; while it is set, Update adds up
    /// the hold time.
    /// </summary>
    private bool Btn_CountUp_isButtonDown;
    private bool Btn_CountDown_isButtonDown;
    /// <summary>
    /// Seconds the current count button has been held; 0.5 s separates a tap, which steps once on
    /// release, from a hold, which auto-repeats.
    /// </summary>
    private float PushTime;
    /// <summary>
    /// Countdown to the next auto-repeat step during a hold, refilled from PushDelayConst (0.1 s)
    /// after each step.
    /// </summary>
    private float PushDelay;
    private float PushDelayConst;

    private VoiceTrigger mVoice_Purchase;

    private SoundClipBehaviour mSoundClipBehaviour;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // Clearing the selection here hides the detail widgets, so the panel opens with nothing
        // selected.
        SelectProduct(null);
    }

    private void OnDisable()
    {
        // Refreshes the inventory potion view so that potions bought while the shop was open show
        // up there.
        InventoryUIManager.instance.PotionUI.RefreshPotionData();
        SelectProduct(null);
    }

    private void Start()
    {
        mSoundClipBehaviour = GetComponent<SoundClipBehaviour>();
        mVoice_Purchase = GetComponent<VoiceTrigger>();

        Btn_CountUp_isButtonDown = false;
        Btn_CountDown_isButtonDown = false;
        PushDelayConst = 0.1f;
        PushDelay = PushDelayConst;
        PushTime = 0.0f;
        // 플레이어 인벤토리 가져오기
        if (inventorysystem == null)
        {
            // Cached on the first start; CountUp and OnPurchase read the inventory through this
            // field.
            inventorysystem = InventorySystemManager.instance.mPlayerInventory;
        }

        // 슬롯 리스트 가져오기
        mProductSlots = mContent.GetComponentsInChildren<NormalProduct>();
        // 각 슬롯에 클릭 등록 시키기
        for (int i = 0; i < mProductSlots.Length; i++)
        {
            mProductSlots[i].SetSelectFunc(SelectProduct);
        }

        // EventTrigger is added at runtime because Button.onClick fires only on release and gives
        // no signal for press and hold.
        Btn_Trigger_CountUp = mPurchaseCountUp.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();

        UnityEngine.EventSystems.EventTrigger.Entry entry
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
        entry.callback.AddListener((e) =>
        {
            Btn_CountUp_isButtonDown = true;
        });
        Btn_Trigger_CountUp.triggers.Add(entry);

        UnityEngine.EventSystems.EventTrigger.Entry entry_up
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry_up.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
        entry_up.callback.AddListener((e) =>
        {
            // A release within 0.5 s counts as a tap and steps once. After a longer hold, Update
            // has already been stepping, so the release only stops it; for example, a 1.0 s hold
            // stepped about every 0.1 s after 0.5 s, and the release adds nothing.
            if (Btn_CountUp_isButtonDown && PushTime <= 0.5f)
            {
                CountUp();
            }
            PushTime = 0.0f;
            Btn_CountUp_isButtonDown = false;
        });
        Btn_Trigger_CountUp.triggers.Add(entry_up);

        UnityEngine.EventSystems.EventTrigger.Entry entry_out
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry_out.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
        // Dragging off the button cancels the press without a step, so a later release elsewhere
        // does not count.
        entry_out.callback.AddListener((e) =>
        {
            PushTime = 0.0f;
            Btn_CountUp_isButtonDown = false;
        });
        Btn_Trigger_CountUp.triggers.Add(entry_out);

        // Same tap and hold wiring as the up button, but driving CountDown.
        Btn_Trigger_CountDown = mPurchaseCountDown.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();

        UnityEngine.EventSystems.EventTrigger.Entry entry2
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry2.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
        entry2.callback.AddListener((e) =>
        {
            Btn_CountDown_isButtonDown = true;
        });
        Btn_Trigger_CountDown.triggers.Add(entry2);

        UnityEngine.EventSystems.EventTrigger.Entry entry_up2
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry_up2.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
        entry_up2.callback.AddListener((e) =>
        {
            if (Btn_CountDown_isButtonDown && PushTime <= 0.5f)
            {
                CountDown();
            }
            PushTime = 0.0f;
            Btn_CountDown_isButtonDown = false;
        });
        Btn_Trigger_CountDown.triggers.Add(entry_up2);

        UnityEngine.EventSystems.EventTrigger.Entry entry_out2
            = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry_out2.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
        entry_out2.callback.AddListener((e) =>
        {
            PushTime = 0.0f;
            Btn_CountDown_isButtonDown = false;
        });
        Btn_Trigger_CountDown.triggers.Add(entry_out2);

        // 구매 버튼
        mPurchaseButton.onClick.AddListener(OnPurchase);

        // 닫기 버튼
        mBtnClose.onClick.AddListener(() =>
        {
            // Closing only deactivates the panel, which runs OnDisable to refresh the potion UI
            // and clear the selection.
            SoundManager.instance.PlayDefaultBtnSound();
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Adds one, then limits the quantity so that owned plus bought does not pass 50, summing the
    /// item across every inventory slot that holds it. For example, 45 owned in two stacks gives
    /// maxCount 5, so a sixth press stays at 5. With 50 or more owned, maxCount is 0 or less, and
    /// the floor check then sets 0.
    /// </summary>
    private void CountUp()
    {
        mPurchaseCount++;
        List<InventorySlot> slot = inventorysystem.FindItem(mCurrentProduct.mProductItem.ItemGUID);
        int count = 0;
        if (slot != null)
        {
            for (int i = 0; i < slot.Count; i++)
            {
                count += slot[i].GetItemCount();
            }
        }
        int maxCount = 50 - count;
        if (mPurchaseCount >= maxCount)
        {
            mPurchaseCount = maxCount;
        }

        if (mPurchaseCount < 0)
        {
            mPurchaseCount = 0;
        }
        else if (mPurchaseCount > 50)
        {
            mPurchaseCount = 50;
        }

        // The purchase button is enabled here only when there is something to buy; CountDown
        // disables it again at zero.
        if (mPurchaseCount > 0)
        {
            mPurchaseButton.interactable = true;
        }

        mPurchaseCountText.text = mPurchaseCount.ToString();

        if (mCurrentProduct != null)
        {
            // The label shows the total for the whole quantity: 3 potions at 120 gold each show
            // 360.
            int price = mPurchaseCount * mCurrentProduct.mProductItem.Price;
            if (price > 0)
            {
                mPurchaseButtonText.text = string.Format("({0}골드)구매하기", price);
            }
            else
            {
                mPurchaseButtonText.text = "구매하기";
            }
        }
        else
        {
            mPurchaseButtonText.text = "구매하기";
        }
    }

    /// <summary>
    /// Removes one, floors at 0 and disables the purchase button there, then refreshes the quantity
    /// and price labels the same way CountUp does.
    /// </summary>
    private void CountDown()
    {
        mPurchaseCount--;
        if (mPurchaseCount <= 0)
        {
            mPurchaseCount = 0;
            mPurchaseButton.interactable = false;
        }

        if (mPurchaseCount < 0)
        {
            mPurchaseCount = 0;
        }
        else if (mPurchaseCount > 50)
        {
            mPurchaseCount = 50;
        }

        mPurchaseCountText.text = mPurchaseCount.ToString();

        if (mCurrentProduct != null)
        {
            int price = mPurchaseCount * mCurrentProduct.mProductItem.Price;
            if (price > 0)
            {
                mPurchaseButtonText.text = string.Format("({0}골드)구매하기", price);
            }
            else
            {
                mPurchaseButtonText.text = "구매하기";
            }
        }
        else
        {
            mPurchaseButtonText.text = "구매하기";
        }
    }

    // 구매 버튼
    private void OnPurchase()
    {
        // The owned count decides whether a free slot is needed. If some of the item is already
        // held, the purchase goes ahead without a slot check; only when none is held must
        // FindBlankSlot report a free slot.
        List<InventorySlot> slot = inventorysystem.FindItem(mCurrentProduct.mProductItem.ItemGUID);
        int count = 0;
        if (slot != null)
        {
            for (int i = 0; i < slot.Count; i++)
            {
                count += slot[i].GetItemCount();
            }
        }

        if (count == 0 && !inventorysystem.FindBlankSlot())
        {
            DefaultPopupManager.instance.ShowPopup_Btn1Style("인벤토리가 부족합니다.", null);
            return;
        }

        if (mCurrentProduct != null)
        {
            // 포션 구매
            SoundManager.instance.PlayDefaultBtnSound();
            int price = mPurchaseCount * mCurrentProduct.mProductItem.Price;
            // Gold is checked against the total for the whole quantity before anything changes, so
            // a failed check leaves gold, inventory and quantity untouched.
            if (PlayerManager.getInstance().Gold < price)
            {
                InfoPopupManager.instance.EnterInfoText("골드가 부족합니다.");
                return;
            }
            PlayerManager.getInstance().AddGold(-price);

            BaseItem newItem = mCurrentProduct.mProductItem;
            // The shop keeps its template item. A new instance is created, initialised with
            // ObtainInit(0) and handed to the inventory together with the quantity.
            newItem = Instantiate(newItem);
            newItem.ObtainInit(0);
            inventorysystem.AddItem(newItem, mPurchaseCount);
            // Moves the new object under the player item parent instead of the scene root, where
            // Instantiate places it.
            newItem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);                // 생성된 인벤토리 정보의 부모를 잡는다.
            // Resetting to 0 and disabling the button means each purchase needs the quantity to be
            // raised again.
            mPurchaseCount = 0;
            mPurchaseCountText.text = mPurchaseCount.ToString();
            mPurchaseButton.interactable = false;

            mSoundClipBehaviour.PlaySFX(TownAudioClipDefine.PurchaseSFX);

            mVoice_Purchase.ExternalTriggerPlay();
        }
    }

    /// <summary>
    /// Shows the chosen product's details, or hides them all when given null. Picking the product
    /// that is already selected returns early and keeps the current quantity; any other call resets
    /// the quantity to 0.
    /// </summary>
    public void SelectProduct(NormalProduct product)
    {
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
            // The select box is moved onto the slot in world position, so it sits wherever the
            // layout placed that slot.
            mSelectBox.transform.position = mCurrentProduct.transform.position;

            if (mDetailIcon.gameObject.activeInHierarchy == false)
            {
                mDetailIcon.gameObject.SetActive(true);
            }
            mDetailIcon.sprite = mCurrentProduct.mProductItem.ItemImage;

            // Only equipment items show the slot's panel sprite behind the icon; other types hide
            // the panel and clear its sprite.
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

            // 선택한 상품 - 가격
            mCurrentProduct.SetCost(mCurrentProduct.mProductItem.Price);
           
            // 선택한 상품 - 설명
            mCurrentProduct.SetDescription(mDescription);

            // 선택한 상품 - 구매
            if (mPurchaseCountObjects.gameObject.activeInHierarchy == false)
            {
              mPurchaseCountObjects.gameObject.SetActive(true);
            }
            mPurchaseButton.interactable = true;
        }
        else
        {
            // 셀렉트 박스 끄기
            if (mSelectBox.gameObject.activeInHierarchy == true)
            {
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

            // 설명창 비우기
            mDescription.text = string.Empty;

            // 구매 버튼 끄기
            if (mPurchaseCountObjects.gameObject.activeInHierarchy == true)
            {
                mPurchaseCountObjects.gameObject.SetActive(false);
            }
            mPurchaseButton.interactable = false;
        }

        // 구매 수량 초기화
        mPurchaseCount = 0;
        mPurchaseCountText.text = mPurchaseCount.ToString();
        // This runs after either branch, so the purchase button ends up disabled until CountUp
        // raises the quantity above 0.
        mPurchaseButton.interactable = false;
        mPurchaseButtonText.text = "구매하기";
    }

    /// <summary>
    /// Drives hold-to-repeat: after 0.5 s of holding, the held button steps about every 0.1 s, so a
    /// 0.8 s hold steps near 0.6, 0.7 and 0.8 s. Up is checked first, so if both flags were set,
    /// only the up button would repeat.
    /// </summary>
    private void Update()
    {
        if (Btn_CountUp_isButtonDown)
        {
            PushTime += Time.deltaTime;
            if(PushTime > 0.5f)
            {
                PushDelay -= Time.deltaTime;
                if(PushDelay <= 0.0f)
                {
                    CountUp();
                    PushDelay = PushDelayConst;
                }
            }
                
        }
        else if (Btn_CountDown_isButtonDown)
        {
            PushTime += Time.deltaTime;
            if (PushTime > 0.5f)
            {
                PushDelay -= Time.deltaTime;
                if (PushDelay <= 0.0f)
                {
                    CountDown();
                    PushDelay = PushDelayConst;
                }
            }
        }
    }
}
