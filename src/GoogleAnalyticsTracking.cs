// The game's analytics: started by the first X.i, it keeps the GA v4 tracker on an object that
// outlives scene loads and logs one event per call.
using UnityEngine;

public class GoogleAnalyticsTracking
{
	private static GoogleAnalyticsTracking instance = null;
	public static GoogleAnalyticsTracking i
	{
		get
		{
			if (instance == null || instance.ga == null)
			{
				instance = new GoogleAnalyticsTracking();
			}
			return instance;
		}
	}

	public GoogleAnalyticsV4 ga;

	public GoogleAnalyticsTracking()
	{
		GameObject go = new GameObject("GoogleAnalytics");
		Object.DontDestroyOnLoad(go);
		ga = go.AddComponent<GoogleAnalyticsV4>();
	}

	private void logEvent(string category, string action, string label)
	{
		ga.LogEvent(new EventHitBuilder()
			.SetEventCategory(category)
			.SetEventAction(action)
			.SetEventLabel(label));
	}

	public void trackStartSession()
	{
		ga.StartSession();
		logEvent("Session", "Start", Application.platform.ToString());
	}

	public void trackLevelEnd(bool success, int level)
	{
		logEvent("Level", success ? "Completed" : "Failed", "Level " + level);
	}

	public void trackHangar()
	{
		logEvent("Screen", "Hangar", string.Empty);
	}

	public void trackShop()
	{
		logEvent("Screen", "Shop", string.Empty);
	}

	public void trackInstructions()
	{
		logEvent("Screen", "Instructions", string.Empty);
	}

	public void trackDialog()
	{
		logEvent("Screen", "Dialog", string.Empty);
	}
}
