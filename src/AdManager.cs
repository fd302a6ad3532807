/*
 * Keeps a per-day budget of coins, energy and revivals paid out for rewarded videos, and decides
 * when rewarded and interstitial ads may be offered. Update polls two status checks every frame
 * and pushes the results through two static delegates. The daily totals and the last view time are
 * shared by all the reward and revival methods, are saved to ObscuredPrefs on pause and quit, and
 * are restored by Init, which also starts the Admob and Supersonic managers. The config-driven
 * methods read the ad rules from GameConfigManager's AdConfig. They read and update per-location
 * view records in UserAdDisplay and UserInterstitialAdDisplay.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Singleton that stays alive across scenes; the daily reward counters live in this single
/// instance.
/// </summary>
public class AdManager : AutoSingletonManager<AdManager> {
	/// <summary>
	/// Listeners get the rewarded-video status and the time left in the cooldown; the time is
	/// TimeSpan.MaxValue when the daily quota is used up.
	/// </summary>
	public static Action<AdAvialalityStatus,TimeSpan> OnRewardedVideoStatusChanged;
	/// <summary>
	/// Same contract as OnRewardedVideoStatusChanged, but the quota is the daily revival count.
	/// </summary>
	public static Action<AdAvialalityStatus,TimeSpan> OnRevivalVideoStatusChanged;

	
	/// <summary>
	/// Coins granted today by rewarded videos, held below or at getMaxCoinsPerDay for the current
	/// level.
	/// </summary>
	private int mTotalCoins;
	private int mTotalEnergy;
	/// <summary>
	/// UTC time of the last granted reward, revival or UpdateViewInfo call; its date drives the day
	/// rollover and its age drives the cooldown.
	/// </summary>
	private DateTime mLastViewTime;
	private int mNextViewInterval;
	/// <summary>
	/// Cooldown length in minutes between videos; mMaxTimeInterval is built from it, so the two
	/// must change together.
	/// </summary>
	private int mMaxNextViewInterval;
	/// <summary>
	/// While false, the cooldown is ignored and a video can be offered at once.
	/// </summary>
	private bool mHasViewedAnyVideoForTheDay;
	/// <summary>
	/// PlayerPrefs key read by isRewardVideoAvailableNew as a tick count, separate from the
	/// ObscuredPrefs copy of mLastViewTime.
	/// </summary>
	private string PreferenceKeyViewTime="video_view_date";
	private TimeSpan mMaxTimeInterval;
	private bool mIsShowingIntersitialAds;
	/// <summary>
	/// Revivals granted today, capped by getMaxRematchView.
	/// </summary>
	private int mTotalRevivals;

	
	/// <summary>
	/// Both reward getters write into this field before returning it, and UpdateRewardInfo reads
	/// its type to decide whether the cooldown starts.
	/// </summary>
	private RewardInfo mRewardInfo;

	
	public bool isShowingIntersitialAds{
		get{
			return mIsShowingIntersitialAds;
		}
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Both checks raise their event on every frame, even when the status has not changed. The
	/// video check runs first because it alone handles the day rollover that the revival check
	/// relies on.
	/// </summary>
	void Update () {	
		CheckVideoViewStatus();
		CheckRevivalViewStatus();
	}


	private void OnApplicationQuit()
	{
		// Clears this flag at quit so a stale value is not kept for the next launch.
		ObscuredPrefs.SetBool("showinterstatialAd",false);
		SaveUserRewardStatus();
	}

	/// <summary>
	/// Saves only when the app goes to the background; resuming reloads nothing, because the
	/// in-memory fields are still current.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			SaveUserRewardStatus();
		}
	}

	/// <summary>
	/// Sets fresh defaults first, so that when no save exists, or the saved day is over, those
	/// defaults remain after GetUserRewardStatus. Must run before the ad networks are used, since
	/// it also initialises both of them.
	/// </summary>
	public void Init()
	{
		mTotalCoins = 0;
		mTotalEnergy = 0;
		mTotalRevivals = 0;
		mMaxNextViewInterval = 2;
		mRewardInfo = new RewardInfo();
		mHasViewedAnyVideoForTheDay = false;
		mLastViewTime = DateTime.UtcNow;
		mMaxTimeInterval = new TimeSpan(0,mMaxNextViewInterval,0);
		GetUserRewardStatus();
		AutoSingletonManager<AdmobManager>.Instance.InitAdManager();
		AutoSingletonManager<SupersonicAdManager>.Instance.InitAdManager();
	}

	/// <summary>
	/// Restores the same defaults as Init without loading the save; used when the UTC date changes.
	/// Unity's editor also calls a method named Reset when the component is added or reset.
	/// </summary>
	private void Reset()
	{
		mTotalCoins = 0;
		mTotalEnergy = 0;
		mTotalRevivals = 0;
		mMaxNextViewInterval = 2;
		mRewardInfo = new RewardInfo();
		mHasViewedAnyVideoForTheDay = false;
		mLastViewTime = DateTime.UtcNow;
		mMaxTimeInterval = new TimeSpan(0,mMaxNextViewInterval, 0);
		DontDestroyOnLoad(gameObject);
	}

	private void SaveUserRewardStatus()
	{
		DebugUtility.Log("SaveUserRewardStatus ****** ");
		// Stored as the ToBinary value in text form, which GetUserRewardStatus turns back with
		// Convert.ToInt64 and DateTime.FromBinary.
		ObscuredPrefs.SetString("mLastViewTime",mLastViewTime.ToBinary().ToString());
		ObscuredPrefs.SetInt("mTotalCoins",mTotalCoins);
		ObscuredPrefs.SetInt("mTotalEnergy",mTotalEnergy);
		ObscuredPrefs.SetInt("mTotalRevivals",mTotalRevivals);
		
		// The flag is stored as an int, 1 for true and 0 for false.
		int val=mHasViewedAnyVideoForTheDay?1:0;
		ObscuredPrefs.SetInt("mHasViewedAnyVideoForTheDay",val);
	}

	private void GetUserRewardStatus()
	{
		DebugUtility.Log("GetUserRewardStatus ******");
		// A stored string shorter than two characters counts as no save, and Init's defaults are
		// kept.
		if(ObscuredPrefs.GetString("mLastViewTime").Length>1)
		{
			// The saved time is restored before the date test, so on the same day the cooldown
			// carries on across restarts.
			mLastViewTime = DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString("mLastViewTime")));
			DebugUtility.Log("GetUserRewardStatus ****** mLastViewTime "+mLastViewTime);
			// Totals are reloaded only for the same UTC date; a save from an earlier day is
			// dropped through Reset.
			if(mLastViewTime.Date==DateTime.UtcNow.Date)
			{
				DebugUtility.Log("GetUserRewardStatus ------ SAME DATE ");
				mTotalCoins = ObscuredPrefs.GetInt("mTotalCoins");
				mTotalEnergy = ObscuredPrefs.GetInt("mTotalEnergy");
				mTotalRevivals = ObscuredPrefs.GetInt("mTotalRevivals");

				int val=ObscuredPrefs.GetInt("mHasViewedAnyVideoForTheDay");
				mHasViewedAnyVideoForTheDay=val==1?true:false;
			}else
			{
				DebugUtility.Log("GetUserRewardStatus ****** NOT SAME DATE ");
				Reset();
			}
		}
	}

	/// <summary>
	/// Picks one status per frame. The quota check comes first. A free ad is offered when the
	/// cooldown has passed, or no video has been seen today, and the network has a video. No ad
	/// comes next, then waiting. Example with a 2-minute interval: last view 90 seconds ago and a
	/// video ready gives eWaitTillInterval with 30 seconds left. Last view 3 minutes ago gives
	/// eShowFreeAd with -1 minute left.
	/// </summary>
	private void CheckVideoViewStatus()
	{
		if(mLastViewTime.Date!=DateTime.UtcNow.Date)
		{
			Reset();	// a new day: the daily totals start again
		}
		// The level tier comes from the saved last unlocked level, so the caps rise as the player
		// progresses.
		if(!isRewardAvialableForTheDay(ObscuredPrefs.GetInt("lastunlockedlevel")))
		{
			if(OnRewardedVideoStatusChanged!=null)
				OnRewardedVideoStatusChanged(AdAvialalityStatus.eQuataForTheDayIsOver,TimeSpan.MaxValue);
			return;
		}

		DateTime curTime = DateTime.UtcNow;
		TimeSpan diff = curTime.Subtract(mLastViewTime);
		// Goes negative once the cooldown has passed; listeners receive it as is.
		TimeSpan remainingTime = mMaxTimeInterval - diff;

		if(diff.TotalMinutes>mMaxNextViewInterval||!mHasViewedAnyVideoForTheDay)
		{
			if(AutoSingletonManager<SupersonicAdManager>.Instance.IsVideoAdAvailable()){	
				if(OnRewardedVideoStatusChanged!=null)
					OnRewardedVideoStatusChanged(AdAvialalityStatus.eShowFreeAd,remainingTime);
				return;
			}
		}
		// Reached when the cooldown is still running or the network has no video; a missing video
		// is reported ahead of the wait.
		if(!AutoSingletonManager<SupersonicAdManager>.Instance.IsVideoAdAvailable()){
			if(OnRewardedVideoStatusChanged!=null)
				OnRewardedVideoStatusChanged(AdAvialalityStatus.eNoAd,remainingTime);
		}else if(diff.TotalMinutes<=mMaxNextViewInterval){
			if(OnRewardedVideoStatusChanged!=null)
				OnRewardedVideoStatusChanged(AdAvialalityStatus.eWaitTillInterval,remainingTime);
		}
	}

	/// <summary>
	/// Same decision order as CheckVideoViewStatus, but the quota is revivals. It shares
	/// mLastViewTime and the cooldown, so a coin or energy grant also delays the next revival and
	/// the reverse. It does not roll over the day itself.
	/// </summary>
	private void CheckRevivalViewStatus()
	{
		if(!isRevivalAvialableForTheDay(ObscuredPrefs.GetInt("lastunlockedlevel")))
		{
			if(OnRevivalVideoStatusChanged!=null)
				OnRevivalVideoStatusChanged(AdAvialalityStatus.eQuataForTheDayIsOver,TimeSpan.MaxValue);
			return;
		}
		
		DateTime curTime = DateTime.UtcNow;
		TimeSpan diff = curTime.Subtract(mLastViewTime);
		TimeSpan remainingTime = mMaxTimeInterval - diff;
		
		if(diff.TotalMinutes>mMaxNextViewInterval||!mHasViewedAnyVideoForTheDay)
		{
			if(AutoSingletonManager<SupersonicAdManager>.Instance.IsVideoAdAvailable()){	
				if(OnRevivalVideoStatusChanged!=null)
					OnRevivalVideoStatusChanged(AdAvialalityStatus.eShowFreeAd,remainingTime);
				return;
			}
		}
		if(!AutoSingletonManager<SupersonicAdManager>.Instance.IsVideoAdAvailable()){
			if(OnRevivalVideoStatusChanged!=null)
				OnRevivalVideoStatusChanged(AdAvialalityStatus.eNoAd,remainingTime);
		}else if(diff.TotalMinutes<=mMaxNextViewInterval){
			if(OnRevivalVideoStatusChanged!=null)
				OnRevivalVideoStatusChanged(AdAvialalityStatus.eWaitTillInterval,remainingTime);
		}
	}

	/// <summary>
	/// Returns 1 for every level, so the smallest energy roll is always 1.
	/// </summary>
	private int getMinRandEnergy(int currentLevel)
	{
		int minValue = 1;

		if(currentLevel <= 20)
			minValue = 1;
		else if(currentLevel>20 && currentLevel<=40)
			minValue = 1;
		else if(currentLevel>40)
			minValue = 1;

		return minValue;
	}

	/// <summary>
	/// Tiers: 1 up to level 20 (including 0 or below), 2 for 21–40, 4 above 40. Callers add 1
	/// because the int Random.Range excludes its upper bound.
	/// </summary>
	private int getMaxRandEnergy(int currentLevel)
	{
		int maxValue = 1;
		
		if(currentLevel <= 20)
			maxValue = 1;
		else if(currentLevel>20 && currentLevel<=40)
			maxValue = 2;
		else if(currentLevel>40)
			maxValue = 4;
		
		return maxValue;
	}

	/// <summary>
	/// Coin roll minimum by tier: 5, 10, 20.
	/// </summary>
	private int getMinRandCoin(int currentLevel)
	{
		int minValue = 5;
		
		if(currentLevel <= 20)
			minValue = 5;
		else if(currentLevel>20 && currentLevel<=40)
			minValue = 10;
		else if(currentLevel>40)
			minValue = 20;
		
		return minValue;
	}
	
	/// <summary>
	/// Coin roll maximum by tier: 10, 20, 40; the starting value of 1 is always replaced, because
	/// the three tiers cover every int.
	/// </summary>
	private int getMaxRandCoin(int currentLevel)
	{
		int maxValue = 1;
		
		if(currentLevel <= 20)
			maxValue = 10;
		else if(currentLevel>20 && currentLevel<=40)
			maxValue = 20;
		else if(currentLevel>40)
			maxValue = 40;
		
		return maxValue;
	}

	/// <summary>
	/// Daily energy cap by tier: 10, 20, 40.
	/// </summary>
	private int getMaxEnergyPerDay(int currentLevel)
	{
		int maxEnergyPerDay = 5;

		if(currentLevel <= 20)
			maxEnergyPerDay = 10;
		else if(currentLevel>20 && currentLevel<=40)
			maxEnergyPerDay = 20;
		else if(currentLevel>40)
			maxEnergyPerDay = 40;

		return maxEnergyPerDay;
	}

	
	/// <summary>
	/// Daily coin cap by tier: 100, 200, 400.
	/// </summary>
	private int getMaxCoinsPerDay(int currentLevel)
	{
		int maxCoinsPerDay = 100;
		
		if(currentLevel <= 20)
			maxCoinsPerDay = 100;
		else if(currentLevel>20 && currentLevel<=40)
			maxCoinsPerDay = 200;
		else if(currentLevel>40)
			maxCoinsPerDay = 400;
		
		return maxCoinsPerDay;
	}

	/// <summary>
	/// Daily revival cap by tier: 5, 10, 20, compared against mTotalRevivals.
	/// </summary>
	private int getMaxRematchView(int currentLevel)
	{
		int maxRematchViewForlevel = 5;
		
		if(currentLevel <= 20)
			maxRematchViewForlevel = 5;
		else if(currentLevel>20 && currentLevel<=40)
			maxRematchViewForlevel = 10;
		else if(currentLevel>40)
			maxRematchViewForlevel = 20;
		
		return maxRematchViewForlevel;
	}



	public void updateVideoViewCountForLocation(GameLocations location)
	{
	}

	/// <summary>
	/// Counts one revival and starts the shared cooldown; it does not check the quota, which
	/// callers get from isRevivalAvialableForTheDay.
	/// </summary>
	public void UpdateViewCountForRevival()
	{
		mTotalRevivals++;
		mLastViewTime = DateTime.UtcNow;		
		mHasViewedAnyVideoForTheDay = true;
		DebugUtility.Log("mTotalRevivals "+mTotalRevivals);
	}

	/// <summary>
	/// Grants and records one reward. The energy store prefers energy, the coin store coins, and
	/// the level map picks one at random. Any other location prefers energy. If the preferred kind
	/// is at its cap, the other kind is used. If both are capped, the result is eNone with amount
	/// 0. Example: level 25, 190 coins today, cap 200, a roll of 15 is cut to 10, so the total
	/// lands exactly on 200.
	/// </summary>
	public RewardInfo getRewardInfoForLocation(GameLocations location)
	{
		int currentLevel = ObscuredPrefs.GetInt("lastunlockedlevel");
		int maxCoinsPerDay = getMaxCoinsPerDay(currentLevel);
		int maxEnergyPerDay = getMaxEnergyPerDay(currentLevel);
		DebugUtility.Log("maxCoins "+maxCoinsPerDay+" maxEnergy "+maxEnergyPerDay);

		RewardType rType = RewardType.eNone;
		int rewardAmount = 0;

		bool checkForEnergyfirst=true;

		if(location==GameLocations.eEnergyStore)
		{
			checkForEnergyfirst=true;
		}else if(location==GameLocations.eCoinStore)
		{
			checkForEnergyfirst=false;
		}
		else if(location==GameLocations.eLevelMap)
		{
			// Int Random.Range excludes the upper bound, so this yields 0 or 1, an even split.
			int random = UnityEngine.Random.Range(0,2);
			if(random==1)
			{
				checkForEnergyfirst=true;
			}else
			{
				checkForEnergyfirst=false;
			}
		}
		
		DebugUtility.Log("checkForEnergyfirst "+checkForEnergyfirst);
		if(checkForEnergyfirst)
		{
			if(mTotalEnergy<maxEnergyPerDay)
			{
				// The +1 makes the maximum reachable: at level 30 this is Range(1,3), giving 1 or
				// 2.
				rewardAmount = UnityEngine.Random.Range(getMinRandEnergy(currentLevel),getMaxRandEnergy(currentLevel)+1);
				if((mTotalEnergy+rewardAmount)>=maxEnergyPerDay)
					rewardAmount = maxEnergyPerDay-mTotalEnergy;
				mTotalEnergy+=rewardAmount;
				rType = RewardType.eEnergy;
			}else if(mTotalCoins<maxCoinsPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandCoin(currentLevel),getMaxRandCoin(currentLevel)+1);
				if((mTotalCoins+rewardAmount)>=maxCoinsPerDay)
					rewardAmount = maxCoinsPerDay-mTotalCoins;
				mTotalCoins+=rewardAmount;
				rType = RewardType.eCoin;
			}
		}else
		{
			if(mTotalCoins<maxCoinsPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandCoin(currentLevel),getMaxRandCoin(currentLevel)+1);
				DebugUtility.Log("check for coins "+rewardAmount);
				if((mTotalCoins+rewardAmount)>=maxCoinsPerDay)
					rewardAmount = maxCoinsPerDay-mTotalCoins;
				DebugUtility.Log("add coins "+mTotalCoins +" rewardAmount "+rewardAmount);

				mTotalCoins+=rewardAmount;
				rType = RewardType.eCoin;
				
			}else if(mTotalEnergy<maxEnergyPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandEnergy(currentLevel),getMaxRandEnergy(currentLevel)+1);
				DebugUtility.Log("check for energy "+rewardAmount);
				
				if((mTotalEnergy+rewardAmount)>=maxEnergyPerDay)
					rewardAmount = maxEnergyPerDay-mTotalEnergy;
				DebugUtility.Log("add energy "+mTotalCoins +" rewardAmount "+rewardAmount);

				mTotalEnergy+=rewardAmount;
				rType = RewardType.eEnergy;

			}
		}

		mRewardInfo.mRewardType = rType;
		mRewardInfo.mRewardAmount = rewardAmount;

		DebugUtility.Log("mRewardType "+mRewardInfo.mRewardType.ToString()+" rewardAmount "+rewardAmount);

		// Only a real grant starts the cooldown; an eNone result leaves the timer and flag
		// untouched.
		if(mRewardInfo.mRewardType!=RewardType.eNone)
		{
			mLastViewTime = DateTime.UtcNow;
			mHasViewedAnyVideoForTheDay = true;
			updateVideoViewCountForLocation(location);
		}

		DebugUtility.Log("count coin "+mTotalCoins+" energy "+mTotalEnergy	);

		return mRewardInfo;
	}
	
	/// <summary>
	/// Only asks Supersonic to play a video with the callback. No total or cooldown changes here,
	/// so the grant must be recorded by a separate call.
	/// </summary>
	public void ShowVideoAdForLocation(System.Action<bool> onAdRewardedSuccessCallBack=null)
	{
		AutoSingletonManager<SupersonicAdManager>.Instance.ShowVideoAd(onAdRewardedSuccessCallBack);
	}

	/// <summary>
	/// Starts the cooldown without changing the coin, energy or revival totals.
	/// </summary>
	public void UpdateViewInfo(GameLocations location)
	{
		mLastViewTime = DateTime.UtcNow;
		mHasViewedAnyVideoForTheDay = true;
		updateVideoViewCountForLocation(location);
	}

	/// <summary>
	/// Preview of the next reward: same choice rules as getRewardInfoForLocation, but the totals
	/// and cooldown are left unchanged. It rolls its own random amount and, on the level map, its
	/// own random preference, so a later grant can differ. Its clamp is one below the remaining
	/// room: with 190 of 200 coins, a roll of 15 becomes 9.
	/// </summary>
	public RewardInfo getNextRewardInfoForLocation(GameLocations location)
	{
		int currentLevel = ObscuredPrefs.GetInt("lastunlockedlevel");
		int maxCoinsPerDay = getMaxCoinsPerDay(currentLevel);
		int maxEnergyPerDay = getMaxEnergyPerDay(currentLevel);
		
		RewardType rType = RewardType.eNone;
		int rewardAmount = 0;
		
		bool checkForEnergyfirst=true;

		if(location==GameLocations.eEnergyStore)
		{
			checkForEnergyfirst=true;
		}else if(location==GameLocations.eCoinStore)
		{
			checkForEnergyfirst=false;
		}
		else if(location==GameLocations.eLevelMap)
		{
			int random = UnityEngine.Random.Range(0,2);
			if(random==1)
			{
				checkForEnergyfirst=true;
			}else
			{
				checkForEnergyfirst=false;
			}
		}
				
		if(checkForEnergyfirst)
		{
			if(mTotalEnergy<maxEnergyPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandEnergy(currentLevel),getMaxRandEnergy(currentLevel)+1);
				if((mTotalEnergy+rewardAmount)>=maxEnergyPerDay)
					rewardAmount = (maxEnergyPerDay-mTotalEnergy)-1;
				rType = RewardType.eEnergy;
			}else if(mTotalCoins<maxCoinsPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandCoin(currentLevel),getMaxRandCoin(currentLevel)+1);
				if((mTotalCoins+rewardAmount)>=maxCoinsPerDay)
					rewardAmount = (maxCoinsPerDay-mTotalCoins)-1;
				rType = RewardType.eCoin;
			}
		}else
		{
			if(mTotalCoins<maxCoinsPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandCoin(currentLevel),getMaxRandCoin(currentLevel)+1);
				if((mTotalCoins+rewardAmount)>=maxCoinsPerDay)
					rewardAmount = (maxCoinsPerDay-mTotalCoins)-1;
				rType = RewardType.eCoin;
				
			}else if(mTotalEnergy<maxEnergyPerDay)
			{
				rewardAmount = UnityEngine.Random.Range(getMinRandEnergy(currentLevel),getMaxRandEnergy(currentLevel)+1);
				if((mTotalEnergy+rewardAmount)>=maxEnergyPerDay)
					rewardAmount = (maxEnergyPerDay-mTotalEnergy)-1;
				rType = RewardType.eEnergy;
			}
		}
		
		mRewardInfo.mRewardType = rType;
		mRewardInfo.mRewardAmount = rewardAmount;
		
		DebugUtility.Log("count coin "+mTotalCoins+" energy "+mTotalEnergy	);
		return mRewardInfo;
	}

	public bool IsVideoAdAvailable()
	{
		return AutoSingletonManager<SupersonicAdManager>.Instance.IsVideoAdAvailable();
	}

	

	/// <summary>
	/// Adds the given amount to the matching total with no cap check. Whether the cooldown starts
	/// depends on the type stored in mRewardInfo by the last reward getter call.
	/// </summary>
	public void UpdateRewardInfo(RewardInfo rewardInfo,GameLocations location)
	{
		if(rewardInfo.mRewardType==RewardType.eEnergy)
		{
			mTotalEnergy+=rewardInfo.mRewardAmount;
		}else if (rewardInfo.mRewardType==RewardType.eCoin)
		{
			mTotalCoins+=rewardInfo.mRewardAmount;
		}
		if(mRewardInfo.mRewardType!=RewardType.eNone)
		{
			mLastViewTime = DateTime.UtcNow;
			mHasViewedAnyVideoForTheDay = true;
			updateVideoViewCountForLocation(location);
		}
	}

	/// <summary>
	/// True while either coins or energy is below its cap, so a reward can still be paid in the
	/// other kind.
	/// </summary>
	public bool isRewardAvialableForTheDay(int currentLevel)
	{
		bool available = false;
		
		int maxCoinsPerDay = getMaxCoinsPerDay(currentLevel);
		int maxEnergyPerDay = getMaxEnergyPerDay(currentLevel);
		
		if(mTotalCoins<maxCoinsPerDay)
		{
			available = true;
		}else if(mTotalEnergy<maxEnergyPerDay)
		{
			available = true;
		}
		
		return available;
	}

	/// <summary>
	/// True while today's revivals are below the level's cap; with 5 allowed, the sixth request is
	/// refused.
	/// </summary>
	public bool isRevivalAvialableForTheDay(int currentLevel)
	{
		bool available = false;
		
		int maxRevivalPerDay = getMaxRematchView(currentLevel);
	
		if(mTotalRevivals<maxRevivalPerDay)
		{
			available = true;
		}
		return available;
	}


	/// <summary>
	/// Looks up the config entry for the location, then the user's record under "reward_ads" keyed
	/// "rv_" plus the location name. If UserAdDisplay is missing, it installs one with a null
	/// "reward_ads", which then yields 0. Returns the stored count only for today's date, otherwise
	/// 0.
	/// </summary>
	private int getViewCountForLocation(GameLocations location)
	{
		int viewCount = 0;
		List<object> ads_data = AutoSingletonManager<GameConfigManager>.Instance.AdConfig["reward_video_ads"] as List<object>;
		for(int i=0;i<ads_data.Count;i++)
		{
			Dictionary<string,object> data = ads_data[i] as Dictionary<string,object>;
			GameLocations loc = (GameLocations)Convert.ToInt32(data["location"]);
			if(loc==location)
			{
				Dictionary<string,object> userAdDisplay = null;
				// An exception from the getter is treated like a missing value, and a placeholder
				// is created below.
				try{
					userAdDisplay=AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay;
				}catch {}
				if(userAdDisplay==null)
				{
					userAdDisplay = new Dictionary<string,object>();
					userAdDisplay.Add("reward_ads",null);
					AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay=userAdDisplay;
				}
				
				Dictionary<string,object> pub_rwa_ad=null;
				try{
					pub_rwa_ad=userAdDisplay["reward_ads"] as Dictionary<string,object>;
				}catch{}
				
				if(pub_rwa_ad!=null)
				if(pub_rwa_ad.ContainsKey("rv_"+location.ToString()))
				{
					Dictionary<string,object> rwa_dict = pub_rwa_ad["rv_"+location.ToString()] as Dictionary<string,object>;
					
					DateTime curDay = DateTime.Now;
					string dayStr = rwa_dict["day"].ToString();
					int count = Convert.ToInt32(rwa_dict["count"]);
					
					// Compared as strings against the local date's ToString, so the stored day
					// must be written with the same local format.
					if(dayStr!=curDay.Date.ToString()){
						
						count=0;
					}
					viewCount = count;
				}
			}
		}
		return viewCount;
	}

	/// <summary>
	/// Returns the "distribution" list of the first config entry for the location, or a new empty
	/// list when none matches.
	/// </summary>
	private List<object> getDistributionForLocation(GameLocations location)
	{
		List<object> ads_data = AutoSingletonManager<GameConfigManager>.Instance.AdConfig["reward_video_ads"] as List<object>;
		for(int i=0;i<ads_data.Count;i++)
		{
			Dictionary<string,object> data = ads_data[i] as Dictionary<string,object>;
			GameLocations loc = (GameLocations)Convert.ToInt32(data["location"]);
			if(loc==location)
			{
				return data["distribution"] as List<object>;
			}
		}

		return new List<object>();
	}

	private bool isLevelExistInNoAdLevel(int level)
	{
		bool isExist=false;
		List<object> levelDetails=new List<object>();
		// A failing lookup is treated as an empty list, so no level is excluded.
		try{
			levelDetails=AutoSingletonManager<GameConfigManager>.Instance.AdConfig["no_ad_levels"] as List<object>;
		}catch{
			levelDetails=new List<object>();
			
		}

		for(int i=0;i<levelDetails.Count;i++)
		{
			if(level==Convert.ToInt32(levelDetails[i]))
			{
				isExist=true;
				break;
			}
		}
		return isExist;
	}


	/// <summary>
	/// Counts interstitial displays per location under "user_in_ad_dis", keyed "in_" plus the
	/// location name. The first call for a location creates the record with count 0, and later
	/// calls add 1. Each change is written back through the UserInterstitialAdDisplay setter.
	/// </summary>
	private void updateInterstitialAdConfig(GameLocations location)
	{
		Dictionary<string,object> userAdDis=null;
		try{
			userAdDis=AutoSingletonManager<GameConfigManager>.Instance.UserInterstitialAdDisplay;
		}catch{}
		if(userAdDis!=null)
		{
			Dictionary<string,object> userInAdDisplay=userAdDis["user_in_ad_dis"] as Dictionary<string,object>;
			
			string sLocation="in_"+location.ToString();
			
			if(userInAdDisplay.ContainsKey(sLocation))
			{
				Dictionary<string,object> interAdLoc = userInAdDisplay[sLocation] as Dictionary<string,object>;
				// The count is read and stored back as a long; isInterstitialAdAvailable reads it
				// with Convert.ToInt64.
				long intersForLoc=Convert.ToInt64(interAdLoc["count"]);
				intersForLoc++;
				interAdLoc["count"]=intersForLoc;
				
				userInAdDisplay[sLocation]=interAdLoc;				
				userAdDis["user_in_ad_dis"]=userInAdDisplay;
				AutoSingletonManager<GameConfigManager>.Instance.UserInterstitialAdDisplay =userAdDis;
				
			}else
			{				
				Dictionary<string,object> interAdDisp = new Dictionary<string,object>();
				// A new record starts at 0, and isInterstitialAdAvailable takes 0 as a multiple of
				// any interval, so the first display is allowed.
				interAdDisp.Add("count",0);
				
				userInAdDisplay.Add(sLocation,interAdDisp);
				userAdDis["user_in_ad_dis"]=userInAdDisplay;
				AutoSingletonManager<GameConfigManager>.Instance.UserInterstitialAdDisplay=userAdDis;
			}
			
		}else
		{
			Dictionary<string,object> interForlevel = new Dictionary<string,object>();
			interForlevel.Add("count",0);
			
			Dictionary<string,object> inter_ads = new Dictionary<string,object>();
			string sLocation="in_"+location.ToString();
			
			inter_ads.Add(sLocation,interForlevel);
			
			Dictionary<string,object> userInterstitialAdDisplay = new Dictionary<string,object>();
			userInterstitialAdDisplay.Add("user_in_ad_dis",inter_ads);
			
			AutoSingletonManager<GameConfigManager>.Instance.UserInterstitialAdDisplay=userInterstitialAdDisplay;
		}
	}

	public void UpdateInterstitialAdUser(GameLocations loc)
	{
		updateInterstitialAdConfig(loc);
	}

	/// <summary>
	/// Reads the config "rewards" list indexed by the enum's integer value. When the list is
	/// missing, or the index or conversion throws, it falls back to fixed defaults: coin 3, gold
	/// bar 1, energy 1, moves 2, anything else 1.
	/// </summary>
	public int getRewardCount(RewardType type)
	{
		List<object> rewards=null;
		int amount=3;
		try{
		rewards=AutoSingletonManager<GameConfigManager>.Instance.AdConfig["rewards"] as List<object>;
		}catch{}

		if(rewards!=null)
		{
			try{
			amount = Convert.ToInt32(rewards[Convert.ToInt32(type)]);
			}catch{
				switch(type)
				{
				case RewardType.eCoin:
					amount=3;
					break;
				case RewardType.eGoldBar:
					amount=1;
					break;
				case RewardType.eEnergy:
					amount=1;
					break;
				case RewardType.eMoves:
					amount=2;
					break;
				default:
					amount=1;
					break;
				}
			}
		}else
		{
			switch(type)
			{
			case RewardType.eCoin:
				amount=3;
				break;
			case RewardType.eGoldBar:
				amount=1;
				break;
			case RewardType.eEnergy:
				amount=1;
				break;
			case RewardType.eMoves:
				amount=2;
				break;
			default:
				amount=1;
				break;
			}
		}
		return amount;
	}

	/// <summary>
	/// Builds a schedule of slot indexes and returns the entry at the location's view count today.
	/// Each slot is a distribution entry with ceil(percentage/100 × totalVideos) views. Example:
	/// 75% and 25% with totalVideos 8 give 6 and 2. The round-robin gives 0,1,0,1,0,0,0,0, so view
	/// count 3 picks slot 1. That slot is then looked up as a priority in priorityContainer, and
	/// the entry index found there is cast to RewardType.
	/// </summary>
	public RewardType getProductTypeForRewardVideo(GameLocations location)
	{
		int[] priorityContainer = new int[4]{0,0,0,0};
		int viewCountForLoc = getViewCountForLocation(location);
		List<object> distribution = getDistributionForLocation(location);
		List<object> percentages = new List<object>();
		List<object> ads_data = AutoSingletonManager<GameConfigManager>.Instance.AdConfig["reward_video_ads"] as List<object>;
		for(int i=0;i<distribution.Count;i++)
		{
			Dictionary<string,object> data = distribution[i] as Dictionary<string,object>;
			int priority = Convert.ToInt32(data["priority"]);
			percentages.Add(Convert.ToInt32(data["percentage"]));
			// Maps each priority to the index of the entry that declared it; an unlisted priority
			// keeps index 0.
			priorityContainer[priority]=i;
		}

		int totalVideos = 100;

		try{
			totalVideos = Convert.ToInt32(AutoSingletonManager<GameConfigManager>.Instance.AdConfig["totalVideos"]);
		}catch{}

		int[] noOfViewPerType = new int[4]{0,0,0,0};

		for(int i=0;i<percentages.Count;i++)
		{
			float val = (float)Convert.ToInt32(percentages[i]);
			float noOfViews = (val/100.0f)*totalVideos;
			noOfViewPerType[i] = Mathf.CeilToInt(noOfViews);
		}

		List<object> finalViewCounts = new List<object>();

		bool isDone=true;
		// Each pass visits the four slots in turn and takes one view from every slot that still
		// has some. It repeats until every slot is at 0, so the schedule length is the sum of the
		// counts.
		do
		{
			for(int i=0;i<viewCountForLoc+100;i++)
			{
				int index = i%noOfViewPerType.Length;
			   int count = noOfViewPerType[index];
				if(count>0)
				{
					finalViewCounts.Add(index);
					count--;
					noOfViewPerType[index] = count;
				}
			}
		
			isDone=true;
			for(int i=0;i<noOfViewPerType.Length;i++)
			{
				if(noOfViewPerType[i]>0)
				{
					isDone=false;
					break;
				}
			}
		}while(!isDone);

		// The schedule stores slot indexes, and this index is then used as a priority key, not as
		// an entry index.
		int reqCount = Convert.ToInt32(finalViewCounts[viewCountForLoc]);
		return (RewardType)priorityContainer[reqCount];

		
	}

	/// <summary>
	/// True if any "reward_video_ads" entry names the location; false when the config is absent or
	/// its lookup throws.
	/// </summary>
	public bool isRewardVideoEnabledForThisLocation(GameLocations location)
	{
		bool enabled=false;
		List<object> ads_data=null;
		try{
			ads_data= AutoSingletonManager<GameConfigManager>.Instance.AdConfig["reward_video_ads"] as List<object>;
		}catch{}
		if(ads_data!=null)
		{
			for(int i=0;i<ads_data.Count;i++)
			{
				Dictionary<string,object> data = ads_data[i] as Dictionary<string,object>;
				GameLocations loc = (GameLocations)Convert.ToInt32(data["location"]);
				if(loc==location)
				{
					enabled=true;
					break;
				}
			}
		}
		return enabled;
	}

	/// <summary>
	/// Sums today's counts across the five listed locations. Records whose day string does not
	/// match the local date add nothing, and a missing "reward_ads" gives 0. Like
	/// getViewCountForLocation, it installs an empty UserAdDisplay when none exists.
	/// </summary>
	public int getTotalViewedVideoCount()
	{
		int totalViewsToday=0;
		Dictionary<string,object> userAdDisplay = null;
		try{
			userAdDisplay=AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay;
		}catch {}
		if(userAdDisplay==null)
		{
			userAdDisplay = new Dictionary<string,object>();
			userAdDisplay.Add("reward_ads",null);
			AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay=userAdDisplay;
		}
		
		Dictionary<string,object> pub_rwa_ad=null;
		try{
			pub_rwa_ad=userAdDisplay["reward_ads"] as Dictionary<string,object>;
		}catch{}
		if(pub_rwa_ad!=null)
		{
			GameLocations[] allLocs = {GameLocations.eCoinStore,GameLocations.eEnergyStore,GameLocations.eLevelMap,GameLocations.eOutOfMoves,GameLocations.eOutOfEnergy};
			for(int i=0;i<allLocs.Length;i++)
			{
				if(pub_rwa_ad.ContainsKey("rv_"+allLocs[i].ToString()))
				{
					Dictionary<string,object> rwa_dict = pub_rwa_ad["rv_"+allLocs[i].ToString()] as Dictionary<string,object>;
					
					DateTime curDay = DateTime.Now;
					string dayStr = rwa_dict["day"].ToString();
					
					if(dayStr==curDay.Date.ToString())
					{
						int count = Convert.ToInt32(rwa_dict["count"]);
						totalViewsToday+=count;
					}				
				}
			}
		}else
		{
			totalViewsToday =0;
		}

		return totalViewsToday;
	}

	/// <summary>
	/// Requires that today's total views are below totalVideos (default 100) and that the location
	/// is configured. Then it applies the cooldown from getVideoInterval in minutes, measured in
	/// local time from the tick count under PreferenceKeyViewTime. With no stored time, it returns
	/// true at once. Example: a 5-minute interval with the last view 4 minutes ago gives false.
	/// </summary>
	public bool isRewardVideoAvailableNew(GameLocations location)
	{
		int totalVideos = 100;
		try{
			totalVideos = Convert.ToInt32(AutoSingletonManager<GameConfigManager>.Instance.AdConfig["totalVideos"]);
		}catch{}

		if(totalVideos>getTotalViewedVideoCount())
		{
			List<object> ads_data=null;
			try{
			 ads_data= AutoSingletonManager<GameConfigManager>.Instance.AdConfig["reward_video_ads"] as List<object>;
			}catch{}
			if(ads_data!=null)
			{
				for(int i=0;i<ads_data.Count;i++)
				{
					Dictionary<string,object> data = ads_data[i] as Dictionary<string,object>;
					GameLocations loc = (GameLocations)Convert.ToInt32(data["location"]);
					if(loc==location)
					{
						
						Dictionary<string,object> userAdDisplay = null;
						try{
							userAdDisplay=AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay;
						}catch {}
						if(userAdDisplay==null)
						{
							userAdDisplay = new Dictionary<string,object>();
							userAdDisplay.Add("reward_ads",null);
							AutoSingletonManager<GameConfigManager>.Instance.UserAdDisplay=userAdDisplay;
						}
						
						Dictionary<string,object> pub_rwa_ad=null;
						try{
							pub_rwa_ad=userAdDisplay["reward_ads"] as Dictionary<string,object>;
						}catch{}
						if(pub_rwa_ad!=null)
						{
							if(pub_rwa_ad.ContainsKey("rv_"+location.ToString()))
							{
								Dictionary<string,object> rwa_dict = pub_rwa_ad["rv_"+location.ToString()] as Dictionary<string,object>;
								
								DateTime curDay = DateTime.Now;
								string dayStr = rwa_dict["day"].ToString();
								
								if(dayStr==curDay.Date.ToString()){
									int count = Convert.ToInt32(rwa_dict["count"]);
									string lastVideoViewTime = PlayerPrefs.GetString(PreferenceKeyViewTime,"empty");
									if(lastVideoViewTime=="empty") return true;
									// The stored string is read as a tick count by new
									// DateTime(long), not as the ToBinary form used for
									// mLastViewTime.
									DateTime stTime=new DateTime(Convert.ToInt64(lastVideoViewTime));
									
									DateTime edTime = DateTime.Now;
									
									TimeSpan diff = edTime.Subtract(stTime);
									
									if(diff.TotalMinutes>=AutoSingletonManager<GameConfigManager>.Instance.getVideoInterval())
										return true;
								}else
								{
									
									string lastVideoViewTime = PlayerPrefs.GetString(PreferenceKeyViewTime,"empty");
									if(lastVideoViewTime=="empty") return true;
									DateTime stTime=new DateTime(Convert.ToInt64(lastVideoViewTime));
									
									DateTime edTime = DateTime.Now;
									
									TimeSpan diff = edTime.Subtract(stTime);
									
									if(diff.TotalMinutes>=AutoSingletonManager<GameConfigManager>.Instance.getVideoInterval())
										return true;
									
								}
							}else
							{
								
								string lastVideoViewTime = PlayerPrefs.GetString(PreferenceKeyViewTime,"empty");
								if(lastVideoViewTime=="empty") return true;
								DateTime stTime=new DateTime(Convert.ToInt64(lastVideoViewTime));
								
								DateTime edTime = DateTime.Now;
								
								TimeSpan diff = edTime.Subtract(stTime);
								
								if(diff.TotalMinutes>=AutoSingletonManager<GameConfigManager>.Instance.getVideoInterval())
									return true;
								return false;
							}
						}else
						{
							
							string lastVideoViewTime = PlayerPrefs.GetString(PreferenceKeyViewTime,"empty");
							if(lastVideoViewTime=="empty") return true;
							DateTime stTime=new DateTime(Convert.ToInt64(lastVideoViewTime));
							
							DateTime edTime = DateTime.Now;
							
							TimeSpan diff = edTime.Subtract(stTime);
							
							if(diff.TotalMinutes>=AutoSingletonManager<GameConfigManager>.Instance.getVideoInterval())
								return true;
							return false;
						}
					}
				}
			}
		}
		return false;
	}



	//Interstitial Ads
	public bool isInterstitialAdCached()
	{
		// Cached here means Admob already holds a loaded interstitial.
		return AutoSingletonManager<AdmobManager>.Instance.IsInterstatitalAdAvailable();
	}

	public void cacheInterstitialAd()
	{
		AutoSingletonManager<AdmobManager>.Instance.RequestInterstitial();
	}


	/// <summary>
	/// Shows an interstitial only when the rules allow it and one is cached. When none is cached,
	/// it requests one and reports false at once. This method does not advance the per-location
	/// counter; UpdateInterstitialAdUser does.
	/// </summary>
	public void displayInterstetialAdAtLocation(GameLocations location,int levelnumber,Action<bool> adDisplayCompleted=null)
	{
		DebugUtility.Log("displayInterstetialAdAtLocation at loc "+location+" level "+levelnumber);
		if(isInterstitialAdAvailable(location,levelnumber))
		{
			if(isInterstitialAdCached()){
				AutoSingletonManager<AdmobManager>.Instance.ShowInterstatialAd(adDisplayCompleted);
			}
			else
			{
				DebugUtility.Log("displayInterstetialAdAtLocation adNot Cached *****************");
				AutoSingletonManager<AdmobManager>.Instance.RequestInterstitial();
				if(adDisplayCompleted!=null)adDisplayCompleted(false);
			}
		}else
		{
			DebugUtility.Log("Could not load interstatial at loc "+location+" level "+levelnumber);
			if(adDisplayCompleted!=null)adDisplayCompleted(false);
		}
	}
	
	/// <summary>
	/// Returns false for levels in "no_ad_levels", when the config is missing, and when the
	/// location is not listed. A listed location with no user record is allowed. Otherwise it is
	/// allowed only when the stored count is a multiple of the location's interval, which defaults
	/// to 1 when absent or invalid.
	/// </summary>
	public bool isInterstitialAdAvailable(GameLocations location,int inLevel)
	{
		bool isExist = isLevelExistInNoAdLevel(inLevel);
		DebugUtility.Log("isInterstitialAdAvailable isLevelExistInNoAdLevel "+isExist); 

		if(isExist) return false;

		List<object> interstitialads=null;
		try{
			interstitialads = AutoSingletonManager<GameConfigManager>.Instance.AdConfig["interstitial_ads"] as List<object>;  
		}catch{}
		DebugUtility.Log("isInterstitialAdAvailable units "+interstitialads);

		if(interstitialads!=null)
		{
			for(int i=0;i<interstitialads.Count;i++)
			{	
				Dictionary<string,object> data = interstitialads[i] as Dictionary<string,object>;  
				GameLocations loc = (GameLocations)Convert.ToInt32(data["location"]);
				if(loc==location)
				{
					int adInterval=1;
					try{
						adInterval = Convert.ToInt32(data["interval"]);  
					}catch{}
					
					Dictionary<string,object> userInAdDisplay=null;
					try{
						userInAdDisplay=AutoSingletonManager<GameConfigManager>.Instance.UserInterstitialAdDisplay;
					}catch{}
					DebugUtility.Log("isInterstitialAdAvailable adInterval "+adInterval);
					if(userInAdDisplay!=null)
					{
						Dictionary<string,object> userInAds = userInAdDisplay["user_in_ad_dis"] as Dictionary<string,object>;
						Dictionary<string,object> userInAdDis=null;
						try{
							userInAdDis = userInAds["in_"+location.ToString()] as Dictionary<string,object>;
						}catch{}
						if(userInAdDis!=null)
						{
							long count = Convert.ToInt64(userInAdDis["count"]);
							// With interval 3, counts 0, 3 and 6 show an ad, and 1, 2, 4 and 5 do
							// not; an interval of 1 allows every time.
							if(count%adInterval!=0)
							{
								return false;	
							}else
							{
								return true;
							}
						}else
						{
							return true;
						}
					}else
					{
						return true;
					}
				}
			}
		}else
		{
			return false;
		}
		return false;
	}
}
