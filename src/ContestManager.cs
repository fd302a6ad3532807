/*
 * Keeps the client's view of a timed contest: it asks the server for the current contest, stores
 * the contest dictionary taken from or pushed to GameConfigManager.ContestConfig, and derives the
 * contest id, end time and per-level goals from it for the game to read. checkForContest is the
 * main entry, and its callback receives success, remaining minutes and whether the server's
 * contest differs from the locally cached one. Some getters read m_contestDetails and others read
 * ContestConfig directly, so InitManager or UpdateContestDetails must fill m_contestDetails before
 * methods that index it without a null check are called. Leaderboard calls reload the registration
 * id and contest id from ObscuredPrefs each time they run.
 */
using UnityEngine;
using P31RestKit;
using System;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

public class ContestManager : AutoSingletonManager<ContestManager>
{
	/// <summary>
	/// Filled from ContestConfig by InitManager, UpdateContestDetails and UpdateLevelGoals, or
	/// straight from server responses; flags such as participant, claimed, isExpired, expires_on
	/// and contest_time are added to it in place.
	/// </summary>
	private Dictionary<string,object> m_contestDetails;
	/// <summary>
	/// Registration id sent with every server request; Start replaces this default with the value
	/// saved under contestregid, and the leaderboard methods reload it from that key.
	/// </summary>
	string mContestRegId = "1000010";
	
	/// <summary>
	/// Stays -1 until UpdateContestDetails finds contest_id; checkForContest compares it with the
	/// server's id to tell a new contest from the cached one.
	/// </summary>
	int m_ContestId = -1;
	private int m_ContestStartLevel = 0;
	
	/// <summary>
	/// Built by UpdateLevelGoals from the goals array and searched in order by
	/// getLevelGoalsForLevel.
	/// </summary>
	List<ContestLevelGoal> mLevelGoalList;
	/// <summary>
	/// Both callbacks live in fields so the asynchronous responses can reach them; a new call
	/// overwrites the stored one, so only the latest caller is notified.
	/// </summary>
	Action<bool> mSyncCallback;
	Action<bool, int, bool> mCheckForContestCompleteCallback;
	
	/// <summary>
	/// UTC end time, also persisted by UpdateContestEndTime as a ToBinary string.
	/// </summary>
	private DateTime mContestEndDateTime;
	
	public Dictionary<string,object> CONTESTCONFIG
	{
		set { m_contestDetails = value;}
		get {return m_contestDetails;}
	}
	/// <summary>
	/// Used as a PlayerPrefs key and as a key inside m_contestDetails, both holding start-time
	/// ticks.
	/// </summary>
	private string PlayerPrefKeyContestTime = "contest_time";

	
	private GameObject mainObj;

	void Awake() {
	
		// Keeps the manager and its goal list alive across scene loads.
		DontDestroyOnLoad(gameObject);
		// Created here so getLevelGoalsForLevel and UpdateLevelGoals can run before any server
		// reply arrives.
		mLevelGoalList = new List<ContestLevelGoal>();
	}

	void Start () {
	
		
		if(ObscuredPrefs.HasKey("contestregid")){
			mContestRegId = ObscuredPrefs.GetString("contestregid");
		}
	}
	
	
	public string getContestIcon(ContestType type)
	{
		// The enum's numeric value builds the sprite name, e.g. a value of 2 gives
		// "contest2_icon".
		return "contest"+Convert.ToInt32(type).ToString()+"_icon";
	}
	
	private void saveContestProgressInServer()
	{
		bool isSaveIntServer = false;
		
		if(isSaveIntServer)
		{	
		 AutoSingletonManager<ServerInterface>.Instance.SaveContestProgress(mContestRegId , (ServerResponse response) => {
				
				if (response.m_status == eResponseStatus.Success)
				{
					syncCompleted(true);
					DebugUtility.Log("contest save succeed");
				}
				else
				{
					syncCompleted(false);
					DebugUtility.Log("contest save Failed");
				}
				
			});
		}
		else
		{
			syncCompleted(false);
		}
	}
	
	private void checkContestComplete(bool val, int remMinutes, bool isNewContest)
	{
		if(mCheckForContestCompleteCallback != null)
			mCheckForContestCompleteCallback(val, remMinutes, isNewContest);
	}
	
