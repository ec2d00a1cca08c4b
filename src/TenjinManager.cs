/*
 * Connects the Tenjin analytics SDK on Start and again each time the app resumes, and exposes one
 * method per tracked milestone, ad count, purchase or test event. Every call gets the SDK object
 * through Tenjin.getInstance with the serialized API_KEY. Milestone, ad and no-ads methods go
 * through SendEvent, which only logs to the Unity console when debug is set. Test and purchase
 * methods call the SDK directly whatever debug says.
 */
using UnityEngine;

public class TenjinManager : MonoBehaviour
{
    public static TenjinManager Instance;

    [SerializeField] private string API_KEY;
    [SerializeField] private bool debug;

    void Awake()
    {
        // Instance
        Instance = this;
    }

    void Start()
    {
        Tenjin.getInstance(API_KEY).Connect();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Resume
        if (!pauseStatus)
        {
            // A pauseStatus of false means the app returned to the foreground; pausing sends
            // nothing.
            Tenjin.getInstance(API_KEY).Connect();
        }
    }

    #region Test
    public void SendEventTest()
    {
        DebugText.Log("Tenjing SendEventTest");
        Tenjin.getInstance(API_KEY).SendEvent("TestEvent2NoArgs");
        Tenjin.getInstance(API_KEY).SendEvent("TestEvent2", "100");
    }

    public void SendTransactionTest()
    {
        DebugText.Log("Tenjing SendTransactionTest");
        // A test transaction of quantity 1 at 0.99 EUR, with no transaction id, receipt or
        // signature.
        Tenjin.getInstance(API_KEY).Transaction("9876432102", "EUR", 1, 0.99, null, null, null);
    }
    #endregion
    #region Send Event
    void SendEvent(string name)
    {
        // With debug set, these events never reach Tenjin, only the console.
        if (debug)
        {
            Debug.Log("[Debug] Tenjin: Sending Event: " + name);
        }
        else
        {
            Tenjin.getInstance(API_KEY).SendEvent(name);
        }
    }
    #endregion  

    #region Level Achieved
    public void Track10LevelAchieved()
    {
        // Each milestone method only sends its fixed event name; callers decide when the level has
        // been reached.
        SendEvent("10_level_achieved");
    }

    public void Track20LevelAchieved()
    {
        SendEvent("20_level_achieved");
    }

    public void Track40LevelAchieved()
    {
        SendEvent("40_level_achieved");
    }

    public void Track50LevelAchieved()
    {
        SendEvent("50_level_achieved");
    }

    public void Track100LevelAchieved()
    {
        SendEvent("100_level_achieved");
    }
    #endregion
    #region Ads
    public void Track15FSShown()
    {
        SendEvent("15_fs_shown");
    }

    public void Track5RVShown()
    {
        SendEvent("5_rv_shown");
    }

    public void TrackAdClicked()
    {
        SendEvent("ad_clicked");
    }
    #endregion

    public void TrackNoAdsPurchased()
    {
        SendEvent("no_ads_purchased");
    }

    #region Transaction
    public void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
    {
        DebugText.Log("CompleteIosPurchase:");
        DebugText.Log("ProductId:" + ProductId);
        DebugText.Log("CurrencyCode:" + CurrencyCode);
        DebugText.Log("Quantity:" + Quantity);
        DebugText.Log("UnitPrice:" + UnitPrice);
        DebugText.Log("TransactionId:" + TransactionId);
        DebugText.Log("Receipt:" + Receipt);
        // iOS passes a transaction id and receipt with a null signature.
        Tenjin.getInstance(API_KEY).Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
    }

    public void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
    {
        DebugText.Log("CompleteAndroidPurchase:");
        DebugText.Log("ProductId:" + ProductId);
        DebugText.Log("CurrencyCode:" + CurrencyCode);
        DebugText.Log("Quantity:" + Quantity);
        DebugText.Log("UnitPrice:" + UnitPrice);
        DebugText.Log("Receipt:" + Receipt);
        DebugText.Log("Signature:" + Signature);
        // Android passes receipt and signature with a null transaction id, filling the other two
        // slots of the same Transaction call.
        Tenjin.getInstance(API_KEY).Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
    }
    #endregion
}
