// Stand-in-only billing control for the Unity IAP stand-in (not part of Unity IAP). The stand-in store answers
// every purchase unpaid; only a test's own call to MarkNextPurchasePaid() makes the next purchase paid. A paid
// purchase gets a receipt that this class remembers as issued; the receipt validator accepts only those.
// No key or setting grants anything.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public static class StandInBilling
    {
        private static readonly object mLock = new object();
        private static bool mNextPurchasePaid;
        private static readonly Dictionary<string, GooglePlayReceipt> mIssued = new Dictionary<string, GooglePlayReceipt>();

        /// <summary>Test-only: the next InitiatePurchase (one purchase only) is paid.</summary>
        public static void MarkNextPurchasePaid()
        {
            lock (mLock) mNextPurchasePaid = true;
        }

        internal static bool TakePaidMark()
        {
            lock (mLock)
            {
                bool paid = mNextPurchasePaid;
                mNextPurchasePaid = false;
                return paid;
            }
        }

        /// <summary>Issues a receipt for a paid purchase of productId and remembers it.</summary>
        internal static string IssueReceipt(string productId)
        {
            string transactionId = "GPA.STANDIN-" + Guid.NewGuid().ToString("N");
            string token = Guid.NewGuid().ToString("N");
            var payload = new JObject { ["orderId"] = transactionId, ["productId"] = productId, ["purchaseToken"] = token };
            string receipt = new JObject { ["Store"] = GooglePlay.Name, ["TransactionID"] = transactionId, ["Payload"] = payload.ToString() }.ToString();
            lock (mLock)
                mIssued[receipt] = new GooglePlayReceipt(productId, transactionId, token, DateTime.UtcNow, GooglePurchaseState.Purchased);
            return receipt;
        }

        /// <summary>The receipt data if this stand-in issued the receipt, else null.</summary>
        internal static GooglePlayReceipt FindIssued(string receipt)
        {
            lock (mLock)
                return receipt != null && mIssued.TryGetValue(receipt, out GooglePlayReceipt issued) ? issued : null;
        }
    }
}
