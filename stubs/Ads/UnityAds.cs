// Stand-in for the Unity Ads plugin (UnityEngine.Advertisements): an ad network that always has
// an ad ready; Show plays it to the end at once and answers the caller's resultCallback with Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Test-facing record: the placement ids of every ad shown, in order.
		public static readonly List<string> Shown = new List<string>();

		public static void Initialize(string gameId)
		{
			Debug.Log("Unity Ads stand-in: initialized (" + gameId + ")");
		}

		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Shown.Add(placementId);
			Debug.Log("Unity Ads stand-in: played ad '" + placementId + "' to the end");
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
