// Stand-in for the ads service (UnityEngine.Advertisements): no network; a shown ad plays at once.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        public static void AddListener(IUnityAdsListener listener) => listeners.Add(listener);
        /// <summary>
        /// Here listeners get start and finish at once inside Show; Unity Ads reports finish only
        /// after the ad plays.
        /// </summary>
        public static void Show(string placementId)
        {
            foreach (var l in listeners.ToArray())
            {
                if (!isInitialized) { l.OnUnityAdsDidError("Advertisement: Show before Initialize"); l.OnUnityAdsDidFinish(placementId, ShowResult.Failed); }
                else { l.OnUnityAdsDidStart(placementId); l.OnUnityAdsDidFinish(placementId, ShowResult.Finished); }
            }
        }
        internal static void Reset() { listeners.Clear(); isInitialized = false; }
    }
}
