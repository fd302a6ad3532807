/*
 * Tracks 32 numbered achievements whose earned, shown and claimed states live in ObscuredPrefs
 * under keys ACHV<n>, ACHVSHOWN<n> and ACHV_CLAIM<n>, and drives a timed unlock popup and a panel
 * of achievement rows. On Start, the map and upgrade checks set earned flags from saved counters,
 * checkAchievements announces earned but unannounced ones through triggerAchv, and then each panel
 * row is drawn as claimed, claimable or in progress. triggerAchv marks an achievement shown,
 * reports it to analytics and to maingamescript, and arms a three-second timer that Update uses to
 * hide the popup. Claiming through handleAchievementClaim pays the coin reward, and
 * removeDuplicateAchievements then keeps only the current tier of each chained group visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Achievements use a 1-based number n in prefs keys and in the switches below. Panel rows use n -
/// 1, and so do the calls into maingamescript. Every switch covers 1 through 32 and falls back to a
/// default for any other value.
/// </summary>
public class achievementScript : MonoBehaviour {

	/// <summary>
	/// Coin label that receives the new total after a claim. It may be left unassigned.
	/// </summary>
	public Text menuObjCoinsText;

	/// <summary>
	/// Popup canvas shown by triggerAchv and hidden again by Update. Every use checks it for null
	/// first.
	/// </summary>
	public Canvas can_achv;
	/// <summary>
	/// Popup label that receives the description from getAchievementName.
	/// </summary>
	public Text achvText;

	/// <summary>
	/// True while the popup is counting down. triggerAchv sets it and Update clears it after three
	/// seconds.
	/// </summary>
	private bool achvStatus;
	/// <summary>
	/// Seconds since the popup was last shown. Each trigger resets it to 0, so a newer achievement
	/// restarts the full three seconds.
	/// </summary>
	private float achvTimer;

	/// <summary>
	/// Parent with one row per achievement, where row i holds achievement i + 1. Code that indexes
	/// rows directly needs at least 32 rows, each with children 1 to 7 laid out as Start uses them.
	/// </summary>
	public GameObject achievementPanel;
	/// <summary>
	/// Object tagged mainobj that carries maingamescript. It is looked up again at the start of the
	/// map and upgrade checks and at the end of Start.
	/// </summary>
	public GameObject mainObj;
	/// <summary>
	/// Popup icons are indexed by the achievement number itself, not number minus one, so entry 0
	/// is never picked. An index at or past the array length keeps whatever sprite was there
	/// before.
	/// </summary>
	public Sprite[] achievementSprites;

	/// <summary>
	/// Order matters here. The map check runs first and assigns mainObj, so the triggerAchv calls
	/// made later by checkAchievements can reach maingamescript. All three checks finish before the
	/// rows are drawn, so flags they set this frame already show as claimable.
	/// </summary>
	void Start(){
		// The popup starts hidden, but a triggerAchv from the checks below may show it again
		// during this same Start.
		if(can_achv!=null){
			can_achv.gameObject.SetActive(false);
		}

		checkAchievementsForMap();
		checkAchievements();
		checkAchievementsForUpgrades();

		if (achievementPanel != null) {
			// Each row starts with its reward text and coin icon greyed out. One of the three
			// states below then decides which children are visible.
			for (int i = 0; i < achievementPanel.transform.childCount; i++) {
				achievementPanel.transform.GetChild(i).transform.GetChild(1).GetComponent<Text>().text = getAchievementTitle(i + 1);
				achievementPanel.transform.GetChild(i).transform.GetChild(2).GetComponent<Text>().text = getAchievementName(i+1);
				// The reward is shown as a bare number taken from getAchievementReward.
				achievementPanel.transform.GetChild(i).transform.GetChild(3).GetComponent<Text>().text = "" + getAchievementReward(i+1);
				achievementPanel.transform.GetChild(i).transform.GetChild(3).transform.GetChild(0).GetComponent<Image>().color = Color.grey;
				achievementPanel.transform.GetChild(i).transform.GetChild(3).GetComponent<Text>().color = Color.grey;

				// Claimed state: only child 6 is left visible, and the reward, button, progress
				// bar and percentage are hidden. The claim check comes first, so a claimed
				// achievement never shows as claimable again.
				if(ObscuredPrefs.GetInt("ACHV_CLAIM"+(i+1))==1){
					achievementPanel.transform.GetChild(i).transform.GetChild(3).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(4).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(5).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(6).gameObject.SetActive(true);
					achievementPanel.transform.GetChild(i).transform.GetChild(7).gameObject.SetActive(false);
				}
				else if(ObscuredPrefs.GetInt("ACHV"+(i+1))==1){
					achievementPanel.transform.GetChild(i).transform.GetChild(3).GetComponent<Text>().fontSize = 50;
					achievementPanel.transform.GetChild(i).transform.GetChild(3).transform.GetChild(0).GetComponent<Image>().color = Color.white;
					achievementPanel.transform.GetChild(i).transform.GetChild(3).GetComponent<Text>().color = Color.white;
					achievementPanel.transform.GetChild(i).transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().text = "CLAIM!";
					achievementPanel.transform.GetChild(i).transform.GetChild(4).transform.GetChild(0).GetComponent<Text>().fontSize = 35;
					achievementPanel.transform.GetChild(i).transform.GetChild(3).gameObject.SetActive(true);
					LeanTween.scale(achievementPanel.transform.GetChild(i).transform.GetChild(3).gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f).setLoopPingPong().setEase(LeanTweenType.easeInBounce);
					achievementPanel.transform.GetChild(i).transform.GetChild(4).gameObject.SetActive(true);
					achievementPanel.transform.GetChild(i).transform.GetChild(5).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(6).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(7).gameObject.SetActive(false);
				}
				else{
					achievementPanel.transform.GetChild(i).transform.GetChild(3).gameObject.SetActive(true);
					achievementPanel.transform.GetChild(i).transform.GetChild(4).gameObject.SetActive(false);
					achievementPanel.transform.GetChild(i).transform.GetChild(5).gameObject.SetActive(true);
					achievementPanel.transform.GetChild(i).transform.GetChild(5).transform.GetChild(0).GetComponent<Image>().fillAmount = getAchievementProgress(i+1);
					achievementPanel.transform.GetChild(i).transform.GetChild(7).gameObject.SetActive(true);
					achievementPanel.transform.GetChild(i).transform.GetChild(7).GetComponent<Text>().text = "" + (getAchievementProgress(i + 1) * 100).ToString("F0") + " %";
				}
			}
		}


		// Runs after the rows are filled and only switches whole rows on or off, never their
		// children. The per-row state set above therefore survives whichever tier ends up visible.
		if (achievementPanel != null) {
			removeDuplicateAchievements ();
		}

		// Reassigned after the checks, so later triggerAchv calls use the object present once
		// Start ends.
		mainObj = GameObject.FindGameObjectWithTag ("mainobj");

	}

	// Update is called once per frame
	void Update () {

		// Counts up only while a popup is showing. On the first frame where 3 seconds have
		// accumulated, the timer and flag reset and the canvas is hidden.
		if(achvStatus){
			if(achvTimer>=3){
				achvTimer = 0;
				achvStatus = false;

				if(can_achv!=null){
					can_achv.gameObject.SetActive(false);
				}
			}

			else{
				achvTimer = achvTimer + Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Announces achievement _index without setting its ACHV flag; callers set that flag beforehand
	/// or it is already stored. Writing ACHVSHOWN first is what stops every check method from
	/// announcing the same achievement again on a later call.
	/// </summary>
	void triggerAchv(int _index){
		ObscuredPrefs.SetInt ("ACHVSHOWN" + _index, 1);
		// Restarting the timer means several achievements triggered in one pass share one popup,
		// and the last one's text and icon stay on screen.
		achvStatus = true;
		achvTimer = 0;

		// The analytics parameter key is the achievement title and its value is the current level
		// padded to three digits, so level 7 sends "Level_007". Renaming a title therefore changes
		// the reported key.
		var parameters = new Dictionary<string, object>();
		var eventName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
		parameters.Add(getAchievementTitle(_index), eventName);
		Apsalar.SendEvent(parameters, "GD - Achievements");

		if(can_achv!=null){
		
			if(can_achv.gameObject!=null){
			
				if(achvText!=null){
					// Only the description is written; the title is not shown in the popup.
					achvText.text = getAchievementName(_index);
				}

				// Skips the icon for indexes past the array. Achievement 32 gets its own icon only
				// when the array has at least 33 entries.
				if(_index<achievementSprites.Length){
					can_achv.transform.GetChild (3).GetComponent<Image> ().sprite=achievementSprites[_index];
				}

				can_achv.gameObject.SetActive(true);
			}
		}

		// maingamescript receives the zero-based index. The call is skipped when no mainobj-tagged
		// object was found.
		if(mainObj!=null){

			mainObj.GetComponent<maingamescript>().unlockAchievement(_index - 1, true);

		}
	}

	/// <summary>
	/// Returns a completion fraction from 0 to 1 by dividing the saved counter behind an
	/// achievement by its target. It returns 1 once the target is met and for any index outside 1
	/// to 32. Start uses it for both the bar fill and the percentage text.
	/// </summary>
	float getAchievementProgress(int _index){
		switch (_index) {
		// Target 1 uses integer division, so a count of 0 returns 0.
		case 1:
			if (ObscuredPrefs.GetInt ("Wins") < 1) {				
				return (ObscuredPrefs.GetInt ("Wins") / 1);
			} else {
				return 1;
			}
		// Achievements 2 to 4 share SPL_ATK with targets 10, 50 and 500, so one counter advances
		// three bars at different rates; 25 attacks reads 1, 0.5 and 0.05.
		case 2:
			if (ObscuredPrefs.GetInt ("SPL_ATK") < 10) {				
				return (ObscuredPrefs.GetInt ("SPL_ATK") / 10f);
			} else {
				return 1;
			}
		case 3:
			if (ObscuredPrefs.GetInt ("SPL_ATK") < 50) {				
				return (ObscuredPrefs.GetInt ("SPL_ATK") / 50f);
			} else {
				return 1;
			}
		case 4:
			if (ObscuredPrefs.GetInt ("SPL_ATK") < 500) {				
				return (ObscuredPrefs.GetInt ("SPL_ATK") / 500f);
			} else {
				return 1;
			}
		// Achievements 5 to 7 share BLK_CNT with targets 10, 50 and 500.
		case 5:
			if (ObscuredPrefs.GetInt ("BLK_CNT") < 10) {				
				return (ObscuredPrefs.GetInt ("BLK_CNT") / 10f);
			} else {
				return 1;
			}
		case 6:
			if (ObscuredPrefs.GetInt ("BLK_CNT") < 50) {				
				return (ObscuredPrefs.GetInt ("BLK_CNT") / 50f);
			} else {
				return 1;
			}
		case 7:
			if (ObscuredPrefs.GetInt ("BLK_CNT") < 500) {				
				return (ObscuredPrefs.GetInt ("BLK_CNT") / 500f);
			} else {
				return 1;
			}
		// Wins is shared by achievement 1 (target 1), achievements 8 to 10 (3, 10, 20) and
		// achievements 26 to 28 (5, 50, 100).
		case 8:
			if (ObscuredPrefs.GetInt ("Wins") < 3) {				
				return (ObscuredPrefs.GetInt ("Wins") / 3f);
			} else {
				return 1;
			}
		case 9:
			if (ObscuredPrefs.GetInt ("Wins") < 10) {				
				return (ObscuredPrefs.GetInt ("Wins") / 10f);
			} else {
				return 1;
			}
		case 10:
			if (ObscuredPrefs.GetInt ("Wins") < 20) {				
				return (ObscuredPrefs.GetInt ("Wins") / 20f);
			} else {
				return 1;
			}
		// Achievements 11 to 13 read 3StarWins with targets 1, 5 and 10.
		case 11:
			if (ObscuredPrefs.GetInt ("3StarWins") < 1) {				
				return (ObscuredPrefs.GetInt ("3StarWins") / 1f);
			} else {
				return 1;
			}
		case 12:
			if (ObscuredPrefs.GetInt ("3StarWins") < 5) {				
				return (ObscuredPrefs.GetInt ("3StarWins") / 5f);
			} else {
				return 1;
			}
		case 13:
			if (ObscuredPrefs.GetInt ("3StarWins") < 10) {				
				return (ObscuredPrefs.GetInt ("3StarWins") / 10f);
			} else {
				return 1;
			}
		// Achievements 14 to 16 read FullHealthWins with targets 1, 10 and 30.
		case 14:
			if (ObscuredPrefs.GetInt ("FullHealthWins") < 1) {				
				return (ObscuredPrefs.GetInt ("FullHealthWins") / 1f);
			} else {
				return 1;
			}
		case 15:
			if (ObscuredPrefs.GetInt ("FullHealthWins") < 10) {				
				return (ObscuredPrefs.GetInt ("FullHealthWins") / 10f);
			} else {
				return 1;
			}
		case 16:
			if (ObscuredPrefs.GetInt ("FullHealthWins") < 30) {				
				return (ObscuredPrefs.GetInt ("FullHealthWins") / 30f);
			} else {
				return 1;
			}
		// UPGINDEX drives achievements 17 to 20 with targets 1, 5, 10 and 14. These are the same
		// thresholds checkAchievementsForUpgrades uses to earn them.
		case 17:
			if (ObscuredPrefs.GetInt ("UPGINDEX") < 1) {				
				return (ObscuredPrefs.GetInt ("UPGINDEX") / 1f);
			} else {
				return 1;
			}
		case 18:
			if (ObscuredPrefs.GetInt ("UPGINDEX") < 5) {				
				return (ObscuredPrefs.GetInt ("UPGINDEX") / 5f);
			} else {
				return 1;
			}
		case 19:
			if (ObscuredPrefs.GetInt ("UPGINDEX") < 10) {				
				return (ObscuredPrefs.GetInt ("UPGINDEX") / 10f);
			} else {
				return 1;
			}
		case 20:
			if (ObscuredPrefs.GetInt ("UPGINDEX") < 14) {				
				return (ObscuredPrefs.GetInt ("UPGINDEX") / 14f);
			} else {
				return 1;
			}
		// Level achievements subtract 1 from currlevel and divide by the target minus 1. So
		// currlevel 10 gives 9 / 9 = 1 and currlevel 5 gives 4 / 9 ≈ 0.44. Achievements 22 to 25
		// use 19, 29, 39 and 44, so each bar fills exactly when checkAchievementsForMap earns it
		// at currlevel 20, 30, 40 and 45.
		case 21:
			if (ObscuredPrefs.GetInt ("currlevel")-1 < 9) {				
				return ((ObscuredPrefs.GetInt ("currlevel")-1) / 9f);
			} else {
				return 1;
			}
		case 22:
			if (ObscuredPrefs.GetInt ("currlevel")-1 < 19) {				
				return ((ObscuredPrefs.GetInt ("currlevel")-1) / 19f);
			} else {
				return 1;
			}
		case 23:
			if (ObscuredPrefs.GetInt ("currlevel")-1 < 29) {				
				return ((ObscuredPrefs.GetInt ("currlevel")-1) / 29f);
			} else {
				return 1;
			}
		case 24:
			if (ObscuredPrefs.GetInt ("currlevel")-1 < 39) {				
				return ((ObscuredPrefs.GetInt ("currlevel")-1) / 39f);
			} else {
				return 1;
			}
		case 25:
			if (ObscuredPrefs.GetInt ("currlevel")-1 < 44) {				
				return ((ObscuredPrefs.GetInt ("currlevel")-1) / 44f);
			} else {
				return 1;
			}
		// Achievements 26 to 28 read the same Wins counter with targets 5, 50 and 100.
		case 26:
			if (ObscuredPrefs.GetInt ("Wins") < 5) {				
				return (ObscuredPrefs.GetInt ("Wins") / 5f);
			} else {
				return 1;
			}
		case 27:
			if (ObscuredPrefs.GetInt ("Wins") < 50) {				
				return (ObscuredPrefs.GetInt ("Wins") / 50f);
			} else {
				return 1;
			}
		case 28:
			if (ObscuredPrefs.GetInt ("Wins") < 100) {				
				return (ObscuredPrefs.GetInt ("Wins") / 100f);
			} else {
				return 1;
			}
		// Achievements 29 to 31 read WinsWithoutSpecial with targets 3, 10 and 20.
		case 29:
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") < 3) {				
				return (ObscuredPrefs.GetInt ("WinsWithoutSpecial") / 3f);
			} else {
				return 1;
			}
		case 30:
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") < 10) {				
				return (ObscuredPrefs.GetInt ("WinsWithoutSpecial") / 10f);
			} else {
				return 1;
			}
		case 31:
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") < 20) {				
				return (ObscuredPrefs.GetInt ("WinsWithoutSpecial") / 20f);
			} else {
				return 1;
			}
		// Counts levels whose starcomplete value is exactly 3 and divides by
		// GameConstants.kMaxGameLevels. The count cannot exceed the number of levels looped over,
		// so the result stays between 0 and 1; with 50 levels, 10 perfect ones give 0.2. No early
		// return at 1 is needed.
		case 32:
			int starCount = 0;
			for (int i = 1; i <= GameConstants.kMaxGameLevels; i++) {				
				if (ObscuredPrefs.GetInt ("starcomplete" + i)==3) {
					starCount++;
				}
			}
			return (starCount / (float)GameConstants.kMaxGameLevels);
		// Unknown indexes report full progress.
		default:
			return 1;

		}
	}

	/// <summary>
	/// Display titles for achievements 1 to 32, also used as the analytics parameter key in
	/// triggerAchv. Any other index gets a placeholder title.
	/// </summary>
	string getAchievementTitle(int _index){

		switch (_index) {
			case 1:
				return "Kushti Shuru";
			case 2:
				return "Kushti Master I";
			case 3:
				return "Kushti Master II";
			case 4:
				return "Kushti Master III";
			case 5:
				return "The Wall I";
			case 6:
				return "The Wall II";
			case 7:
				return "The Wall III";
			case 8:
				return "Undefeated I";
			case 9:
				return "Undefeated II";
			case 10:
				return "Undefeated III";
			case 11:
				return "Reaching for the Stars I";
			case 12:
				return "Reaching for the Stars II";
			case 13:
				return "Reaching for the Stars III";
			case 14:
				return "Unbeatable I";
			case 15:
				return "Unbeatable II";
			case 16:
				return "Unbeatable III";
			case 17:
				return "Bulking Up! I";
			case 18:
				return "Bulking Up! II";
			case 19:
				return "Bulking Up! III";
			case 20:
				return "Bulking Up! IV";
			case 21:
				return "King of the Akhada";
			case 22:
				return "King of the Octagon I";
			case 23:
				return "King of the Octagon II";
			case 24:
				return "King of the Octagon III";
			case 25:
				return "Pro Takedown Champion";
			case 26:
				return "Last Man Standing I";
			case 27:
				return "Last Man Standing II";
			case 28:
				return "Last Man Standing III";
			case 29:
				return "No Fancy Moves I";
			case 30:
				return "No Fancy Moves II";
			case 31:
				return "No Fancy Moves III";
			case 32:
				return "The Perfectionist";
			default:
				return "Achievement Title";

		}
	}

	/// <summary>
	/// Description text used both in the panel rows and in the popup label. Indexes outside 1 to 32
	/// fall through to a placeholder.
	/// </summary>
	string getAchievementName(int _index){

		if (_index == 1) {
			return "Win First Fight!";
		} else if (_index == 2) {
			return "Use 10 Special Attacks";
		} else if (_index == 3) {
			return "Use 50 Special Attacks";
		} else if (_index == 4) {
			return "Use 500 Special Attacks";
		} else if (_index == 5) {
			return "Block 10 times";
		} else if (_index == 6) {
			return "Block 50 times";
		} else if (_index == 7) {
			return "Block 500 times";
		} else if (_index == 8) {
			return "Win 3 matches";
		} else if (_index == 9) {
			return "Win 10 matches";
		} else if (_index == 10) {
			return "Win 20 matches";
		} else if (_index == 11) {
			return "Got 3 stars in 1 Match!";
		} else if (_index == 12) {
			return "Got 3 stars in 5 matches";
		} else if (_index == 13) {
			return "Got 3 stars in 10 matches";
		} else if (_index == 14) {
			return "Win 1 match without getting hurt";
		} else if (_index == 15) {
			return "Win 10 matches without getting hurt";
		} else if (_index == 16) {
			return "Win 30 matches without getting hurt";
		} else if (_index == 17) {
			return "Level Up Sultan for the first time!";
		} else if (_index == 18) {
			return "Upgraded Sultan to Level 5";
		} else if (_index == 19) {
			return "Upgraded Sultan to Level 10";
		} else if (_index == 20) {
			return "Upgraded Sultan to Level 14";
		} else if (_index == 21) {
			return "Finish 10 Levels in the Akhada Ring";
		} else if (_index == 22) {
			return "Reached 20 on level map";
		} else if (_index == 23) {
			return "Reached 30 on level map";
		} else if (_index == 24) {
			return "Reached 40 on level map";
		} else if (_index == 25) {
			return "Reached 45 on level map";
		} else if (_index == 26) {
			return "Defeat 5 Opponents";
		} else if (_index == 27) {
			return "Defeat 50 Opponents";
		} else if (_index == 28) {
			return "Defeat 100 Opponents";
		} else if (_index == 29) {
			return "Finish 3 Levels without using special moves";
		} else if (_index == 30) {
			return "Finish 10 Levels without using special moves";
		} else if (_index == 31) {
			return "Finish 20 Levels without using special moves";
		} else if (_index == 32) {
			return "Finish all levels with 3 Stars";
		} else {
			return "Achievement yet to be Created.";
		}

	}

	/// <summary>
	/// Earns achievement 32 from the count of 3-star levels and achievements 21 to 25 from
	/// currlevel, and feeds maingamescript's progress for each one not yet earned or shown. Each
	/// block keeps its own last-reported value in prefs, so only the growth since the previous call
	/// is passed to incrementAchievement. On reaching the target, the full target is sent instead.
	/// </summary>
	public void checkAchievementsForMap(){
		
		// An object tagged mainobj carrying maingamescript must exist here. The blocks below call
		// it without a null check whenever a threshold is reached or a counter has grown.
		mainObj = GameObject.FindGameObjectWithTag ("mainobj");

		// This is the same 3-star count that getAchievementProgress uses for achievement 32.
		int starCount = 0;
		for (int i = 1; i <= GameConstants.kMaxGameLevels; i++) {				
			if (ObscuredPrefs.GetInt ("starcomplete" + i)==3) {
				starCount++;
			}
		}
		// Skipped once earned or shown. If every level has 3 stars, the flag is set, the
		// achievement announced and kMaxGameLevels reported. Otherwise the increase over
		// lastStarCount (default 0) is reported and stored; for example, lastStarCount 4 and
		// starCount 7 reports 3 and stores 7.
		if (ObscuredPrefs.GetInt ("ACHV32") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN32")==0) {
			if (starCount == GameConstants.kMaxGameLevels) {
				ObscuredPrefs.SetInt ("ACHV32", 1);
				triggerAchv (32);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (31, GameConstants.kMaxGameLevels);
			} else if (starCount > ObscuredPrefs.GetInt ("lastStarCount", 0)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (31, starCount - ObscuredPrefs.GetInt ("lastStarCount", 0));
				ObscuredPrefs.SetInt ("lastStarCount", starCount);
			}
		}

		// lastCurrLevel defaults to 1, so currlevel 6 on a fresh save reports 5 and stores 6. From
		// currlevel 10 on, the achievement is earned and 10 is reported.
		if (ObscuredPrefs.GetInt ("ACHV21") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN21")==0) {
			if (ObscuredPrefs.GetInt ("currlevel") >= 10) {
				ObscuredPrefs.SetInt ("ACHV21", 1);
				triggerAchv (21);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (20, 10);
			} else if (ObscuredPrefs.GetInt ("currlevel") > ObscuredPrefs.GetInt ("lastCurrLevel", 1)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (20, ObscuredPrefs.GetInt ("currlevel") - ObscuredPrefs.GetInt ("lastCurrLevel", 1));
				ObscuredPrefs.SetInt ("lastCurrLevel", ObscuredPrefs.GetInt ("currlevel"));
			}
		}

		// Achievements 22 to 25 repeat the pattern with thresholds 20, 30, 40 and 45. Each has its
		// own lastCurrLevel key, because every block stores currlevel after reporting, and a
		// shared key would leave the later blocks seeing no growth.
		if (ObscuredPrefs.GetInt ("ACHV22") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN22")==0) {
			if (ObscuredPrefs.GetInt ("currlevel") >= 20) {
				ObscuredPrefs.SetInt ("ACHV22", 1);
				triggerAchv (22);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (21, 20);
			} else if (ObscuredPrefs.GetInt ("currlevel") > ObscuredPrefs.GetInt ("lastCurrLevel1", 1)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (21, ObscuredPrefs.GetInt ("currlevel") - ObscuredPrefs.GetInt ("lastCurrLevel1", 1));
				ObscuredPrefs.SetInt ("lastCurrLevel1", ObscuredPrefs.GetInt ("currlevel"));
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV23") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN23")==0) {
			if (ObscuredPrefs.GetInt ("currlevel") >= 30) {
				ObscuredPrefs.SetInt ("ACHV23", 1);
				triggerAchv (23);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (22, 30);
			} else if (ObscuredPrefs.GetInt ("currlevel") > ObscuredPrefs.GetInt ("lastCurrLevel2", 1)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (22, ObscuredPrefs.GetInt ("currlevel") - ObscuredPrefs.GetInt ("lastCurrLevel2", 1));
				ObscuredPrefs.SetInt ("lastCurrLevel2", ObscuredPrefs.GetInt ("currlevel"));
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV24") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN24")==0) {
			if (ObscuredPrefs.GetInt ("currlevel") >= 40) {
				ObscuredPrefs.SetInt ("ACHV24", 1);
				triggerAchv (24);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (23, 40);
			} else if (ObscuredPrefs.GetInt ("currlevel") > ObscuredPrefs.GetInt ("lastCurrLevel3", 1)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (23, ObscuredPrefs.GetInt ("currlevel") - ObscuredPrefs.GetInt ("lastCurrLevel3", 1));
				ObscuredPrefs.SetInt ("lastCurrLevel3", ObscuredPrefs.GetInt ("currlevel"));
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV25") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN25")==0) {
			if (ObscuredPrefs.GetInt ("currlevel") >= 45) {
				ObscuredPrefs.SetInt ("ACHV25", 1);
				triggerAchv (25);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (24, 45);
			} else if (ObscuredPrefs.GetInt ("currlevel") > ObscuredPrefs.GetInt ("lastCurrLevel4", 1)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (24, ObscuredPrefs.GetInt ("currlevel") - ObscuredPrefs.GetInt ("lastCurrLevel4", 1));
				ObscuredPrefs.SetInt ("lastCurrLevel4", ObscuredPrefs.GetInt ("currlevel"));
			}
		}

	}

	/// <summary>
	/// Earns achievements 17 to 20 from UPGINDEX at thresholds 1, 5, 10 and 14. It uses the same
	/// delta-reporting scheme as the map check, with lastUPGINDEX keys defaulting to 0.
	/// </summary>
	public void checkAchievementsForUpgrades(){
		
		// As in the map check, the maingamescript calls below need this lookup to succeed.
		mainObj = GameObject.FindGameObjectWithTag ("mainobj");

		// Achievement 17 is only set and announced; no incrementAchievement call is made for it
		// here.
		if (ObscuredPrefs.GetInt ("ACHV17") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN17")==0) {
			if (ObscuredPrefs.GetInt ("UPGINDEX") >= 1) {
				ObscuredPrefs.SetInt ("ACHV17", 1);
				triggerAchv (17);
			}
		}

		// For example, UPGINDEX 3 with lastUPGINDEX 1 reports 2 for slot 17 and stores 3. At 5 or
		// more, the flag is set, the popup shown and 5 reported.
		if (ObscuredPrefs.GetInt ("ACHV18") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN18")==0) {
			if (ObscuredPrefs.GetInt ("UPGINDEX") >= 5) {
				ObscuredPrefs.SetInt ("ACHV18", 1);
				triggerAchv (18);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (17, 5);
			} else if (ObscuredPrefs.GetInt ("UPGINDEX") > ObscuredPrefs.GetInt ("lastUPGINDEX", 0)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (17, ObscuredPrefs.GetInt ("UPGINDEX") - ObscuredPrefs.GetInt ("lastUPGINDEX", 0));
				ObscuredPrefs.SetInt ("lastUPGINDEX", ObscuredPrefs.GetInt ("UPGINDEX"));
			}
		}

		// Separate lastUPGINDEX1 and lastUPGINDEX2 keys let each tier track its own reported
		// value, so one pass can report the same growth to slots 18 and 19.
		if (ObscuredPrefs.GetInt ("ACHV19") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN19")==0) {
			if (ObscuredPrefs.GetInt ("UPGINDEX") >= 10) {
				ObscuredPrefs.SetInt ("ACHV19", 1);
				triggerAchv (19);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (18, 10);
			} else if (ObscuredPrefs.GetInt ("UPGINDEX") > ObscuredPrefs.GetInt ("lastUPGINDEX1", 0)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (18, ObscuredPrefs.GetInt ("UPGINDEX") - ObscuredPrefs.GetInt ("lastUPGINDEX1", 0));
				ObscuredPrefs.SetInt ("lastUPGINDEX1", ObscuredPrefs.GetInt ("UPGINDEX"));
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV20") == 0 && ObscuredPrefs.GetInt ("ACHVSHOWN20")==0) {
			if (ObscuredPrefs.GetInt ("UPGINDEX") >= 14) {
				ObscuredPrefs.SetInt ("ACHV20", 1);
				triggerAchv (20);

				mainObj.GetComponent<maingamescript> ().incrementAchievement (19, 14);
			} else if (ObscuredPrefs.GetInt ("UPGINDEX") > ObscuredPrefs.GetInt ("lastUPGINDEX2", 0)) {
				mainObj.GetComponent<maingamescript> ().incrementAchievement (19, ObscuredPrefs.GetInt ("UPGINDEX") - ObscuredPrefs.GetInt ("lastUPGINDEX2", 0));
				ObscuredPrefs.SetInt ("lastUPGINDEX2", ObscuredPrefs.GetInt ("UPGINDEX"));
			}
		}

	}

	/// <summary>
	/// Announces achievements whose ACHV flag was set elsewhere but not yet shown. Achievements 17
	/// to 25 are left out because the map and upgrade checks announce those when they set the flag.
	/// Achievement 32 is checked in both places, and the ACHVSHOWN flag keeps it from showing
	/// twice.
	/// </summary>
	public void checkAchievements(){

		if (ObscuredPrefs.GetInt ("ACHV1") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN1")==0) {
			triggerAchv (1);
		}

		if (ObscuredPrefs.GetInt ("ACHV2") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN2")==0) {
			triggerAchv (2);
		}

		if (ObscuredPrefs.GetInt ("ACHV3") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN3")==0) {
			triggerAchv (3);
		}

		if (ObscuredPrefs.GetInt ("ACHV4") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN4")==0) {
			triggerAchv (4);
		}

		if (ObscuredPrefs.GetInt ("ACHV5") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN5")==0) {
			triggerAchv (5);
		}

		if (ObscuredPrefs.GetInt ("ACHV6") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN6")==0) {
			triggerAchv (6);
		}

		if (ObscuredPrefs.GetInt ("ACHV7") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN7")==0) {
			triggerAchv (7);
		}

		if (ObscuredPrefs.GetInt ("ACHV8") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN8")==0) {
			triggerAchv (8);
		}
		if (ObscuredPrefs.GetInt ("ACHV9") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN9")==0) {
			triggerAchv (9);
		}

		if (ObscuredPrefs.GetInt ("ACHV10") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN10")==0) {
			triggerAchv (10);
		}

		if (ObscuredPrefs.GetInt ("ACHV11") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN11")==0) {
			triggerAchv (11);
		}

		if (ObscuredPrefs.GetInt ("ACHV12") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN12")==0) {
			triggerAchv (12);
		}

		if (ObscuredPrefs.GetInt ("ACHV13") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN13")==0) {
			triggerAchv (13);
		}

		if (ObscuredPrefs.GetInt ("ACHV14") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN14")==0) {
			triggerAchv (14);
		}

		if (ObscuredPrefs.GetInt ("ACHV15") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN15")==0) {
			triggerAchv (15);
		}

		if (ObscuredPrefs.GetInt ("ACHV16") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN16")==0) {
			triggerAchv (16);
		}

		if (ObscuredPrefs.GetInt ("ACHV26") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN26")==0) {
			triggerAchv (26);
		}

		if (ObscuredPrefs.GetInt ("ACHV27") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN27")==0) {
			triggerAchv (27);
		}

		if (ObscuredPrefs.GetInt ("ACHV28") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN28")==0) {
			triggerAchv (28);
		}

		if (ObscuredPrefs.GetInt ("ACHV29") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN29")==0) {
			triggerAchv (29);
		}

		if (ObscuredPrefs.GetInt ("ACHV30") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN30")==0) {
			triggerAchv (30);
		}

		if (ObscuredPrefs.GetInt ("ACHV31") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN31")==0) {
			triggerAchv (31);
		}

		if (ObscuredPrefs.GetInt ("ACHV32") == 1 && ObscuredPrefs.GetInt ("ACHVSHOWN32")==0) {
			triggerAchv (32);
		}

	}

	/// <summary>
	/// Finds the first active row whose achievement is earned but not claimed and returns its
	/// 1-based position among active rows only. Hidden rows before it are counted in offset and
	/// subtracted. If rows for achievements 3 and 4 are hidden and 5 is the first claimable, the
	/// loop stops at i = 5 with offset 2 and returns 3.
	/// </summary>
	public int CheckUnClaimedAchievments(){
		int unClaimedAchvCount = 0;
		int offset = 0;
		// Walks achievements 1 to 32 by row, so the panel needs at least 32 children.
		for( int i = 1; i < 33; i++) {

			if (achievementPanel.transform.GetChild (i - 1).gameObject.activeSelf) {
				if (ObscuredPrefs.GetInt ("ACHV" + i,0) == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM" + i,0) == 0) {
					unClaimedAchvCount = i;
					break;
				}					
			} else {
				offset++;
			}


		}			

		// When nothing is claimable, unClaimedAchvCount stays 0 and the result is 0 minus the
		// number of hidden rows.
		return  unClaimedAchvCount-offset;
	}

	/// <summary>
	/// Coin amounts shown on each row. handleAchievementClaim pays the same amounts from its own
	/// switch, so a change here must be repeated there. Unknown indexes return 0.
	/// </summary>
	public int getAchievementReward(int _index){

		switch (_index) {
		case 1:
			return 10;
		case 2:
			return 10;
		case 3:
			return 100;
		case 4:
			return 500;
		case 5:
			return 30;
		case 6:
			return 150;
		case 7:
			return 500;
		case 8:
			return 30;
		case 9:
			return 150;
		case 10:
			return 500;
		case 11:
			return 10;
		case 12:
			return 100;
		case 13:
			return 500;
		case 14:
			return 50;
		case 15:
			return 350;
		case 16:
			return 700;
		case 17:
			return 10;
		case 18:
			return 50;
		case 19:
			return 500;
		case 20:
			return 750;
		case 21:
			return 50;
		case 22:
			return 50;
		case 23:
			return 100;
		case 24:
			return 500;
		case 25:
			return 750;
		case 26:
			return 10;
		case 27:
			return 100;
		case 28:
			return 500;
		case 29:
			return 50;
		case 30:
			return 150;
		case 31:
			return 350;
		case 32:
			return 1000;
		default:
			return 0;
		}

	}

	/// <summary>
	/// Records the claim first, then switches the row straight to its claimed look without waiting
	/// for the next Start. After that it pays the coins and reports the coin source to analytics.
	/// </summary>
	public void handleAchievementClaim(int index){
		ObscuredPrefs.SetInt ("ACHV_CLAIM" + index, 1);

		// This is the same visibility set as the claimed branch in Start, applied to row index -
		// 1.
		achievementPanel.transform.GetChild (index - 1).transform.GetChild (3).gameObject.SetActive (false);
		achievementPanel.transform.GetChild (index - 1).transform.GetChild (4).gameObject.SetActive (false);
		achievementPanel.transform.GetChild (index - 1).transform.GetChild (5).gameObject.SetActive (false);
		achievementPanel.transform.GetChild (index - 1).transform.GetChild (6).gameObject.SetActive (true);
		achievementPanel.transform.GetChild (index - 1).transform.GetChild (7).gameObject.SetActive (false);

		// Built the same way as in triggerAchv: the level is padded to three digits, so level 12
		// becomes "Level_012".
		var parameters = new Dictionary<string, object>();
		var eventName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");

		// Each case adds its reward through setTotalCoinsForAchv on top of getTotalCoins, and
		// sends a key of achieve_ plus the amount. An index outside 1 to 32 matches no case, so
		// nothing is paid or reported even though the claim flag above is already written.
		switch (index) {
			
		case 1:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 10);
			parameters.Clear();
			parameters.Add("achieve_10", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 2:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 10);
			parameters.Clear();
			parameters.Add("achieve_10", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 3:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 100);
			parameters.Clear();
			parameters.Add("achieve_100", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 4:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 5:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 30);
			parameters.Clear();
			parameters.Add("achieve_30", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 6:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 150);
			parameters.Clear();
			parameters.Add("achieve_150", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 7:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 8:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 30);
			parameters.Clear();
			parameters.Add("achieve_30", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 9:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 150);
			parameters.Clear();
			parameters.Add("achieve_150", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 10:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 11:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 10);
			parameters.Clear();
			parameters.Add("achieve_10", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 12:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 100);
			parameters.Clear();
			parameters.Add("achieve_100", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 13:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 14:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 50);
			parameters.Clear();
			parameters.Add("achieve_50", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 15:
			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 350);
			parameters.Clear();
			parameters.Add("achieve_350", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 16:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 700);
			parameters.Clear();
			parameters.Add("achieve_700", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 17:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 10);
			parameters.Clear();
			parameters.Add("achieve_10", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 18:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 50);
			parameters.Clear();
			parameters.Add("achieve_50", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 19:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 20:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 750);
			parameters.Clear();
			parameters.Add("achieve_750", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 21:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 50);
			parameters.Clear();
			parameters.Add("achieve_50", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 22:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 50);
			parameters.Clear();
			parameters.Add("achieve_50", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 23:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 100);
			parameters.Clear();
			parameters.Add("achieve_100", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 24:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 25:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 750);
			parameters.Clear();
			parameters.Add("achieve_750", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 26:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 10);
			parameters.Clear();
			parameters.Add("achieve_10", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 27:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 100);
			parameters.Clear();
			parameters.Add("achieve_100", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 28:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 500);
			parameters.Clear();
			parameters.Add("achieve_500", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 29:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 50);
			parameters.Clear();
			parameters.Add("achieve_50", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 30:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 150);
			parameters.Clear();
			parameters.Add("achieve_150", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 31:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 350);
			parameters.Clear();
			parameters.Add("achieve_350", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;
		case 32:

			maingamescript.setTotalCoinsForAchv (maingamescript.getTotalCoins () + 1000);
			parameters.Clear();
			parameters.Add("achieve_1000", eventName);
			Apsalar.SendEvent(parameters, "GD - Coin - Sources");
			break;

		}

		// Clears maingamescript.updateMenu and writes the new coin total straight into the label
		// when one is assigned.
		maingamescript.updateMenu = false;
		if (menuObjCoinsText != null) {
			menuObjCoinsText.text = maingamescript.getTotalCoins().ToString ();
		}

		// Re-running the tier filter reveals the next tier of the group once this one is claimed.
		removeDuplicateAchievements ();

	}

	/// <summary>
	/// Tiered achievements share one panel slot. In each group only the lowest unclaimed tier's row
	/// is active, and once every earlier tier is claimed the last tier stays active even after it
	/// is claimed too. Groups are rows 1-3, 4-6, 7-9, 10-12, 13-15, 16-19, 21-23, 25-27 and 28-30,
	/// each holding the achievement one higher. Rows 0, 20, 24 and 31 are not touched here.
	/// </summary>
	public void removeDuplicateAchievements(){
		

		// Group for achievements 2 to 4: tier 2 shows until claimed, then tier 3, then tier 4 once
		// both earlier claims exist. When the flags hold only 0 or 1, exactly one of the three
		// blocks matches.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM2") == 0) {
			achievementPanel.transform.GetChild (1).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (2).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (3).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM2") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM3") == 0) {
			achievementPanel.transform.GetChild (1).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (2).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (3).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM2") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM3") == 1) {
			achievementPanel.transform.GetChild (1).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (2).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (3).gameObject.SetActive (true);
		}



		// Achievements 5 to 7, the blocking tiers, follow the same pattern on rows 4 to 6.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM5") == 0) {
			achievementPanel.transform.GetChild (4).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (5).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (6).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM5") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM6") == 0) {
			achievementPanel.transform.GetChild (4).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (5).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (6).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM5") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM6") == 1) {
			achievementPanel.transform.GetChild (4).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (5).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (6).gameObject.SetActive (true);
		}



		// Achievements 8 to 10, the win-count tiers, use rows 7 to 9.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM8") == 0) {
			achievementPanel.transform.GetChild (7).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (8).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (9).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM8") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM9") == 0) {
			achievementPanel.transform.GetChild (7).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (8).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (9).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM8") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM9") == 1) {
			achievementPanel.transform.GetChild (7).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (8).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (9).gameObject.SetActive (true);
		}


		// Achievements 11 to 13, the 3-star tiers, use rows 10 to 12.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM11") == 0) {
			achievementPanel.transform.GetChild (10).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (11).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (12).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM11") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM12") == 0) {
			achievementPanel.transform.GetChild (10).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (11).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (12).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM11") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM12") == 1) {
			achievementPanel.transform.GetChild (10).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (11).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (12).gameObject.SetActive (true);
		}


		// Achievements 14 to 16, the full-health tiers, use rows 13 to 15.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM14") == 0) {
			achievementPanel.transform.GetChild (13).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (14).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (15).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM14") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM15") == 0) {
			achievementPanel.transform.GetChild (13).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (14).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (15).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM14") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM15") == 1) {
			achievementPanel.transform.GetChild (13).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (14).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (15).gameObject.SetActive (true);
		}



		// The upgrade group has four tiers, 17 to 20, so each condition also checks the claim flag
		// of the tier above. For example, with 17 and 18 claimed and 19 not, row 18 (achievement
		// 19) is the one shown.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM17") == 0) {
			achievementPanel.transform.GetChild (16).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (17).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (18).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (19).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM17") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM18") == 0) {
			achievementPanel.transform.GetChild (16).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (17).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (18).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (19).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM17") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM18") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM19") == 0) {
			achievementPanel.transform.GetChild (16).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (17).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (18).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (19).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM17") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM18") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM19") == 1) {
			achievementPanel.transform.GetChild (16).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (17).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (18).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (19).gameObject.SetActive (true);
		}


		// Achievements 22 to 24, the level-map tiers, use rows 21 to 23. Achievements 21 and 25
		// keep their own rows outside any group.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM22") == 0) {
			achievementPanel.transform.GetChild (21).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (22).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (23).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM22") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM23") == 0) {
			achievementPanel.transform.GetChild (21).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (22).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (23).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM22") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM23") == 1) {
			achievementPanel.transform.GetChild (21).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (22).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (23).gameObject.SetActive (true);
		}



		// Achievements 26 to 28, the defeat-count tiers, use rows 25 to 27.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM26") == 0) {
			achievementPanel.transform.GetChild (25).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (26).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (27).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM26") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM27") == 0) {
			achievementPanel.transform.GetChild (25).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (26).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (27).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM26") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM27") == 1) {
			achievementPanel.transform.GetChild (25).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (26).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (27).gameObject.SetActive (true);
		}



		// Achievements 29 to 31, the no-special-move tiers, form the last group. Row 31, holding
		// achievement 32, is left as it is.
		if (ObscuredPrefs.GetInt ("ACHV_CLAIM29") == 0) {
			achievementPanel.transform.GetChild (28).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (29).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (30).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM29") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM30") == 0) {
			achievementPanel.transform.GetChild (28).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (29).gameObject.SetActive (true);
			achievementPanel.transform.GetChild (30).gameObject.SetActive (false);
		}

		if (ObscuredPrefs.GetInt ("ACHV_CLAIM29") == 1 && ObscuredPrefs.GetInt ("ACHV_CLAIM30") == 1) {
			achievementPanel.transform.GetChild (28).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (29).gameObject.SetActive (false);
			achievementPanel.transform.GetChild (30).gameObject.SetActive (true);
		}


	}

}
