// Stand-in for the Tenjin attribution SDK (Tenjin, BaseTenjin), a stand-in written from the callers
// in src/ and Tenjin's public docs: each call writes the event with its values to the log, and that
// is all.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Tenjin
{
    static Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    /// <summary>
    /// One instance per API key, made on first use.
    /// </summary>
    public static BaseTenjin getInstance(string apiKey)
    {
        if (!instances.TryGetValue(apiKey, out BaseTenjin instance))
        {
            instance = new BaseTenjin();
            instances[apiKey] = instance;
        }
        return instance;
    }
}

public class BaseTenjin
{
    internal BaseTenjin()
    {
    }

    public void Connect()
    {
        Debug.Log("Tenjin: Connect");
    }

    public void SendEvent(string eventName)
    {
        Debug.Log("Tenjin: SendEvent " + eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Debug.Log("Tenjin: SendEvent " + eventName + " " + eventValue);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "Tenjin: Transaction {0} {1} {2} {3} {4} {5} {6}",
            productId, currencyCode, quantity, unitPrice, transactionId, receipt, signature));
    }
}
