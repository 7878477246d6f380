// Stand-in for the Vungle ads plugin (global namespace): loadAd makes an ad available at once;
// playAd plays it to the end and raises onAdFinishedEvent with a completed view.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	static readonly HashSet<string> loaded = new HashSet<string>();

	public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

	// Test-facing record: the placement ids of every ad played, in order.
	public static readonly List<string> Played = new List<string>();

	// A new start has no handlers and no ad loaded.
	internal static void Restart()
	{
		onAdFinishedEvent = null;
		loaded.Clear();
	}

	public static void init(string appId, string[] placementIds)
	{
		UnityEngine.Debug.Log("Vungle stand-in: initialized (" + appId + ")");
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}

	public static void loadAd(string placementId)
	{
		loaded.Add(placementId);
	}

	public static bool isAdvertAvailable(string placementId)
	{
		return loaded.Contains(placementId);
	}

	public static void playAd(Dictionary<string, object> options, string placementId)
	{
		if (!loaded.Remove(placementId))
			return;
		Played.Add(placementId);
		UnityEngine.Debug.Log("Vungle stand-in: played ad '" + placementId + "' to the end");
		if (onAdFinishedEvent != null)
			onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = true });
	}
}
