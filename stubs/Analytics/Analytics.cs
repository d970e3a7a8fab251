// Stand-ins for the analytics services (GameAnalytics and Umeng): each call prints one line.
using System;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Console.WriteLine("[analytics] GameAnalytics initialized");
        }

        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[analytics] " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[analytics] " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// The key and channel are only printed and no session starts, unlike the Umeng SDK.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("[analytics] Umeng started: app key " + appKey + ", channel " + channelId);
        }
    }
}
