// Stand-in for the GameAnalytics service: each event is printed as one line instead of being sent.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Console.WriteLine("GameAnalytics: progression " + progressionStatus + " " + progression01);

        public static void NewDesignEvent(string eventName, float eventValue) =>
            Console.WriteLine("GameAnalytics: design " + eventName + " " + eventValue);
    }
}
