/*
 * Sells consumable products through Unity IAP and hands each bought item to a CashProduct
 * component. Start collects CashProduct children, registers their ids as products and starts store
 * initialization; OnInitialized stores the controller and extension handles that BuyProductID and
 * RestorePurchase need. A purchase is asynchronous: BuyProductID starts it, and the store later
 * calls ProcessPurchase, which validates the receipt and calls GiveItem, or OnPurchaseFailed.
 * validateProduct checks a stored receipt for a Google Play purchased state on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Purchasing.Extension;

using UnityEngine.Purchasing.Security;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public Transform mProductTransform;

    /// <summary>
    /// Set by the first Awake; any later instance destroys its own game object.
    /// </summary>
    public static InAppPurchaser instance = null;
    private string TempproductID = string.Empty;
    /// <summary>
    /// Static, so the store handles outlive the component; IsInitialized treats both being non-null
    /// as ready.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;
    private static ConfigurationBuilder builder;

    public const string productId1 = "testbilling1";
    public const string productId2 = "gem2";
    public const string productId3 = "gem3";
    public const string productId4 = "gem4";
    public const string productId5 = "gem5";

    /// <summary>
    /// Hold fields of the most recent receipt seen in ProcessPurchase; each purchase overwrites
    /// them.
    /// </summary>
    private string productID = string.Empty;
    private string receipt = string.Empty;
    private string purchaseDate = string.Empty;

    private string googletransactionID = string.Empty;
    private string googlepurchaseToken = string.Empty;

    public List<string> ItemName;

    /// <summary>
    /// Product id to the component that delivers it; filled in Start and read by GiveItem.
    /// </summary>
    public Dictionary<string, CashProduct> mProductDic;

    public void AddItemName(string key)
    {
        ItemName.Add(key);
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // ItemName and mProductDic exist only after this branch, so AddItemName and Start
            // depend on Awake having run on the surviving instance.
            ItemName = new List<string>();
            mProductDic = new Dictionary<string, CashProduct>();
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The true argument includes inactive children, so hidden shop entries are still
        // registered.
        CashProduct[] list = mProductTransform.GetComponentsInChildren<CashProduct>(true);
        for (int i = 0; i < list.Length; ++i)
        {
            ItemName.Add((string)list[i].ProductID);
            // Dictionary.Add throws on a repeated ProductID, which would stop Start before
            // InitializePurchasing.
            mProductDic.Add((string)list[i].ProductID, list[i]);
        }

        // Must follow the loop, since products are registered from ItemName.
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        return (storeController != null && extensionProvider != null);
    }

    public void InitializePurchasing()
    {
        // Returns early only once OnInitialized has stored both handles.
        if (IsInitialized())
        {
            return;
        }
        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();
        builder = ConfigurationBuilder.Instance(module);

        // 상품
        for (int i = 0; i < ItemName.Count; ++i)
        {
            // Each name is registered as a consumable whose Google Play id equals the product id.
            builder.AddProduct(ItemName[i], ProductType.Consumable, new IDs { { ItemName[i], GooglePlay.Name }, });
        }

        // The outcome arrives later in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);// 스토어와 객체 초기화
    }

    /// <summary>
    /// Only starts the purchase; the result comes back through ProcessPurchase or OnPurchaseFailed,
    /// and any exception here is logged and swallowed.
    /// </summary>
    public void BuyProductID(string productId)
    {
        TempproductID = productId;
        try
        {
            if (IsInitialized())
            {
                // WithID gives null for an id that was not registered, which the next check
                // handles.
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... 인앱결제
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring applies only on Apple platforms; any other platform just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // 스토어에서 구매한 충전 아이템 처리. -구글 플레이 스토어에서는 이 처리를 하지 않아도 됨.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //INAPP관련

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        // Storing these makes IsInitialized true, enabling BuyProductID and RestorePurchase.
        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    //구매 성공(영수증 유효성 먼저 체크하고 해야함)
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // Starts true; only a validation exception turns it false.
        var validPurchase = true;

        // 멀티플랫폼 영수증 검사확인.
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try
        {
            // Validate throws IAPSecurityException for a receipt that fails checking, which skips
            // the loop and the item grant.
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            foreach (IPurchaseReceipt receipt in result)
            {
                Debug.Log(receipt.productID);
                Debug.Log(receipt.purchaseDate);
                Debug.Log(receipt.transactionID);

                productID = receipt.productID;
                this.receipt = args.purchasedProduct.receipt;
                // Purchase time is shifted by nine hours before being turned into text.
                purchaseDate = receipt.purchaseDate.AddHours(9).ToString();

                var google = receipt as GooglePlayReceipt;
                if (null != google)
                {
                    //이 영수증이 어떤 스토어에서 유래한 것인지 검사. 이들 필드가 참조할 수 있다.
                    Debug.Log("google.transactionID: " + google.transactionID);
                    Debug.Log("google.purchaseState: " + google.purchaseState);
                    Debug.Log("google.purchaseToken: received");

                    googletransactionID = google.transactionID;
                    googlepurchaseToken = google.purchaseToken;
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("validPurchase");
            // The item is chosen by the product definition id, not by the receipt's productID.
            GiveItem(args.purchasedProduct.definition.id);
        }

        // Returned whether or not validation passed, so the store treats the transaction as
        // finished either way.
        return PurchaseProcessingResult.Complete;
    }

    //구매 실패
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Returns true only when a receipt whose productID matches ProductName ordinally is a Google
    /// Play receipt in the Purchased state; Apple receipts, cancelled or refunded states, no match,
    /// or a validation exception all give false.
    /// </summary>
    public bool validateProduct(string inProductReceipt, string ProductName)
    {
        bool result = false;
        bool bTarget = false;
        // Clarifies an IAP apple test failure.
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try
        {
            IPurchaseReceipt[] tResult = validator.Validate(inProductReceipt);
            foreach (IPurchaseReceipt receipt in tResult)
            {
                if (string.Equals(receipt.productID, ProductName, StringComparison.Ordinal))
                {
                    GooglePlayReceipt google = receipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        bTarget = true;

                        switch (google.purchaseState)
                        {
                            case GooglePurchaseState.Purchased:

                                result = true;
                                break;
                            case GooglePurchaseState.Cancelled: //USER CANCELLED
                                break;
                            case GooglePurchaseState.Refunded: //REFUNDED
                                break;
                        }

                    }

                }
            }
        }
        catch (IAPSecurityException e)
        {
            Debug.Log("error: " + e);
        }
        return result;
    }

    /// <summary>
    /// Ids with no entry in mProductDic are logged and otherwise ignored.
    /// </summary>
    public void GiveItem(string ItemName)
    {
        Debug.Log("상품지급코드 : " + ItemName);
        if (mProductDic.ContainsKey(ItemName))
            mProductDic[ItemName].GiveProduct();
    }

}
