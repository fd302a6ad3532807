/*
 * Runs a timed contest on top of the level game, keeping the contest's state, targets and progress
 * in ObscuredPrefs keys and moving its panels in and out with LeanTween. handleActivation,
 * PopContestActivationScreen and contestRegistrationComplete choose between the registration,
 * goals and complete panels. enableContest stores the contest end time and then calls initContest,
 * which first runs calculateGoals to derive the four targets from the player's unlocked level and
 * then fills the goals panel. When the goals panel finishes sliding in, updateGoalProgress loads
 * the saved counters into fields, and Update then refreshes the goal rows from those fields every
 * frame while contestEnabled is set. Update also shows the countdown, and when time runs out
 * outside mainScene it clears every contest key and shows the contest-over panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class contestScript : MonoBehaviour {
	public GameObject nointernetObj;

	private GameObject gameparamsObj;
	public GameObject contestRegistrationObj;
	public GameObject contestGoalsObj;
	public GameObject contestCompleteObj;
	public GameObject contestActivatedObj;
	public PlayerRegistrationScript m_playerRegScript;
	private GameObject menuObj;

	/// <summary>
	/// Count of levels in the contest range. initContest overwrites it from
	/// PlayerTotalContestLevels, and calculateGoals overwrites it again from the level goal's
	/// levelAdditionFactor.
	/// </summary>
	int noOfContestLevels = 10;
	/// <summary>
	/// Cached progress counters. They are filled only by updateGoalProgress and read by
	/// updateGoals, so they keep their earlier values until the goals panel's show tween completes.
	/// </summary>
	private int contestLevels, noOfOpponents, noOfStars, noOfSpecialAttacks;
	/// <summary>
	/// Contest end time taken from ContestManager. It is also saved as a string under
	/// ContestDateTime, and initContest and enableContest check whether that key holds a value.
	/// </summary>
	public DateTime contestDateTime;
	/// <summary>
	/// Remaining contest time. Update, initContest and updateGoals recompute it, and the expiry
	/// test in Update reads whatever value was computed last.
	/// </summary>
	private TimeSpan currentTimeDiff;
	public bool contestEnabled;
	/// <summary>
	/// Set by PopContestActivationScreen and cleared on expiry or when the over screen shows. It
	/// gates both the expiry test and showContestActivationScreen.
	/// </summary>
	public bool m_isContestExist;
	/// <summary>
	/// Static hook called with true after a full reset, after ResetUI and at the end of every
	/// calculateGoals, including when no level goal was found.
	/// </summary>
	public static Action<bool> mResetCompleteCallback = null;
	public GameObject rewardCoinsObj,contestOverObj;
	/// <summary>
	/// Part of the target opponent count that is added on top of the opponent total. The level goal
	/// replaces this value.
	/// </summary>
	float OpponentPercentileFactor = 0.5f;
	/// <summary>
	/// contestRewardCoins is replaced by ContestManager's reward count in initContest, and
	/// claimReward adds it to the player's coins.
	/// </summary>
	int SpecialAttackMultiplicationFactor = 1, contestRewardCoins = 1000, contestSpecialReward=1;
	float contestDuration = 1;
	/// <summary>
	/// Level numbers that make up the contest, starting one above the chosen start level. They are
	/// saved under PlayerLevelRange0, PlayerLevelRange1 and so on.
	/// </summary>
	private int[] levelRange;
	/// <summary>
	/// Offset added to every level in the range. In this class it is only ever set back to 0.
	/// </summary>
	int LevelAdditionFactor = 0;
	
	void Start () {
		// Looks up the tagged object whose GameParamsScript supplies the round counts used in
		// calculateGoals.
		gameparamsObj = GameObject.FindGameObjectWithTag("gameparams");
		// Clears the countdown text until Update writes the first remaining-time string.
		contestActivatedObj.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = "";
		LeanTween.scale(contestActivatedObj.gameObject, new Vector3(1.0125f, 1.0125f, 1.0125f), 1f).setLoopPingPong().setEase(LeanTweenType.easeOutBounce);
		// Activates the four panels once at start. After this the show and hide methods only move
		// them; a hidden panel sits at local x 4825.
		contestActivatedObj.gameObject.SetActive(true);
		contestRegistrationObj.gameObject.SetActive(true);
		contestGoalsObj.gameObject.SetActive(true);
		contestCompleteObj.gameObject.SetActive(true);
	}
	#region functions
	

	public void resetContests()
	{
		DebugUtility.Log("@@@@@@@@@@@@ Reset");
		// Only panels that are currently active are hidden here. The activation panel is hidden
		// again unconditionally further down.
		if(contestActivatedObj.activeSelf)
		{
			hideContestActivationScreen();
		}
		
		if(contestGoalsObj.activeSelf)
		{
			hideContestGoalsScreen();
		}
		
		if(contestRegistrationObj.activeSelf)
		{
			hideContestRegistrationScreen();
		}
		
		if(contestCompleteObj.activeSelf)
		{
			hideContestCompleteScreen();
		}
		
		contestEnabled = false;

		ObscuredPrefs.SetInt("goalsCompleted", 0);
		// -1 tells calculateGoals to pick a fresh start level the next time goals are computed.
		ObscuredPrefs.SetInt("contestLevel", -1);
		ObscuredPrefs.SetInt("ContestActivated", 0);
		ObscuredPrefs.SetInt("ContestCompleted", 0);
		// With ContestDateTime gone, the next enableContest takes its else branch. That branch
		// restamps the end time and, because ContestActivated is now 0, records a new start time
		// and joins the leaderboard.
		ObscuredPrefs.DeleteKey("ContestDateTime");
		ObscuredPrefs.DeleteKey("PlayerTotalContestLevels");
		ObscuredPrefs.SetInt("contestLevels", 0);
		ObscuredPrefs.SetInt("contestOpponents", 0);
		ObscuredPrefs.SetInt("contestStars", 0);
		ObscuredPrefs.SetInt("contestSpecialAttacks", 0);
		// Deletes range keys 0 through 24, so up to 25 stored range levels are cleared.
		for(int i = 0; i < 25; i++)
		{
			if(ObscuredPrefs.HasKey("PlayerLevelRange"+i))
			{
				ObscuredPrefs.DeleteKey("PlayerLevelRange"+i); //Arrangement for level grouping
			}
		}
		// Clears the per-level attempted and star counters for every game level.
		for(int i = 0; i < GameConstants.kMaxGameLevels; i++)
		{
			ObscuredPrefs.SetInt("contestLevels"+i, 0); //Attempted
			ObscuredPrefs.SetInt("contestLevelsStars"+i, 0); // Stars
		}
		contestEnabled=false;
		hideContestActivationScreen();
		
		if(mResetCompleteCallback!=null)
		{
			mResetCompleteCallback(true);
		}
		// Removing these once-only markers lets updateGoals send each goal-completed analytics
		// event again in the next contest.
		ObscuredPrefs.DeleteKey("ContestLevelsGoal_1");
		ObscuredPrefs.DeleteKey("ContestLevelsGoal_2");
		ObscuredPrefs.DeleteKey("ContestLevelsGoal_3");
		ObscuredPrefs.DeleteKey("ContestLevelsGoal_4");
	}

	/// <summary>
	/// Lighter reset used after a reward is claimed. It clears the level range keys and the
	/// per-level counters but keeps the totals, progress counters and contest flags.
	/// </summary>
	void ResetUI()
	{
		for(int i = 0; i < 25; i++)
		{
			if(ObscuredPrefs.HasKey("PlayerLevelRange"+i))
			{
				ObscuredPrefs.DeleteKey("PlayerLevelRange"+i); //Arrangement for level grouping
			}
		}
		for(int i = 0; i < GameConstants.kMaxGameLevels; i++)
		{
			ObscuredPrefs.SetInt("contestLevels"+i, 0); //Attempted
			ObscuredPrefs.SetInt("contestLevelsStars"+i, 0); // Stars
		}
		if(mResetCompleteCallback!=null)
		{
			mResetCompleteCallback(true);
		}
	}

	public void enableContest()
	{
		menuObj = GameObject.FindGameObjectWithTag("menuObj");
		// Gives the registration script the menu object, which is also the object the hide and
		// show methods notify.
		m_playerRegScript.mainObj = menuObj;
		
		contestEnabled = true;
		
		// Both branches fetch and store the same end time. Only a first-time entry, with no stored
		// date, can also register the start time and leaderboard entry and set the activated and
		// not-completed flags.
		if(ObscuredPrefs.GetString("ContestDateTime").Length > 0)
		{
			contestDateTime = AutoSingletonManager<ContestManager>.Instance.getContestEndTime();
			ObscuredPrefs.SetString("ContestDateTime", contestDateTime.ToString());
		}
		else
		{   
			DebugUtility.Log("resetting in enable contests");
			contestDateTime = AutoSingletonManager<ContestManager>.Instance.getContestEndTime();
			ObscuredPrefs.SetString("ContestDateTime", contestDateTime.ToString());
			// Joining the leaderboard happens only while the contest is not yet marked activated,
			// so repeated calls do not add the user twice through this path.
			if(!ObscuredPrefs.HasKey("ContestActivated") || ObscuredPrefs.GetInt("ContestActivated") == 0)
			{
                AutoSingletonManager<ContestManager>.Instance.setContestStartTime();
				AutoSingletonManager<ContestManager>.Instance.AddUserToContestLeaderBoard();
			}
			ObscuredPrefs.SetInt("ContestActivated", 1);
			ObscuredPrefs.SetInt("ContestCompleted", 0);
		}
		// Arms the contest-over screen for expiry. claimReward and handleOnContestClosed clear it.
		ObscuredPrefs.SetInt("showContestOverScreen",1);
		initContest();
	}
	
	void initContest()
	{
		// enableContest always stores ContestDateTime before calling this, so the body runs on
		// that path.
		if(ObscuredPrefs.GetString("ContestDateTime").Length > 0)
		{
			DebugUtility.Log("calculateGoals");
			
			// Reads the total saved by an earlier calculateGoals. The call below replaces it
			// whenever a level goal exists.
			noOfContestLevels = ObscuredPrefs.GetInt("PlayerTotalContestLevels");
			
			currentTimeDiff = contestDateTime - DateTime.UtcNow;
			
			contestRewardCoins = AutoSingletonManager<ContestManager>.Instance.getContestRewardCount();
			
			// Must run before the text updates below, because those read the PlayerTotal keys that
			// calculateGoals writes.
			calculateGoals();
			
			rewardCoinsObj.SetActive(true);
			contestGoalsObj.transform.GetChild(9).transform.GetChild(1).GetComponent<Text>().text = "" + contestRewardCoins;

			// Under child 8 / child 0 of the goals panel there are four goal rows in this order:
			// levels, opponents, stars and special attacks. In each row child 1 is the label,
			// child 3 the fill image, child 4 the count text and child 5 the object shown once the
			// goal is met.
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = "Play and Complete " + ObscuredPrefs.GetInt("PlayerTotalContestLevels") + " Contest Levels.";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = "Knockout " + ObscuredPrefs.GetInt("PlayerTotalContestOpponents") + " opponents in Contest Levels.";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = "Collect " + ObscuredPrefs.GetInt("PlayerTotalContestStars") + " Stars in Contest Levels.";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = "Use " + ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks") + " Special Attacks in Contest Levels.";

			// Progress here comes straight from prefs. For example, 3 of 10 levels gives the text
			// "3/10" and a fill of 0.3; reaching the target hides the count, shows child 5 and
			// sets the fill to 1.
			if(ObscuredPrefs.GetInt("contestLevels") < ObscuredPrefs.GetInt("PlayerTotalContestLevels"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(4).GetComponent<Text>().text = "" + ObscuredPrefs.GetInt("contestLevels") + "/" + ObscuredPrefs.GetInt("PlayerTotalContestLevels");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)ObscuredPrefs.GetInt("contestLevels") / ObscuredPrefs.GetInt("PlayerTotalContestLevels");;
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
			}
			if(ObscuredPrefs.GetInt("contestOpponents") < ObscuredPrefs.GetInt("PlayerTotalContestOpponents"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(4).GetComponent<Text>().text = "" + ObscuredPrefs.GetInt("contestOpponents") + "/" + ObscuredPrefs.GetInt("PlayerTotalContestOpponents");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)ObscuredPrefs.GetInt("contestOpponents") / ObscuredPrefs.GetInt("PlayerTotalContestOpponents");
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
			}
			if(ObscuredPrefs.GetInt("contestStars") < ObscuredPrefs.GetInt("PlayerTotalContestStars"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(4).GetComponent<Text>().text = "" + ObscuredPrefs.GetInt("contestStars") + "/" + ObscuredPrefs.GetInt("PlayerTotalContestStars");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)ObscuredPrefs.GetInt("contestStars") / ObscuredPrefs.GetInt("PlayerTotalContestStars");;
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
			}
			if(ObscuredPrefs.GetInt("contestSpecialAttacks") < ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(4).GetComponent<Text>().text = "" + ObscuredPrefs.GetInt("contestSpecialAttacks") + "/" + ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)ObscuredPrefs.GetInt("contestSpecialAttacks") / ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks");;
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
			}
			// Child 10 holds the countdown and is shown while goals are open. completeGoals swaps
			// it for child 11.
			contestGoalsObj.transform.GetChild(10).gameObject.SetActive(true);
			contestGoalsObj.transform.GetChild(11).gameObject.SetActive(false);
			
			// The title, description, reward text and completion text go into text children 4 to 7
			// of the goals panel.
			contestGoalsObj.transform.GetChild(4).GetComponent<Text>().text = AutoSingletonManager<ContestManager>.Instance.getContestTitle();  
			contestGoalsObj.transform.GetChild(5).GetComponent<Text>().text = AutoSingletonManager<ContestManager>.Instance.getContestDescription();
			contestGoalsObj.transform.GetChild(6).GetComponent<Text>().text = AutoSingletonManager<ContestManager>.Instance.getContestRewardText();
			contestGoalsObj.transform.GetChild(7).GetComponent<Text>().text = AutoSingletonManager<ContestManager>.Instance.getContestCompleteDescription();
		}
	}

	void calculateGoals()
	{
		gameparamsObj = GameObject.FindGameObjectWithTag("gameparams");
		int level = 0;
		// -1 is both the GetInt default and the reset value. In that case the start level is taken
		// from lastunlockedlevel, with 0 raised to 1, and stored so the range stays fixed for the
		// whole contest.
		if(ObscuredPrefs.GetInt("contestLevel", -1) == -1)
		{
			level = ObscuredPrefs.GetInt("lastunlockedlevel");
			if(level == 0)
			{
				level = 1;
			}
			ObscuredPrefs.SetInt("contestLevel", level);
		}
		else
		{
			level = ObscuredPrefs.GetInt("contestLevel");
		}
		
		ContestLevelGoal levelGoal = AutoSingletonManager<ContestManager>.Instance.getLevelGoalsForLevel(level);
		// With no level goal, no targets or range keys are written and the previous values remain.
		if(levelGoal!=null)
		{
			OpponentPercentileFactor = levelGoal.opponentPercentileFactor;
			noOfContestLevels = levelGoal.levelAdditionFactor;
			SpecialAttackMultiplicationFactor = levelGoal.splAtckMultiplicationFactor ;
			int levelStars = levelGoal.levelStars;
			ObscuredPrefs.SetInt("PlayerTotalContestLevels", noOfContestLevels);
			ObscuredPrefs.SetInt("PlayerTotalContestStars", levelStars);
			// Keeps the range inside the game. If kMaxGameLevels were 100, a start level of 95
			// with 10 levels gives 105 >= 100, so the start becomes 90 and the range becomes 91 to
			// 100.
			if(level + noOfContestLevels + LevelAdditionFactor >= GameConstants.kMaxGameLevels)
			{
				level = GameConstants.kMaxGameLevels - noOfContestLevels;
			}
			// If the sum is still out of bounds after the clamp, the offset is dropped.
			if((level + noOfContestLevels + LevelAdditionFactor < 0) || (level + noOfContestLevels + LevelAdditionFactor >= GameConstants.kMaxGameLevels))
			{
				LevelAdditionFactor = 0;
			}
			levelRange = new int[noOfContestLevels];
			// For example, a start level of 12 with 5 levels and offset 0 gives levelRange 13, 14,
			// 15, 16, 17.
			for(int i=0; i<noOfContestLevels;i++)
			{
				levelRange[i] = level+(i+1) + LevelAdditionFactor;
			}
			int totalLevelOpponents = 0;
			for(int i =0; i<levelRange.Length;i++)
			{
				// The opponent total is the sum of rounds over the range. getROUNDCOUNT is passed
				// each level number minus one.
				totalLevelOpponents += gameparamsObj.GetComponent<GameParamsScript>().getROUNDCOUNT(levelRange[i]-1);
			}
			// For example, 20 rounds with a factor of 0.5 adds 10, giving a target of 30 after the
			// int cast truncates. The special-attack target is 20 times the multiplication factor.
			float opponentsPercentile = OpponentPercentileFactor * totalLevelOpponents;
			ObscuredPrefs.SetInt("PlayerTotalContestOpponents", totalLevelOpponents+(int)opponentsPercentile);
			ObscuredPrefs.SetInt("PlayerTotalContestSpecialAttacks", totalLevelOpponents * SpecialAttackMultiplicationFactor);
			for(int i=0; i<noOfContestLevels;i++)
			{
				ObscuredPrefs.SetInt("PlayerLevelRange"+i, levelRange[i]); //Arrangement for level grouping
			}
		}
		if(mResetCompleteCallback!=null)
		{
			mResetCompleteCallback(true);
		}
	}

	/// <summary>
	/// Called every frame from Update while contestEnabled is set. It changes the UI only while the
	/// goals panel is active, and it compares the cached counters rather than the prefs.
	/// </summary>
	void updateGoals()
	{
		currentTimeDiff = AutoSingletonManager<ContestManager>.Instance.getContestEndTime() - DateTime.UtcNow;
		
		if(contestGoalsObj.activeSelf)
		{
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = "Play and Complete " + ObscuredPrefs.GetInt("PlayerTotalContestLevels") + " Contest Levels.";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(1).GetComponent<Text>().text = "Knockout " + ObscuredPrefs.GetInt("PlayerTotalContestOpponents") + " opponents in Contest Levels";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = "Collect " + ObscuredPrefs.GetInt("PlayerTotalContestStars") + " Stars in Contest Levels.";
			contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = "Use " + ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks") + " Special Attacks in Contest Levels.";
			if(contestLevels < ObscuredPrefs.GetInt("PlayerTotalContestLevels"))
			{
				// Each branch turns child 4 and child 5 on or off in both directions, so a row
				// goes back to showing counts if its target rises above the cached progress.
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(4).GetComponent<Text>().text = "" + contestLevels + "/" + ObscuredPrefs.GetInt("PlayerTotalContestLevels");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)contestLevels / ObscuredPrefs.GetInt("PlayerTotalContestLevels");;
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(false);
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(0).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
				// The ContestLevelsGoal_N key marks that this goal's analytics event was already
				// sent, so it fires once per contest until resetContests deletes the key.
				if(!ObscuredPrefs.HasKey("ContestLevelsGoal_1"))
				{
					ObscuredPrefs.SetInt("ContestLevelsGoal_1", 100);
					Dictionary<string,object> contestDetails =  new Dictionary<string, object>();
					contestDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Contest Level Goal Completed");
					Apsalar.SendEvent(contestDetails,"GD - Sultan Contest");
				}
			}
			if(noOfOpponents < ObscuredPrefs.GetInt("PlayerTotalContestOpponents"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(4).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(4).GetComponent<Text>().text = "" + noOfOpponents + "/" + ObscuredPrefs.GetInt("PlayerTotalContestOpponents");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)noOfOpponents / ObscuredPrefs.GetInt("PlayerTotalContestOpponents");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(false);
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(1).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
				if(!ObscuredPrefs.HasKey("ContestLevelsGoal_2"))
				{
					ObscuredPrefs.SetInt("ContestLevelsGoal_2", 100);
					Dictionary<string,object> contestDetails =  new Dictionary<string, object>();
					contestDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Defeat Goal Completed");
					Apsalar.SendEvent(contestDetails,"GD - Sultan Contest");
				}
			}
			if(noOfStars < ObscuredPrefs.GetInt("PlayerTotalContestStars"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(4).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(4).GetComponent<Text>().text = "" + noOfStars + "/" + ObscuredPrefs.GetInt("PlayerTotalContestStars");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)noOfStars / ObscuredPrefs.GetInt("PlayerTotalContestStars");;
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(5).gameObject.SetActive(false);
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(2).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
				if(!ObscuredPrefs.HasKey("ContestLevelsGoal_3"))
				{
					ObscuredPrefs.SetInt("ContestLevelsGoal_3", 100);
					Dictionary<string,object> contestDetails =  new Dictionary<string, object>();
					contestDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Star Collect Goal Completed");
					Apsalar.SendEvent(contestDetails,"GD - Sultan Contest");
				}
			}
			if(noOfSpecialAttacks < ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks"))
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(4).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(4).GetComponent<Text>().text = "" + noOfSpecialAttacks + "/" + ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(3).GetComponent<Image>().fillAmount = (float)noOfSpecialAttacks / ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks");
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(5).gameObject.SetActive(false);
			}
			else
			{
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(4).gameObject.SetActive(false);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(5).gameObject.SetActive(true);
				contestGoalsObj.transform.GetChild(8).transform.GetChild(0).transform.GetChild(3).transform.GetChild(3).GetComponent<Image>().fillAmount = 1;
				if(!ObscuredPrefs.HasKey("ContestLevelsGoal_4"))
				{
					ObscuredPrefs.SetInt("ContestLevelsGoal_4", 100);
					Dictionary<string,object> contestDetails =  new Dictionary<string, object>();
					contestDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Special Attack Goal Completed");
					Apsalar.SendEvent(contestDetails,"GD - Sultan Contest");
				}
			}
		}
	}

	/// <summary>
	/// Runs only when the goals panel's show tween completes. It refreshes the cached counters and
	/// completes the goals only when all four counters reach their totals.
	/// </summary>
	void updateGoalProgress()
	{
		contestLevels = ObscuredPrefs.GetInt("contestLevels");
		noOfOpponents = ObscuredPrefs.GetInt("contestOpponents");
		noOfStars = ObscuredPrefs.GetInt("contestStars");
		noOfSpecialAttacks = ObscuredPrefs.GetInt("contestSpecialAttacks");
		
		if((ObscuredPrefs.GetInt("contestLevels") >= ObscuredPrefs.GetInt("PlayerTotalContestLevels")) && (ObscuredPrefs.GetInt("contestOpponents") >= ObscuredPrefs.GetInt("PlayerTotalContestOpponents")) && (ObscuredPrefs.GetInt("contestStars") >= ObscuredPrefs.GetInt("PlayerTotalContestStars")) && (ObscuredPrefs.GetInt("contestSpecialAttacks") >= ObscuredPrefs.GetInt("PlayerTotalContestSpecialAttacks"))) 
		{
			completeGoals();
		}
	}

	/// <summary>
	/// Has an effect only while the goals panel is active. goalsCompleted = 1 makes
	/// PopContestActivationScreen open the goals panel directly and stops
	/// showContestActivationScreen from showing the activation panel.
	/// </summary>
	void completeGoals()
	{
		if(contestGoalsObj.activeSelf)
		{
			contestGoalsObj.transform.GetChild(10).gameObject.SetActive(false);
			contestGoalsObj.transform.GetChild(11).gameObject.SetActive(true);
			rewardCoinsObj.SetActive(false);
			ObscuredPrefs.SetInt("goalsCompleted", 1);
		}
	}

	public void shareReward()
	{
		bool isInternetExist=false;
		// Only the NotReachable state counts as offline; any other reachability value goes ahead
		// with the post.
		if(Application.internetReachability == NetworkReachability.NotReachable) 
		{
			isInternetExist=false;
		}
		else
		{
			isInternetExist=true;
		}
		if(!isInternetExist)
		{
			triggerNoInternet();
		}
		else
		{
			maingamescript.postFB();
		}
		
	}

	void triggerNoInternet()
	{
		// Slides the no-internet panel to x 0. handleInternet moves it back to 4825, the same hide
		// position the contest panels use.
		LeanTween.moveLocalX(nointernetObj, 0f, 0.3f).setEase(LeanTweenType.easeInQuad);
	}
	public void handleInternet()
	{
		LeanTween.moveLocalX(nointernetObj, 4825f, 0.3f).setEase(LeanTweenType.easeInQuad);
	}

	public void claimReward()
	{
		bool isInternetExist=false;
		if(Application.internetReachability == NetworkReachability.NotReachable) 
		{
			isInternetExist=false;
		}
		else
		{
			isInternetExist=true;
		}
		if(!isInternetExist)
		{
			triggerNoInternet();
		}
		else if(ObscuredPrefs.GetInt("ContestCompleted") == 0)
		{
			maingamescript.updateMenu = true;
			maingamescript.setTotalCoins(maingamescript.getTotalCoins() + contestRewardCoins);
			Dictionary<string,object> productDetails =  new Dictionary<string, object>();
			// The level number is padded to three digits, so currlevel 7 becomes Level_007.
			string levelname = "Level_"+ObscuredPrefs.GetInt("currlevel").ToString("D3");
			productDetails.Add("contest_complete_"+contestRewardCoins, levelname);
			Apsalar.SendEvent(productDetails,"GD - Coin - Sources");
			// The dictionary is cleared between sends so each analytics event carries a single
			// entry.
			productDetails.Clear();

			productDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Claimed Reward");
			Apsalar.SendEvent(productDetails,"GD - Sultan Contest");

			productDetails.Clear();
			productDetails.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),AutoSingletonManager<ContestManager>.Instance.totalTimeSpendOnContestInMinutes());
			Apsalar.SendEvent(productDetails,"GD - Sultan Contest - Time Taken");

			hideContestGoalsScreen();
			showContestCompleteScreen();
			ObscuredPrefs.SetInt("ContestCompleted", 1);
			hideContestRegistrationScreen();
			// Turning off the over-screen flag stops expiry from showing the contest-over panel
			// after a claimed reward. Resetting goalsCompleted stops PopContestActivationScreen
			// from reopening the goals panel.
			ObscuredPrefs.SetInt("showContestOverScreen",0);
			ObscuredPrefs.SetInt("goalsCompleted", 0);
			AutoSingletonManager<ContestManager>.Instance.AddInWinnersList();
			ResetUI();
		}
	}

	#endregion

	#region Update
	void Update () {
		if(contestActivatedObj.activeSelf)
		{
			// Remaining time is recomputed only while the activation panel is active, but the
			// expiry test below uses the value whenever it runs.
			currentTimeDiff = AutoSingletonManager<ContestManager>.Instance.getContestEndTime() - DateTime.UtcNow;
			if(currentTimeDiff.TotalSeconds >= 0)
			{
				string time = "";
				// More than 24 hours shows days and hours, for example 50.5 hours shows "2d 2h".
				// More than 60 minutes shows hours and minutes, for example 90 minutes shows "1h
				// 30m". Otherwise minutes and seconds are shown.
				if(currentTimeDiff.TotalHours > 24)
				{
					time = ""+((int)currentTimeDiff.TotalDays)+"d "+currentTimeDiff.Hours +"h";
				}
				else if(currentTimeDiff.TotalMinutes > 60)
				{
					time = ""+((int)currentTimeDiff.TotalHours)+"h "+currentTimeDiff.Minutes +"m";
				}
				else
				{
					time = ""+((int)currentTimeDiff.TotalMinutes)+"m "+currentTimeDiff.Seconds + "s";
				}
				
				contestActivatedObj.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = "" + time;
				contestGoalsObj.transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = "" + time;
				contestGoalsObj.transform.GetChild(10).transform.GetChild(0).GetComponent<Text>().text = "" + time;
			}
		}
		// On expiry outside mainScene the contest is wiped and the over panel is shown. The early
		// return skips the goal refresh and the Escape handling for that frame.
		if(m_isContestExist && currentTimeDiff.TotalSeconds <=0 && Application.loadedLevelName!="mainScene")
		{
			resetContests();
			m_isContestExist = false;
			hideContestActivationScreen();
			showContestOverScreen();
			return;
		}
		
		if(contestEnabled)
		{
			updateGoals();
		}
		if(Application.loadedLevelName!="mainScene")
		{
			// Outside mainScene, Escape re-offers the activation panel subject to its own checks,
			// closes the no-internet panel and hides any contest panel that is active.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				showContestActivationScreen();
				handleInternet();
				if(contestGoalsObj.activeSelf)
				{
					hideContestGoalsScreen();
				}
				
				if(contestRegistrationObj.activeSelf)
				{
					hideContestRegistrationScreen();
				}
				
				if(contestCompleteObj.activeSelf)
				{
					hideContestCompleteScreen();
				}
				if(contestOverObj.activeSelf)
				{
					hideContestOverScreen();
				}
			}
		}
	}
	#endregion

	#region Screens

	/// <summary>
	/// Routing by saved flags: activated and not completed leads to registration if the player is
	/// unregistered, otherwise to the goals panel. Completed leads to the complete panel. Neither
	/// activated nor registered leads to registration. Anything else, for example registered but
	/// not activated, enables the contest and shows the goals panel.
	/// </summary>
	public void handleActivation()
	{
		Dictionary<string,object> productDetails =  new Dictionary<string, object>();
		productDetails.Add("Button_Tap","Contest");
		Apsalar.SendEvent(productDetails,"Button Taps");
		
		if(ObscuredPrefs.GetInt("ContestActivated", 0) == 1 && ObscuredPrefs.GetInt("ContestCompleted", 0) == 0)
		{
			if(ObscuredPrefs.GetInt("ContestRegistered")==0)
			{
				hideContestActivationScreen();
				m_playerRegScript.HandelRegistrationEvent();
			}
			else
			{
				hideContestActivationScreen();
				enableContest();
				showContestGoalsScreen();
			}
		}
		else if(ObscuredPrefs.GetInt("ContestCompleted", 0) == 1)
		{
			hideContestActivationScreen();
			showContestCompleteScreen();
		}
		else if(ObscuredPrefs.GetInt("ContestActivated", 0) == 0 && ObscuredPrefs.GetInt("ContestRegistered", 0) == 0)
		{
			hideContestActivationScreen();
			m_playerRegScript.HandelRegistrationEvent();
		}
		else
		{
			enableContest();
			showContestGoalsScreen();
		}
	}

	/// <summary>
	/// Requires a reachable network. ContestRegistered is set after enableContest, and from then on
	/// handleActivation routes this player to the goals panel instead of registration.
	/// </summary>
	public void contestRegistrationComplete()
	{
		bool isInternetExist=false;
		if(Application.internetReachability == NetworkReachability.NotReachable) 
		{
			isInternetExist=false;
		}
		else
		{
			isInternetExist=true;
		}
		if(!isInternetExist)
		{
			triggerNoInternet();
		}
		else
		{
			DebugUtility.Log("Contest Registration Complete");
			maingamescript.updateContest = true;
			enableContest();
			showContestGoalsScreen();
			ObscuredPrefs.SetInt("ContestRegistered", 1);
		}
	}

	public void hideContestActivationScreen()
	{
		// Slides away in 0.1 s, faster than the other panels, and does not notify the menu.
		LeanTween.moveLocal(contestActivatedObj, new Vector3(4825, 0, 0), 0.1f).setEase(LeanTweenType.easeInQuad);
	}
	/// <summary>
	/// Does nothing in mainScene. If goals are already complete it opens the goals panel directly;
	/// otherwise, while the contest is not completed, it marks the contest as existing, which arms
	/// the expiry test in Update, and slides the activation panel in.
	/// </summary>
	public void PopContestActivationScreen()
	{
		if(Application.loadedLevelName == "mainScene")
		{
			return;
		}
		if(ObscuredPrefs.GetInt("goalsCompleted") ==1)
		{
			hideContestActivationScreen();
			enableContest();
			showContestGoalsScreen();
		}
		else if(ObscuredPrefs.GetInt("ContestCompleted", 0) == 0)
		{
			
			m_isContestExist = true;		
			if(Application.loadedLevelName!="mainScene")
			{
				LeanTween.moveLocal(contestActivatedObj, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
			}
		}
	}

	/// <summary>
	/// Shows the activation panel only for an existing, uncompleted contest outside mainScene whose
	/// goals are not yet complete.
	/// </summary>
	public void showContestActivationScreen()
	{
		if(m_isContestExist)
		{
			if(ObscuredPrefs.GetInt("ContestCompleted", 0) == 0)
			{
				if(Application.loadedLevelName!="mainScene" && ObscuredPrefs.GetInt("goalsCompleted") == 0)
				{
					LeanTween.moveLocal(contestActivatedObj, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
				}
			}
		}
	}

	/// <summary>
	/// Every hide method moves its panel to x 4825 and, if enableContest has found the menu object,
	/// calls the menu's handleBackForContest. Every show method calls hideForContest and sets
	/// contestScreen to 1.
	/// </summary>
	public void hideContestRegistrationScreen()
	{
		LeanTween.moveLocal(contestRegistrationObj, new Vector3(4825, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().handleBackForContest();
		}
	}

	public void showContestRegistrationScreen()
	{
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().hideForContest();
		}
		maingamescript.contestScreen = 1;
		hideContestActivationScreen();
		LeanTween.moveLocal(contestRegistrationObj, new Vector3(960, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}

	public void hideContestGoalsScreen()
	{
		LeanTween.moveLocal(contestGoalsObj, new Vector3(4825, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().handleBackForContest();
		}
	}

	public void showContestGoalsScreen()
	{
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().hideForContest();
		}
		maingamescript.contestScreen = 1;
		hideContestActivationScreen();
		// Progress is loaded only after the slide finishes. Until then, updateGoals shows the
		// previously cached counters.
		LeanTween.moveLocal(contestGoalsObj, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>
		{
			updateGoalProgress();
		});
	}

	public void hideContestCompleteScreen()
	{
		LeanTween.moveLocal(contestCompleteObj, new Vector3(4825, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().handleBackForContest();
		}
	}

	public void showContestCompleteScreen()
	{
		if(Application.loadedLevelName == "mainScene")
		{
			return;
		}
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().hideForContest();
		}
		maingamescript.contestScreen = 1;
		LeanTween.moveLocal(contestCompleteObj, new Vector3(960, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideContestOverScreen()
	{
		LeanTween.moveLocal(contestOverObj, new Vector3(4825, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
		if(menuObj!=null)
		{
			menuObj.GetComponent<menuScript>().handleBackForContest();
		}
	}
	
	/// <summary>
	/// The panel appears only when showContestOverScreen is 1. In that case it also clears
	/// m_isContestExist and runs a full resetContests. The activation panel is hidden either way.
	/// </summary>
	public void showContestOverScreen()
	{
		bool isShow = false;
		if(Application.loadedLevelName == "mainScene")
		{
			return;
		}
		if(ObscuredPrefs.HasKey("showContestOverScreen"))
		{
			if(ObscuredPrefs.GetInt("showContestOverScreen") == 1)
			{
				isShow = true;
			}
		}
		if(isShow)
		{
			if(menuObj!=null)
			{
				menuObj.GetComponent<menuScript>().hideForContest();
			}
			maingamescript.contestScreen = 1;
			m_isContestExist = false;
			resetContests();
			LeanTween.moveLocal(contestOverObj, new Vector3(960, 0, 0), 0.5f).setEase(LeanTweenType.easeInQuad);
		}
		hideContestActivationScreen();
	}
	
	/// <summary>
	/// Clearing the flag keeps the over panel from appearing again after the player closes it.
	/// </summary>
	public void handleOnContestClosed()
	{
		ObscuredPrefs.SetInt("showContestOverScreen",0);
		hideContestOverScreen();
	}

	/// <summary>
	/// Both Back methods hide their panel and then re-offer the activation panel, which shows only
	/// if showContestActivationScreen's conditions hold.
	/// </summary>
	public void BackGoalsScreen()
	{
		hideContestGoalsScreen();
		showContestActivationScreen();
	}

	public void BackRegistrationScreen()
	{
		hideContestRegistrationScreen();
		showContestActivationScreen();
	}

	#endregion
	
}
