// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and for the per-project generated
// GooglePlayTangle / AppleTangle key classes. The validator accepts only receipts that the stand-in store issued
// for a test-marked paid purchase (StandInBilling); any other receipt throws IAPSecurityException. The tangle
// data is a fixed placeholder and grants nothing.
using System;

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public string purchaseToken { get; }
        public GooglePurchaseState purchaseState { get; }

        internal GooglePlayReceipt(string productID, string transactionID, string purchaseToken, DateTime purchaseDate,
            GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseToken = purchaseToken;
            this.purchaseDate = purchaseDate;
            this.purchaseState = purchaseState;
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>The receipt's contents if the stand-in store issued it; otherwise IAPSecurityException.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            GooglePlayReceipt issued = StandInBilling.FindIssued(unityIAPReceipt);
            if (issued == null)
                throw new IAPSecurityException("Receipt was not issued by the store.");
            return new IPurchaseReceipt[] { issued };
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[] { 0x53, 0x54, 0x41, 0x4E, 0x44, 0x2D, 0x49, 0x4E }; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[] { 0x53, 0x54, 0x41, 0x4E, 0x44, 0x2D, 0x49, 0x4E }; }
    }
}
