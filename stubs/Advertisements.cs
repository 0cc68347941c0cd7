// Stand-in for the ad service (UnityEngine.Advertisements): no ads are fetched or shown. Once
// initialized it is ready, and Show answers at once with Finished, or with the result a test sets.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; set; }

        /// <summary>What the next ads answer; only a test sets Skipped or Failed.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            var answer = IsReady(placementId) ? result : ShowResult.Failed;
            Debug.Log("Ad " + placementId + ": " + answer);
            options.resultCallback?.Invoke(answer);
        }
    }
}
