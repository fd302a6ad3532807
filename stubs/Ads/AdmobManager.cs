// Stand-in for the game's AdMob wrapper (interstitials and rewarded video): an ad is loaded once the manager is
// initialised or an interstitial requested, unless a test sets NoAdLoaded; a shown ad reports watched on a later frame.
using System;
using UnityEngine;

public class AdmobManager : AutoSingletonManager<AdmobManager>
{
	/// <summary>Set by a test: no ad is loaded (nothing is available; a show reports not watched).</summary>
	public static bool NoAdLoaded;
	/// <summary>How many interstitials were shown.</summary>
	public static int InterstitialsShown;

	bool mInitialised, mInterstitialRequested;

	static AdmobManager()
	{
		EngineHost.Resetting += () => { NoAdLoaded = false; InterstitialsShown = 0; };
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void InitAdManager()
	{
		mInitialised = true;
		RequestInterstitial();
	}

	public void RequestInterstitial()
	{
		mInterstitialRequested = true;
	}

	public bool IsInterstatitalAdAvailable()
	{
		return mInterstitialRequested && !NoAdLoaded;
	}

	public bool IsVideoAdAvailable()
	{
		return mInitialised && !NoAdLoaded;
	}

	// The wrapper requests the next interstitial when one closes, so one stays loaded.
	public void ShowInterstatialAd(Action<bool> done)
	{
		bool shown = IsInterstatitalAdAvailable();
		if (shown) InterstitialsShown++;
		EngineHost.NextFrame(() => { if (done != null) done(shown); });
	}
}
