/*
 * Runs the fight HUD and the end-of-match result screen: health bars, the combo meter with three
 * special-attack buttons, the pause, result and hurt canvases, star and coin awards, stored stats
 * and achievement progress. Start finds the other scene objects by tag, reads the current level
 * from ObscuredPrefs and calls reset(false). Other scripts then push state in through the public
 * setters for health, combo count, specials, round and time. triggerGameOver ends a match by
 * scoring stars and coins, writing counters to ObscuredPrefs, sending analytics events and handing
 * off to logicScript, and processAchv turns the stored counters into achievement progress. The
 * special*Status flags are set by the combo meter and read by triggerSpecialAttack.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class hudScript : MonoBehaviour
{

	/// <summary>
	/// Latest health fractions. The delayed lambdas in the setters read these fields when they
	/// fire, not when they are scheduled, so the lagging bar always ends on the newest value.
	/// </summary>
	float playerHealthVal = 1.0f;
	float opponentHealthVal = 1.0f;

	/// <summary>
	/// Scene objects found by tag in Start. Every method that uses them assumes Start has already
	/// run. Only gameparamsObj and, in triggerGameOver, mainObj are checked for null before use.
	/// </summary>
	private GameObject playerObj;
	private GameObject oppnentObj;
	private GameObject logicObj;
	private GameObject mainObj;
	private GameObject gameparamsObj;
	private GameObject tutorialObj;

	/// <summary>
	/// Read once in Start from "currlevel". It is compared with each special's unlock level, and
	/// the value 1 hides all special buttons.
	/// </summary>
	private int currprogressLevel;
	/// <summary>
	/// True while that special is charged and can be fired. setSpecialActive sets it, the reset
	/// methods clear it, and triggerSpecialAttack acts only on a special whose flag is true.
	/// </summary>
	private bool special1Status=false;
	private bool special2Status=false;
	private bool special3Status=false;
	private int comboCount=0;
	/// <summary>
	/// Number of result stars. -1 means none has been awarded yet. triggerGameOver sets it and
	/// updateResultScreen reads it to decide how many stars to reveal.
	/// </summary>
	int starAchievedCount=0;
	bool playerWonStatus=false;
	/// <summary>
	/// Keeps the stored stat updates in triggerGameOver to one run per match. Start and reset set
	/// it back to true.
	/// </summary>
	bool doOnceTriggerGameOver=false;

	/// <summary>
	/// Choose which result-condition lines updateResultScreen reveals. cond3 is shown only when
	/// neither cond1 nor cond2 is set.
	/// </summary>
	bool result_cond1Status=false;
	bool result_cond2Status=false;
	bool result_cond3Status=false;

	/// <summary>
	/// Seconds since the result screen started animating. Thresholds of 1.0, 1.5 and 2.0 stagger
	/// the three star reveals, 2.1 shows the condition lines and 2.2 shows the coins.
	/// </summary>
	float starTimer1=0f;
	float starTimer2=0f;
	float starTimer3=0f;
	bool starStatus1=false;
	bool starStatus2=false;
	bool starStatus3=false;
	bool resultScreenStatus=false;

	/// <summary>
	/// Specials fired this match. reset(true) keeps the value across rounds; reset(false) clears
	/// it.
	/// </summary>
	private int specialAtkCount=0;

	/// <summary>
	/// Overwritten by calculateLevelScore before any score text is shown.
	/// </summary>
	int levelScore=1000;

	/// <summary>
	/// Drive the hurt overlay. triggerHealthCanvas sets the flag and Update hides can_hurt after
	/// 0.5 s of accumulated frame time.
	/// </summary>
	bool healthCanvas=false;
	float healthCanvasTimer=0.0f;
	private bool postfbbackstatus=false;

	public GameObject nointernetObj;

	public GameObject result_fbButton;
	public GameObject result_twButton;
	public Text result_scoreText;
	public Text pauseLevelNumText;

	public GameObject resulttopObj;

	public Canvas can_hurt;

	public GameObject revivalObj;

	public GameObject toofaniSpecialObj;
	public GameObject toofaniRevivalObj;

	public Text playerLevelText;
	public Text oppAILevelText;
	public Text oppAINameText;

	public ParticleSystem starFX1;
	public ParticleSystem starFX2;
	public ParticleSystem starFX3;

	public GameObject result_buttonsObj;
	public GameObject result_panelbgObj;
	public GameObject result_textObj;
	public GameObject result_star1Obj;
	public GameObject result_star2Obj;
	public GameObject result_star3Obj;
	public GameObject result_cond1;
	public GameObject result_cond2;
	public GameObject result_cond3;
	public GameObject result_coinsObj;
	public Text result_coinsText;

	public GameObject roundCountObj;
	public GameObject timeCountObj;

	public GameObject comboSpecial1;
	public GameObject comboSpecial2;
	public GameObject comboSpecial3;
	public GameObject comboFill;

	public Canvas can_main;
	public Canvas can_result;
	public Canvas can_pause;
	public Canvas can_tutorial;
	public GameObject resultText;

	public GameObject comboObj;
	public GameObject aicomboObj;
	public GameObject comboText;
	public GameObject aicomboText;

	public GameObject healthbar_player;
	public GameObject healthbar_opponent;
	public GameObject healthbar_player_diff;
	public GameObject healthbar_opponent_diff;

	public Text nextButtonTxt;

	// Use this for initialization
	void Start ()
	{
		// All lookups run before reset(false), because reset reads gameparamsObj to decide which
		// special buttons to show.
		mainObj= GameObject.FindGameObjectWithTag ("mainobj");
		playerObj = GameObject.FindGameObjectWithTag ("Player");
		oppnentObj = GameObject.FindGameObjectWithTag ("opponent");
		logicObj = GameObject.FindGameObjectWithTag ("logic");
		gameparamsObj = GameObject.FindGameObjectWithTag ("gameparams");
		tutorialObj = GameObject.FindGameObjectWithTag ("tutorial");

		doOnceTriggerGameOver = true;

		currprogressLevel = ObscuredPrefs.GetInt ("currlevel");
		// reset activates can_main, and the lines below turn it off again, so the main bar starts
		// hidden until showMainBar or an unpause brings it back.
		reset (false);

		can_result.gameObject.SetActive (false);
		can_pause.gameObject.SetActive (false);
		can_main.gameObject.SetActive (false);

		toofaniSpecialObj.SetActive (false);
		toofaniRevivalObj.SetActive (false);

		revivalObj.SetActive (false);

		// Reports any counter growth left over from earlier sessions as soon as the scene loads.
		processAchv ();

		can_hurt.gameObject.SetActive (false);
	}

	/// <summary>
	/// The stored upgrade index is zero-based, so index 0 shows "LVL 1".
	/// </summary>
	public void setAILevelText (string _name)
	{
		oppAINameText.text = ""+_name;
		oppAILevelText.text = "LVL " + (ObscuredPrefs.GetInt ("AIUPGINDEX") + 1);
	}

	public void setPlayerLevelText ()
	{
		playerLevelText.text = "LVL " + (ObscuredPrefs.GetInt ("UPGINDEX") + 1);
	}

	/// <summary>
	/// The front bar jumps at once and the diff bar follows 0.5 s later, so the damage just taken
	/// shows briefly as a strip. Going from 1.0 to 0.7 leaves the 0.7–1.0 strip visible for half a
	/// second. Image.fillAmount clamps to the 0..1 range.
	/// </summary>
	public void setPlayerHealth (float _val)
	{
		playerHealthVal = _val;

		healthbar_player.GetComponent<Image> ().fillAmount = playerHealthVal;

		// If two hits land within 0.5 s, both callbacks set the same final value because each one
		// reads the field when it fires.
		LeanTween.delayedCall (0.5f, () => {
			healthbar_player_diff.GetComponent<Image> ().fillAmount = playerHealthVal;
		});
	}

	/// <summary>
	/// Same two-stage bar as setPlayerHealth, using the opponent's images.
	/// </summary>
	public void setOpponentHealth (float _val)
	{
		opponentHealthVal = _val;

		healthbar_opponent.GetComponent<Image> ().fillAmount = opponentHealthVal;

		LeanTween.delayedCall (0.5f, () => {
			healthbar_opponent_diff.GetComponent<Image> ().fillAmount = opponentHealthVal;
		});
	}

	/// <summary>
	/// Passing true selects the opponent's combo widget instead of the player's.
	/// </summary>
	public void showCombo (bool _aiEnabled)
	{
		if (!_aiEnabled) {
			comboObj.SetActive (true);
		} else {
			aicomboObj.SetActive(true);
		}
	}

	public void triggerGameStart ()
	{

	}

	public void resetComboFill ()
	{
		comboFill.GetComponent<Image>().fillAmount = 0.0f;
	}

	/// <summary>
	/// Dims and shows again only the specials that are not charged, so a charged button stays lit.
	/// resetAllSpecialMoves, by contrast, clears every flag.
	/// </summary>
	public void retriggerSpecialMovePostUse ()
	{
		toofaniSpecialObj.SetActive (false);
		resetComboFill ();

		int special1UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(0);
		int special2UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(1);
		int special3UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(2);
		int currlevel = currprogressLevel;

		// On level 1 all three buttons are hidden and nothing else changes.
		if (currprogressLevel == 1) {
			comboSpecial1.SetActive (false);
			comboSpecial2.SetActive (false);
			comboSpecial3.SetActive (false);
			return;
		}

		if (!special1Status) {
			// Alpha 0.25 dims both the button and its first child icon. setSpecialActive restores
			// alpha 1.
			comboSpecial1.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial1.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

			// A button appears once the current level reaches its unlock level; for example,
			// unlock 3 and level 3 shows it. This method never hides a button.
			if (special1UnlockLevel <= currlevel) {
				comboSpecial1.SetActive (true);
			}
		}

		if (!special2Status) {
			comboSpecial2.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial2.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

			if (special2UnlockLevel <= currlevel) {
				comboSpecial2.SetActive (true);
			}
		}

		if (!special3Status) {
			comboSpecial3.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial3.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

			if (special3UnlockLevel <= currlevel) {
				comboSpecial3.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Clears a single special's charge. Any _num other than 1, 2 or 3 only empties the fill.
	/// </summary>
	public void resetSpecialMove (int _num)
	{
		resetComboFill ();

		if (_num == 1) {
			special1Status = false;

			comboSpecial1.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial1.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		}

		if (_num == 2) {
			special2Status = false;

			comboSpecial2.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial2.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		}

		if (_num == 3) {
			special3Status = false;

			comboSpecial3.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
			comboSpecial3.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		}
	}

	/// <summary>
	/// Hides the three buttons, the fill bar and the player's combo widget together.
	/// </summary>
	public void hideSpecialAttacks ()
	{
		comboSpecial1.SetActive (false);
		comboSpecial2.SetActive (false);
		comboSpecial3.SetActive (false);
		comboFill.SetActive (false);
		comboObj.SetActive (false);
	}

	/// <summary>
	/// Returns before changing anything if the gameparams object was not found. Otherwise it clears
	/// all three charges whatever their state.
	/// </summary>
	public void resetAllSpecialMoves ()
	{
		if (gameparamsObj == null) {
			return;
		}

		toofaniSpecialObj.SetActive (false);
		resetComboFill ();

		int special1UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(0);
		int special2UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(1);
		int special3UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(2);
		int currlevel = currprogressLevel;

		if (currprogressLevel == 1) {
			comboSpecial1.SetActive (false);
			comboSpecial2.SetActive (false);
			comboSpecial3.SetActive (false);
			return;
		}

		special1Status = false;

		// The same dim-then-show-if-unlocked step as in retriggerSpecialMovePostUse, but it also
		// resets each flag first.
		comboSpecial1.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		comboSpecial1.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

		if (special1UnlockLevel <= currlevel) {
			comboSpecial1.SetActive (true);
		}

		special2Status = false;

		comboSpecial2.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		comboSpecial2.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

		if (special2UnlockLevel <= currlevel) {
			comboSpecial2.SetActive (true);
		}

		special3Status = false;

		comboSpecial3.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);
		comboSpecial3.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 0.25f);

		if (special3UnlockLevel <= currlevel) {
			comboSpecial3.SetActive (true);
		}
	}

	/// <summary>
	/// Lights a button by snapping its scale to 0.7 and, after 0.1 s, tweening it back to 0.5 with
	/// an elastic ease at full alpha. Values 1 to 3 also mark that special charged. -1 plays the
	/// same animation on button 1 without setting its flag; resetComboAfterUse relies on this.
	/// </summary>
	public void setSpecialActive (int _num)
	{
		if (_num==-1) {
			comboSpecial1.transform.localScale=new Vector3(0.7f,0.7f,0.7f);

			// The short delay lets the 0.7 snap show for a moment before the tween starts.
			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale(comboSpecial1,new Vector3(0.5f,0.5f,0.5f),0.6f).setEase(LeanTweenType.easeOutElastic);
			});
			
			comboSpecial1.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			comboSpecial1.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		if (_num == 1) {
			comboSpecial1.transform.localScale=new Vector3(0.7f,0.7f,0.7f);

			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale(comboSpecial1,new Vector3(0.5f,0.5f,0.5f),0.6f).setEase(LeanTweenType.easeOutElastic);
			});

			special1Status = true;

			comboSpecial1.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			comboSpecial1.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		if (_num == 2) {
			comboSpecial2.transform.localScale=new Vector3(0.7f,0.7f,0.7f);
			
			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale(comboSpecial2,new Vector3(0.5f,0.5f,0.5f),0.6f).setEase(LeanTweenType.easeOutElastic);
			});

			special2Status = true;

			comboSpecial2.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			comboSpecial2.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		if (_num == 3) {
			comboSpecial3.transform.localScale=new Vector3(0.7f,0.7f,0.7f);
			
			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale(comboSpecial3,new Vector3(0.5f,0.5f,0.5f),0.6f).setEase(LeanTweenType.easeOutElastic);
			});

			special3Status = true;

			comboSpecial3.GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			comboSpecial3.transform.GetChild(0).GetComponent<Image>().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

	}

	/// <summary>
	/// For the player, the fill bar restarts in steps of seven counts: 0–6 maps to 0..1, 7–12 to
	/// (count-7)/6 and 13 and above to (count-13)/6. Count 6 gives a full bar, 7 empties it, 9
	/// gives 0.333, and 12 and 18 both give 0.833. Counts above 19 go past 1 and are clamped by
	/// fillAmount.
	/// </summary>
	public void updateComboCount (int _count, bool _aiEnabled)
	{
		// Returns without touching the display if the gameparams object is missing.
		if (gameparamsObj == null) {
			return;
		}

		if (!_aiEnabled) {
			comboCount = _count;

			int special1UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(0);
			int special2UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(1);
			int special3UnlockLevel = gameparamsObj.GetComponent<GameParamsScript>().getSPATTACKUNLOCK(2);
			int currlevel = currprogressLevel;

			if (_count >= 0 && _count <= 6) {
				comboFill.GetComponent<Image>().fillAmount = _count / 6.0f;
			}

			if (_count > 6 && _count <= 12) {
				comboFill.GetComponent<Image>().fillAmount = (_count - 7.0f) / 6.0f;
			}

			if (_count > 12) {
				comboFill.GetComponent<Image>().fillAmount = (_count - 13.0f) / 6.0f;
			}

			// Specials light only at exactly 6, 12 or 18, so a count that skips past a threshold,
			// such as 5 to 7, lights nothing. Each block is gated by its own unlock level: with
			// only special 1 unlocked, a count of 12 lights nothing. With all three unlocked, a
			// count of 6 calls setSpecialActive(1) from each block, so its pop animation restarts
			// each time.
			if (special3UnlockLevel <= currlevel) {
				if (_count == 6) {
					setSpecialActive (1);
				}
				if (_count == 12) {
					setSpecialActive (2);
				}
				if (_count == 18) {
					setSpecialActive (3);
				}
			}

			if (special2UnlockLevel <= currlevel) {
				if (_count == 6) {
					setSpecialActive (1);
				}
				if (_count == 12) {
					setSpecialActive (2);
				}
			}
			
			if (special1UnlockLevel <= currlevel) {
				if (_count == 6) {
					setSpecialActive (1);
				}
			}
			
			
			// The combo label shows the raw count, for example "COMBO 9X".
			comboText.GetComponent<Text> ().text = "COMBO " + _count + "X";
		} else {
			// The opponent's label reads "SP ATTACK!" at exactly 4 and shows the count otherwise.
			if(_count==4)
			{
				aicomboText.GetComponent<Text> ().text = "SP ATTACK!";
			}
			else
			{
				aicomboText.GetComponent<Text> ().text = "COMBO " + _count + "X";
			}
		}
	}

	public void hideCombo (bool _aiEnabled)
	{
		if (!_aiEnabled) {
			comboObj.SetActive (false);
		} else {
			aicomboObj.SetActive (false);
		}
	}

	/// <summary>
	/// Zeroes the count and the fill and clears every charged flag, setting that button back to
	/// plain white; its child icon is left as it was. setSpecialActive(-1) then replays button 1's
	/// pop animation without charging it.
	/// </summary>
	public void resetComboAfterUse ()
	{
		toofaniSpecialObj.SetActive (false);
		comboCount = 0;

		resetComboFill ();

		if (special1Status) {
			comboSpecial1.GetComponent<Image> ().color = Color.white;
			special1Status = false;
		}

		if (special2Status) {
			comboSpecial2.GetComponent<Image> ().color = Color.white;
			special2Status = false;
		}

		if (special3Status) {
			comboSpecial3.GetComponent<Image> ().color = Color.white;
			special3Status = false;
		}

		setSpecialActive (-1);
	}

	/// <summary>
	/// Pass true for a new round in the same match, which keeps specialAtkCount, and false for a
	/// fresh match. The method also clears the result conditions, sets the game-over guard again,
	/// restores timeScale, hides both combo widgets, shows the main canvas, moves the result panel
	/// to its starting local position and shrinks the stars to zero scale.
	/// </summary>
	public void reset (bool _roundStatus)
	{
		result_cond1Status = false;
		result_cond2Status = false;
		result_cond3Status = false;
		doOnceTriggerGameOver = true;
		
		if (!_roundStatus) {
			specialAtkCount = 0;
		}

		result_cond1.SetActive (false);
		result_cond1.transform.localScale = new Vector3 (1, 1, 1);
		result_cond2.SetActive (false);
		result_cond2.transform.localScale = new Vector3 (1, 1, 1);
		result_cond3.SetActive (false);
		result_cond3.transform.localScale = new Vector3 (1, 1, 1);
		result_coinsObj.SetActive (false);

		// Restores normal speed in case the last state left the game paused or slowed.
		Time.timeScale = 1.0f;

		hideCombo (true);
		hideCombo (false);
		can_main.gameObject.SetActive (true);
		can_result.gameObject.SetActive (false);

		resulttopObj.transform.localPosition = new Vector3 (0, -2825, 0);
		result_star1Obj.transform.localScale = new Vector3 (0, 0, 0);
		result_star2Obj.transform.localScale = new Vector3 (0, 0, 0);
		result_star3Obj.transform.localScale = new Vector3 (0, 0, 0);

		starTimer1=0;
		starTimer2=0;
		starTimer3=0;
		starStatus1=false;
		starStatus2=false;
		starStatus3=false;
		resultScreenStatus=false;

		// resetAllSpecialMoves runs first, then the visibility cascade below; later checks
		// overwrite earlier ones. With unlock levels 2, 4 and 6 at level 4, the first two buttons
		// show and the third stays hidden. If gameparamsObj is missing, every unlock level stays
		// 0, so a current level of 0 or more passes all three checks.
		resetAllSpecialMoves ();

		int special1UnlockLevel = 0;
		int special2UnlockLevel = 0;
		int special3UnlockLevel = 0;
		int currlevel = currprogressLevel;

		if (gameparamsObj != null) {
			special1UnlockLevel = gameparamsObj.GetComponent<GameParamsScript> ().getSPATTACKUNLOCK (0);
			special2UnlockLevel = gameparamsObj.GetComponent<GameParamsScript> ().getSPATTACKUNLOCK (1);
			special3UnlockLevel = gameparamsObj.GetComponent<GameParamsScript> ().getSPATTACKUNLOCK (2);
			currlevel = currprogressLevel;
		}

		if (special1UnlockLevel <= currlevel) {
			comboSpecial1.SetActive (true);
			comboSpecial2.SetActive (false);
			comboSpecial3.SetActive (false);
		}
		if (special2UnlockLevel <= currlevel) {
			comboSpecial1.SetActive (true);
			comboSpecial2.SetActive (true);
			comboSpecial3.SetActive (false);
		}
		if (special3UnlockLevel <= currlevel) {
			comboSpecial1.SetActive (true);
			comboSpecial2.SetActive (true);
			comboSpecial3.SetActive (true);
		}

		// Level 1 overrides the cascade and hides every special button.
		if (currprogressLevel == 1) {
			comboSpecial1.SetActive (false);
			comboSpecial2.SetActive (false);
			comboSpecial3.SetActive (false);
		}
	}

	/// <summary>
	/// Awards 30 points for each attack, each special and each whole percent of health left. The
	/// (int) cast applies to the percentage before the multiply, so 72.9 becomes 72 and then 2160.
	/// With 10 attacks, 2 specials and 72.9% health the score is 300 + 60 + 2160 = 2520.
	/// </summary>
	void calculateLevelScore ()
	{
		int blkmultiplier = 30;
		int attackcountPoint = playerObj.GetComponent<spriteAnimScript> ().getAttackCount () * blkmultiplier;
		int specialcountPoint = specialAtkCount * blkmultiplier;
		int healthremPerc = (int)playerObj.GetComponent<spriteAnimScript> ().getHealthRemainingPerc () * blkmultiplier;

		levelScore = attackcountPoint + specialcountPoint + healthremPerc;

		// The stored best for each level, "Level<n>Score" with a default of 0, only ever goes up.
		if (levelScore > ObscuredPrefs.GetInt ("Level" + currprogressLevel + "Score", 0)) {
			ObscuredPrefs.SetInt ("Level" + currprogressLevel + "Score", levelScore);
		}

		// The leaderboard update runs after the best score has been written.
		mainObj.GetComponent<maingamescript> ().setLeaderBoard ();
	}

	/// <summary>
	/// Slides the result panel from its starting position to the origin over 1 s and sets
	/// resultScreenStatus, which makes Update start the star sequence. Score text and share buttons
	/// appear only for a win. The method needs an object tagged "achv".
	/// </summary>
	public void triggerResultScreen ()
	{
		LeanTween.moveLocal (resulttopObj, new Vector3 (0, 0, 0), 1.0f).setEase (LeanTweenType.easeInQuad);
		resultScreenStatus = true;
		calculateLevelScore ();

		if (playerWonStatus) {
			result_scoreText.text = "SCORE "+levelScore.ToString();
		} else {
			result_scoreText.text = "";
		}


		GameObject achv = GameObject.FindGameObjectWithTag ("achv");
		achv.GetComponent<achievementScript> ().checkAchievements ();

		if (playerWonStatus) {
			result_fbButton.SetActive(true);
			result_twButton.SetActive(true);
		} else {
			result_fbButton.SetActive(false);
			result_twButton.SetActive(false);
		}
	}

	/// <summary>
	/// Each achievement has a done flag ACHVn, a source counter and its own progress mark key, such
	/// as SPL_ATK1. Once the counter reaches the target, the flag is set and the full target is
	/// reported. Otherwise only the growth since the mark is reported and the mark moves up. With
	/// SPL_ATK at 7 and SPL_ATK1 at 4 it reports 3 and stores 7; a second call with no change
	/// reports nothing.
	/// </summary>
	void processAchv ()
	{
		// ACHV1 and ACHV14 only set their flag and report no progress.
		if (ObscuredPrefs.GetInt ("ACHV1") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 1) {
				ObscuredPrefs.SetInt ("ACHV1", 1);
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV2") == 0) {
			if (ObscuredPrefs.GetInt ("SPL_ATK") >= 10) {
				ObscuredPrefs.SetInt ("ACHV2", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(1,10);
			} else {
				if (ObscuredPrefs.GetInt ("SPL_ATK") > ObscuredPrefs.GetInt ("SPL_ATK1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(1,ObscuredPrefs.GetInt ("SPL_ATK") - ObscuredPrefs.GetInt ("SPL_ATK1", 0));
					ObscuredPrefs.SetInt ("SPL_ATK1", ObscuredPrefs.GetInt ("SPL_ATK"));
				}
			}
		}

		// Each tier of the same counter keeps its own mark (SPL_ATK1, SPL_ATK2, SPL_ATK3), so
		// every tier gets the same increments until it completes.
		if (ObscuredPrefs.GetInt ("ACHV3") == 0) {
			if (ObscuredPrefs.GetInt ("SPL_ATK") >= 50) {
				ObscuredPrefs.SetInt ("ACHV3", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(2,50);
			} else {
				if (ObscuredPrefs.GetInt ("SPL_ATK") > ObscuredPrefs.GetInt ("SPL_ATK2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(2,ObscuredPrefs.GetInt ("SPL_ATK") - ObscuredPrefs.GetInt ("SPL_ATK2", 0));
					ObscuredPrefs.SetInt ("SPL_ATK2", ObscuredPrefs.GetInt ("SPL_ATK"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV4") == 0) {
			if (ObscuredPrefs.GetInt ("SPL_ATK") >= 500) {
				ObscuredPrefs.SetInt ("ACHV4", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(3,500);
			} else {
				if (ObscuredPrefs.GetInt ("SPL_ATK") > ObscuredPrefs.GetInt ("SPL_ATK3", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(3,ObscuredPrefs.GetInt ("SPL_ATK") - ObscuredPrefs.GetInt ("SPL_ATK3", 0));
					ObscuredPrefs.SetInt ("SPL_ATK3", ObscuredPrefs.GetInt ("SPL_ATK"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV5") == 0) {
			if (ObscuredPrefs.GetInt ("BLK_CNT") >= 10) {
				ObscuredPrefs.SetInt ("ACHV5", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(4,10);
			} else {
				if (ObscuredPrefs.GetInt ("BLK_CNT") > ObscuredPrefs.GetInt ("BLK_CNT1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(4,ObscuredPrefs.GetInt ("BLK_CNT") - ObscuredPrefs.GetInt ("BLK_CNT1", 0));
					ObscuredPrefs.SetInt ("BLK_CNT1", ObscuredPrefs.GetInt ("BLK_CNT"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV6") == 0) {
			if (ObscuredPrefs.GetInt ("BLK_CNT") >= 50) {
				ObscuredPrefs.SetInt ("ACHV6", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(5,50);
			} else {
				if (ObscuredPrefs.GetInt ("BLK_CNT") > ObscuredPrefs.GetInt ("BLK_CNT2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(5,ObscuredPrefs.GetInt ("BLK_CNT") - ObscuredPrefs.GetInt ("BLK_CNT2", 0));
					ObscuredPrefs.SetInt ("BLK_CNT2", ObscuredPrefs.GetInt ("BLK_CNT"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV7") == 0) {
			if (ObscuredPrefs.GetInt ("BLK_CNT") >= 500) {
				ObscuredPrefs.SetInt ("ACHV7", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(6,500);
			} else {
				if (ObscuredPrefs.GetInt ("BLK_CNT") > ObscuredPrefs.GetInt ("BLK_CNT3", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(6,ObscuredPrefs.GetInt ("BLK_CNT") - ObscuredPrefs.GetInt ("BLK_CNT3", 0));
					ObscuredPrefs.SetInt ("BLK_CNT3", ObscuredPrefs.GetInt ("BLK_CNT"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV8") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 3) {
				ObscuredPrefs.SetInt ("ACHV8", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(7,3);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(7,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins1", 0));
					ObscuredPrefs.SetInt ("Wins1", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV9") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 10) {
				ObscuredPrefs.SetInt ("ACHV9", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(8,10);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(8,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins2", 0));
					ObscuredPrefs.SetInt ("Wins2", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV10") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 20) {
				ObscuredPrefs.SetInt ("ACHV10", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(9,20);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins3", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(9,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins3", 0));
					ObscuredPrefs.SetInt ("Wins3", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV11") == 0) {
			if (ObscuredPrefs.GetInt ("3StarWins") >= 1) {
				ObscuredPrefs.SetInt ("ACHV11", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(10,1);
			} else {
				if (ObscuredPrefs.GetInt ("3StarWins") > ObscuredPrefs.GetInt ("3StarWins1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(10,ObscuredPrefs.GetInt ("3StarWins") - ObscuredPrefs.GetInt ("3StarWins1", 0));
					ObscuredPrefs.SetInt ("3StarWins1", ObscuredPrefs.GetInt ("3StarWins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV12") == 0) {
			if (ObscuredPrefs.GetInt ("3StarWins") >= 5) {
				ObscuredPrefs.SetInt ("ACHV12", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(11,5);
			} else {
				if (ObscuredPrefs.GetInt ("3StarWins") > ObscuredPrefs.GetInt ("3StarWins2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(11,ObscuredPrefs.GetInt ("3StarWins") - ObscuredPrefs.GetInt ("3StarWins2", 0));
					ObscuredPrefs.SetInt ("3StarWins2", ObscuredPrefs.GetInt ("3StarWins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV13") == 0) {
			if (ObscuredPrefs.GetInt ("3StarWins") >= 10) {
				ObscuredPrefs.SetInt ("ACHV13", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(12,10);
			} else {
				if (ObscuredPrefs.GetInt ("3StarWins") > ObscuredPrefs.GetInt ("3StarWins3", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(12,ObscuredPrefs.GetInt ("3StarWins") - ObscuredPrefs.GetInt ("3StarWins3", 0));
					ObscuredPrefs.SetInt ("3StarWins3", ObscuredPrefs.GetInt ("3StarWins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV14") == 0) {
			if (ObscuredPrefs.GetInt ("FullHealthWins") >= 1) {
				ObscuredPrefs.SetInt ("ACHV14", 1);
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV15") == 0) {
			if (ObscuredPrefs.GetInt ("FullHealthWins") >= 10) {
				ObscuredPrefs.SetInt ("ACHV15", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(14,10);
			} else {
				if (ObscuredPrefs.GetInt ("FullHealthWins") > ObscuredPrefs.GetInt ("FullHealthWins1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(14,ObscuredPrefs.GetInt ("FullHealthWins") - ObscuredPrefs.GetInt ("FullHealthWins1", 0));
					ObscuredPrefs.SetInt ("FullHealthWins1", ObscuredPrefs.GetInt ("FullHealthWins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV16") == 0) {
			if (ObscuredPrefs.GetInt ("FullHealthWins") >= 30) {
				ObscuredPrefs.SetInt ("ACHV16", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(15,30);
			} else {
				if (ObscuredPrefs.GetInt ("FullHealthWins") > ObscuredPrefs.GetInt ("FullHealthWins2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(15,ObscuredPrefs.GetInt ("FullHealthWins") - ObscuredPrefs.GetInt ("FullHealthWins2", 0));
					ObscuredPrefs.SetInt ("FullHealthWins2", ObscuredPrefs.GetInt ("FullHealthWins"));
				}
			}
		}

		// These tiers report under indices 25 to 27 and use the marks Wins4 to Wins6, separate
		// from the marks of the earlier win tiers.
		if (ObscuredPrefs.GetInt ("ACHV26") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 5) {
				ObscuredPrefs.SetInt ("ACHV26", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(25,5);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins4", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(25,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins4", 0));
					ObscuredPrefs.SetInt ("Wins4", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV27") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 50) {
				ObscuredPrefs.SetInt ("ACHV27", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(26,50);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins5", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(26,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins5", 0));
					ObscuredPrefs.SetInt ("Wins5", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV28") == 0) {
			if (ObscuredPrefs.GetInt ("Wins") >= 100) {
				ObscuredPrefs.SetInt ("ACHV28", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(27,100);
			} else {
				if (ObscuredPrefs.GetInt ("Wins") > ObscuredPrefs.GetInt ("Wins6", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(27,ObscuredPrefs.GetInt ("Wins") - ObscuredPrefs.GetInt ("Wins6", 0));
					ObscuredPrefs.SetInt ("Wins6", ObscuredPrefs.GetInt ("Wins"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV29") == 0) {
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") >= 3) {
				ObscuredPrefs.SetInt ("ACHV29", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(28,3);
			} else {
				if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") > ObscuredPrefs.GetInt ("WinsWithoutSpecial1", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(28,ObscuredPrefs.GetInt ("WinsWithoutSpecial") - ObscuredPrefs.GetInt ("WinsWithoutSpecial1", 0));
					ObscuredPrefs.SetInt ("WinsWithoutSpecial1", ObscuredPrefs.GetInt ("WinsWithoutSpecial"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV30") == 0) {
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") >= 10) {
				ObscuredPrefs.SetInt ("ACHV30", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(29,10);
			} else {
				if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") > ObscuredPrefs.GetInt ("WinsWithoutSpecial2", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(29,ObscuredPrefs.GetInt ("WinsWithoutSpecial") - ObscuredPrefs.GetInt ("WinsWithoutSpecial2", 0));
					ObscuredPrefs.SetInt ("WinsWithoutSpecial2", ObscuredPrefs.GetInt ("WinsWithoutSpecial"));
				}
			}
		}

		if (ObscuredPrefs.GetInt ("ACHV31") == 0) {
			if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") >= 20) {
				ObscuredPrefs.SetInt ("ACHV31", 1);
				mainObj.GetComponent<maingamescript>().incrementAchievement(30,20);
			} else {
				if (ObscuredPrefs.GetInt ("WinsWithoutSpecial") > ObscuredPrefs.GetInt ("WinsWithoutSpecial3", 0)) {
					mainObj.GetComponent<maingamescript>().incrementAchievement(30,ObscuredPrefs.GetInt ("WinsWithoutSpecial") - ObscuredPrefs.GetInt ("WinsWithoutSpecial3", 0));
					ObscuredPrefs.SetInt ("WinsWithoutSpecial3", ObscuredPrefs.GetInt ("WinsWithoutSpecial"));
				}
			}
		}
	}

	/// <summary>
	/// _AIEnabled true means the opponent won and false means the player won. _healthPerc is the
	/// player's remaining health in percent, checked against the gameparams health thresholds.
	/// </summary>
	public void triggerGameOver (bool _AIEnabled, float _healthPerc)
	{
		int coins = 0;
		int levelin = currprogressLevel;
		
		can_main.gameObject.SetActive (false);
		can_result.gameObject.SetActive (true);

		if (!_AIEnabled) {
			resultText.GetComponent<Text> ().text = "VICTORY!";

			if (nextButtonTxt != null) {
				nextButtonTxt.text = "NEXT";
			}

			// Stars on a win work like this. Any special used gives 1. Health at or above PERC1
			// gives 3. Health from PERC2 up to below PERC1 gives 2. If still at none and health is
			// above 0, the result is 1. The health tiers overwrite the special star, so a special
			// plus high health gives 3.
			starAchievedCount = -1;

			if (specialAtkCount >= 1) {
				starAchievedCount = 1;
				// The special bonus is the factor times the level and is added once, however many
				// specials were used.
				coins += gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDSPATTACKFACTOR () * levelin;
				
				result_cond2Status = true;

				if (specialAtkCount == 1) {
					result_cond2.transform.GetChild(0).GetComponent<Text>().text = specialAtkCount + " SPECIAL ATTACK USED";
				} else {
					result_cond2.transform.GetChild(0).GetComponent<Text>().text = specialAtkCount + " SPECIAL ATTACKS USED";
				}
			}

			if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
				result_cond1Status = true;
				result_cond1.transform.GetChild(0).GetComponent<Text>().text = "80% HEALTH REMAINING";
				starAchievedCount = 3;
				coins += levelin * gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1FACTOR ();
			} else if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC2 () 
			           && _healthPerc < gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
				result_cond1Status = true;
				result_cond1.transform.GetChild(0).GetComponent<Text>().text = "60% HEALTH REMAINING";
				starAchievedCount = 2;
				coins += levelin * gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC2FACTOR ();
			}

			// The fallback star for a win with no special and health below PERC2.
			if (starAchievedCount <= 0 && _healthPerc > 0) {
				starAchievedCount = 1;
				result_cond3Status = true;
				
				result_cond3.transform.GetChild(0).GetComponent<Text>().text = ""+_healthPerc.ToString("F0") + "% HEALTH REMAINING";

				coins += specialAtkCount * gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDSPATTACKFACTOR () * levelin;
			}

			// cond3 is hidden whenever a health tier or special condition already applies.
			if (result_cond1Status || result_cond2Status) {
				result_cond3Status = false;
			}

			// A win never pays zero coins. Level 0 pays 20; any other level pays PERC2FACTOR times
			// the level, so level 5 with a factor of 4 gives 20.
			if (coins == 0) {
				if (levelin == 0) {
					coins = 20;
				} else {
					coins += gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC2FACTOR () * levelin;
				}
			}
			
			// The stored star count for each level only rises.
			int starCompleted=ObscuredPrefs.GetInt ("starcomplete"+currprogressLevel);
			
			if(starAchievedCount>starCompleted)
			{
				ObscuredPrefs.SetInt ("starcomplete"+currprogressLevel,starAchievedCount);
			}
			
			//Apsalar Events
			Dictionary<string,object> data = new Dictionary<string,object>();
			
			// The level number is zero-padded to three digits, so level 7 becomes "Level_007".
			string apsalarLevelText="Level_"+ObscuredPrefs.GetInt ("currlevel").ToString("D3");
			
			data.Add("Complete",apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Level Complete");
			
			data.Clear();

			data.Add(""+starAchievedCount.ToString()+" Star",apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Level Ranking");

			// The attempt counter is reported and set back to 1 only when the level played is the
			// furthest one unlocked.
			if(ObscuredPrefs.GetInt("currlevel")==ObscuredPrefs.GetInt("lastunlockedlevel"))
			{
				DateTime oldDate5 =DateTime.FromBinary (Convert.ToInt64 (ObscuredPrefs.GetString ("INSTALL_DATE_FOR_LVL")));

				DateTime newDate5 =DateTime.UtcNow;

				TimeSpan ts5 =newDate5.Subtract (oldDate5);

				//Level Attempts
				data.Clear();
				// A missing LEVEL_ATTEMPTS key reads as 1.
				data.Add("Attempt_"+ObscuredPrefs.GetInt("LEVEL_ATTEMPTS",1).ToString(),apsalarLevelText);
				ObscuredPrefs.SetInt("LEVEL_ATTEMPTS",1);
				Apsalar.SendEvent(data,"GD - Level Attempts");
			}
			
			data.Clear();
			// Sends the session-time bucket from GetTotalTimeForLevelComplete.
			string timeTakenText=GetTotalTimeForLevelComplete ();
			data.Add(timeTakenText,apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Time taken per Level");
			
			data.Clear();
			data.Add("level_complete_"+coins.ToString(),apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Coin - Sources");
			
			data.Clear();
			// Sends the total-coin bucket from RemainingCoins. The coins of this match are added
			// further down, so this reflects the total before them.
			data.Add(RemainingCoins(),apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Coins at Level End");

			data.Clear();
			data.Add(ObscuredPrefs.GetInt("LEVEL_STARTED_FROM")==1?"Level Map":"Rematch",apsalarLevelText);
			// Set back to 0 after reporting, so the next match reports "Rematch" unless something
			// sets it to 1 again.
			ObscuredPrefs.SetInt("LEVEL_STARTED_FROM",0);
			Apsalar.SendEvent(data,"GD - Games Played");
			
			//Apsalar Events
			
			logicObj.GetComponent<logicScript> ().triggerGameOverLogic (_AIEnabled, starAchievedCount, true);

			// The win flag controls the score text, the share buttons and the star animation on
			// the result screen.
			playerWonStatus = true;

			// This call runs before the block below adds this win to Wins and the other counters;
			// the processAchv call at the end reports them.
			processAchv ();

			revivalObj.SetActive (false);

		} else {

			// On a loss, starAchievedCount and the coin total of 0 are left as they are.
			playerWonStatus = false;
			resultText.GetComponent<Text> ().text = "DEFEAT";

			if (nextButtonTxt != null) {
				nextButtonTxt.text = "EXIT";
			}

			result_scoreText.text = "";

			//Apsalar
			Dictionary<string,object> data = new Dictionary<string,object>();

			string apsalarLevelText="Level_"+ObscuredPrefs.GetInt ("currlevel").ToString("D3");

			data.Clear();
			data.Add("Fail due to Zero health",apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Level Failures");

			data.Clear();
			string timeTakenText=GetTotalTimeForLevelComplete ();
			data.Add(timeTakenText,apsalarLevelText);
			Apsalar.SendEvent(data,"GD - Time taken per Level");

			data.Clear();
			data.Add(ObscuredPrefs.GetInt("LEVEL_STARTED_FROM")==1?"Level Map":"Rematch",apsalarLevelText);
			ObscuredPrefs.SetInt("LEVEL_STARTED_FROM",0);
			Apsalar.SendEvent(data,"GD - Games Played");
			//Apsalar


			logicObj.GetComponent<logicScript> ().triggerGameOverLogic (_AIEnabled, starAchievedCount, false);

			revivalObj.SetActive (false);

			// The revival offer appears 2 s after the defeat.
			LeanTween.delayedCall (2.0f, () => {
				revivalObj.SetActive (true);
			});

			// Loss counter for each level, stored under "def_<level>".
			string defeatCountKey = "def_"+ObscuredPrefs.GetInt("currlevel");
			
			ObscuredPrefs.SetInt (defeatCountKey, ObscuredPrefs.GetInt(defeatCountKey,0) + 1);
			int defeatCount = ObscuredPrefs.GetInt (defeatCountKey,0);
			
			// A loss opens the result screen straight away.
			triggerResultScreen ();
		}

		// Shows the match's coins, 0 on a loss, and adds them to the running total.
		result_coinsText.text = "" + coins;
		
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().addToTotalCoins (coins);
			// Takes a snapshot of the total after adding this match's coins.
			ObscuredPrefs.SetInt("Last_TOTALCOINS",maingamescript.getTotalCoins());
		}

		// The stat and contest updates below run once per match, whatever the result.
		if (doOnceTriggerGameOver) {
			doOnceTriggerGameOver = false;

			// Cumulative special and block counts that processAchv measures against its targets.
			ObscuredPrefs.SetInt ("SPL_ATK", ObscuredPrefs.GetInt ("SPL_ATK") + specialAtkCount);
			ObscuredPrefs.SetInt ("BLK_CNT", ObscuredPrefs.GetInt ("BLK_CNT") + playerObj.GetComponent<spriteAnimScript> ().getBlockCount ());

			// Contest stats count only while a contest is active and not completed, and only for
			// levels in the PlayerLevelRange list.
			if (ObscuredPrefs.GetInt ("ContestActivated") == 1 && ObscuredPrefs.GetInt ("ContestCompleted") == 0) {
				for (int i = 0; i < ObscuredPrefs.GetInt ("PlayerTotalContestLevels"); i++) {
					if (levelin == ObscuredPrefs.GetInt ("PlayerLevelRange" + i)) {

						if (!_AIEnabled) {
							// Each level counts toward contestLevels only once. contestOpponents
							// grows by the level's round count, looked up at the zero-based index
							// level-1, on every win.
							if (ObscuredPrefs.GetInt ("contestLevels" + levelin) == 0) {
								ObscuredPrefs.SetInt ("contestLevels", ObscuredPrefs.GetInt ("contestLevels") + 1);
								ObscuredPrefs.SetInt ("contestLevels" + levelin, 1);
							}

							int levelRoundCount = gameparamsObj.GetComponent<GameParamsScript> ().getROUNDCOUNT (currprogressLevel - 1);
							ObscuredPrefs.SetInt ("contestOpponents", ObscuredPrefs.GetInt ("contestOpponents")+levelRoundCount);
						}

						// Contest stars keep the best for each level and add only the difference:
						// a level held at 1 star and now cleared at 3 adds 2.
						if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
							if (ObscuredPrefs.GetInt ("contestLevelsStars" + levelin) < 3 && !_AIEnabled) {
								ObscuredPrefs.SetInt ("contestStars", ObscuredPrefs.GetInt ("contestStars")+(3-ObscuredPrefs.GetInt("contestLevelsStars" + levelin)));
								ObscuredPrefs.SetInt ("contestLevelsStars" + levelin, 3);
							}
						} else if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC2 () 
								&& _healthPerc < gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
							if (ObscuredPrefs.GetInt ("contestLevelsStars" + levelin) < 2 && !_AIEnabled) {
								ObscuredPrefs.SetInt ("contestStars", ObscuredPrefs.GetInt ("contestStars")+(2-ObscuredPrefs.GetInt("contestLevelsStars" + levelin)));
								ObscuredPrefs.SetInt ("contestLevelsStars" + levelin, 2);
							}
						} else {
							if (ObscuredPrefs.GetInt ("contestLevelsStars" + levelin) < 1 && !_AIEnabled) {
								ObscuredPrefs.SetInt ("contestStars", ObscuredPrefs.GetInt ("contestStars")+(1-ObscuredPrefs.GetInt("contestLevelsStars" + levelin)));
								ObscuredPrefs.SetInt ("contestLevelsStars" + levelin, 1);
							}
						}

						// Specials add to the contest tally whoever won.
						if (specialAtkCount >= 1) {
							ObscuredPrefs.SetInt ("contestSpecialAttacks", ObscuredPrefs.GetInt ("contestSpecialAttacks") + specialAtkCount);
						}
					}
				}
			}

			if (!_AIEnabled) {
				ObscuredPrefs.SetInt ("Wins", ObscuredPrefs.GetInt ("Wins", 0) + 1);

				starAchievedCount = -1;

				// WinsWithoutSpecial counts wins where specialAtkCount stayed at 0.
				if (specialAtkCount == 0) {
					ObscuredPrefs.SetInt ("WinsWithoutSpecial", ObscuredPrefs.GetInt ("WinsWithoutSpecial") + 1);
				}

				if (specialAtkCount >= 1) {
					starAchievedCount = 1;
				}

				// A full-health win needs 100 or more.
				if (_healthPerc >= 100) {
					ObscuredPrefs.SetInt ("FullHealthWins", ObscuredPrefs.GetInt ("FullHealthWins") + 1);
				}

				// This repeats the star tiers from the win branch above with the same inputs, so
				// it gives the same count and also counts 3-star wins.
				if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
					ObscuredPrefs.SetInt ("3StarWins", ObscuredPrefs.GetInt ("3StarWins", 0) + 1);
					starAchievedCount = 3;
				} else if (_healthPerc >= gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC2 () 
						&& _healthPerc < gameparamsObj.GetComponent<GameParamsScript> ().getCOINSEARNEDHEALTHPERC1 ()) {
					starAchievedCount = 2;
				}

				if (starAchievedCount <= 0 && _healthPerc>0) {
					starAchievedCount = 1;
				}
				
				int starCompleted=ObscuredPrefs.GetInt ("starcomplete"+currprogressLevel);
				
				if (starAchievedCount > starCompleted) {
					ObscuredPrefs.SetInt ("starcomplete"+currprogressLevel,starAchievedCount);
				}
				
				// Reports this match's new wins and other counters to achievements.
				processAchv ();
			}
		}
	}

	/// <summary>
	/// Returns the analytics label for TOTALCOINS using inclusive ranges, so 150 gives "101 to
	/// 200". A total outside every range gives "more than 3000".
	/// </summary>
	string RemainingCoins ()
	{
		// The rows of KEYS pair with coinCorrings by index, so the two must keep the same length
		// and order.
		int[,] KEYS={{0,5},{6,10},{11,20},{21,50},{51,100},{101,200},{201,300},{301,400},{401,500},{501,700},{701,1000},{1001,1500},{1501,2000},{2001,3000}};

		string[] coinCorrings={"0 to 5","6 to 10","11 to 20","21 to 50","51 to 100","101 to 200","201 to 300","301 to 400","401 to 500","501 to 700","701 to 1000","1001 to 1500","1501 to 2000","2001 to 3000"};

		int mycoins=ObscuredPrefs.GetInt("TOTALCOINS");

		for (int m=0; m<coinCorrings.Length; m++) {
			if(KEYS[m,0]<=mycoins && KEYS[m,1]>=mycoins)
			{
				return coinCorrings[m];
			}
		}

		return "more than 3000";
	}

	/// <summary>
	/// Returns the label of the first upper bound in seconds that the session time does not exceed.
	/// Exactly 60 gives "0 to 1 min" and 61 gives "1 to 2 min".
	/// </summary>
	string GetTotalTimeForLevelComplete ()
	{
		string[] timeTaken={"0 to 1 min","1 to 2 min","2 to 5 min","5 to 10 min","10 to 20 min"};
		float[] timeTakenFloats={60.0f,120.0f,300.0f,600.0f,1200.0f};
		
		float timeTakenPerLevel=logicObj.GetComponent<logicScript> ().getTotalGameSessionTime ();

		for (int p=0; p<timeTakenFloats.Length; p++) {
			if(timeTakenPerLevel<=timeTakenFloats[p])
			{
				return timeTaken[p];
			}
		}
		
		return "> 20 min";
	}

	/// <summary>
	/// Runs every frame while resultScreenStatus is set and the game is not paused. It returns at
	/// once on a loss, so the stars, condition lines and coin panel are revealed only for a win.
	/// </summary>
	void updateResultScreen ()
	{
		if (!playerWonStatus) {
			return;
		}

		// Sets the star effect positions from the stored SCREENRATIO. Defaults are set first and
		// then replaced for ratios inside the listed bands. A ratio outside every band keeps the
		// defaults.
		float screenRatio=ObscuredPrefs.GetFloat("SCREENRATIO");

		starFX1.transform.position=new Vector3(-2.33f,1.939f,1.23f);
		starFX2.transform.position=new Vector3(0.03f,1.939f,1.23f);
		starFX3.transform.position=new Vector3(2.33f,1.939f,1.23f);
	
		if (screenRatio>=1.48f && screenRatio<=1.52f) {
			starFX1.transform.position=new Vector3(-2.05f,1.639f,1.23f);
			starFX2.transform.position=new Vector3(-0.1f,1.639f,1.23f);
			starFX3.transform.position=new Vector3(1.9f,1.639f,1.23f);
		}
		if(screenRatio>=1.58f && screenRatio<=1.61f)
		{
			starFX1.transform.position=new Vector3(-2.15f,1.639f,1.23f);
			starFX2.transform.position=new Vector3(-0.1f,1.639f,1.23f);
			starFX3.transform.position=new Vector3(1.9f,1.639f,1.23f);
		}
		if(screenRatio>=1.23f && screenRatio<=1.4f)
		{
			starFX1.transform.position=new Vector3(-1.85f,1.539f,1.23f);
			starFX2.transform.position=new Vector3(-0.1f,1.539f,1.23f);
			starFX3.transform.position=new Vector3(1.7f,1.539f,1.23f);
		}

		if (playerWonStatus) {
			// Each star pops once, guarded by its starStatus flag, at 1.0, 1.5 and 2.0 s, and only
			// up to starAchievedCount.
			if (starTimer1 >= 1.0f && !starStatus1 && starAchievedCount>=1) {
				LeanTween.scale (result_star1Obj, new Vector3 (1.0f, 1.0f, 1.0f), 0.5f).setEase (LeanTweenType.easeOutElastic);
				starStatus1 = true;
				starFX1.Emit (1);
				starFX1.Play (true);
			}
			if (starTimer2 >= 1.5f && !starStatus2 && starAchievedCount >= 2) {
				LeanTween.scale (result_star2Obj, new Vector3 (1.0f, 1.0f, 1.0f), 0.5f).setEase (LeanTweenType.easeOutElastic);
				starStatus2 = true;
				starFX2.Emit (1);
				starFX2.Play (true);
			}
			if (starTimer3 >= 2.0f && !starStatus3 && starAchievedCount >= 3) {
				LeanTween.scale (result_star3Obj, new Vector3 (1.0f, 1.0f, 1.0f), 0.5f).setEase (LeanTweenType.easeOutElastic);
				starStatus3 = true;
				starFX3.Emit (1);
				starFX3.Play (true);
			}
		} else {
			result_star1Obj.transform.localScale=new Vector3(0,0,0);
			result_star2Obj.transform.localScale=new Vector3(0,0,0);
			result_star3Obj.transform.localScale=new Vector3(0,0,0);
		}

		// At 2.1 s the earned condition lines appear. cond3 shows only when neither of the other
		// two is set.
		if (starTimer3 >= 2.1f) {
			if(result_cond1Status)
			{
				result_cond1.SetActive(true);
			}
			if(result_cond2Status)
			{
				result_cond2.SetActive(true);
			}
			if(result_cond1Status==false && result_cond2Status==false)
			{
				if(result_cond3Status)
				{
					result_cond3.SetActive(true);
				}
			}
		}

		// The coin panel appears at 2.2 s.
		if (starTimer3 >= 2.2f) {
			if(!result_coinsObj.gameObject.activeSelf)
			{
				result_coinsObj.SetActive(true);
			}
		}

		// A condition line shown alone is moved to a fixed position, set again every frame.
		if (result_cond1Status && !result_cond2Status) {
			result_cond1.transform.localPosition=new Vector3(-722.0f,-55.0f,0.0f);
		}
		if (result_cond2Status && !result_cond1Status) {
			result_cond2.transform.localPosition=new Vector3(-722.0f,10.0f,0.0f);
		}
		if (result_cond3Status && !result_cond1Status && !result_cond2Status) {
			result_cond3.transform.localPosition=new Vector3(-722.0f,10.0f,0.0f);
		}

		// Time.deltaTime is scaled by Time.timeScale, so these timers stop when timeScale is 0.
		starTimer1 += Time.deltaTime;
		starTimer2 += Time.deltaTime;
		starTimer3 += Time.deltaTime;
	}

	/// <summary>
	/// Hide and show only the result canvas; resultScreenStatus is unchanged.
	/// </summary>
	public void hideResultScreen ()
	{
		can_result.gameObject.SetActive (false);
	}

	public void resumeResultScreen ()
	{
		can_result.gameObject.SetActive (true);
	}

	// Update is called once per frame
	void Update ()
	{
		// While the pause canvas is up, the result canvas is hidden every frame and the rest of
		// Update does not run, so the result animation and the hurt timer stop.
		if (can_pause.gameObject.activeSelf) {
			can_result.gameObject.SetActive(false);

			if(Input.GetKeyDown (KeyCode.Escape))
			{
				if(resultScreenStatus)
				{
					can_result.gameObject.SetActive(true);
				}
			}

			return;
		}

		if (resultScreenStatus) {
			updateResultScreen ();
		}

		// The hurt overlay closes once 0.5 s of frame time has built up.
		if (healthCanvas) {
			if (healthCanvasTimer >= 0.5f) {
				healthCanvas=false;
				can_hurt.gameObject.SetActive(false);
			}else{
				healthCanvasTimer+=Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Shows only the third child of the main canvas and the combo widget, then charges special 1
	/// so the tutorial can teach firing it.
	/// </summary>
	public void setupForTutorialSpecialAtk ()
	{
		can_main.gameObject.SetActive (true);
		can_main.gameObject.transform.GetChild (0).gameObject.SetActive (false);
		can_main.gameObject.transform.GetChild (1).gameObject.SetActive (false);
		can_main.gameObject.transform.GetChild (2).gameObject.SetActive (true);
		comboObj.SetActive (true);
		setSpecialActive (1);
	}

	/// <summary>
	/// Shows the first three children of the main canvas again after the tutorial step.
	/// </summary>
	public void resumeForTutorialSpecialAtk ()
	{
		can_main.gameObject.SetActive (true);
		can_main.gameObject.transform.GetChild (0).gameObject.SetActive (true);
		can_main.gameObject.transform.GetChild (1).gameObject.SetActive (true);
		can_main.gameObject.transform.GetChild (2).gameObject.SetActive (true);
	}

	/// <summary>
	/// Does nothing during a final special, while waiting for a revival, or while a special is
	/// already running. It fires only when the _num flag is set: it counts the special, tells the
	/// player sprite, pops the banner and empties the fill. The flag stays set; resetComboAfterUse
	/// and the reset methods clear it.
	/// </summary>
	public void triggerSpecialAttack (int _num)
	{
		if (playerObj.GetComponent<spriteAnimScript> ().getFinalSPATKStatus ()) {
			return;
		}

		if (logicObj.GetComponent<logicScript> ().getWaitForRevivalStatus ()) {
			return;
		}
		
		if (playerObj.GetComponent<spriteAnimScript> ().getSpecialAttackStatus ()) {
			return;
		}
		
		if (special1Status && _num==1) {
			specialAtkCount++;
			playerObj.GetComponent<spriteAnimScript> ().setSpecialAttackStatus (_num);

			// Special 1 skips the banner during the tutorial. Tutorial step 2 moves to 3, and step
			// 4 moves to 5.
			if (!tutorialObj.GetComponent<tutorialScript>().getTutorialStatus()) {
				toofaniSpecialObj.SetActive (true);
				toofaniSpecialObj.transform.localScale = new Vector3 (0, 0, 0);
				LeanTween.delayedCall (0.1f, () => {
					LeanTween.scale (toofaniSpecialObj, new Vector3 (1, 1, 1), 0.3f).setEase (LeanTweenType.easeOutElastic);
				});
			}

			resetComboFill ();

			if(tutorialObj.GetComponent<tutorialScript>().getTutorialStatus()
			   && tutorialObj.GetComponent<tutorialScript>().getTutorial2State()==2)
			{
				tutorialObj.GetComponent<tutorialScript>().setTutorial2State(3);
			}

			if(tutorialObj.GetComponent<tutorialScript>().getTutorialStatus()
			   && tutorialObj.GetComponent<tutorialScript>().getTutorial2State()==4)
			{
				tutorialObj.GetComponent<tutorialScript>().setTutorial2State(5);
			}
		}

		if (special2Status && _num==2) {
			specialAtkCount++;
			playerObj.GetComponent<spriteAnimScript> ().setSpecialAttackStatus (_num);

			toofaniSpecialObj.SetActive (true);
			toofaniSpecialObj.transform.localScale = new Vector3 (0, 0, 0);
			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale (toofaniSpecialObj, new Vector3 (1, 1, 1), 0.3f).setEase (LeanTweenType.easeOutElastic);
			});

			resetComboFill ();
		}

		if (special3Status && _num==3) {
			specialAtkCount++;
			playerObj.GetComponent<spriteAnimScript> ().setSpecialAttackStatus (_num);

			toofaniSpecialObj.SetActive (true);
			toofaniSpecialObj.transform.localScale = new Vector3 (0, 0, 0);
			LeanTween.delayedCall (0.1f, () => {
				LeanTween.scale (toofaniSpecialObj, new Vector3 (1, 1, 1), 0.3f).setEase (LeanTweenType.easeOutElastic);
			});

			resetComboFill ();
		}
	}

	/// <summary>
	/// Pausing hides the tutorial and main canvases and pauses animations. Unpausing restores
	/// timeScale and the tutorial canvas. The main bar comes back only if the game has started with
	/// no tutorial running, or at level 2 with tutorial state 2.
	/// </summary>
	public void setPauseCanvasStatus (bool _status)
	{
		if (_status) {
			if (logicObj.GetComponent<logicScript> ().getTutorialStatus () > 0) {
				can_tutorial.gameObject.SetActive (false);
			}

			can_main.gameObject.SetActive (false);

			logicObj.GetComponent<logicScript> ().pausePlayerAnimations ();
		} else {
			Time.timeScale = 1.0f;

			if (logicObj.GetComponent<logicScript> ().getTutorialStatus () > 0) {
				can_tutorial.gameObject.SetActive (true);
			}

			if (logicObj.GetComponent<logicScript> ().getGameStartStatus ()) {
				if (logicObj.GetComponent<logicScript> ().getTutorialStatus () == 0) {
					can_main.gameObject.SetActive (true);
				}
			}

			if (ObscuredPrefs.GetInt ("currlevel") == 2 && logicObj.GetComponent<logicScript> ().getTutorialStatus () == 2) {
				can_main.gameObject.SetActive (true);
			}

			logicObj.GetComponent<logicScript> ().resumePlayerAnimations ();
		}

		pauseLevelNumText.text = "LEVEL " + currprogressLevel.ToString ();

		can_pause.gameObject.SetActive (_status);

		// If the result screen was open before the pause, it comes back over the main bar.
		if (!can_pause.gameObject.activeSelf && resultScreenStatus) {
			can_result.gameObject.SetActive(true);
			can_main.gameObject.SetActive(false);
		}
	}

	public void hideMainBar ()
	{
		can_main.gameObject.SetActive (false);
	}

	public void showMainBar ()
	{
		can_main.gameObject.SetActive (true);
	}

	/// <summary>
	/// Replays the round banner's pop animation from zero scale; _count is not read.
	/// </summary>
	public void setRoundCount (int _count)
	{
		roundCountObj.transform.localScale = new Vector3 (0, 0, 0);
		LeanTween.delayedCall (0.1f, () => {
			LeanTween.scale (roundCountObj, new Vector3 (1, 1, 1), 0.5f).setEase (LeanTweenType.easeOutElastic);
		});
	}

	public void setTimeCount (float _count)
	{
		// Shows the time rounded to whole units, so 9.6 shows "10".
		timeCountObj.GetComponent<Text> ().text = "" + _count.ToString ("F0");
	}

	public void hideRevival ()
	{
		toofaniRevivalObj.SetActive (false);
	}

	/// <summary>
	/// Hides the revival offer and pops the revival banner in from zero scale.
	/// </summary>
	public void triggerRevival ()
	{
		revivalObj.SetActive (false);
		toofaniRevivalObj.SetActive (true);
		toofaniRevivalObj.transform.localScale = new Vector3 (0, 0, 0);
		LeanTween.delayedCall (0.1f, () => {
			LeanTween.scale (toofaniRevivalObj, new Vector3 (1, 1, 1), 0.5f).setEase (LeanTweenType.easeOutElastic);
		});
	}

	/// <summary>
	/// Restarts the 0.5 s hurt overlay even if it is already showing.
	/// </summary>
	public void triggerHealthCanvas ()
	{
		healthCanvas = true;
		healthCanvasTimer = 0.0f;
		can_hurt.gameObject.SetActive (true);
	}

	/// <summary>
	/// With no network reachable, shows the no-internet panel and sets the static postfbbackstatus
	/// on maingamescript; otherwise it posts the share.
	/// </summary>
	public void handleFBShare()
	{
		bool isConnected = false;
		if (Application.internetReachability == NetworkReachability.NotReachable) isConnected = false;
		else isConnected = true;

		if(!isConnected)
		{
			triggerNoInternet();
			maingamescript.postfbbackstatus=true;
		}
		else
		{
			maingamescript.postFB();
		}
	}

	public void handleTWITTERShare()
	{
		maingamescript.tweetTwitter();
	}

	/// <summary>
	/// Hides the second and third children of the main canvas and starts the fight effect;
	/// resetForSlomo shows them again.
	/// </summary>
	public void hideForSlomo ()
	{
		can_main.gameObject.transform.GetChild (1).gameObject.SetActive (false);
		can_main.gameObject.transform.GetChild (2).gameObject.SetActive (false);
		
		logicObj.GetComponent<logicScript> ().triggerFightFX ();
	}

	public void resetForSlomo ()
	{
		can_main.gameObject.transform.GetChild (1).gameObject.SetActive (true);
		can_main.gameObject.transform.GetChild (2).gameObject.SetActive (true);
	}

	/// <summary>
	/// Slides the no-internet panel to local x 0. handleNoInternetOk slides it back out to x 2825.
	/// </summary>
	void triggerNoInternet()
	{
		LeanTween.moveLocalX(nointernetObj,0,0.3f).setEase(LeanTweenType.easeInQuad);
	}

	public void handleNoInternetOk()
	{
		LeanTween.moveLocalX(nointernetObj,2825,0.3f).setEase(LeanTweenType.easeInQuad);
	}
}