	/// <summary>
	/// Reports through the stored callback as (success, remaining minutes, isNewContest); any
	/// failure, thrown or returned, ends as (false, 0, false).
	/// </summary>
	public void checkForContest( Action<bool, int, bool> callback)
	{
		mCheckForContestCompleteCallback = callback;
		if(mainObj == null)
		{
			// Looked up by tag once and cached; it is used to reset the contest UI when a
			// different contest arrives.
			mainObj = GameObject.FindGameObjectWithTag("mainobj");
		}
		
		AutoSingletonManager<ServerInterface>.Instance.GetContestDetails(mContestRegId , (ServerResponse response) => {
			
			try
			{
				if (response.m_status == eResponseStatus.Success)
				{
					// m_data must be a dictionary whose "contest" entry is a dictionary; a bad
					// cast or missing key falls to the outer catch.
					Dictionary<String,object> contestData = (Dictionary<String,object>)((Dictionary<String,object>)response.m_data)["contest"];
					int srvContestId = Convert.ToInt32(contestData["contest_id"]);

					// Saved so AddInWinnersList and AddUserToContestLeaderBoard can send it later.
					ObscuredPrefs.SetInt("currentcontest_id", srvContestId);
					// Reloads the cached ContestConfig, so getUserContestId still returns the id
					// stored before this response, not the server's.
					UpdateContestDetails();
					int contestId = getUserContestId();
					int remMins = 0;	
					// Different ids mean a new contest: replace the config, adopt its id and end
					// time, reset the UI, build goals only while time remains, and report
					// isNewContest as true.
					if(srvContestId != contestId) // old contest
					{	
						AutoSingletonManager<GameConfigManager>.Instance.ContestConfig = (Dictionary<String,object>)((Dictionary<String,object>)response.m_data)["contest"];
						m_contestDetails = (Dictionary<String,object>)((Dictionary<String,object>)response.m_data)["contest"];
						// Re-reads the ContestConfig just assigned so m_ContestId picks up the
						// server's id.
						UpdateContestDetails();
						remMins = Convert.ToInt32(contestData["remaining_time"]);
						UpdateContestEndTime( remMins );
						mainObj.GetComponent<maingamescript>().transform.GetChild(4).transform.GetChild(1).gameObject.GetComponent<contestScript>().resetContests();
						
						if(remMins > 0)
						{
							UpdateLevelGoals();
						}
						
						checkContestComplete(true, remMins, true);
					}
					else
					{
						if(srvContestId == getUserContestId())
						{
							// A missing or non-numeric remaining_time is swallowed here, leaving
							// remMins at 0 while the callback still reports success.
							try{
								remMins = Convert.ToInt32(contestData["remaining_time"]);
								
								UpdateContestEndTime( remMins );
								
								if(remMins > 0)
								{
									UpdateLevelGoals();
								}
							}
							catch
							{
							}
						}
						checkContestComplete(true, remMins, false);
					}
				}
				else
				{
					checkContestComplete(false, 0, false);
				}
			}
			catch
			{
				checkContestComplete(false, 0, false);
			}
		},true);
	}
	
	private void UpdateContestEndTime(int min)
	{		
		// For example 90 gives a span of 1 hour 30 minutes; a negative value puts the end time in
		// the past.
		System.TimeSpan ts = new System.TimeSpan (0, min, 0);
		
		mContestEndDateTime = DateTime.UtcNow.Add(ts);
		
		// ToBinary keeps the UTC kind, and getContestEndTime reverses it with FromBinary.
		ObscuredPrefs.SetString("mContestEndDateTime", mContestEndDateTime.ToBinary().ToString());
		
	}
	
	private void getContestProgressFromServer()
	{
		bool doSync = true;
		if(doSync)
		{
			AutoSingletonManager<ServerInterface>.Instance.GetContestProgress(mContestRegId , (ServerResponse response) => {

				if (response.m_status == eResponseStatus.Success)
				{
					Dictionary<string, object> contestData = response.m_data as Dictionary<string,object>;
					// The contest config is replaced only when the response carries
					// contest_details; success is reported either way.
					if(contestData.ContainsKey("contest_details"))
					{
						AutoSingletonManager<GameConfigManager>.Instance.ContestConfig = (Dictionary<String,object>)contestData["contest_details"];
						CONTESTCONFIG = (Dictionary<String,object>)contestData["contest_details"];
						UpdateContestDetails();
					}
					
					syncCompleted(true);
				}
				else
				{
					syncCompleted(false);
				}
			});
		}
		else
		{
			syncCompleted(false);
		}
	}
	
