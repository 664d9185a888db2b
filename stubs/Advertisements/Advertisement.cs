// Stand-in for Unity Ads' Advertisement (UnityEngine.Advertisements): ready once initialized; Show
// "runs" the ad at once (nothing is shown) and reports how it ended through the options' callback:
// hostShowResult, which the host may set (Failed when the ads were never initialized).
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // Host hook: how the next shown ad ends.
        public static ShowResult hostShowResult = ShowResult.Finished;

        static string gameId;

        public static void Initialize(string appId)
        {
            gameId = appId;
        }

        public static bool IsReady(string zoneId)
        {
            return gameId != null;
        }

        public static void Show(string zoneId)
        {
            Show(zoneId, null);
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = IsReady(zoneId) ? hostShowResult : ShowResult.Failed;
            Debug.Log("Ad " + zoneId + " (game " + gameId + "): " + result);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
