// Stand-in for the Google Mobile Ads (AdMob) plugin: banner and interstitial record Show/Hide/Destroy;
// the rewarded video loads at once and, when shown, plays to the end (OnAdRewarded, then OnAdClosed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		Center
	}

	public class AdSize
	{
		public static readonly AdSize MediumRectangle = new AdSize(300, 250);

		readonly int width, height;

		public AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class BannerView
	{
		public string AdUnitId { get; private set; }
		public bool IsLoaded { get; private set; }
		public bool IsShown { get; private set; }
		public bool IsDestroyed { get; private set; }
		public int ShowCount { get; private set; }
		public int HideCount { get; private set; }

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			AdUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			IsLoaded = true;
			IsShown = true;   // a loaded banner shows itself until hidden
			Debug.Log("AdMob stand-in: banner loaded");
		}

		public void Show()
		{
			IsShown = true;
			ShowCount++;
			Debug.Log("AdMob stand-in: banner shown");
		}

		public void Hide()
		{
			IsShown = false;
			HideCount++;
			Debug.Log("AdMob stand-in: banner hidden");
		}

		public void Destroy()
		{
			IsShown = false;
			IsDestroyed = true;
			Debug.Log("AdMob stand-in: banner destroyed");
		}
	}

	public class InterstitialAd
	{
		bool loaded;

		public string AdUnitId { get; private set; }
		public bool IsDestroyed { get; private set; }
		public int ShowCount { get; private set; }

		// Test-facing record: interstitials shown by any instance.
		public static int TotalShown { get; private set; }

		public InterstitialAd(string adUnitId)
		{
			AdUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = !IsDestroyed;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;   // each interstitial shows once
			ShowCount++;
			TotalShown++;
			Debug.Log("AdMob stand-in: interstitial shown and closed");
		}

		public void Destroy()
		{
			loaded = false;
			IsDestroyed = true;
			Debug.Log("AdMob stand-in: interstitial destroyed");
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance = new RewardBasedVideoAd();

		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		// Test-facing record: videos played to the end.
		public int ShowCount { get; private set; }

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		private RewardBasedVideoAd()
		{
		}

		// A new start has a new plugin object, with no handlers.
		internal static void Restart()
		{
			instance = new RewardBasedVideoAd();
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
				return;
			// The video is used up as it starts, so a reload from OnAdClosed stands.
			loaded = false;
			ShowCount++;
			Debug.Log("AdMob stand-in: rewarded video played to the end");
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
