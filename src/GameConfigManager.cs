/*
 * Loads the game's JSON configuration and the player's saved progress from local files into one
 * long-lived singleton, answers typed lookups over those loosely typed dictionaries, and writes
 * progress back to disk and to a remote profile through the server interface. InitManager
 * allocates every container and then calls loadLocalGameConfig followed by loadLocalUserGameData,
 * so the user-data load overwrites the few fields both of them touch. Most lookups read a key
 * inside a dictionary and fall back to a fixed default when the key is missing or its value will
 * not convert. Progress is kept in two places: the level dictionary saved as level_progress.json,
 * and ObscuredPrefs keys that GetLevelData packs into a compressed upload and SetLevelData
 * restores from a server reply. Local files are saved on pause and on quit, and server results are
 * reported to Action callbacks as true or false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;
using Prime31;
using Json = MiniJSON.Json;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A single instance holds all loaded state in the fields below. Those fields are null until
/// InitManager runs, so only the two ad-display properties can be used safely before then, because
/// they check for null themselves.
/// </summary>
public class GameConfigManager : AutoSingletonManager<GameConfigManager> // singleton class
{
    // a generic dictionary to hold all the config details
    Dictionary<string, object> m_LevelConfigDetails; // a dictionary to keep the level configs
    /// <summary>
    /// Loaded from tutorials.json and only read back through TutorialsDetails.
    /// </summary>
    Dictionary<string, object> m_TutorialsConfig;
    Dictionary<string, object> m_InAppConfigDetails; // a dictionary to keep the inapp configs
    Dictionary<string, object> m_PowerUpConfigDetails; // a dictionary to keep the powerup configs
    Dictionary<string, object> m_AchievementConfigDetails; // a dictionary to keep the achievement info
    /// <summary>
    /// JSON array read from Paywall.json. The player's paywall state is kept separately in
    /// m_PaywallProgress.
    /// </summary>
    List<object> m_PaywallConfigDetails; // a list to keep the paywall configs
    List<object> m_LocationConfigDetails; // a dictionary to keep the device locations
    List<object> m_DifficultyConfigDetils; // a dictionary to keep difficulty difficulties
    Dictionary<string, object> m_LimitedOfferDetails; // a dictionary to keep offer details
    /// <summary>
    /// JSON array from deeplink_offers.json. It is loaded but not saved back by this class.
    /// </summary>
    List<object> m_DeepLinkOfferDetails; // deeplink offer details
    
  
    // User Saved User Details
    Dictionary<string, object> m_LevelProgressDetails; // a dictionary to keep track of levels reached
    Dictionary<string, object> m_AchievementProgressDetails; // a dictionary to keep track of achievements
    /// <summary>
    /// The same list object that sits under GameConstants.kUserPaywalls inside m_UserConfigDetails.
    /// saveLocalUserGameData puts it back there before writing user_config.json.
    /// </summary>
    List<object> m_PaywallProgress; // a list to keep track of the paywall progress

    Dictionary<string, object> m_ScoreConfigDetails; // a dictionary to keep the score configs
    Dictionary<string, object> m_UserConfigDetails; // a dictionary to keep the user configs

    Dictionary<string, object> m_GameSettingsDetails; // settings for the game
    Dictionary<string, object> m_TipsDetails; // the tips in the game
    Dictionary<string, object> m_CollectablesConfig ; // a dictionary to keep the collectables configs
    /// <summary>
    /// Loaded from local_data.json. It is saved back only when it is not null.
    /// </summary>
    Dictionary<string, object> m_ContestConfig;  // slot machine contest

    // Tweet Feeds
    Dictionary<string, object> m_FeedsDetails; // the tweet feeds and failure tips
    Dictionary<string, object> m_BrandingDetails;

    // Native Ads Details
    Dictionary<string, object> m_NativeDetails;
    Dictionary<string, object> m_CameraProgress;

    Dictionary<string, object> m_LocalizationDetails;
	
	/// <summary>
	/// Loaded from ad_networks_new.json. getVideoInterval reads refresh_time from it before falling
	/// back to game settings.
	/// </summary>
	Dictionary<string, object> m_AdDisplayConfig; // a dictionary to keep the ad display log info
	Dictionary<string, object> m_OffersConfig; // a dictionary to keep the offers config
	/// <summary>
	/// Loaded from users_offers.json and written back to the same file by saveLocalUserGameData.
	/// </summary>
	Dictionary<string, object> m_UsersOffersConfig;

	// a dictionary to keep the characters to unlock and their level
	List<object> m_CharactersDetails; // a dictionary List of characters
    Dictionary<string, object> m_CharacterPositions; // a dictionary of character positions
    /// <summary>
    /// Holds two sections, "user_inter_ads" and "user_reward_ads". Each property setter below
    /// rewrites the whole dictionary to user_ad.json, so setting one section keeps the other one on
    /// disk.
    /// </summary>
    Dictionary<string, object> m_userAdDisplay; //User Tracking Info of Ad Networks
	// Delegates to handle completion of success
	private Action<object> m_OnSyncCompletion;
	/// <summary>
	/// Assigned by outside code. It is invoked with true only after SetLevelData has applied
	/// restored progress, and that happens before the local save and before m_OnSyncCompletion is
	/// called.
	/// </summary>
	public Action<bool> m_OnSyncCopyCompletion;

    #region properties

    /// <summary>
    /// The getter returns null when the container is null, when the key is absent, or when the
    /// stored value is not a dictionary, because the as-cast yields null in that last case.
    /// </summary>
    public Dictionary<string, object> UserInterstitialAdDisplay
    {
        get
        {
            if(m_userAdDisplay == null)
            {
                return null;
            }
            if( m_userAdDisplay.ContainsKey("user_inter_ads"))
            {
               return m_userAdDisplay["user_inter_ads"] as Dictionary<string, object>;
            }
            return null;
        }
        // The setter creates the container on first use, then adds or replaces the entry. Because
        // of this the getter returns the value just set even before any file has been loaded.
        set 
        {
            if(m_userAdDisplay == null)
            {
                m_userAdDisplay = new Dictionary<string, object>();
            }

            if( m_userAdDisplay.ContainsKey("user_inter_ads"))
            {
                m_userAdDisplay["user_inter_ads"] = value;
            }
            else
            {
                m_userAdDisplay.Add("user_inter_ads", value);
            }
            // Serializes the whole container, not only this section, so the file always holds both
            // ad sections as they are in memory.
            string encoodedData = Json.Serialize(m_userAdDisplay);
            GameUtilities.SharedInstance().SaveToFile("user_ad.json", System.Text.Encoding.UTF8.GetBytes(encoodedData));
        }
    }
	
	/// <summary>
	/// Works the same way as UserInterstitialAdDisplay but on the "user_reward_ads" section of the
	/// same container and file.
	/// </summary>
	public Dictionary<string, object> UserAdDisplay
    {
        get
        {
            if(m_userAdDisplay == null)
            {
                return null;
            }
            if( m_userAdDisplay.ContainsKey("user_reward_ads"))
            {
               return m_userAdDisplay["user_reward_ads"] as Dictionary<string, object>;
            }
            return null;
        }
        set 
		{
            if(m_userAdDisplay == null)
            {
                m_userAdDisplay = new Dictionary<string, object>();
            }

            if(m_userAdDisplay.ContainsKey("user_reward_ads"))
            {
                m_userAdDisplay["user_reward_ads"] = value;
            }
            else
            {
                m_userAdDisplay.Add("user_reward_ads", value);
            }
            // The file is written on every assignment, so repeated sets each cause a disk write.
            string encoodedData = Json.Serialize(m_userAdDisplay);
            GameUtilities.SharedInstance().SaveToFile("user_ad.json", System.Text.Encoding.UTF8.GetBytes(encoodedData));
        }
    }

    /// <summary>
    /// This accessor and the ones after it return the live field. Changing a returned dictionary
    /// changes the manager's state, and a setter swaps the object that later saves and lookups use.
    /// </summary>
    public Dictionary<string, object> LevelConfig
    {
        get { return m_LevelConfigDetails; }
        set { this.m_LevelConfigDetails = value; }
    }

    /// <summary>
    /// Replacing this dictionary changes what saveLocalUserGameData and saveCompletedLevel write to
    /// level_progress.json.
    /// </summary>
    public Dictionary<string, object> LevelProgress
    {
        get { return m_LevelProgressDetails; }
        set { this.m_LevelProgressDetails = value; }
    }

    public Dictionary<string, object> AchievementProgress
    {
        get { return m_AchievementProgressDetails; }
        set { this.m_AchievementProgressDetails = value; }
    }

    public Dictionary<string, object> InAppConfig
    {
        get { return m_InAppConfigDetails; }
        set { this.m_InAppConfigDetails = value; }
    }

    public Dictionary<string, object> PowerUpConfig
    {
        get { return m_PowerUpConfigDetails; }
        set { this.m_PowerUpConfigDetails = value; }
    }

    public List<object> PaywallConfig
    {
        get { return m_PaywallConfigDetails; }
        set { this.m_PaywallConfigDetails = value; }
    }

     /// <summary>
     /// A list assigned here is the one saveLocalUserGameData stores under kUserPaywalls, replacing
     /// the list that came from user_config.json.
     /// </summary>
     public List<object> PaywallProgress
    {
        get { return m_PaywallProgress; }
        set { this.m_PaywallProgress = value; }
    }

    public Dictionary<string, object> AchievementDetails
    {
        get { return m_AchievementConfigDetails; }
        set { this.m_AchievementConfigDetails = value; }
    }

    public List<object> LocationDetails
    {
        get { return m_LocationConfigDetails; }
        set { this.m_LocationConfigDetails = value; }
    }

    public Dictionary<string, object> LimitedOfferDetails
    {
        get { return m_LimitedOfferDetails; }
        set { this.m_LimitedOfferDetails = value; }
    }

    public List<object> DeepLinkOfferDetails
    {
        get { return m_DeepLinkOfferDetails; }
        set { this.m_DeepLinkOfferDetails = value; }
    }

    public List<object> DifficultyDetails
    {
        get { return m_DifficultyConfigDetils; }
        set { this.m_DifficultyConfigDetils = value; }
    }

    public Dictionary<string, object> ScoreConfidDetails
    {
        get { return m_ScoreConfigDetails; }
        set { this.m_ScoreConfigDetails = value; }
    }

    public Dictionary<string, object> UserConfigDetails
    {
        get { return m_UserConfigDetails; }
        set { this.m_UserConfigDetails = value; }
    }

    public Dictionary<string, object> GameSettings
    {
        get { return m_GameSettingsDetails; }
        set { this.m_GameSettingsDetails = value; }
    }

    public Dictionary<string, object> TipsDetails
    {
        get { return m_TipsDetails; }
        set { this.m_TipsDetails = value; }
    }

    /// <summary>
    /// Write-only. Whatever is assigned here is read by getFailureTip, getTipByFailureReason and
    /// getTweetFeedForLocation, so it must keep the "feeds" and "failure_tips" keys.
    /// </summary>
    public Dictionary<string, object> TweetFeedsDetails
    {
        set { this.m_FeedsDetails = value; }
    }

    public Dictionary<string, object> BrandingDetails
    {
        get { return m_BrandingDetails; }
        set { this.m_BrandingDetails = value; }
    }

    /// <summary>
    /// Setting this replaces only this reference. The native_ads entry inside AdConfig keeps its
    /// old dictionary.
    /// </summary>
    public Dictionary<string, object> NativeDetails
    {
        get 
        { 
            return m_NativeDetails;
        }
        set
        {
            this.m_NativeDetails = value;
        }
    }

    public Dictionary<string, object> TutorialsDetails
    {
        get { return m_TutorialsConfig; }
        set { this.m_TutorialsConfig = value; }
    }

    public List<object> CharacterDetails
    {
        get { return m_CharactersDetails; }
        set { this.m_CharactersDetails = value; }
    }

    public Dictionary<string, object> CharacterPositions
    {
        get { return m_CharacterPositions; }
        set { m_CharacterPositions = value;}
    }

    public Dictionary<string,object> CollectablesInfo
    {
        get { return m_CollectablesConfig;}
        set { m_CollectablesConfig = value;}
    }

    public Dictionary<string, object> ContestConfig
    {
        get { return m_ContestConfig; }
        set { m_ContestConfig = value;}
    }

    public Dictionary<string, object> OffersConfig
    {
        get { return m_OffersConfig;}
        set { m_OffersConfig = value;}
    }
    
    public Dictionary<string, object> UserOffersConfig
    {
        get { return m_UsersOffersConfig;}
        set { m_UsersOffersConfig= value;}
    }

    public Dictionary<string, object> LocalizationDetails
    {
        get { return m_LocalizationDetails;}
        set { m_LocalizationDetails = value;}
    }

    /// <summary>
    /// Replacing this changes the first source getVideoInterval reads. m_NativeDetails keeps
    /// pointing at the native_ads section of the old object.
    /// </summary>
    public Dictionary<string, object> AdConfig
    {
        get 
        {   
            return m_AdDisplayConfig;
        }
        set 
		{
            m_AdDisplayConfig = value;
        }
    }

    /// <summary>
    /// The current value is written to camera_progress.json on each saveLocalUserGameData.
    /// </summary>
    public Dictionary<string, object> CameraProgress
    {
        get
        {
            return m_CameraProgress;
        }
        set
        {
            m_CameraProgress = value;
        }
    }
    #endregion

    /// <summary>
    /// Returns a count from config with two fallbacks. For example, refresh_time 8 returns 8. If
    /// that lookup fails and video_wait_interval is 6, it returns 6. If both fail, it returns the
    /// default 5.
    /// </summary>
    public int getVideoInterval()
    {
        int interval = 5; // default
		
		// first attempt getting from the new config file
		
		try 
		{
			// Any exception here, such as a missing key, a null ad config or a value that will not
			// convert, sends control to the game-settings fallback.
			interval = Convert.ToInt32(m_AdDisplayConfig["refresh_time"]);
		} 
		catch (Exception) 
		{
			// now attempt from game_settings file
            try 
			{
				// If this also throws, the exception is swallowed and the default 5 from above is
				// kept.
				interval = Convert.ToInt32(m_GameSettingsDetails["video_wait_interval"]);
			}
			catch (Exception) {}
		}

        return interval;
    }

    /// <summary>
    /// A missing or unconvertible ad_disable_amount leaves Int32.MaxValue, the largest int, as the
    /// result.
    /// </summary>
    public int getAdDisableAmount()
    {
        int amt = Int32.MaxValue; // default
        try {
            amt = Convert.ToInt32(m_GameSettingsDetails["ad_disable_amount"]);
        }
        catch (Exception) {}
        return amt;
    }

    /// <summary>
    /// All loaded data lives in this component's fields, so keeping the GameObject across scene
    /// loads keeps that data available without reloading.
    /// </summary>
    void Awake()
    {
        // keep this object alive across scene loads
        GameObject.DontDestroyOnLoad(gameObject);
    }

    #region initializers 
    /// <summary>
    /// Every container is allocated before loading because loadLocalGameConfig starts with
    /// unloadConfig, which calls Clear on each field and would throw NullReferenceException on a
    /// null one. The loads then replace most of these empty objects with deserialized ones.
    /// </summary>
    public override void InitManager()
    {
        // initialize the game progress variables
        m_LevelConfigDetails = new Dictionary<string, object>();
        m_InAppConfigDetails = new Dictionary<string, object>();
        m_PowerUpConfigDetails = new Dictionary<string, object>();
        m_AchievementConfigDetails = new Dictionary<string, object>();
        m_LocationConfigDetails = new List<object>();
        m_DifficultyConfigDetils = new List<object>();
        m_ScoreConfigDetails = new Dictionary<string, object>();
        m_LevelProgressDetails = new Dictionary<string, object>();
        m_AchievementProgressDetails = new Dictionary<string, object>();
        m_LocalizationDetails = new Dictionary<string, object>();
		m_userAdDisplay = new Dictionary<string, object>();
		m_AdDisplayConfig = new Dictionary<string, object>();

        // User Config
        m_UserConfigDetails = new Dictionary<string, object>();
        m_GameSettingsDetails = new Dictionary<string, object>();
        m_TipsDetails = new Dictionary<string, object>();
        
        m_FeedsDetails = new Dictionary<string, object>();
        m_BrandingDetails = new Dictionary<string, object>();

        // Characters Infos
        m_CharactersDetails = new List<object>();
        m_CharacterPositions = new Dictionary<string, object>();

        // Paywall progress
        m_PaywallConfigDetails = new List<object>();
        

        // Offers Details
        m_OffersConfig = new Dictionary<string, object>();
        m_UsersOffersConfig = new Dictionary<string, object>();

        m_PaywallProgress = new List<object>();
        m_LimitedOfferDetails = new Dictionary<string, object>();
        m_DeepLinkOfferDetails = new List<object>();
        m_TutorialsConfig = new Dictionary<string, object>();
        m_CollectablesConfig = new Dictionary<string,object>();
        m_ContestConfig = new Dictionary<string, object> (); // slot machine contest
        m_NativeDetails = new Dictionary<string,object>();
        m_CameraProgress = new Dictionary<string, object>();
        // The user-data load runs second, so its values for m_AchievementProgressDetails and
        // m_CameraProgress replace the ones the config load set from the same files.
        loadLocalGameConfig(); // read and ready all the file data
        loadLocalUserGameData();

    }

    /// <summary>
    /// Empties the containers in place instead of setting them to null. References that callers
    /// obtained earlier through the properties therefore see empty collections. m_ContestConfig and
    /// m_NativeDetails are not cleared here.
    /// </summary>
    void unloadConfig()
    {
        // clear all local dictionaries
        m_LevelConfigDetails.Clear();
        m_InAppConfigDetails.Clear();
        m_PowerUpConfigDetails.Clear();
        m_AchievementConfigDetails.Clear();
        m_LocationConfigDetails.Clear();
        m_DifficultyConfigDetils.Clear();
        m_ScoreConfigDetails.Clear();
        m_LevelProgressDetails.Clear();
        m_AchievementProgressDetails.Clear();
        m_TipsDetails.Clear();
        m_FeedsDetails.Clear();
        m_BrandingDetails.Clear();
        m_AdDisplayConfig.Clear();
        m_userAdDisplay.Clear();

        m_LocalizationDetails.Clear();
        
        m_UserConfigDetails.Clear();
        m_GameSettingsDetails.Clear();
        m_CharactersDetails.Clear();
        m_CharacterPositions.Clear();
        m_OffersConfig.Clear();
        m_UsersOffersConfig.Clear();
        m_PaywallProgress.Clear();
        m_PaywallConfigDetails.Clear();
        m_LimitedOfferDetails.Clear();
        m_DeepLinkOfferDetails.Clear();
        m_TutorialsConfig.Clear();
        m_CollectablesConfig.Clear();
        m_BrandingDetails.Clear();
        m_CameraProgress.Clear();
    }
    #endregion

    /// <summary>
    /// Maps a failure reason to the key used inside the failure_tips dictionary. For example,
    /// FailureReasons.eBouncer gives "bouncer".
    /// </summary>
    string getFailureReasonStringById(FailureReasons failureReason)
    {
        string strValue = string.Empty;

        switch(failureReason)
        {
            case FailureReasons.eGem:
                strValue = "gem";
                break;
            
            case FailureReasons.eBouncer:
                strValue = "bouncer";
                break;
            
            case FailureReasons.eSecurity:
                strValue = "security";
                break;
            
            case FailureReasons.eGesture:
                strValue = "gesture";
                break;
            
            case FailureReasons.eStranger:
                strValue = "stranger";
                break;
            case FailureReasons.ePress:
                strValue = "press";
                break;

            // Any reason without its own case, including values added to the enum later, shares
            // the "gesture" tips.
            default:
                strValue = "gesture";
                break;
        }

        return strValue;
    }
    /// <summary>
    /// Picks one random tip for the reason from failure_tips. It returns an empty string if the
    /// lookup by reason throws, for example when the reason key is absent. getFailureTip has
    /// already confirmed that failure_tips exists before calling this.
    /// </summary>
    string getTipByFailureReason(FailureReasons failureReason)
    {
        string strValue = string.Empty;

        // This cast is outside the try block, so it throws if failure_tips is missing. The public
        // caller guards against that.
        Dictionary<string, object>    failuresTips = (Dictionary<string, object>)m_FeedsDetails["failure_tips"];
        List<object> failureTipsList = null;
        try
        {
            failureTipsList = failuresTips[getFailureReasonStringById(failureReason)] as List<object>;
        }
        catch
        {
            return strValue;
        }

        // The int overload of Random.Range excludes its upper bound, so the index falls in 0 to
        // Count-1. For example, a list of 3 gives index 0, 1 or 2.
        strValue = failureTipsList[UnityEngine.Random.Range(0, failureTipsList.Count)].ToString();
        return strValue;
    }

    /// <summary>
    /// Decides from display_logic whether this attempt gets a tip. For example, with display_logic
    /// [1, 3, 5], attempt 3 matches and gets a tip, attempt 4 gets "", and attempt 7 is at or past
    /// the last entry 5 and always gets a tip.
    /// </summary>
    public string getFailureTip(int attempt_count, FailureReasons faliureReason)
    {

        Dictionary<string,object> failureTips = null;
        string str_tips = string.Empty;

        // A missing feeds dictionary or a missing failure_tips key both end here with an empty
        // string.
        try
        {
            failureTips = (Dictionary<string,object>)m_FeedsDetails["failure_tips"];
        }
        catch
        {
            return str_tips;
        }

        List<object> display_logic_types = null;
        try
        {
            // The as-cast yields null if display_logic is not a list. The next line would then
            // throw, because only the lookup itself is inside this try block.
            display_logic_types = failureTips["display_logic"] as List<object>;
        }
        catch
        {
            return str_tips;
        }

        // Only the last element is used as the threshold for always showing a tip. An empty list
        // makes this index -1, which throws ArgumentOutOfRangeException.
        int display_last = Convert.ToInt32(display_logic_types[display_logic_types.Count - 1]);
        if(attempt_count >= display_last)
        {
            str_tips = getTipByFailureReason(faliureReason);
        }
        else
        {
            // Below the threshold, a tip appears only when the attempt count equals one of the
            // listed values exactly.
            for(int cnt =0 ;cnt < display_logic_types.Count; cnt++)
            {
                int value = Convert.ToInt32((display_logic_types[cnt]));
                if(value == attempt_count)
                {
                    str_tips = getTipByFailureReason(faliureReason);
                    break;
                }
            }
        }

        return str_tips;

    }

    /// <summary>
    /// A missing or unconvertible sc_branding_interval gives 3.
    /// </summary>
    public int getBrandingInterval()
    {
        int brandingInterval = 3;

        try
        {
            brandingInterval = System.Convert.ToInt32(m_GameSettingsDetails["sc_branding_interval"]);
        }
        catch{}

        return brandingInterval;
    }
    /// <summary>
    /// Stores the count without touching inviteDate. todaysTotalInvite decides whether the stored
    /// count belongs to today.
    /// </summary>
    public void setTotalInvite(int count)
    {
       
		PlayerPrefs.SetInt("inviteCount", count);
    }
    /// <summary>
    /// Returns the stored invite count only when the stored date string matches today. On a new day
    /// it records today's date and returns 0 without reading the count.
    /// </summary>
    public int todaysTotalInvite()
    {
        int inviteCount = 0;

        DateTime today = DateTime.Now;

        // Compares the date as text in the current culture's format. The "empty" default cannot
        // match, so the first call ever takes the else branch.
        if (today.Date.ToString() == PlayerPrefs.GetString("inviteDate", "empty"))
        {
            inviteCount = PlayerPrefs.GetInt("inviteCount", 0);
        }
        else
        {
            PlayerPrefs.SetString("inviteDate", today.Date.ToString());
        }
        return inviteCount;
    }

    /// <summary>
    /// A missing or unconvertible fblogin_reward gives 0 coins.
    /// </summary>
    public int facebookRewardCoinCount()
    {
        int facebookLoginReward = 0;

        try
        {
            facebookLoginReward = System.Convert.ToInt32(m_GameSettingsDetails["fblogin_reward"]);
        }
        catch{}

        return facebookLoginReward;
    }
    
    #region Local Config and Progress I/O
    /// <summary>
    /// Clears the old containers and then assigns each field from its file. The cast on each
    /// Deserialize result must match the file's JSON root, an object for Dictionary or an array for
    /// List, otherwise an InvalidCastException stops the remaining loads.
    /// </summary>
    void loadLocalGameConfig() // load the static configuration
    {
        unloadConfig();

        m_LevelConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("level_details.json")));
        m_InAppConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("inapp_details.json")));
        m_PowerUpConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("powerup_details.json")));

        // Achievement progress is also read in loadLocalUserGameData, which replaces it and
        // substitutes an empty dictionary when nothing is parsed.
        m_AchievementProgressDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("Achievements.json")));
        m_AchievementConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("achievement_infos.json")));
        m_PaywallConfigDetails = (List<object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("Paywall.json")));

        m_LocationConfigDetails = (List<object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("location_config.json")));
        m_DifficultyConfigDetils = (List<object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("difficulty_config.json")));
        m_ScoreConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("score_config.json")));

        m_GameSettingsDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("game_settings.json")));
        m_TipsDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("tips.json")));

        // Feeds from Server
        m_FeedsDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("twitter_feeds.json")));

        // Branding Details from Server
        m_BrandingDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("branding.json")));

        m_CameraProgress = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("camera_progress.json")));
        // Characters and their configs from server
        m_CharactersDetails = (List<object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("character_config.json")));

        // load the character positions
        m_CharacterPositions = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("character_position.json")));

        // load the localized texts
        m_LocalizationDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("localisation.json")));

        // Ad Interstitial Niceness
        m_userAdDisplay = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("user_ad.json")));

        // Lets read the ad config
        m_AdDisplayConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("ad_networks_new.json")));

        // Iterating here and the native_ads lookup below both require ad_networks_new.json to
        // parse into an object that contains native_ads.
        foreach(string key in m_AdDisplayConfig.Keys)
            DebugUtility.Log("key : " + key);
        // Shares the section object with m_AdDisplayConfig rather than copying it, so a change
        // made through either name is seen through the other.
        m_NativeDetails = (Dictionary<string, object>)m_AdDisplayConfig["native_ads"];
        
        // Users Offers Configs
        m_UsersOffersConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("users_offers.json")));

        // Load  the Tutorials
        m_TutorialsConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("tutorials.json")));

        // Load the Deeplink Offer Config
        m_DeepLinkOfferDetails = (List<object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("deeplink_offers.json")));
        
        // Load collectablesconfig
        m_CollectablesConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("collectibles_config.json")));

        // The contest data is read from local_data.json, which is the same file
        // saveLocalUserGameData writes it to.
        m_ContestConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("local_data.json")));

        // Load Offers Config
        m_OffersConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("offers.json")));
        // users_offers.json is read a second time here. This later assignment is the one that
        // remains in the field.
        m_UsersOffersConfig = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("users_offers.json")));
    }

    /// <summary>
    /// Reads the player's saved state. Level progress, achievements and user config fall back to
    /// empty dictionaries when nothing is parsed. Limited offers and camera progress have no
    /// fallback and keep whatever Deserialize returns.
    /// </summary>
    void loadLocalUserGameData() // load the user progress data. like what levels reached, what powerups are unlocked. so on
    {
        m_LevelProgressDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("level_progress.json")));
        if(GameUtilities.isGameObjectNull<Dictionary<string, object>>(m_LevelProgressDetails) )
        {
            m_LevelProgressDetails = new Dictionary<string, object>( );
            DebugUtility.Log("No Local Level Progress Data");
        }

        m_AchievementProgressDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("Achievements.json")));
        if(m_AchievementProgressDetails == null)
        {
            m_AchievementProgressDetails = new Dictionary<string, object>( );
            DebugUtility.Log("No Local Achievement Progress Data");
        }

        m_UserConfigDetails = (Dictionary<string, object>) Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("user_config.json")));
        if(m_UserConfigDetails == null)
        {
            m_UserConfigDetails = new Dictionary<string, object>( );
            DebugUtility.Log("No Local User Config Progress Data");
        }
        // If the user config has no paywall entry, a new empty list is used. saveLocalUserGameData
        // will then add it under kUserPaywalls.
        m_PaywallProgress = m_UserConfigDetails.ContainsKey(GameConstants.kUserPaywalls) ? (List<object>)m_UserConfigDetails[GameConstants.kUserPaywalls] : new List<object>();

        // limited offer details
        m_LimitedOfferDetails = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("offer_packs.json")));

        m_CameraProgress = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(GameUtilities.SharedInstance().LoadFromFile("camera_progress.json")));
    }
    #endregion


    #region Tweets 
    /// <summary>
    /// Scans the feeds in order and returns a random message from the first feed that is active
    /// now, lists this location and this level, and is due under its display interval. If no feed
    /// qualifies, it returns "".
    /// </summary>
    public string getTweetFeedForLocation(GameLocations loc, int level)
    {
        string finalMessage = string.Empty;
        DateTime now = System.DateTime.Now;
        List<object> feedDetails = (List<object>)m_FeedsDetails["feeds"];
        for(int cnt = 0; cnt < feedDetails.Count; cnt++)
        {
            Dictionary<string, object> tweetFeed = (Dictionary<string,object>)feedDetails[cnt];

            // The dates are seconds since the Unix epoch. They pass through decimal so any numeric
            // JSON type converts, and are then truncated to whole seconds. For example, 90 becomes
            // 900,000,000 ticks after the epoch.
            decimal toDateSeconds = System.Convert.ToDecimal(tweetFeed["to_date"]);
            long toSeconds = (long)toDateSeconds;
            System.DateTime epoch = new System.DateTime(1970, 1, 1);

            long toTicks = toSeconds * TimeSpan.TicksPerSecond;
            System.DateTime toDateUtc = new DateTime(epoch.Ticks + toTicks);
            // Parsing server date (UTC) into the device's local time
            DateTime toDateLocal = toDateUtc.ToLocalTime();

            System.TimeSpan sinceToDate = now.Subtract(toDateLocal);
            // Zero or negative minutes since to_date means the end time has not passed yet, so the
            // feed is still current.
            if(sinceToDate.TotalMinutes <=0)
            {
                decimal fromDateSeconds = System.Convert.ToDecimal(tweetFeed["from_date"]);
                long fromSeconds = (long)fromDateSeconds;
                long fromTicks = fromSeconds * TimeSpan.TicksPerSecond;
                System.DateTime fromDateUtc = new DateTime(epoch.Ticks + fromTicks);
                // Parsing server date (UTC) into the device's local time
                DateTime fromDateLocal = fromDateUtc.ToLocalTime();
                System.TimeSpan sinceFromDate = now.Subtract(fromDateLocal);
                // The feed also needs its start time to be now or earlier.
                if(sinceFromDate.TotalMinutes >= 0)
                {
                    List<object> eligibleLocations = (List<object>)tweetFeed["locations"];
                    // The location enum's integer value is compared with the numbers in the feed's
                    // locations list.
                    int currentLoc = (int)loc;
                    bool locFound = false;
                    foreach(object location in eligibleLocations)
                    {
                        int iLoc = Convert.ToInt32(location);
                        if(iLoc == currentLoc)
                        {
                            locFound = true;
                            break;
                        }
                    }

                    if(locFound == true)
                    {
                        // A missing levels key or a non-list value is caught and leaves this empty
                        // list, so no level matches and the feed is skipped.
                        List<object> levelData = new List<object>( );
                        try
                        {
                            levelData = (List<object>)tweetFeed["levels"];
                        }
                        catch{}
                        bool levelFound = false;
                        foreach(object lvl in levelData)
                        {
                            int ilvl = Convert.ToInt32(lvl);
                            if(ilvl == level)
                            {
                                levelFound = true;
                                break;
                            }
                        }

                        if(levelFound == true)
                        {
                            // One counter is shared by all feeds and calls, so display intervals
                            // count matching calls across every feed.
                            int count = PlayerPrefs.GetInt("tweetFeedDisplayCount", 0);
                            // A missing, unconvertible, zero or negative interval becomes 1. This
                            // means the feed is shown every time and the modulo below never
                            // divides by zero.
                            int feedDisplayInterval = 1;
                            try
                            {
                                feedDisplayInterval = Convert.ToInt32(tweetFeed["interval"]);
                                if(feedDisplayInterval <= 0)
                                {
                                    feedDisplayInterval = 1;
                                }
                            }
                            catch{}

                            // With interval 3 and the counter starting at 0, the calls see 0, 1,
                            // 2, 3… and show a message at 0 and 3. Each call increments the stored
                            // count.
                            if(count % feedDisplayInterval == 0)
                            {
                                try
                                {
                                    count ++;
                                }
                                catch
                                {
                                    count = 0;
                                }
                                PlayerPrefs.SetInt("tweetFeedDisplayCount", count);
                                List<object> messages = (List<object>)tweetFeed["messages"];
                                finalMessage = messages[UnityEngine.Random.Range(0, messages.Count)].ToString();
                                break;
                            }
                            // A feed that is due to wait still advances the counter, and the loop
                            // goes on to later feeds, which read the updated value.
                            PlayerPrefs.SetInt("tweetFeedDisplayCount", count + 1);
                        }
                    }
                }
            }
        }
        return finalMessage;
    }
    #endregion

    #region overriddenFunctions 

    /// <summary>
    /// On pause, local files are written first and then the server upload is attempted. Only the
    /// pausing transition does this, not the resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == true)
        {
            // save our user game data
            saveLocalUserGameData();
            // ping server with game data
            SaveDataToServer();
        }
        
    }

    /// <summary>
    /// On quit, the order is reversed: the server upload is started before the local files are
    /// saved.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveDataToServer();
        saveLocalUserGameData();
    }

    #endregion

    #region gameDataRetrival

    /// <summary>
    /// Reads the level's ease_levelDistribution list. For example, level 3 with [40, 30] returns 40
    /// for HARD (index 0) and 30 for MEDIUM (index 1). Any other distribution value returns 0. A
    /// missing level key throws.
    /// </summary>
    public int getDifficultyConfigValue(int inLevelNumber, int distributionLevel)
    {
        // get difficulty from path
        int retVal = 0;

        Dictionary<string,object> levelDetails = (Dictionary<string,object>)(m_LevelConfigDetails["level_" + inLevelNumber]);
        List<object> difficulties = levelDetails["ease_levelDistribution"] as List<object>;

        switch(distributionLevel)
        {
            case (int)DifficultyLevel.HARD:
            retVal = Convert.ToInt16(difficulties[0]);
            break;

            case (int)DifficultyLevel.MEDIUM:
            retVal = Convert.ToInt16(difficulties[1]);
            break;
        }

        return retVal;
    }

    /// <summary>
    /// Reads the level through the singleton's LevelConfig property. It throws if "level_N" or its
    /// difficulty key is absent.
    /// </summary>
    public int getLevelDifficulty(int inLevel)
    {
        Dictionary<string,object> levelDetails = (Dictionary<string,object>)AutoSingletonManager<GameConfigManager>.Instance.LevelConfig["level_"+inLevel.ToString()];
        return Convert.ToInt32(levelDetails["difficulty"]);
    }

    /// <summary>
    /// Returns the live grid_layout list of the level, not a copy. With no argument it reads
    /// level_1.
    /// </summary>
    public List<object> getGridStructure(int inLevelNumber = 1)
    {
        // fetch grid structure get from level details
        Dictionary<string, object> levelDetails = (Dictionary<string,object>)m_LevelConfigDetails["level_" + inLevelNumber];
        return (List<object>)(levelDetails["grid_layout"]);
    }

    #endregion


    #region GameDataRecording

    /// <summary>
    /// Writes all player-side dictionaries to their files. The paywall list must be put into the
    /// user config before that dictionary is serialized, or user_config.json would hold the
    /// previous list.
    /// </summary>
    public void saveLocalUserGameData()
    {
        GameUtilities.SharedInstance().SaveToFile("level_progress.json", GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_LevelProgressDetails)));
        GameUtilities.SharedInstance().SaveToFile("Achievements.json", GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_AchievementProgressDetails)));
        m_UserConfigDetails[GameConstants.kUserPaywalls] = m_PaywallProgress;
        GameUtilities.SharedInstance().SaveToFile("user_config.json", GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_UserConfigDetails)));
        // The contest data is skipped when null, so a missing local_data.json is not replaced with
        // a serialized null.
        if(m_ContestConfig != null)
        {
            GameUtilities.SharedInstance().SaveToFile("local_data.json",GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_ContestConfig)));
        }
        GameUtilities.SharedInstance().SaveToFile("offer_packs.json",System.Text.Encoding.UTF8.GetBytes(Json.Serialize(m_LimitedOfferDetails)));
        GameUtilities.SharedInstance().SaveToFile("camera_progress.json",System.Text.Encoding.UTF8.GetBytes(Json.Serialize(m_CameraProgress)));
        GameUtilities.SharedInstance().SaveToFile("offers.json",System.Text.Encoding.UTF8.GetBytes(Json.Serialize(m_OffersConfig)));
        GameUtilities.SharedInstance().SaveToFile("users_offers.json", System.Text.Encoding.UTF8.GetBytes(Json.Serialize(m_UsersOffersConfig)));
    }


    /// <summary>
    /// Returns true only when a saved score exists and is strictly lower than the new one. A level
    /// with no saved entry returns false, and so does an equal score.
    /// </summary>
    public bool isBestScore(int inLevelNo, int inScore)
    {
        bool retVal = false;
        int scoreVal = inScore;
        Dictionary<string, object> levelDetails = new Dictionary<string, object>();
        if( m_LevelProgressDetails.ContainsKey("level_" + inLevelNo.ToString()) )
        {
            levelDetails = (Dictionary<string, object>)(m_LevelProgressDetails["level_" + inLevelNo.ToString()]);
            int savedScore = Convert.ToInt32(levelDetails["Score"]);
            // decide whether it is best score or not
            if( savedScore < scoreVal )
            {
                retVal = true;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Stores the higher of the saved and new score and writes level_progress.json at once. For
    /// example, saved 500 and new 300 keep 500, while saved 500 and new 700 store 700.
    /// </summary>
    public void saveCompletedLevel(int inLevelNo, int inScore)
    {
        // considers the users best score
        int scoreVal = inScore;
        // add new level to record

        Dictionary<string, object> levelDetails = new Dictionary<string, object>();
        if( m_LevelProgressDetails.ContainsKey("level_" + inLevelNo.ToString()) )
        {
            Dictionary<string, object> savedDetails = (Dictionary<string, object>)(m_LevelProgressDetails["level_" + inLevelNo.ToString()]);
            int savedScore = Convert.ToInt32(savedDetails["Score"]);
            // decide whether it is best score or not
            if( savedScore > scoreVal )
            {
                scoreVal = savedScore;
            }
        }
        levelDetails.Add("Score", scoreVal);
        // The entry is replaced with a new dictionary that holds only Score, so any other keys in
        // the old entry are dropped.
        m_LevelProgressDetails["level_" + inLevelNo.ToString()] = levelDetails;

        // save local file after level update
        string jsonString = Json.Serialize(m_LevelProgressDetails);
        GameUtilities.SharedInstance().SaveToFile("level_progress.json", GameUtilities.SharedInstance().GetUTF8EncodedBytes(jsonString));
    }
    #endregion

    #region UserProfileDataRecording

    public void SyncUserData(Action<object> inCompletionHandler)
    {
        bool retVal = false;

        if(retVal == true)
        {
            string playerID = string.Empty;
            playerID = PlayGameServices.getLocalPlayerInfo().playerId;
            m_OnSyncCompletion = inCompletionHandler;
            if(!string.IsNullOrEmpty(playerID) && !playerID.Equals("-"))
            {
                // fetch server time and then format the received profile data
                AutoSingletonManager<ServerInterface>.Instance.CheckIfDataSyncAvailable(playerID, OnDataSyncCheckCompletion, true);
            }
            else
            {
                if(m_OnSyncCompletion != null)
                {
                   m_OnSyncCompletion(false);
                }
            }
        }
    }

    /// <summary>
    /// Compares the server's max_level with the local lastunlockedlevel to choose a sync direction.
    /// A failed response reports false to the stored handler.
    /// </summary>
    public void OnDataSyncCheckCompletion(ServerResponse inResponse)
    {
        if(inResponse.m_status == eResponseStatus.Success)
        {
            DebugUtility.Log("Got Sync Data Count");
            Dictionary<string, object>  respItems = inResponse.m_data as Dictionary<string, object>;
            // Converting through decimal accepts both integer and floating JSON numbers. For
            // example, 12 and 12.0 both give 12.
            int serverMaxLevel = (int)System.Convert.ToDecimal(respItems["max_level"]);

            bool bCompleted = false;
            int localMaxLevel = ObscuredPrefs.GetInt("lastunlockedlevel");
            DebugUtility.Log("Data Sync Handler Local Max Level" + localMaxLevel);
            DebugUtility.Log("Data Sync Handler Server Max Level" + serverMaxLevel);
            // compare the max levels and take user input if conflict
            if(serverMaxLevel > localMaxLevel)
            { 
                RestoreProfileData();
            }
            else if(serverMaxLevel < localMaxLevel)
            {
                // Success is reported before the upload starts. The upload is called without a
                // handler, so its outcome does not reach this callback.
                if(m_OnSyncCompletion != null)
                {
                   m_OnSyncCompletion(true);
                }
                DebugUtility.Log("Data Sync : Calling the Save Data To Server" + serverMaxLevel);
                SaveDataToServer();
            }
            else
            {
                // When the levels are equal, bCompleted stays false, so no completion callback is
                // invoked.
                if(bCompleted == true)
                {
                    if(m_OnSyncCompletion != null)
                    {
                        m_OnSyncCompletion(true);
                    }
                }
            }
        }
        else
        {
            if(m_OnSyncCompletion != null)
            {
                m_OnSyncCompletion(false);
            }
        }
    }

    /// <summary>
    /// Uploads the compressed progress. A Facebook link id is taken only when a session is valid
    /// and FB_ID is stored. The handler receives true on a successful response and false otherwise.
    /// </summary>
    public void SaveDataToServer(SaveProfileDataType inType = SaveProfileDataType.kSaveProfileDataTypeLevelProgress, Action<object> inCompletionHandler = null)
    {
        bool bRetVal = false;

        string fbLinkID = null;

        if(FacebookCombo.isSessionValid() && ObscuredPrefs.HasKey("FB_ID") )
        {
            fbLinkID = ObscuredPrefs.GetString("FB_ID");
        }

        if(bRetVal == true)
        {

            DebugUtility.Log("Trying to send data to server ");
            // get the player id
            string playerID = PlayGameServices.getLocalPlayerInfo().playerId;
            // prepare the local data such as score info, power touchs, settings, etc.
            // level wise _userPrefs to be captured are
            // currlevel,
            // lastunlockedlevel,
            // levelcomplete_ <levelno>, 
            // starcomplete_ <levelno> ,
            // TOTALCOINS,
            // TotalFuel,
            // MAXFUELCOUNT,
            // NEXTLEVEL,
            // UPGINDEX,
            // AIUPGINDEX,
            // achievement_
            // MAPDOITONCE,
            // Wins,
            // SPL_ATK,
            // BLK_CNT,
            // FullHealthWins,
            // 3StarWins,
            // RefilledEnergy,
            // TUTORIALUPG,
            // Level
            string progressData = GetCompressedProfileSaveData();
            AutoSingletonManager<ServerInterface>.Instance.SaveProfileData(playerID, fbLinkID, (ServerResponse response) => {
                if(response.m_status == eResponseStatus.Success)
                {
                    DebugUtility.Log("Data sent to server");
                    onSaveDataSuccessHandler(response, inCompletionHandler);
                }
                else
                {
                    if(inCompletionHandler!=null)
                    {
                        inCompletionHandler(false);
                    }
                }
            }, progressData);
        }
        else
        {
            // Sends with a null player id and the stored FB_ID. If there is no link id, nothing is
            // sent and the completion handler is never called.
            if(fbLinkID!= null)
            {
                string progressData = GetCompressedProfileSaveData();
                AutoSingletonManager<ServerInterface>.Instance.SaveProfileData(null, fbLinkID, (ServerResponse response) => {

                    if(response.m_status == eResponseStatus.Success)
                    {
                        DebugUtility.Log("Data sent to server");
                        onSaveDataSuccessHandler(response, inCompletionHandler);
                    }
                    else
                    {
                        if(inCompletionHandler!=null)
                        {
                            inCompletionHandler(false);
                        }
                    }
                    
                }, progressData);
            }
        }
    }

    /// <summary>
    /// Logs the result and passes true to the caller's handler, if there is one.
    /// </summary>
    private void onSaveDataSuccessHandler(ServerResponse inResponse, Action<object> inCompletetionHandler)
    {
        DebugUtility.Log("Data successfully saved to server");
        if(inCompletetionHandler != null)
        {
            inCompletetionHandler(true);
        }
    }

    /// <summary>
    /// Wraps the progress JSON as a string value under progress_data, then serializes that wrapper
    /// and compresses it. OnProfileDataReceived undoes this in reverse order.
    /// </summary>
    private string GetCompressedProfileSaveData()
    {
        string levelData = GetLevelData();
        Dictionary<string, object> encoded = new Dictionary<string, object>();
        encoded.Add("progress_data", levelData);
        string strToEncode = Json.Serialize(encoded).ToString();
        return GZip.Compress(strToEncode);
    }

    /// <summary>
    /// Collects progress from ObscuredPrefs into a flat dictionary and returns it as JSON. Keys
    /// written only when present are restored only when present.
    /// </summary>
    private string GetLevelData()
    {
        Dictionary<string, object> levelDataDict = new Dictionary<string, object>();
        levelDataDict.Add("currlevel", ObscuredPrefs.GetInt("currlevel"));
        levelDataDict.Add("lastunlockedlevel", ObscuredPrefs.GetInt("lastunlockedlevel"));

        // The bound is inclusive, so levels 0 through kMaxGameLevels are checked. SetLevelData
        // uses the same range.
        for(int cntr =0; cntr <= GameConstants.kMaxGameLevels; cntr ++)
        {
            if(ObscuredPrefs.HasKey("levelcomplete"+cntr)==true )
            {
                levelDataDict.Add("levelcomplete"+cntr, ObscuredPrefs.GetInt("levelcomplete"+cntr));
            }

            if(ObscuredPrefs.HasKey("starcomplete"+cntr)==true)
            {
                levelDataDict.Add("starcomplete"+cntr, ObscuredPrefs.GetInt("starcomplete"+cntr));
            }
        }
        // These keys are added whether or not they are stored, which lets SetLevelData read them
        // without a ContainsKey check.
        levelDataDict.Add("TOTALCOINS", ObscuredPrefs.GetInt("TOTALCOINS"));
        levelDataDict.Add("TotalFuel", ObscuredPrefs.GetInt("TotalFuel"));
        // BlastorPowers
        levelDataDict.Add("MAXFUELCOUNT", ObscuredPrefs.GetInt("MAXFUELCOUNT"));
        levelDataDict.Add("NEXTLEVEL", ObscuredPrefs.GetInt("NEXTLEVEL"));
        levelDataDict.Add("UPGINDEX", ObscuredPrefs.GetInt("UPGINDEX"));
        levelDataDict.Add("AIUPGINDEX", ObscuredPrefs.GetInt("AIUPGINDEX"));

        // Achievemnt
        for(int cntr = 0; cntr <= 32; cntr ++)
        {
            if(ObscuredPrefs.HasKey("ACHV"+cntr)== true)
            {
                levelDataDict.Add("ACHV"+cntr, ObscuredPrefs.GetInt("ACHV"+cntr));
            }
            if(ObscuredPrefs.HasKey("ACHVSHOWN"+cntr)==true)
            {
                levelDataDict.Add("ACHVSHOWN"+cntr, ObscuredPrefs.GetInt("ACHVSHOWN"+cntr));
            }
            if (ObscuredPrefs.HasKey("ACHV_CLAIM" + cntr) == true)
            {
                levelDataDict.Add("ACHV_CLAIM" + cntr, ObscuredPrefs.GetInt("ACHV_CLAIM" + cntr));
            }
        }
        if(ObscuredPrefs.HasKey("MAPDOITONCE")== true)
        {
            levelDataDict.Add("MAPDOITONCE", ObscuredPrefs.GetInt("MAPDOITONCE"));
        }

        // Achievements
        if(ObscuredPrefs.HasKey("Wins")==true)
        {
            levelDataDict.Add("Wins", ObscuredPrefs.GetInt("Wins"));
        }

        if(ObscuredPrefs.HasKey("SPL_ATK")==true)
        {
            levelDataDict.Add("SPL_ATK", ObscuredPrefs.GetInt("SPL_ATK"));
        }

        if(ObscuredPrefs.HasKey("BLK_CNT")==true)
        {
            levelDataDict.Add("BLK_CNT", ObscuredPrefs.GetInt("BLK_CNT"));
        }

        if(ObscuredPrefs.HasKey("FullHealthWins")==true)
        {
            levelDataDict.Add("FullHealthWins", ObscuredPrefs.GetInt("FullHealthWins"));
        }

        if(ObscuredPrefs.HasKey("3StarWins")==true)
        {
            levelDataDict.Add("3StarWins", ObscuredPrefs.GetInt("3StarWins"));
        }

        if(ObscuredPrefs.HasKey("RefilledEnergy")==true)
        {
            levelDataDict.Add("RefilledEnergy", ObscuredPrefs.GetInt("RefilledEnergy"));
        }

        // personalisation/tutorial16/13
        if(ObscuredPrefs.HasKey("TUTORIALUPG")==true)
        {
            levelDataDict.Add("TUTORIALUPG", ObscuredPrefs.GetInt("TUTORIALUPG"));
        }

        // highest scores
        for( int cntr = 0; cntr < ObscuredPrefs.GetInt("lastunlockedlevel"); cntr++ )
        {
            if(ObscuredPrefs.HasKey("Level"+cntr+"Score")==true)
            {
                levelDataDict.Add("Level"+cntr+"Score", ObscuredPrefs.GetInt("Level"+cntr+"Score"));
            }
        }

        return Json.Serialize(levelDataDict).ToString();
    }

    /// <summary>
    /// Writes a downloaded progress dictionary back into ObscuredPrefs. currlevel,
    /// lastunlockedlevel, TOTALCOINS, TotalFuel, MAXFUELCOUNT, NEXTLEVEL, UPGINDEX and AIUPGINDEX
    /// must be present, because their indexers throw when a key is absent.
    /// </summary>
    private void SetLevelData(Dictionary<string, object> levelDataDict)
    {
        ObscuredPrefs.SetInt("currlevel", Convert.ToInt32( levelDataDict["currlevel"] ));
        // lastunlockedlevel is written before the score loop at the end, so that loop's bound uses
        // the restored value rather than the old local one.
        ObscuredPrefs.SetInt("lastunlockedlevel", Convert.ToInt32( levelDataDict["lastunlockedlevel"] ));

        for(int cntr =0; cntr <= GameConstants.kMaxGameLevels; cntr ++)
        {
            if(levelDataDict.ContainsKey("levelcomplete" + cntr) == true)
            {
                ObscuredPrefs.SetInt("levelcomplete"+ cntr, Convert.ToInt32(levelDataDict["levelcomplete"+cntr]));
            }

            if(levelDataDict.ContainsKey("starcomplete" + cntr) == true)
            {
                ObscuredPrefs.SetInt("starcomplete"+ cntr, Convert.ToInt32(levelDataDict["starcomplete"+cntr]));
            }
        }
        ObscuredPrefs.SetInt("TOTALCOINS", Convert.ToInt32(levelDataDict["TOTALCOINS"]));
        ObscuredPrefs.SetInt("TotalFuel", Convert.ToInt32(levelDataDict["TotalFuel"]));
        // BlastorPowers
        ObscuredPrefs.SetInt("MAXFUELCOUNT", Convert.ToInt32(levelDataDict["MAXFUELCOUNT"]));
        ObscuredPrefs.SetInt("NEXTLEVEL", Convert.ToInt32(levelDataDict["NEXTLEVEL"]));
        ObscuredPrefs.SetInt("UPGINDEX", Convert.ToInt32(levelDataDict["UPGINDEX"]));
        ObscuredPrefs.SetInt("AIUPGINDEX", Convert.ToInt32(levelDataDict["AIUPGINDEX"]));

        // Achievemnt
        for(int cntr = 0; cntr <= 32; cntr ++)
        {
            if(levelDataDict.ContainsKey("ACHV" + cntr) == true)
            {
                ObscuredPrefs.SetInt("ACHV" + cntr, Convert.ToInt32(levelDataDict["ACHV"+cntr]));
            }
            if(levelDataDict.ContainsKey("ACHVSHOWN" + cntr) == true)
            {
                ObscuredPrefs.SetInt("ACHVSHOWN" + cntr, Convert.ToInt32(levelDataDict["ACHVSHOWN"+cntr]));
            }
            if (levelDataDict.ContainsKey("ACHV_CLAIM" + cntr) == true)
            {
                ObscuredPrefs.SetInt("ACHV_CLAIM" + cntr, Convert.ToInt32(levelDataDict["ACHV_CLAIM"+cntr]));
            }
        }
        if(levelDataDict.ContainsKey("MAPDOITONCE")== true)
        {
            ObscuredPrefs.SetInt("MAPDOITONCE", Convert.ToInt32(levelDataDict["MAPDOITONCE"]));
        }
        // Achievements
        if(levelDataDict.ContainsKey("Wins")==true)
        {
            ObscuredPrefs.SetInt("Wins", Convert.ToInt32(levelDataDict["Wins"]));
        }

        if(levelDataDict.ContainsKey("SPL_ATK")==true)
        {
            ObscuredPrefs.SetInt("SPL_ATK", Convert.ToInt32(levelDataDict["SPL_ATK"]));
        }

        if(levelDataDict.ContainsKey("BLK_CNT")==true)
        {
            ObscuredPrefs.SetInt("BLK_CNT", Convert.ToInt32(levelDataDict["BLK_CNT"]));
        }

        if(levelDataDict.ContainsKey("FullHealthWins")==true)
        {
            ObscuredPrefs.SetInt("FullHealthWins", Convert.ToInt32(levelDataDict["FullHealthWins"]));
        }

        if(levelDataDict.ContainsKey("3StarWins")==true)
        {
            ObscuredPrefs.SetInt("3StarWins", Convert.ToInt32(levelDataDict["3StarWins"]));
        }

        if(levelDataDict.ContainsKey("RefilledEnergy")==true)
        {
            ObscuredPrefs.SetInt("RefilledEnergy", Convert.ToInt32(levelDataDict["RefilledEnergy"]));
        }

        // personalisation/tutorial16/13
        if(levelDataDict.ContainsKey("TUTORIALUPG")==true)
        {
            ObscuredPrefs.SetInt("TUTORIALUPG", Convert.ToInt32(levelDataDict["TUTORIALUPG"]));
        }

        // highest scores
        for( int cntr = 0; cntr < ObscuredPrefs.GetInt("lastunlockedlevel"); cntr++ )
        {
            if(levelDataDict.ContainsKey("Level"+cntr+"Score")==true)
            {
                ObscuredPrefs.SetInt("Level"+cntr+"Score", Convert.ToInt32(levelDataDict["Level"+cntr+"Score"]));
            }
        }
    }

    public void RestoreProfileData()
    {
        bool bRetVal = false;

        if(bRetVal == true)
        {
            string playerID = string.Empty;
            // get the player id
            playerID = PlayGameServices.getLocalPlayerInfo().playerId;
            AutoSingletonManager<ServerInterface>.Instance.GetProfileData(playerID, OnProfileDataReceived, true);

        }
        else
        {
            // The profile is not requested on this path, and the stored sync handler receives
            // false.
            if(m_OnSyncCompletion != null)
            {
                m_OnSyncCompletion(false);
            }
        }
    }

    /// <summary>
    /// Applies a downloaded profile. It decompresses and parses the outer object, parses the inner
    /// progress_data string, restores the prefs, saves local files and then reports true. A failed
    /// response reports false.
    /// </summary>
    void OnProfileDataReceived(ServerResponse inResponse)
    {
        if(inResponse.m_status == eResponseStatus.Success)
        {
            // unravel the same data object with all details
            Dictionary<string, object>  respItems = inResponse.m_data as Dictionary<string, object>;
            string profileData = respItems["profile_data"].ToString();
            string parsableData = profileData;

            DebugUtility.Log("User data received from server " + parsableData);

            // Reverses GetCompressedProfileSaveData, expecting the server's profile_data to be
            // base64 text.
            parsableData = GZip.DecompressBase64(profileData);

            Dictionary<string, object> profileDataDict = (Dictionary<string, object>)Json.Deserialize(parsableData);

            if(profileDataDict.ContainsKey("progress_data") == true)
            {
                // progress_data holds JSON as a string, so it is parsed a second time to get the
                // key-value dictionary.
                Dictionary<string, object> levelDataDict = (Dictionary<string, object>)Json.Deserialize(profileDataDict["progress_data"].ToString());

                if(levelDataDict != null)
                {
                    SetLevelData(levelDataDict);
                    if(m_OnSyncCopyCompletion != null)
                    {
                        m_OnSyncCopyCompletion (true);
                    }
                }
            }

            // Local files are saved and success is reported even when progress_data is absent or
            // does not parse to a dictionary.
            saveLocalUserGameData();

            if(m_OnSyncCompletion != null)
            {
                m_OnSyncCompletion(true);
            }
        }
        else
        {
            if(m_OnSyncCompletion != null)
            {
                m_OnSyncCompletion(false);
            }
        }       
    }
    #endregion


    #region UtitlityAPI
    /// <summary>
    /// A missing or unconvertible social_network_level gives 4.
    /// </summary>
    public int socialNetworkingLevel()
    {
        int configLevel = 4;

        try
        {
            configLevel = System.Convert.ToInt32(m_GameSettingsDetails["social_network_level"]);
        }
        catch {}

        return configLevel;
    }

    /// <summary>
    /// Star counts start at 1, so strcount 2 reads target_score[1]. A count outside the list's
    /// range throws.
    /// </summary>
    public int requiredScoreForStar(int inLevel, int strcount)// strcount is 1,2,3
    {
            Dictionary<string, object> levelDetails = (Dictionary<string, object>) this.LevelConfig["level_" + inLevel.ToString()];
            List<object> targetScores =(List<object>)levelDetails["target_score"];
            return Convert.ToInt32(targetScores[strcount - 1]);
    }

    /// <summary>
    /// Returns 0 when the level has no saved entry or its Score is missing or unconvertible.
    /// </summary>
    public int getScoreFromConfig(int inLevel)
    {
        int retVal = 0;

        if( m_LevelProgressDetails.ContainsKey("level_" + inLevel.ToString()) )
        {
           Dictionary<string, object> levelDetails = (Dictionary<string, object>)(m_LevelProgressDetails["level_" + inLevel.ToString()]);
            try
            {
                retVal = Convert.ToInt32(levelDetails["Score"]);
            }           
            catch{}
           
        }

        return retVal;
    }


    /// <summary>
    /// Levels at or above kMaxGameLevels return 0 without reading prefs. Lower levels return the
    /// stored starcomplete value.
    /// </summary>
    public int getStarsCount(int inLevel)
    {
        int retVal = 0;

        if( inLevel < GameConstants.kMaxGameLevels)
        {
            retVal = ObscuredPrefs.GetInt("starcomplete" + inLevel);
        }

        return retVal;
    }

    /// <summary>
    /// Only a stored value of exactly 1 enables verification. Any other number or a missing key
    /// gives false. A value that does not convert to Int16 throws.
    /// </summary>
    public bool shouldVerifyReceiptInAndroid()
    {
        bool retVal = false;
        if(GameSettings.ContainsKey("verify_android_receipt")==true)
        {
            int flag = System.Convert.ToInt16(GameSettings["verify_android_receipt"]);
            retVal = (flag == 1) ? true : false;
        }else{
            retVal = false;
        }
        return retVal;
    }

    /// <summary>
    /// Only the first call stores the time, as DateTime ticks in local time. Later calls leave the
    /// original value.
    /// </summary>
    public void SaveAppInstallTime()
    {
        if(!ObscuredPrefs.HasKey("appinstallTime"))
        {
            ObscuredPrefs.SetLong("appinstallTime", System.DateTime.Now.Ticks);
        }
    }

    /// <summary>
    /// If no install time is stored, the current ticks are returned, so the app looks freshly
    /// installed.
    /// </summary>
    public long GetAppInstallTime()
    {
        long val = System.DateTime.Now.Ticks;
        if(ObscuredPrefs.HasKey("appinstallTime"))
        {
            long installTime = System.Convert.ToInt64(ObscuredPrefs.GetLong("appinstallTime"));
            val = installTime;
        }
        return val;
    }

    /// <summary>
    /// Returns a probability between 0 and 1. The first call gives 0.20 and records the flag. Every
    /// later call draws a fresh value.
    /// </summary>
    public float GetRevivalFactor()
    {
        // this is the percentage chance
        float chancePercent = 0;

        // if it is the first time, the default chance is 20%
        if(!ObscuredPrefs.HasKey("hasdonerevivalonce"))
        {
            chancePercent = 20;
            // set this to true, so the repeated chance is computed
            ObscuredPrefs.SetBool("hasdonerevivalonce", true);
        }
        else
        {
            // Both arguments are ints, so the int overload is used and excludes 20. The result is
            // a whole number from 10 to 19, giving 0.10 to 0.19 after scaling.
            chancePercent = UnityEngine.Random.Range(10, 20);
        }

        // Turns the percentage into a fraction. For example, 15 becomes 0.15.
        return (chancePercent * 0.01f);
    }

    /// <summary>
    /// Empties the containers but keeps them allocated, so a later loadLocalGameConfig can refill
    /// them without a NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        this.unloadConfig();
    }
    #endregion
}
