// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): it logs each event with its values.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>
        /// Events only go to the console; nothing is sent to GameAnalytics.
        /// </summary>
        public static void Initialize() => Debug.Log("GameAnalytics: initialized");
        public static void NewDesignEvent(string eventName) => Debug.Log("GameAnalytics: " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) => Debug.Log("GameAnalytics: " + eventName + " " + eventValue);

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Debug.Log($"GameAnalytics: business {itemType}:{itemId} {amount} {currency} cart {cartType} receipt {receipt} signature {signature}");
        }
    }
}