	private void syncCompleted(bool val)
	{
		if(mSyncCallback != null)
			mSyncCallback(val);
	}
	
	/// <summary>
	/// Compares the server's total_achieved with the client's total, then either saves progress or
	/// fetches it; the outcome reaches the callback through syncCompleted.
	/// </summary>
	public void checkForContestSync( Action<bool> callback)
	{
		mSyncCallback = callback;
		AutoSingletonManager<ServerInterface>.Instance.GetContestTotalAchieved(mContestRegId , (ServerResponse response) => {
			if (response.m_status == eResponseStatus.Success)
			{
				Dictionary<string, object> contestData = response.m_data as Dictionary<string,object>;
				long achievedServer = 0;
				try{
				// Going through decimal accepts values such as "12.7", which the long cast
				// truncates to 12; a parse failure leaves 0, and 0 against a client total of 0
				// leads to saveContestProgressInServer.
				achievedServer =	(long)Convert.ToDecimal(contestData["total_achieved"].ToString());
				}
				catch{}
				
				long achievedClient = 0;
				
				if(achievedClient>=achievedServer)
				{
					saveContestProgressInServer();
				}
				else
				{
					getContestProgressFromServer();
				}
			}
			else
			{
				syncCompleted(false);
				DebugUtility.Log("status failed");
			}
		});
	}
	
	public int getUserContestId()
	{
		return m_ContestId;
	}
	
	public int getContesttartLevel()
	{
		return m_ContestStartLevel;
	}
	
