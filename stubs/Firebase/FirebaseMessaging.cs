// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): topic subscriptions are recorded
// and logged; no push message ever arrives.
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		// Test-facing record: the topics subscribed now.
		public static readonly HashSet<string> Topics = new HashSet<string>();

		public static void Subscribe(string topic)
		{
			if (string.IsNullOrEmpty(topic))
			{
				UnityEngine.Debug.LogWarning("Firebase Messaging stand-in: no topic given to Subscribe");
				return;
			}
			Topics.Add(topic);
			UnityEngine.Debug.Log("Firebase Messaging stand-in: subscribed to " + topic);
		}

		public static void Unsubscribe(string topic)
		{
			if (topic != null && Topics.Remove(topic))
				UnityEngine.Debug.Log("Firebase Messaging stand-in: unsubscribed from " + topic);
		}
	}
}
