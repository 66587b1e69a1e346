// Stand-in for Google Mobile Ads: a load fills at once (unless a test sets fill to false), Show
// prints, and a rewarded video is watched through.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public static bool fill = true;

		public class Builder
		{
			public AdRequest Build () => new AdRequest ();
		}
	}

	public class Reward : EventArgs
	{
	}

	public class InterstitialAd
	{
		string unit;
		bool loaded;

		public InterstitialAd (string adUnitId) => unit = adUnitId;
		public void LoadAd (AdRequest request) => loaded = AdRequest.fill;
		public bool IsLoaded () => loaded;

		public void Show ()
		{
			if (loaded)
				Console.WriteLine ("Interstitial ad shown: " + unit);
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance = new RewardBasedVideoAd ();
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		string unit;
		bool loaded;

		public void LoadAd (AdRequest request, string adUnitId)
		{
			unit = adUnitId;
			loaded = AdRequest.fill;
			if (loaded)
				OnAdLoaded?.Invoke (this, EventArgs.Empty);
		}

		public bool IsLoaded () => loaded;

		public void Show ()
		{
			if (!loaded)
				return;
			loaded = false;
			Console.WriteLine ("Rewarded video shown: " + unit);
			OnAdRewarded?.Invoke (this, new Reward ());
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
	}
}