	public DateTime getContestEndTime()
	{
		// With no stored value this returns UtcNow, so callers working out remaining time get
		// zero; a non-numeric stored string throws.
		if(ObscuredPrefs.HasKey("mContestEndDateTime") && ObscuredPrefs.GetString("mContestEndDateTime").Length > 0)
		{
			return DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString("mContestEndDateTime")));
		}
		else
		{
			return DateTime.UtcNow ;
		}
	}

	/// <summary>
	/// Minutes since setContestStartTime, using local time; the dictionary's value overrides
	/// PlayerPrefs, and with neither set the start is DateTime tick 0, giving a very large result.
	/// </summary>
	public double totalTimeSpendOnContestInMinutes()
	{
		DateTime CurrentTime = System.DateTime.Now;

		long lasttime = Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefKeyContestTime, "0"));
		
		if(m_contestDetails.ContainsKey(PlayerPrefKeyContestTime))
		{
			lasttime = Convert.ToInt64(m_contestDetails[PlayerPrefKeyContestTime].ToString());
		}

		System.DateTime oldDate = new System.DateTime (lasttime);

		return  CurrentTime.Subtract (oldDate).TotalMinutes;
	}

	public void setContestStartTime()
	{
		DateTime CurrentTime = System.DateTime.Now;
		
		
		// Written to both stores so either source yields the same start ticks.
		PlayerPrefs.SetString(PlayerPrefKeyContestTime, CurrentTime.Ticks.ToString());
		
		if(m_contestDetails.ContainsKey(PlayerPrefKeyContestTime))
		{
			m_contestDetails[PlayerPrefKeyContestTime] = CurrentTime.Ticks.ToString();
		}
		else
		{
			m_contestDetails.Add(PlayerPrefKeyContestTime, CurrentTime.Ticks.ToString());
		}
	}

	public void saveContestProgress()
	{
		// Serialises ContestConfig with MiniJSON and writes it as UTF-8 bytes to local_data.json.
		GameUtilities.SharedInstance ().SaveToFile ("local_data.json", GameUtilities.SharedInstance ().GetUTF8EncodedBytes (MiniJSON.Json.Serialize (AutoSingletonManager<GameConfigManager>.Instance.ContestConfig)));
	}
	
	public ContestType getContestType()
	{
		ContestType type = ContestType.eGeneric;
		try
		{
			// A missing key, an unconvertible value or a null dictionary all fall back to
			// eGeneric.
			type =  (ContestType)Convert.ToInt32(m_contestDetails["contest_type"]);
		}
		catch
		{}
		return type;
	}
	
	public Color changeUnitColor(int pid){
		
		Color col = Color.red;
		// 0 gives cyan, 1 red, 2 green, 3 yellow, and any other id red.
		switch(pid)
		{
		case 1:
			col = Color.red;
			break;
		case 2:
			col = Color.green;
			break;
		case 3:
			col = Color.yellow;
			break;
		case 0:
			col = Color.cyan;
			break;
		default:
			col = Color.red;
			break;
		}
		return col;
	}
	
	public void addAsParticipant()
	{
		// Only the key's presence matters, because isParticipant tests ContainsKey, not the stored
		// value.
		if(!m_contestDetails.ContainsKey("participant"))
		{
			m_contestDetails["participant"] = true;
			AutoSingletonManager<GameConfigManager>.Instance.ContestConfig = m_contestDetails;
			
		}
		AutoSingletonManager<GameConfigManager>.Instance.ContestConfig = m_contestDetails;

	}
	
	private void setContestComplete()
	{
		Dictionary<string, object> dic = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		dic["user_won"] =  true;
		
		// ContestConfig must contain target_goals, otherwise indexing throws before the file save.
		Dictionary<string,object> tgt = dic["target_goals"] as Dictionary<string,object>;
		dic["target_goals"] = tgt;
		AutoSingletonManager<GameConfigManager>.Instance.ContestConfig = dic;
		m_contestDetails = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		
		saveContestProgress();
	}
	
	
	public bool isContestExist()
	{
		bool retVal = false;
		Dictionary<string, object> dic = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		if(dic == null)
		{
			retVal = false;
		}
		else
		{
			retVal = true;
			// A non-null config counts as existing unless isExpired is present and true.
			if(m_contestDetails.ContainsKey("isExpired"))
			{
				retVal = !(bool)m_contestDetails["isExpired"];
			}
			
		}
		
		return retVal;
	}
	
	
	public void isAlreadyAddedToContestLeaderboardList(Action<bool> callback){

		bool retVal = false;
		AutoSingletonManager<ServerInterface>.Instance.isExistInContestLeaderBoardList(mContestRegId, m_ContestId , (ServerResponse response) => {
			
			DebugUtility.Log("HELLOe "+ response.m_data);
			foreach(var key in response.m_data as Dictionary<string,object> ?? new Dictionary<string,object>()){
				DebugUtility.Log("faefe " + key.Key);
			}
			
			if (response.m_status == eResponseStatus.Success)
			{
				
				DebugUtility.Log("SUCCESSFULLY ADDED TO CONTEST DOUBLE CHECKED ");
				Dictionary<string, object> contestData = response.m_data as Dictionary<string,object>;
				// The callback gets true only on success with available set to true; a missing key
				// gives false.
				bool availability = contestData.ContainsKey("available") && (bool) contestData["available"];
				retVal = availability;
				callback(retVal);
				
			}
			else
			{
				callback(false);
			}
		},true);
	}
	
	public void AddInWinnersList()
	{
		
		if(ObscuredPrefs.HasKey("contestregid")){
			mContestRegId = ObscuredPrefs.GetString("contestregid");
			
			int currentcontest_id = ObscuredPrefs.GetInt("currentcontest_id", 0);
		if(currentcontest_id > 0)
		{
			// Runs only when a registration id is saved and currentcontest_id is positive; the
			// result is only logged. The sole difference from AddUserToContestLeaderBoard is the
			// true flag.
			AutoSingletonManager<ServerInterface>.Instance.AddToContestLeaderBoardList(mContestRegId, true, currentcontest_id ,  (ServerResponse response) => {
				
				if (response.m_status == eResponseStatus.Success)
				{
					
					DebugUtility.Log("SUCCESSFULLY ADDED TO CONTEST ");
				}
				
			},true);
			}
		}
	}
	
	
	
	public void AddUserToContestLeaderBoard(){
		
		if(ObscuredPrefs.HasKey("contestregid")){
			mContestRegId = ObscuredPrefs.GetString("contestregid");
			int currentcontest_id = ObscuredPrefs.GetInt("currentcontest_id", 0);
			if(currentcontest_id > 0)
			{
			// Same guards as AddInWinnersList, but passes false.
			AutoSingletonManager<ServerInterface>.Instance.AddToContestLeaderBoardList(mContestRegId, false, currentcontest_id ,  (ServerResponse response) => {
				
				if (response.m_status == eResponseStatus.Success)
				{
					
					DebugUtility.Log("SUCCESSFULLY ADDED TO CONTEST ");
				}
				
			},true);
			}
		}
		
	}
	
	public int getLevelInterval()
	{
		int lvl = 3;
		try{
			// A missing or invalid contest_level_interval keeps the default of 3.
			lvl = Convert.ToInt32(m_contestDetails["contest_level_interval"]);
		}
		catch{}
		
		return lvl;
	}
	
	public void UpdateContestDetails()
	{
		m_contestDetails = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		if(m_contestDetails != null && m_contestDetails.ContainsKey("contest_id"))
		{
			// With no contest_id the previous id is kept.
			m_ContestId = Convert.ToInt32(m_contestDetails["contest_id"]);
		}
	}

	void UpdateLevelGoals()
	{
		m_contestDetails = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		
		// Cleared first so a contest without goals leaves the list empty rather than stale.
		mLevelGoalList.Clear();
		
		if(m_contestDetails == null || !m_contestDetails.ContainsKey("goals"))
			return;
		
		List<object>lvlList = m_contestDetails["goals"] as List<object>;
		
		if(lvlList != null)
		{
			for(int i=0;i<lvlList.Count;i++)
			{
				Dictionary<string, object> lvlOjb = lvlList[i] as Dictionary<string, object>;
				
				foreach(string keystr in lvlOjb.Keys)
				{
					DebugUtility.Log(" keystr " + keystr);
				}
				
				// Each goal must carry all six keys; a missing one throws KeyNotFoundException to
				// the caller.
				int fromLevel = Convert.ToInt32(lvlOjb["level_from"]);
				int toLevel = Convert.ToInt32(lvlOjb["level_to"]);
				
				int levelAdd = Convert.ToInt32(lvlOjb["level"]);
				int stars = Convert.ToInt32(lvlOjb["star_value"]);
				// Percent becomes a fraction, e.g. 75 gives 0.75.
				float popFactor = Convert.ToInt32(lvlOjb["op_percentile"])/100.0f;
				int splPowMultiply = Convert.ToInt32(lvlOjb["spl_atk_var"]);
				
				ContestLevelGoal contestLevelGoalObj = new ContestLevelGoal();
				
				contestLevelGoalObj.fromLevel = fromLevel;
				contestLevelGoalObj.toLevel = toLevel;
				contestLevelGoalObj.levelAdditionFactor = levelAdd;
				contestLevelGoalObj.levelStars = stars;
				contestLevelGoalObj.opponentPercentileFactor = popFactor;
				contestLevelGoalObj.splAtckMultiplicationFactor = splPowMultiply;
				
				mLevelGoalList.Add(contestLevelGoalObj);
			}
		}
	}
	
	
	public override void InitManager()
	{
		m_contestDetails = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
	}
	
	void setTargetCharacters(List<object> inList)
	{
	}
	
	/// <summary>
	/// Adds offset to each item's key value in place, e.g. {id: 4} with offset 100 becomes {id:
	/// 104}; the returned list holds the same dictionaries, so the input changes too.
	/// </summary>
	List<object> getUpdatedIds(List<object> list,int offset, string key)
	{
		List<object> itemsList = new List<object>();
		for(int j=0;j<list.Count;j++)
		{
			Dictionary<String,object> dictItem = (Dictionary<String,object>)list[j];
			
			dictItem[key] = offset + Convert.ToInt32(dictItem[key]);
			
			itemsList.Add(dictItem);
		}
		return itemsList;
	}
	
	void setTargetGem(List<object> inList)
	{		
	}

	public ContestLevelGoal getLevelGoalsForLevel(int level)
	{
		if(mLevelGoalList == null)
			return null;
		
		for(int i=0; i<mLevelGoalList.Count ;i++)
		{
			ContestLevelGoal goal = mLevelGoalList[i];
		
			// Bounds are inclusive and the first matching range wins, so with ranges 1–5 and 5–10,
			// level 5 gets the first; null when no range matches.
			if( level >= goal.fromLevel && level <= goal.toLevel)
				return goal;
		}
		
		return null;
	}
	
	public string getContestTitle(){
		// This and the getters below return a default when the config is null or the key is
		// missing: an empty string, eCoin or 0.
		try{
			return AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["contest_title"].ToString();
		}
		catch{
			return string.Empty;
		}
	}
	
	public ContestRewardType getContestRewardType()
	{
		try{
			return (ContestRewardType)Convert.ToInt32(AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["product_type"]);
			
		}
		catch
		{
			return ContestRewardType.eCoin;
		}
	}
	
	public int getContestRewardCount()
	{
		try{
			return Convert.ToInt32(AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["count"]);
			
		}
		catch
		{
			return 0;
		}
	}
	
	public string getContestRewardText(){
		try{
			return AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["reward_desc"].ToString();
			
		}
		catch
		{
			return string.Empty;
		}
	}
	public string getContestCompleteDescription(){
		try{
			return AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["contest_desc_complete"].ToString();
		}
		catch{
			return string.Empty;
		}
	}

	public string getContestDescription()
	{
		try{
			return AutoSingletonManager<GameConfigManager>.Instance.ContestConfig["contest_desc"].ToString();
			
		}
		catch
		{
			return string.Empty;
		}
	}

	public bool isParticipant(){
		bool retVal = false;
		Dictionary<string, object> dic = AutoSingletonManager<GameConfigManager>.Instance.ContestConfig;
		if(dic == null)
		{
			retVal = false;
		}
		else if(dic.ContainsKey("participant"))
		{
			retVal = true;
		}
		
		return retVal;
	}
	
	public void updateContestTime()
	{
		DateTime expiryTime = System.DateTime.Now;
		
		// expires_on holds local DateTime ticks; skipping when isExpired already exists keeps the
		// Add below from throwing on a duplicate key.
		if(m_contestDetails != null && !m_contestDetails.ContainsKey("isExpired") && m_contestDetails.ContainsKey("expires_on"))
		{
			long lasttime = (long)Convert.ToDecimal(m_contestDetails["expires_on"]);
			expiryTime = new System.DateTime (lasttime);		
			DateTime CurrentTime = System.DateTime.Now;
			if(expiryTime.Subtract(CurrentTime).TotalSeconds < 0)
			{
				m_contestDetails.Add("isExpired",true);
			}
		}
	}
	
	public void updateContestTime(int min)
	{
		DateTime expiryTime = System.DateTime.Now;
		// For example 45 puts expires_on 45 minutes past local now and resets isExpired to false.
		System.TimeSpan ts = new System.TimeSpan (0, min, 0);
		
		expiryTime = System.DateTime.Now.Add(ts);
		
		if(!m_contestDetails.ContainsKey("expires_on"))
			m_contestDetails.Add("expires_on",expiryTime.Ticks);
		else
			m_contestDetails["expires_on"] = expiryTime.Ticks;
		
		if(!m_contestDetails.ContainsKey("isExpired"))
			m_contestDetails.Add("isExpired",false);
		else
			m_contestDetails["isExpired"] = false;
		
	}
	public DateTime getExpireTimeForContest()
	{
		DateTime expiryTime = System.DateTime.Now;

		try
		{
			// Prefers stored expires_on ticks; if it is missing or invalid, the time is computed
			// from remaining_time and cached only when expires_on is absent. If remaining_time is
			// also missing, that exception reaches the caller.
			long earlierTime = (long)Convert.ToDecimal(m_contestDetails["expires_on"]);
			
			expiryTime = new System.DateTime (earlierTime);
			
		}
		catch
		{
			int min = Convert.ToInt32(m_contestDetails["remaining_time"]);
			System.TimeSpan ts = new System.TimeSpan (0, min, 0);
			
			expiryTime = System.DateTime.Now.Add(ts);
			
			if(!m_contestDetails.ContainsKey("expires_on"))
				m_contestDetails.Add("expires_on",expiryTime.Ticks);
		}
		return expiryTime;
	}
	
	public bool isContestCompletedByUser()
	{
		bool isCompleted = false;
		// Completion needs at least the start level's count of levels in LevelProgress and no
		// remaining goals.
		if(AutoSingletonManager<GameConfigManager>.Instance.LevelProgress.Count >= getContesttartLevel())
		{
			if(getRemainingGoalCount() <= 0)
			{
				isCompleted = true;
			}
		}
		return isCompleted;
	}
	
	public void setRewardClaimed()
	{
		// Added once only; isRewardClaimed tests only for the key's presence.
		if(m_contestDetails != null && !m_contestDetails.ContainsKey("claimed"))
		{
			m_contestDetails.Add("claimed",true);
		}
	}
	
	public bool isRewardClaimed()
	{
		bool retVal = false;
		if(m_contestDetails != null && m_contestDetails.ContainsKey("claimed"))
		{
			retVal = true;
		}
		return retVal;
	}
	
	private long getRemainingGoalCount()
	{
		return 0;
	}

	
	public void Dispose () {
		
	}
}
