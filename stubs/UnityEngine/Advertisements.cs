// Stand-in for Unity Ads, not the ad service: no ad is fetched or played. An ad that is shown is
// logged and reported at the end of that frame as one that played to its end, or as result says.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;
		// How the ads shown end; a test may set Skipped.
		public static ShowResult result = ShowResult.Finished;
		public static bool isSupported => true;
		public static void Initialize(string appId, bool testMode) => initialized = true;
		public static bool IsReady() => initialized;

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("ad shown");
			Engine.atEnd.Add(() => options.resultCallback?.Invoke(result));
		}
	}
}
