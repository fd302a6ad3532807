// Stand-in for the game's Supersonic rewarded-video wrapper: a video is loaded once the manager is initialised,
// unless a test sets NoAdLoaded; showing one reports it watched on a later frame.
using System;
using UnityEngine;

public class SupersonicAdManager : AutoSingletonManager<SupersonicAdManager>
{
	/// <summary>Set by a test: no video is loaded (none is available; a show reports not watched).</summary>
	public static bool NoAdLoaded;
	/// <summary>How many videos were shown.</summary>
	public static int VideosShown;

	bool mInitialised;

	static SupersonicAdManager()
	{
		EngineHost.Resetting += () => { NoAdLoaded = false; VideosShown = 0; };
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void InitAdManager()
	{
		mInitialised = true;
	}

	public bool IsVideoAdAvailable()
	{
		return mInitialised && !NoAdLoaded;
	}

	public void ShowVideoAd(Action<bool> done)
	{
		bool shown = IsVideoAdAvailable();
		if (shown) VideosShown++;
		EngineHost.NextFrame(() => { if (done != null) done(shown); });
	}
}
