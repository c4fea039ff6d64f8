// Stand-in for the Unity Ads service: no ads can be had here. Initialize makes an ad ready at once,
// and Show prints a line and reports the ad as finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId) => initialized = true;

        public static bool isReady(string placementId) => initialized;

        public static bool IsReady() => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("Ads: rewarded video shown");
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
