/*
 * Sells and restores one non-consumable no-ads product through Unity IAP and remembers the
 * purchase in PlayerPrefs. Start subscribes a retry to every internet reconnect and tries store
 * initialization. It then reads the local flag and applies no-ads at once if the flag is set, so a
 * buyer is covered even offline. The store controller and extension provider are static, so they
 * outlive this component, and a later instance skips initialization. Completed purchases pass
 * through ProcessPurchase, which validates the receipt before ProcessNoAds grants the product; a
 * duplicate-transaction failure with a valid receipt takes the same path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class InAppManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Raised by ApplyNoAds after ads are removed; being static, listeners need no reference to
    /// this component.
    /// </summary>
    public static event Action OnNoAdsPurchased;

    //--Global
    public static string kProductIDNoAds = "com.example.idleballs.iap.noads";

    /// <summary>
    /// Raised when the store is ready, from OnInitialized or from TryInitialize when a controller
    /// already exists.
    /// </summary>
    public event Action OnStoreConnect;

    /// <summary>
    /// Set only in OnInitialized; null means the store has not finished initializing, which
    /// BuyProductID, RestorePurchases and GetProductPrice all check.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// In-memory mirror of the PlayerPrefs key; RemoveNoAds does not touch it, so a removal shows
    /// here only after the next LoadPurchases.
    /// </summary>
    public static bool HasPurchasedNoAds = false;

    /// <summary>
    /// Only the presence of this key is tested; its stored value is never read.
    /// </summary>
    const string k_HasPurchasedNoAds = "HasPurchasedNoAds";

    [SerializeField]
    private InternetManager internetManager;

    private void Start()
    {
        //Try To Initialize when internet connect
        internetManager.OnInternetConnect += TryInitialize;
        // The connect event fires only when reachability changes to connected, so this direct call
        // covers a connection that already exists.
        TryInitialize();

        //Load Local Purchase Datas
        LoadPurchases();
        // Applied from the local flag whatever the store state, so no store round trip is needed
        // to hide ads for a buyer.
        if (HasPurchasedNoAds)
        {
            ApplyNoAds();
        }
    }

    void TryInitialize()
    {
        // Each reconnect lands here; once a controller exists it only re-raises OnStoreConnect
        // instead of initializing again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        else
        {
            if (OnStoreConnect != null)
                OnStoreConnect();
        }
    }

    public static void LoadPurchases()
    {
        // Key presence is the whole test: ProcessNoAds writes the key and RemoveNoAds deletes it.
        HasPurchasedNoAds = PlayerPrefs.HasKey(k_HasPurchasedNoAds);
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // The catalog holds this one product, declared non-consumable so the store keeps it with
        // the account and it can be restored.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);

        //This will trigger Initialization callbacks
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoAds()
    {
        BuyProductID(kProductIDNoAds);
    }

    public string GetProductPrice()
    {
        // Returns a fixed display string while the controller is null, for example before the
        // first connection.
        if (m_StoreController != null)
        {
            Product product = m_StoreController.products.WithID(kProductIDNoAds);
            return product.metadata.localizedPriceString;
        }

        return "$3.49";
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // The product can be missing from the catalog or marked unavailable by the store;
            // either way nothing is bought and only a log line is written.
            if (product != null && product.availableToPurchase)
            {
                MyLog(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Asynchronous: the outcome arrives later through ProcessPurchase or
                // OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                MyLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            MyLog("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        //This won't do anything if not initialized
        if (!IsInitialized())
        {
            MyLog("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on Apple players; every other platform logs and returns.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            MyLog("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored products arrive through ProcessPurchase; this callback only records that
            // the restore ran, with result as its success flag.
            apple.RestoreTransactions(result => {
                MixpanelManager.Instance.TrackRestorePurchases();
                MyLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            MyLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        MyLog("OnInitialized: PASS");

        // Storing both makes IsInitialized true and makes later TryInitialize calls skip
        // initialization.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (OnStoreConnect != null)
            OnStoreConnect();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Failure is only logged; the controller stays null, so the next reconnect retries through
        // TryInitialize.
        MyLog("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public static void RemoveNoAds()
    {
        // Deletes only the stored key; HasPurchasedNoAds and ads already removed in this session
        // stay as they are.
        PlayerPrefs.DeleteKey(k_HasPurchasedNoAds);
    }

    public void ProcessNoAds(Product product)
    {
        // The key decides whether this is a first grant: analytics, attribution and receipt
        // forwarding run once, while ApplyNoAds runs every time, such as on a restore or duplicate
        // transaction for an existing buyer.
        bool isNew = !PlayerPrefs.HasKey(k_HasPurchasedNoAds);

        if (isNew)
        {
            PlayerPrefs.SetString(k_HasPurchasedNoAds, "true");
            MixpanelManager.Instance.TrackPurchase("No ads");
            TenjinManager.Instance.TrackNoAdsPurchased();

            if (product != null)
            {
                MyLog("Full receipt:");
                MyLog(product.receipt);

                // The receipt is a JSON wrapper whose Payload field is itself JSON carrying the
                // purchase data and its signature, passed on with the price and currency.
                StoreReceipt storeReceipt = JsonUtility.FromJson<StoreReceipt>(product.receipt);
                GooglePayload payload = JsonUtility.FromJson<GooglePayload>(storeReceipt.Payload);
                TenjinManager.Instance.CompletedAndroidPurchase(product.definition.id, product.metadata.isoCurrencyCode, 1, (double)product.metadata.localizedPrice, payload.json, payload.signature);
            }

        }

        ApplyNoAds();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Stays true unless Validate throws.
        bool validPurchase = true;

        // Validation runs locally against the tangle data for both stores and the application
        // identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            // Validate throws IAPSecurityException for a rejected receipt; each returned receipt
            // is only logged.
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
            MyLog("InApp: Receipt is valid. Contents:");
            foreach (IPurchaseReceipt receipt in result)
            {
                MyLog(receipt.productID);
                MyLog(receipt.purchaseDate.ToString());
                MyLog(receipt.transactionID);

                // At most one of the two casts below matches, depending on which store issued the
                // receipt.
                GooglePlayReceipt google = receipt as GooglePlayReceipt;
                if (null != google)
                {
                    MyLog(google.transactionID);
                    MyLog(google.purchaseState.ToString());
                    MyLog(google.purchaseToken);
                }

                AppleInAppPurchaseReceipt apple = receipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    MyLog(apple.originalTransactionIdentifier);
                    MyLog(apple.subscriptionExpirationDate.ToString());
                    MyLog(apple.cancellationDate.ToString());
                    MyLog(apple.quantity.ToString());
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("InApp: Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("InApp: Valid purchase");
            OnProcessPurchaseComplete(e);
        }
        
        Debug.Log("InApp: End of validation");
        // Complete is returned for valid and invalid receipts alike, so the store treats the
        // transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public static void ApplyNoAds()
    {
        // The flag is set before the event is raised so listeners already see it true.
        HasPurchasedNoAds = true;
        AdManager.Instance.DeleteBannerAndFS();
        if (OnNoAdsPurchased != null)
            OnNoAdsPurchased();
    }

    // Purchase Functions

    public void OnProcessPurchaseComplete(PurchaseEventArgs args)
    {
        // The no-ads product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDNoAds, StringComparison.Ordinal))
        {
            MyLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ProcessNoAds(args.purchasedProduct);
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            MyLog(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
    }

    // Silent puchase error
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        MyLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        // Only a duplicate transaction is handled: the product is already owned, so a valid
        // receipt grants no-ads again through ProcessNoAds.
        if(failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            if (product != null && IsReceiptValid(product.receipt))
            {
                MyLog("OnPurchaseFailed: Duplicate product: processing...");
                ProcessNoAds(product);
            }
            else
            {
                MyLog("OnPurchaseFailed: Duplicate product: invalid receipt, not unlocking content");
            }
        }
    }

    private bool IsReceiptValid(string receipt)
    {
        // A null or empty receipt counts as invalid without running the validator.
        if (string.IsNullOrEmpty(receipt))
            return false;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            validator.Validate(receipt);
            return true;
        }
        catch (IAPSecurityException)
        {
            return false;
        }
    }

    /// <summary>
    /// Shape of the outer receipt JSON for JsonUtility; field names must match the JSON keys
    /// exactly.
    /// </summary>
    [Serializable]
    class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    /// <summary>
    /// Shape of the inner payload JSON; json and signature must match its keys.
    /// </summary>
    [Serializable]
    class GooglePayload
    {
        public string json;
        public string signature;
    }

    /// <summary>
    /// Each message goes both to the on-screen log and to the Unity console.
    /// </summary>
    private void MyLog(string text)
    {
        DebugText.Log(text);
        Debug.Log(text);
    }
}
