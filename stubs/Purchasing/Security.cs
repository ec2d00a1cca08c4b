// Stand-in for Unity IAP's receipt validation (namespace UnityEngine.Purchasing.Security), a
// stand-in written from the callers in src/ and Unity's public IAP docs. The tangle data holds no
// key, so there is nothing to check a signature with: every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public enum GooglePurchaseState
    {
        Purchased
    }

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
        public GooglePurchaseState purchaseState { get; }
        public string purchaseToken { get; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public string originalTransactionIdentifier { get; }
        public DateTime subscriptionExpirationDate { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Always throws IAPSecurityException: the stand-in holds no key to check a signature with.
        /// </summary>
        public IPurchaseReceipt[] Validate(string receipt)
        {
            StoreStandIn.Log("Validate refused: no key");
            throw new IAPSecurityException("No key to validate the receipt with");
        }
    }
}
