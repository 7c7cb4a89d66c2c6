// Stand-in for the DataEye analytics SDK (DCAgent, DCEvent, DCCoin, DCLevels, DCVirtualCurrency): each call logs the event.
using UnityEngine;

/// <summary>The SDK's agent: the device's analytics id.</summary>
public static class DCAgent
{
    private const string UidKey = "DataEye.UID";

    /// <summary>The analytics user id of this device: made once and kept in PlayerPrefs (nothing is sent anywhere).</summary>
    public static string getUID()
    {
        var uid = PlayerPrefs.GetString(UidKey, "");
        if (uid.Length == 0)
        {
            uid = System.Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(UidKey, uid);
            PlayerPrefs.Save();
        }

        return uid;
    }
}

/// <summary>Custom events.</summary>
public static class DCEvent
{
    public static void onEvent(string eventId)
    {
        Debug.Log("[DataEye] event " + eventId);
    }

    public static void onEventCount(string eventId, int count)
    {
        Debug.Log("[DataEye] event " + eventId + " x" + count);
    }
}

/// <summary>Virtual coin gains and losses.</summary>
public static class DCCoin
{
    public static void gain(string reason, string coinType, long gain, long total)
    {
        Debug.Log("[DataEye] coin gain " + coinType + " +" + gain + " (" + reason + "), total " + total);
    }

    public static void lost(string reason, string coinType, long lost, long total)
    {
        Debug.Log("[DataEye] coin lost " + coinType + " -" + lost + " (" + reason + "), total " + total);
    }
}

/// <summary>Level begin, completion and failure.</summary>
public static class DCLevels
{
    public static void begin(string levelId)
    {
        Debug.Log("[DataEye] level begin " + levelId);
    }

    public static void complete(string levelId)
    {
        Debug.Log("[DataEye] level complete " + levelId);
    }

    public static void fail(string levelId, string failPoint)
    {
        Debug.Log("[DataEye] level fail " + levelId + " (" + failPoint + ")");
    }
}

/// <summary>Real-money payments.</summary>
public static class DCVirtualCurrency
{
    public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType,
        string paymentType)
    {
        Debug.Log("[DataEye] payment " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " (" +
                  paymentType + ")");
    }
}
