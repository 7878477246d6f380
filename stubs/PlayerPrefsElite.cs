// Stand-in for the PlayerPrefsElite plugin: strings kept in PlayerPrefs with an HMAC-SHA256
// signature beside them; VerifyString says whether the stored string still matches it.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PlayerPrefsElite
{
	const string SignatureSuffix = "__elite_sig";
	static readonly byte[] secret = Encoding.UTF8.GetBytes("ObraTix-golem:7f3c91d2e6a84b05-prefs-elite");

	public static void SetString(string key, string value)
	{
		value = value ?? "";
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + SignatureSuffix, Sign(key, value));
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, "");
	}

	public static bool VerifyString(string key)
	{
		if (!PlayerPrefs.HasKey(key) || !PlayerPrefs.HasKey(key + SignatureSuffix))
			return false;
		byte[] expected = Encoding.UTF8.GetBytes(Sign(key, PlayerPrefs.GetString(key)));
		byte[] stored = Encoding.UTF8.GetBytes(PlayerPrefs.GetString(key + SignatureSuffix));
		return CryptographicOperations.FixedTimeEquals(expected, stored);
	}

	// The key is signed with the value, so a value moved under another key does not verify.
	static string Sign(string key, string value)
	{
		using (var hmac = new HMACSHA256(secret))
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(key + "\n" + value)));
	}
}
