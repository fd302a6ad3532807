/*
 * Runs one fighter in a one-on-one fight. The AIEnabled flag decides whether it is the
 * touch-controlled player or the computer opponent, and two instances refer to each other through
 * opponentObj. Each frame, Update first advances timers: the AI special-hit delay, slow motion and
 * the final-hit sequence. It then calls either updatePlayerInput, where taps punch, swipes kick
 * and holds block, or updateAIStates, where aggression rises with time, the AI blocks repeated
 * attacks and uses special attacks. Attacks play through setAction on the Animator. A hit lands
 * when actionTimer enters a window taken from getHurtAnimTime, and the victim's triggerHurt then
 * lowers health, updates the HUD and settles victory or defeat. reset must run before the fight
 * logic, because it is where opponentObj and soundObj are looked up.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class spriteAnimScript : MonoBehaviour
{
	/// <summary>
	/// Animation actions passed to setAction. The last one is kept in fAction, and getHurtAnimTime
	/// uses it to pick when an attack's hit lands.
	/// </summary>
	private enum FightAction
	{
		IDLE,
		PUNCH1,
		PUNCH2,
		KICK1,
		KICK2,
		BLOCK,
		HURT,
		DIE,
		VICTORY,
		SPECIAL1,
		SPECIAL2,
		SPECIAL3,
		HURTSP1,
		HURTSP2,
		HURTSP3
	}

	/// <summary>
	/// AI states handed to setAIState, which turns most values into an animation plus side effects
	/// such as camera zoom, sounds and special-attack timers.
	/// </summary>
	private enum AIStateType
	{
		WAIT,
		ATTACK,
		SPATTACK,
		HURT,
		DIE,
		BLOCK,
		VICTORY
	}

	/// <summary>
	/// Difficulty profile chosen by setAIType from AILEVEL values 1 to 5. processFightLevel uses it
	/// to raise fightLevel and to enable special attacks as fightTime grows.
	/// </summary>
	private enum AIType
	{
		SLOW,
		MEDIUM,
		FAST,
		WARRIOR,
		BRUCELEE
	}

	/// <summary>
	/// When true this instance is the computer opponent and Update runs the AI; when false it reads
	/// touch input. Many branches also use this flag to choose the HUD bar, the sound, the tag
	/// looked up and the rotation direction.
	/// </summary>
	public bool AIEnabled;

	private FightAction fAction;

	private AIStateType aiState;

	private AIType aiType;

	private GameObject opponentObj;

	/// <summary>
	/// Current health. setHealthVal sets it together with totalhealthVal, reset restores it to
	/// totalhealthVal, and triggerHurt lowers it. A value at or below zero ends the round.
	/// </summary>
	private float healthVal = 100f;

	private float totalhealthVal = 100f;

	private float damageVal = 10f;

	/// <summary>
	/// Subtracted from every incoming hit in triggerHurt, so a hit of damage 10 against defense 3
	/// removes 7 health.
	/// </summary>
	private float defenseVal;

	private GameObject hudObj;

	private GameObject logicObj;

	private GameObject soundObj;

	/// <summary>
	/// Hit count shown by the HUD combo display. The AI adds one for each of its own attacks, while
	/// the player's count is raised by the opponent's triggerHurt.
	/// </summary>
	private int comboCount;

	private Vector3 opponentPos;

	public GameObject renderObj;

	private GameObject fxpointObj;

	/// <summary>
	/// True when the player may start a new tap or swipe attack. It is cleared when an attack
	/// starts and set again when actionTimer reaches cutAnimTime or when the hurt pause ends.
	/// </summary>
	private bool attackAnimOver = true;

	/// <summary>
	/// Seconds a player attack lasts before new input is accepted. Taps and swipes replace it with
	/// their own game-param value divided by 10, so a param of 6 gives 0.6 s.
	/// </summary>
	private float cutAnimTime = 0.6f;

	private int currlevel;

	private int AILEVEL;

	private int currUpgIndex;

	private GameObject gameparamsObj;

	private bool slomo;

	private float slomotimer;

	/// <summary>
	/// Set when a special-attack hurt animation starts and cleared by Update after 2 seconds. While
	/// it is set, plain HURT animations are skipped and the per-frame fight logic does not run.
	/// </summary>
	private bool sphurtinprogress;

	private float sphurtinprogressTimer;

	/// <summary>
	/// Seconds the AI holds a block triggered by repeated attacks; checkForBlock rerolls it between
	/// 1 and 3 each time.
	/// </summary>
	private float aiblocktime = 3f;

	private float aiAttackTime = 2f;

	private int prevfightLevel = -1;

	/// <summary>
	/// Attacks made since this fighter was last hurt. triggerHurt clears it, and the AI's
	/// checkForBlock reads the player's value and blocks once it reaches 7.
	/// </summary>
	private int repeatattackCount;

	private float aiatktime;

	/// <summary>
	/// Set when the AI starts a special attack. Update waits 0.5 s and then hurts the opponent
	/// once, and the normal AI hit window is suppressed meanwhile so damage is not applied twice.
	/// </summary>
	private bool ai_spatkAnimProgress;

	private float ai_spatkAnimProgressTimer;

	private bool specialMoveStatus;

	private float rotAngle;

	private Vector3 playerPos;

	private bool moveonhurtstatus;

	private float moveonhurtTimer;

	private float moveonhurt_playerval;

	private float moveonhurt_opponentval;

	private bool fightAnimInProgress;

	/// <summary>
	/// Rotation indices for model type 0, so that repeated punches and kicks play different clips.
	/// currplayerAtkAnimIndex keeps the index just used so that getHurtAnimTime can pick that
	/// clip's hit timing.
	/// </summary>
	private int playerAtk1AnimIndex;

	private int playerAtk2AnimIndex;

	private int playerAtk3AnimIndex;

	private int playerAtk4AnimIndex;

	private int currplayerAtkAnimIndex;

	/// <summary>
	/// True while this fighter's attack is inside its hit window. The opponent reads it through
	/// getAttackStatus, either to take damage or to show impact effects on its block.
	/// </summary>
	private bool currAtkStatus;

	/// <summary>
	/// Set by triggerHurt and cleared after a pause. While it is set, player input is ignored and
	/// the AI is not hurt again.
	/// </summary>
	private bool hurtStatus;

	private bool gameOverStatus;

	private bool lastHitImpact;

	/// <summary>
	/// Seconds since this fighter was last hurt. triggerHurt resets it, and Update advances it only
	/// while the normal fight logic runs.
	/// </summary>
	private float didNotGetHurtTime;

	private bool godMode;

	private bool winStatus;

	private bool touchStatus;

	/// <summary>
	/// Advanced before each attack and wrapping from 3 back to 0; its value picks the next punch or
	/// kick.
	/// </summary>
	private int fightCount;

	private float touchTime;

	private bool blockStatus;

	private bool actionStatus;

	/// <summary>
	/// Seconds since the current attack started. It is compared with getHurtAnimTime for the hit
	/// window and with the cut time to end the attack.
	/// </summary>
	private float actionTimer;

	private int attackCount;

	private float hurtTimer;

	private bool checkForRotateStatus;

	private float blockcutTime = 5f;

	/// <summary>
	/// Seconds the AI waits between normal attacks. After each attack it is rerolled from a range
	/// that gets shorter as fightLevel rises.
	/// </summary>
	private float nextAtkRange = 2f;

	private bool hyperMood;

	private float hyperTimer;

	private int hyperCount;

	private int buttonmashcount;

	private Vector3 firstPos;

	private Vector3 currPos;

	private bool swipeStatus;

	private bool hurtOnSwipe;

	private int spAtkIndex = 1;

	private bool playerRegisterHitStatus;

	private int tutorial1TapCount;

	private int tutorial1SwipeCount;

	private int tutorial1BlockCount;

	private float curBlockTime;

	private int blockCount;

	private float fightTime;

	/// <summary>
	/// Seconds counted toward the AI's next attack, set back to zero whenever the AI attacks.
	/// </summary>
	private float triggerFightState;

	/// <summary>
	/// AI aggression tier from 0 to 3, set by processFightLevel; higher tiers reroll shorter gaps
	/// between attacks in checkForAttack.
	/// </summary>
	private int fightLevel;

	/// <summary>
	/// True while the AI holds a block caused by repeated player attacks. When blockouttimer
	/// reaches aiblocktime, processFightLevel ends the block with a counterattack.
	/// </summary>
	private bool blockoutStatus;

	private float blockouttimer;

	private float aiblocktimer;

	/// <summary>
	/// Time until the next AI special attack. aispecialatkMaxTime starts at 0, so the first special
	/// fires on the first check after enableAISpecialAttack turns true; later ones come every 5 to
	/// 15 s.
	/// </summary>
	private float aispecialatktimer;

	private float aispecialatkMaxTime;

	private bool aiSpecialMoveStatus;

	private bool enableAISpecialAttack;

	/// <summary>
	/// Makes each AI attack damage the opponent at most once; it is set on the hit and cleared when
	/// the attack ends or a new one starts.
	/// </summary>
	private bool takeDamageStatus;

	/// <summary>
	/// While set, Update skips the normal fight logic for this fighter.
	/// triggerOpponentSpecialAttackStatus sets it, and reset and resetForRevival clear it.
	/// </summary>
	private bool gethurtForSpecialAttack;

	private float gethurtForSpecialAttackTimer;

	private float specialAttackTimer;

	private float spAtkHurtAnimTime;

	private float spAtkAnimTime;

	private bool hurtFlip;

	private Vector3 offset;

	private Vector3 oppEuler;

	private Vector3 currEuler;

	private float lastImpactTimer;

	/// <summary>
	/// First-attack delay for each round. reset sets firstatkMaxTime to a random value from 0 to
	/// 0.6 s, and Update fires the AI's opening attack once that time has passed.
	/// </summary>
	private bool dooncefirstattack;

	private float firstatktimer;

	private float firstatkMaxTime = 0.5f;

	private bool specialAttack1Status;

	private bool specialAttack2Status;

	private bool specialAttack3Status;

	/// <summary>
	/// Set on both fighters when a player special attack would be lethal. The victim's triggerHurt
	/// then applies the special damage factor to the kick that is played instead.
	/// </summary>
	private bool bypassSPATK;

	private bool finalSPATKInProgress;

	/// <summary>
	/// Model type 0 cycles through several attack clips with their own hit timings. Other values
	/// play one clip per action with fixed timings.
	/// </summary>
	private int modelType;

	/// <summary>
	/// Gear group objects are looked up by child position in showUpgrade and then used by
	/// hidelAllUpgrades.
	/// </summary>
	private GameObject bodygearsObj;

	private GameObject footguardObj;

	private GameObject glovesObj;

	private GameObject helmetObj;

	private GameObject kneeguardObj;

	private GameObject shortsObj;

	/// <summary>
	/// Caches scene objects by tag. The effects-point tag depends on AIEnabled. The opponent and
	/// sound objects are not found here; reset looks them up.
	/// </summary>
	private void Start()
	{
		playerPos = transform.position;
		logicObj = GameObject.FindGameObjectWithTag("logic");
		if (AIEnabled)
		{
			fxpointObj = GameObject.FindGameObjectWithTag("fxpointplayer");
		}
		else
		{
			fxpointObj = GameObject.FindGameObjectWithTag("fxpointopp");
		}
		currlevel = ObscuredPrefs.GetInt("currlevel");
		hudObj = GameObject.FindGameObjectWithTag("hud");
		gameparamsObj = GameObject.FindGameObjectWithTag("gameparams");
	}

	public int getAILevel()
	{
		return AILEVEL;
	}

	/// <summary>
	/// Starts the slow-motion sequence that Update times. The camera and HUD are told so that both
	/// can react.
	/// </summary>
	private void triggerSloMo()
	{
		slomo = true;
		slomotimer = 0f;
		Camera.main.GetComponent<camScript>().triggerSloMo();
		hudObj.GetComponent<hudScript>().hideForSlomo();
		soundObj.GetComponent<soundScript>().playCrowdShock();
	}

	/// <summary>
	/// Maps AILEVEL 1 to 5 onto the difficulty profiles. Any other value leaves aiType unchanged,
	/// which is SLOW if it was never set.
	/// </summary>
	public void setAIType(int _index)
	{
		UnityEngine.Random.Range(0, 12);
		AILEVEL = _index;
		if (AILEVEL == 1)
		{
			aiType = AIType.SLOW;
		}
		if (AILEVEL == 2)
		{
			aiType = AIType.MEDIUM;
		}
		if (AILEVEL == 3)
		{
			aiType = AIType.FAST;
		}
		if (AILEVEL == 4)
		{
			aiType = AIType.WARRIOR;
		}
		if (AILEVEL == 5)
		{
			aiType = AIType.BRUCELEE;
		}
	}

	/// <summary>
	/// Remaining health as a percentage, for example 30 of 120 gives 25.
	/// </summary>
	public float getHealthRemainingPerc()
	{
		return healthVal / totalhealthVal * 100f;
	}

	public float getHealth()
	{
		return healthVal;
	}

	public float getTotalHealth()
	{
		return totalhealthVal;
	}

	/// <summary>
	/// Records the AI state and plays the matching animation. For ATTACK and SPATTACK it also
	/// restarts the attack timing, zooms the camera and plays sounds.
	/// </summary>
	private void setAIState(AIStateType _type)
	{
		aiState = _type;
		if (_type == AIStateType.BLOCK)
		{
			setAction(FightAction.BLOCK);
		}
		if (_type == AIStateType.HURT)
		{
			// If the opponent is in a special attack, the matching special hurt clip plays and the
			// 2-second sphurtinprogress lock starts. Otherwise a plain hurt plays, but only when
			// that lock is not active.
			if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
			{
				sphurtinprogress = true;
				sphurtinprogressTimer = 0f;
				if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackIndex() == 1)
				{
					setAction(FightAction.HURTSP1);
				}
				if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackIndex() == 2)
				{
					setAction(FightAction.HURTSP2);
				}
				if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackIndex() == 3)
				{
					setAction(FightAction.HURTSP3);
				}
			}
			else if (!sphurtinprogress)
			{
				setAction(FightAction.HURT);
			}
		}
		if (_type == AIStateType.DIE)
		{
			setAction(FightAction.DIE);
		}
		if (_type == AIStateType.VICTORY)
		{
			setAction(FightAction.VICTORY);
		}
		if (_type == AIStateType.SPATTACK)
		{
			DebugUtility.Log("***AI SP HIT!  " + aiatktime);
			// Update reads this flag and hurts the opponent once, 0.5 s after the special starts.
			ai_spatkAnimProgress = true;
			ai_spatkAnimProgressTimer = 0f;
			aiatktime = 0f;
			Camera.main.GetComponent<camScript>().triggerZoomIn();
			// The integer Range excludes its maximum, so the roll is 0 to 9: 0 to 3 gives SPECIAL1
			// (40%), 4 to 6 gives SPECIAL2 (30%) and 7 to 9 gives SPECIAL3 (30%).
			int specialRoll = UnityEngine.Random.Range(0, 10);
			if (specialRoll <= 3)
			{
				setAction(FightAction.SPECIAL1);
			}
			if (specialRoll > 3 && specialRoll <= 6)
			{
				setAction(FightAction.SPECIAL2);
			}
			else if (specialRoll > 6)
			{
				setAction(FightAction.SPECIAL3);
			}
			soundObj.GetComponent<soundScript>().playOpponentSpecialAtkSound();
		}
		if (_type == AIStateType.ATTACK)
		{
			aiatktime = 0f;
			fightAnimInProgress = true;
			Camera.main.GetComponent<camScript>().triggerZoomIn();
			repeatattackCount++;
			// fightCount is advanced before it is used, so from a fresh 0 the AI plays PUNCH2,
			// KICK1, PUNCH1, PUNCH1, and then repeats.
			if (fightCount >= 3)
			{
				fightCount = 0;
			}
			else
			{
				fightCount++;
			}
			if (fightCount == 0)
			{
				setAction(FightAction.PUNCH1);
			}
			if (fightCount == 1)
			{
				setAction(FightAction.PUNCH2);
			}
			if (fightCount == 2)
			{
				setAction(FightAction.KICK1);
			}
			if (fightCount == 3)
			{
				setAction(FightAction.PUNCH1);
			}
			comboCount++;
			checkForCombo();
			// The sound follows the chosen move: the kick sound plays only for fightCount 2, which
			// is KICK1.
			if (fightCount == 0 || fightCount == 1 || fightCount == 3)
			{
				soundObj.GetComponent<soundScript>().playOpponentPunchSound();
			}
			else
			{
				soundObj.GetComponent<soundScript>().playOpponentKickSound();
			}
			soundObj.GetComponent<soundScript>().playOpponentVOAttackSound();
		}
	}

	private void triggerSpecialMove()
	{
		specialMoveStatus = true;
	}

	public void setPosition(Vector3 _pos)
	{
		playerPos = _pos;
		transform.position = playerPos;
	}

	/// <summary>
	/// Pushes both fighters together along their own right axis by 0.025 per call; the AI moves the
	/// negative way and the player the positive way. Nothing moves after game over or when
	/// playerPos is outside x from -6.5 to 2 or z from -3.5 to 5.
	/// </summary>
	private void movePlayer()
	{
		if (gameOverStatus)
		{
			return;
		}
		if (playerPos.x < -6.5f || playerPos.x > 2f)
		{
			return;
		}
		if (playerPos.z < -3.5f || playerPos.z > 5f)
		{
			return;
		}
		float moveStep = 0.025f;
		opponentPos = opponentObj.transform.position;
		if (AIEnabled)
		{
			transform.position -= transform.right * moveStep;
			opponentObj.transform.position -= opponentObj.transform.right * moveStep;
		}
		else
		{
			transform.position += transform.right * moveStep;
			opponentObj.transform.position += opponentObj.transform.right * moveStep;
		}
	}

	/// <summary>
	/// Starts the 2-second special-move timer that updateMoveOnHurtPlayer counts down.
	/// </summary>
	private void triggerMoveOnHurt()
	{
		moveonhurtstatus = true;
		moveonhurtTimer = 0f;
		moveonhurt_playerval = 0f;
		moveonhurt_opponentval = 0f;
	}

	/// <summary>
	/// Clears the touch on release so that a finger held through a special attack is not read as a
	/// block afterwards. After 2 s it ends the special move, returns to idle, re-arms the HUD
	/// special button and clears the opponent's attack flags.
	/// </summary>
	private void updateMoveOnHurtPlayer()
	{
		if (Input.GetMouseButtonUp(0))
		{
			touchStatus = false;
			touchTime = 0f;
			blockStatus = false;
		}
		if (moveonhurtstatus && moveonhurtTimer >= 2f)
		{
			moveonhurtTimer = 0f;
			moveonhurtstatus = false;
			specialMoveStatus = false;
			setAction(FightAction.IDLE);
			DebugUtility.Log("**end of special attack");
			hudObj.GetComponent<hudScript>().retriggerSpecialMovePostUse();
			opponentObj.GetComponent<spriteAnimScript>().resetAttack();
		}
		else
		{
			moveonhurtTimer += Time.deltaTime;
		}
		opponentPos = opponentObj.transform.position;
	}

	/// <summary>
	/// Ends the current action and clears the pending AI special hit and the once-per-attack damage
	/// flag. The other fighter calls it when a special move finishes.
	/// </summary>
	public void resetAttack()
	{
		actionStatus = false;
		actionTimer = 0f;
		ai_spatkAnimProgress = false;
		takeDamageStatus = false;
	}

	/// <summary>
	/// Plays the clip for an action at animator speed 1.2 and stores the action in fAction. On the
	/// player side, most actions also send an analytics event whose level name is zero-padded, so
	/// level 7 gives "Level_007". Nothing is recorded when renderObj is null.
	/// </summary>
	private void setAction(FightAction _action)
	{
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		float speed = 1.2f;
		string levelName;
		int modeltype = 1;
		if (renderObj == null)
		{
			return;
		}
		renderObj.GetComponent<Animator>().speed = speed;
		if (_action == FightAction.IDLE)
		{
			// IDLE crossfades to the alert clip only while blocking; in every case it resets the
			// camera zoom.
			if (blockStatus)
			{
				renderObj.GetComponent<Animator>().CrossFade("alert", 0.1f, -1, 0f);
			}
			Camera.main.GetComponent<camScript>().resetZoomIn();
		}
		if (_action == FightAction.PUNCH1)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("PUNCH", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			if (modelType == 0)
			{
				if (playerAtk1AnimIndex == 0)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack1", 0.1f, -1, 0.1f);
				}
				if (playerAtk1AnimIndex == 1)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack2", 0.1f, -1, 0.1f);
				}
				if (playerAtk1AnimIndex == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack5", 0.1f, -1, 0.1f);
				}
				if (playerAtk1AnimIndex == 3)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack6", 0.1f, -1, 0.1f);
				}
				currplayerAtkAnimIndex = playerAtk1AnimIndex;
				// Four clips rotate for PUNCH1: the index wraps to 0 after 3.
				if (playerAtk1AnimIndex >= 3)
				{
					playerAtk1AnimIndex = 0;
				}
				else
				{
					playerAtk1AnimIndex++;
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("attack1", 0.1f, -1, 0.1f);
			}
			fightAnimInProgress = true;
		}
		if (_action == FightAction.PUNCH2)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("PUNCH", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			if (modelType == 0)
			{
				if (playerAtk2AnimIndex == 0)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack2", 0.1f, -1, 0.1f);
				}
				if (playerAtk2AnimIndex == 1)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack5", 0.1f, -1, 0.1f);
				}
				if (playerAtk2AnimIndex == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack8", 0.1f, -1, 0.1f);
				}
				if (playerAtk2AnimIndex == 3)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack9", 0.1f, -1, 0.1f);
				}
				if (playerAtk2AnimIndex == 4)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack6", 0.1f, -1, 0.1f);
				}
				// Five clips rotate for PUNCH2: the index wraps to 0 after 4.
				currplayerAtkAnimIndex = playerAtk2AnimIndex;
				if (playerAtk2AnimIndex >= 4)
				{
					playerAtk2AnimIndex = 0;
				}
				else
				{
					playerAtk2AnimIndex++;
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("attack2", 0.1f, -1, 0.1f);
			}
			fightAnimInProgress = true;
		}
		if (_action == FightAction.KICK1)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("KICK", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			if (modelType == 0)
			{
				if (playerAtk3AnimIndex == 0)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack3", 0.1f, -1, 0.1f);
				}
				if (playerAtk3AnimIndex == 1)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack7", 0.1f, -1, 0.2f);
				}
				if (playerAtk3AnimIndex == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("attack10", 0.1f, -1, 0.1f);
				}
				// Three clips rotate for KICK1: the index wraps to 0 after 2. Index 1 starts its
				// clip at normalized time 0.2 instead of 0.1.
				currplayerAtkAnimIndex = playerAtk3AnimIndex;
				if (playerAtk3AnimIndex >= 2)
				{
					playerAtk3AnimIndex = 0;
				}
				else
				{
					playerAtk3AnimIndex++;
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("attack3", 0.1f, -1, 0.1f);
			}
			fightAnimInProgress = true;
		}
		if (_action == FightAction.KICK2)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("KICK", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			renderObj.GetComponent<Animator>().CrossFade("attack2", 0.1f, -1, 0.1f);
			fightAnimInProgress = true;
		}
		if (_action == FightAction.BLOCK)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("BLOCK", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			renderObj.GetComponent<Animator>().CrossFade("bodyblock", 0.05f, -1, 0f);
		}
		if (_action == FightAction.DIE)
		{
			renderObj.GetComponent<Animator>().CrossFade("death", 0.1f, -1, 0f);
		}
		if (_action == FightAction.HURT)
		{
			renderObj.GetComponent<Animator>().CrossFade("hurt1", 0.1f, -1, 0.1f);
		}
		if (_action == FightAction.HURTSP1)
		{
			renderObj.GetComponent<Animator>().CrossFade("specialattack1_hurt1", 0.1f, -1, 0f);
		}
		if (_action == FightAction.HURTSP2)
		{
			renderObj.GetComponent<Animator>().CrossFade("specialattack2_hurt2", 0.1f, -1, 0f);
		}
		if (_action == FightAction.HURTSP3)
		{
			renderObj.GetComponent<Animator>().CrossFade("specialattack3_hurt3", 0.1f, -1, 0f);
		}
		if (_action == FightAction.VICTORY)
		{
			renderObj.GetComponent<Animator>().CrossFade("victory", 0.2f, -1, 0f);
		}
		if (_action == FightAction.SPECIAL1)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("SPECIAL 1", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			// The player's special clip depends on the opponent's model type: 1 or 2, then 3, 4 or
			// 7, then 5 or 6. When opponentObj is null, modeltype stays 1. Other values request no
			// clip.
			if (opponentObj != null)
			{
				modeltype = opponentObj.GetComponent<spriteAnimScript>().getModelType();
			}
			// The hurt fighter reads this index through getSpecialAttackIndex to pick the matching
			// HURTSP animation.
			spAtkIndex = 1;
			if (!AIEnabled)
			{
				if (modeltype == 1 || modeltype == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack1_opp1", 0.1f, -1, 0f);
				}
				if (modeltype == 3 || modeltype == 4 || modeltype == 7)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack1_opp2", 0.1f, -1, 0f);
				}
				if (modeltype == 5 || modeltype == 6)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack1_opp3", 0.1f, -1, 0f);
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("specialattack1", 0.1f, -1, 0.2f);
			}
			DebugUtility.Log("*****sp1");
		}
		if (_action == FightAction.SPECIAL2)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("SPECIAL 2", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			if (opponentObj != null)
			{
				modeltype = opponentObj.GetComponent<spriteAnimScript>().getModelType();
			}
			spAtkIndex = 2;
			if (!AIEnabled)
			{
				if (modeltype == 1 || modeltype == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack2_opp1", 0.1f, -1, 0f);
				}
				if (modeltype == 3 || modeltype == 4 || modeltype == 7)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack2_opp2", 0.1f, -1, 0f);
				}
				if (modeltype == 5 || modeltype == 6)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack2_opp3", 0.1f, -1, 0f);
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("specialattack2", 0.1f, -1, 0.2f);
			}
			DebugUtility.Log("*****sp2");
		}
		if (_action == FightAction.SPECIAL3)
		{
			if (!AIEnabled)
			{
				attributes.Clear();
				levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attributes.Add("SPECIAL 3", levelName);
				Apsalar.SendEvent(attributes, "GD - Play Details");
			}
			if (opponentObj != null)
			{
				modeltype = opponentObj.GetComponent<spriteAnimScript>().getModelType();
			}
			spAtkIndex = 3;
			if (!AIEnabled)
			{
				if (modeltype == 1 || modeltype == 2)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack3_opp1", 0.1f, -1, 0f);
				}
				if (modeltype == 3 || modeltype == 4 || modeltype == 7)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack3_opp2", 0.1f, -1, 0f);
				}
				if (modeltype == 5 || modeltype == 6)
				{
					renderObj.GetComponent<Animator>().CrossFade("specialattack3_opp3", 0.1f, -1, 0f);
				}
			}
			else
			{
				renderObj.GetComponent<Animator>().CrossFade("specialattack3", 0.1f, -1, 0f);
			}
			DebugUtility.Log("*****sp3");
		}
		fAction = _action;
	}

	public bool getAttackStatus()
	{
		return currAtkStatus;
	}

	public bool getTakeDamageStatus()
	{
		return takeDamageStatus;
	}

	public int getAttackCount()
	{
		return attackCount;
	}

	public int getButtonMashCount()
	{
		return buttonmashcount;
	}

	public void setGameOverStatus(bool _status)
	{
		gameOverStatus = _status;
	}

	/// <summary>
	/// Ends the fight in this fighter's favour. It sets game over on both fighters, shows the HUD
	/// result with remaining health, and sets lastHitImpact so that Update runs the closing
	/// sequence even though gameOverStatus is now true. It also saves level progress to the server
	/// and ignores the response.
	/// </summary>
	public void triggerVictory()
	{
		DebugUtility.Log("victory! - " + name);
		logicObj.GetComponent<logicScript>().hideLights();
		gameOverStatus = true;
		opponentObj.GetComponent<spriteAnimScript>().setGameOverStatus(true);
		DebugUtility.Log("gameover true");
		hudObj.GetComponent<hudScript>().hideCombo(true);
		hudObj.GetComponent<hudScript>().hideCombo(false);
		float healthPerc = healthVal / totalhealthVal * 100f;
		hudObj.GetComponent<hudScript>().triggerGameOver(AIEnabled, healthPerc);
		lastHitImpact = true;
		Camera.main.GetComponent<camScript>().triggerResultCamera();
		AutoSingletonManager<GameConfigManager>.Instance.SaveDataToServer(SaveProfileDataType.kSaveProfileDataTypeLevelProgress, delegate(object response)
		{
		});
	}

	/// <summary>
	/// Clears blocking so the death animation is not overridden, plays death through the path that
	/// matches this side, and marks both fighters game over.
	/// </summary>
	public void triggerDefeat()
	{
		blockoutStatus = false;
		blockStatus = false;
		if (AIEnabled)
		{
			setAIState(AIStateType.DIE);
		}
		else
		{
			setAction(FightAction.DIE);
		}
		gameOverStatus = true;
		opponentObj.GetComponent<spriteAnimScript>().setGameOverStatus(true);
		DebugUtility.Log("gameover true");
	}

	public float getDidNotGetHurtTime()
	{
		return didNotGetHurtTime;
	}

	public int getRepeatAttackCount()
	{
		return repeatattackCount;
	}

	public void resetRepeatAttackCount()
	{
		repeatattackCount = 0;
	}

	/// <summary>
	/// Applies one hit from opponentObj to this fighter, plays feedback, updates the HUD and
	/// settles the round. Damage factors come from game params as percentages: a value of 30 gives
	/// 1.3, so damage 10 with defense 2 removes 10 × 1.3 − 2 = 11. Without params the defaults are
	/// 1.3 for specials and 1.2 for kicks. No damage is applied in god mode or during the tutorial.
	/// </summary>
	public void triggerHurt()
	{
		didNotGetHurtTime = 0f;
		repeatattackCount = 0;
		float specialAtkDamageFactor = 1.3f;
		if (gameparamsObj != null)
		{
			specialAtkDamageFactor = 1f + gameparamsObj.GetComponent<GameParamsScript>().getSPECIALATKDAMAGEPERC() / 100f;
		}
		float kickDamageFactor = 1.2f;
		if (gameparamsObj != null)
		{
			kickDamageFactor = 1f + gameparamsObj.GetComponent<GameParamsScript>().getKICKDAMAGEPERC() / 100f;
		}
		if (AIEnabled)
		{
			soundObj.GetComponent<soundScript>().playOpponentHurtSound();
			setAIState(AIStateType.HURT);
			if (!godMode && logicObj.GetComponent<logicScript>().getTutorialStatus() == 0)
			{
				// On the AI side a special, a lethal-special bypass or a swipe kick raises the
				// damage. The swipe flag is cleared on the attacker so that only one hit gets the
				// kick factor.
				if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus() || bypassSPATK)
				{
					healthVal -= opponentObj.GetComponent<spriteAnimScript>().getDamageVal() * specialAtkDamageFactor - defenseVal;
				}
				else if (opponentObj.GetComponent<spriteAnimScript>().getSwipeAttackStatus())
				{
					healthVal -= opponentObj.GetComponent<spriteAnimScript>().getDamageVal() * kickDamageFactor - defenseVal;
					opponentObj.GetComponent<spriteAnimScript>().resetSwipeAttackStatus();
				}
				else
				{
					healthVal -= opponentObj.GetComponent<spriteAnimScript>().getDamageVal() - defenseVal;
				}
			}
			opponentObj.GetComponent<spriteAnimScript>().incrementComboCount();
			opponentObj.GetComponent<spriteAnimScript>().checkForCombo();
			// During a special attack the opponent HUD bar waits 1.7 s, so the bar drops after the
			// special animation plays.
			if (!opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
			{
				float healthFraction = healthVal / totalhealthVal;
				hudObj.GetComponent<hudScript>().setOpponentHealth(healthFraction);
			}
			else
			{
				LeanTween.delayedCall(1.7f, delegate
				{
					float healthFraction = healthVal / totalhealthVal;
					hudObj.GetComponent<hudScript>().setOpponentHealth(healthFraction);
					DebugUtility.Log("***DELAYED HEALTH UPDATE FOR SPATK");
				});
				Camera.main.GetComponent<camScript>().triggerSpAtkCam();
			}
		}
		else
		{
			hudObj.GetComponent<hudScript>().triggerHealthCanvas();
			logicObj.GetComponent<logicScript>().triggerHurtLight();
			soundObj.GetComponent<soundScript>().playPlayerHurtSound();
			if (!godMode && logicObj.GetComponent<logicScript>().getTutorialStatus() == 0)
			{
				if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
				{
					healthVal -= opponentObj.GetComponent<spriteAnimScript>().getDamageVal() * specialAtkDamageFactor - defenseVal;
				}
				else
				{
					healthVal -= opponentObj.GetComponent<spriteAnimScript>().getDamageVal() - defenseVal;
				}
			}
			// The player skips its hurt clip when the opponent still has hurtStatus set.
			if (!opponentObj.GetComponent<spriteAnimScript>().getHurtStatus())
			{
				setAction(FightAction.HURT);
			}
			else
			{
				DebugUtility.Log("PLAYER - BYPASS HURT ANIM");
			}
			float healthFraction = healthVal / totalhealthVal;
			hudObj.GetComponent<hudScript>().setPlayerHealth(healthFraction);
		}
		logicObj.GetComponent<logicScript>().triggerBloodFX(AIEnabled, fxpointObj.transform.position);
		int currRound = logicObj.GetComponent<logicScript>().getCurrRound();
		int totalRound = logicObj.GetComponent<logicScript>().getTotalRound();
		// This first check looks at the health of opponentObj, the fighter that dealt the hit.
		// Whichever fighter reaches zero loses: this fighter wins here, and the round is reset
		// when rounds remain.
		if (opponentObj.GetComponent<spriteAnimScript>().getHealth() <= 0f)
		{
			soundObj.GetComponent<soundScript>().playOpponentVODeathSound();
			DebugUtility.Log("currRound " + currRound + ", total " + totalRound);
			if (currRound >= totalRound)
			{
				DebugUtility.Log("Victory! - Rounds completed!");
				triggerVictory();
				opponentObj.GetComponent<spriteAnimScript>().triggerDefeat();
			}
			else
			{
				triggerVictory();
				opponentObj.GetComponent<spriteAnimScript>().triggerDefeat();
				logicObj.GetComponent<logicScript>().resetForNextRound();
			}
			Dictionary<string, object> attributes = new Dictionary<string, object>();
			string levelName = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
			attributes.Clear();
			attributes.Add("Round_" + currRound, levelName);
			Apsalar.SendEvent(attributes, "GD - Round Complete");
		}
		// When this fighter is at zero, an AI side that still has rounds left only resets for the
		// next round. Player death ends the fight whatever the round.
		if (getHealth() <= 0f)
		{
			soundObj.GetComponent<soundScript>().playPlayerVODeathSound();
			DebugUtility.Log("currRound " + currRound + ", total " + totalRound);
			if (AIEnabled)
			{
				if (currRound >= totalRound)
				{
					DebugUtility.Log("Defeat - Rounds completed!");
					triggerDefeat();
					opponentObj.GetComponent<spriteAnimScript>().triggerVictory();
				}
				else
				{
					triggerDefeat();
					logicObj.GetComponent<logicScript>().resetForNextRound();
				}
			}
			else
			{
				DebugUtility.Log("Defeat - Player is dead, so no more rounds");
				triggerDefeat();
				opponentObj.GetComponent<spriteAnimScript>().triggerVictory();
			}
		}
		// Starts the hurt pause that updatePlayerInput or processFightLevel counts down.
		hurtStatus = true;
		hurtTimer = 0f;
	}

	public bool getHurtStatus()
	{
		return hurtStatus;
	}

	public bool getRotatePlayerStatus()
	{
		return checkForRotateStatus;
	}

	/// <summary>
	/// Picks whether the next attack orbits or pushes. The roll is 0 to 9, and 7 of the 10 values
	/// choose rotate (70%). Rotation is forced whenever the fighter is 5 or more units from the
	/// fixed reference point.
	/// </summary>
	private void checkForRotate()
	{
		int rotateRoll = UnityEngine.Random.Range(0, 10);
		if (rotateRoll == 0 || rotateRoll == 1 || rotateRoll == 2 || rotateRoll == 3 || rotateRoll == 5 || rotateRoll == 7 || rotateRoll == 9)
		{
			checkForRotateStatus = true;
		}
		else
		{
			checkForRotateStatus = false;
		}
		float distance = Vector3.Distance(new Vector3(2.37f, 0f, 0.31f), transform.position);
		if (distance >= 5f)
		{
			checkForRotateStatus = true;
		}
	}

	private void checkForHyper()
	{
		if (hyperTimer >= 3f)
		{
			if (hyperCount == 0)
			{
				hyperCount = buttonmashcount;
			}
			else
			{
				hyperCount = buttonmashcount - hyperCount;
			}
			if (hyperCount >= 5)
			{
				hyperMood = true;
				hyperCount = buttonmashcount;
			}
			hyperTimer = 0f;
		}
		else
		{
			hyperTimer += Time.deltaTime;
		}
	}

	public bool getHyperMood()
	{
		return hyperMood;
	}

	/// <summary>
	/// Seconds into an attack at which its hit lands, chosen from fAction, modelType and
	/// currplayerAtkAnimIndex; the default is 0.35. Callers treat [result, result + 0.2] as the hit
	/// window, so KICK1 with model 0 and index 1 hits between 0.3 and 0.5 s.
	/// </summary>
	private float getHurtAnimTime()
	{
		float result = 0.35f;
		if (fAction == FightAction.PUNCH1)
		{
			if (modelType == 0)
			{
				if (currplayerAtkAnimIndex == 0)
				{
					result = 0.2f;
				}
				if (currplayerAtkAnimIndex == 1)
				{
					result = 0.1f;
				}
				if (currplayerAtkAnimIndex == 2)
				{
					result = 0.2f;
				}
				if (currplayerAtkAnimIndex == 3)
				{
					result = 0.1f;
				}
				if (currplayerAtkAnimIndex == 4)
				{
					result = 0.1f;
				}
			}
			if (modelType >= 1)
			{
				result = 0.2f;
			}
		}
		if (fAction == FightAction.PUNCH2)
		{
			if (modelType == 0)
			{
				if (currplayerAtkAnimIndex == 0)
				{
					result = 0.1f;
				}
				if (currplayerAtkAnimIndex == 1)
				{
					result = 0.2f;
				}
				if (currplayerAtkAnimIndex == 2)
				{
					result = 0.05f;
				}
				if (currplayerAtkAnimIndex == 3)
				{
					result = 0.1f;
				}
				if (currplayerAtkAnimIndex == 4)
				{
					result = 0.1f;
				}
			}
			if (modelType >= 1)
			{
				result = 0.2f;
			}
		}
		if (fAction == FightAction.KICK1)
		{
			if (modelType == 0)
			{
				if (currplayerAtkAnimIndex == 0)
				{
					result = 0.025f;
				}
				if (currplayerAtkAnimIndex == 1)
				{
					result = 0.3f;
				}
				if (currplayerAtkAnimIndex == 2)
				{
					result = 0.05f;
				}
			}
			if (modelType >= 1)
			{
				result = 0.2f;
			}
		}
		if (fAction == FightAction.KICK2)
		{
			if (modelType == 0)
			{
				result = 0.25f;
			}
			if (modelType >= 1)
			{
				result = 0.2f;
			}
		}
		if (fAction == FightAction.SPECIAL1)
		{
			if (modelType == 0)
			{
				result = 0.85f;
			}
			if (modelType >= 1)
			{
				result = 0.45f;
			}
		}
		if (fAction == FightAction.SPECIAL2)
		{
			if (modelType == 0)
			{
				result = 0.45f;
			}
			if (modelType >= 1)
			{
				result = 0.45f;
			}
		}
		if (fAction == FightAction.SPECIAL3)
		{
			if (modelType == 0)
			{
				result = 0.45f;
			}
			if (modelType >= 1)
			{
				result = 0.45f;
			}
		}
		return result;
	}

	/// <summary>
	/// Restores a fighter to a playable idle state after a revival. Health, positions and round
	/// counters stay unchanged.
	/// </summary>
	public void resetForRevival()
	{
		playerRegisterHitStatus = false;
		resetSpecialAttackStatus();
		opponentObj.GetComponent<spriteAnimScript>().resetSpecialAttackStatus();
		actionStatus = false;
		setAction(FightAction.IDLE);
		fightAnimInProgress = false;
		attackAnimOver = true;
		gethurtForSpecialAttack = false;
		gameOverStatus = false;
		DebugUtility.Log("gameover FALSE");
		hurtStatus = false;
		specialMoveStatus = false;
		currAtkStatus = false;
		blockStatus = false;
	}

	public bool getPlayerRegisterHit()
	{
		return playerRegisterHitStatus;
	}

	public void resetPlayerRegisterHit()
	{
		playerRegisterHitStatus = false;
	}

	/// <summary>
	/// Turns touch input into player actions each frame. A release is a tap punch, moving 20 pixels
	/// while pressed is a swipe kick, and holding still for 0.2 s is a block. It also drives the
	/// player's hit window.
	/// </summary>
	private void updatePlayerInput()
	{
		float swipeDistance = 0f;
		// The hurt pause is PLAYERHURTPAUSE / 100 seconds, 0.15 by default. The early return
		// blocks all input until it ends.
		if (hurtStatus)
		{
			float hurtPause = 0.15f;
			if (gameparamsObj != null)
			{
				hurtPause = gameparamsObj.GetComponent<GameParamsScript>().getPLAYERHURTPAUSE() / 100f;
			}
			if (hurtTimer >= hurtPause)
			{
				hurtTimer = 0f;
				hurtStatus = false;
				attackAnimOver = true;
			}
			else
			{
				hurtTimer += Time.deltaTime;
			}
			return;
		}
		// No input is taken while either fighter is in a special attack.
		if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
		{
			return;
		}
		if (getSpecialAttackStatus())
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			touchStatus = true;
			touchTime = 0f;
			firstPos = Input.mousePosition;
			currPos = firstPos;
			swipeStatus = false;
		}
		if (touchStatus)
		{
			currPos = Input.mousePosition;
			swipeDistance = Vector3.Distance(firstPos, currPos);
			// A touch can produce only one swipe, because swipeStatus stays set until the next
			// press. The swipe needs attackAnimOver, so it cannot cut into a running attack.
			if (!swipeStatus && swipeDistance >= 20f && attackAnimOver)
			{
				attackAnimOver = false;
				DebugUtility.Log("SWIPE!" + swipeDistance);
				playerRegisterHitStatus = true;
				swipeStatus = true;
				setAction(FightAction.KICK1);
				hurtOnSwipe = true;
				triggerFightState = 0f;
				fightAnimInProgress = true;
				Camera.main.GetComponent<camScript>().triggerZoomIn();
				soundObj.GetComponent<soundScript>().playPlayerKickSound();
				actionStatus = true;
				actionTimer = 0f;
				checkForRotate();
				if (gameparamsObj != null)
				{
					cutAnimTime = gameparamsObj.GetComponent<GameParamsScript>().getPLAYERCUTANIMTIMESWIPE() / 10f;
					DebugUtility.Log("swipe " + cutAnimTime);
				}
				repeatattackCount++;
				if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0 && (logicObj.GetComponent<logicScript>().getTutorialStatus() == 5 || logicObj.GetComponent<logicScript>().getTutorial1State() == 6 || logicObj.GetComponent<logicScript>().getTutorial1State() == 7 || logicObj.GetComponent<logicScript>().getTutorial1State() == 8))
				{
					tutorial1SwipeCount++;
					if (tutorial1SwipeCount >= 1)
					{
						logicObj.GetComponent<logicScript>().triggerWaitFor2Taps();
						tutorial1SwipeCount = 0;
						DebugUtility.Log("TUTORIAL SWIPE DONE");
					}
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			// Counts every release, including ones that start no attack.
			buttonmashcount++;
			if (attackAnimOver && !blockStatus && !swipeStatus && !specialMoveStatus)
			{
				repeatattackCount++;
				playerRegisterHitStatus = true;
				// The tap sequence from fightCount is 1 PUNCH2, 2 PUNCH1, 3 PUNCH2, 0 PUNCH1, so
				// taps alternate punches and never kick.
				if (fightCount >= 3)
				{
					fightCount = 0;
				}
				else
				{
					fightCount++;
				}
				if (fightCount == 0)
				{
					setAction(FightAction.PUNCH1);
				}
				if (fightCount == 1)
				{
					setAction(FightAction.PUNCH2);
				}
				if (fightCount == 2)
				{
					setAction(FightAction.PUNCH1);
				}
				if (fightCount == 3)
				{
					setAction(FightAction.PUNCH2);
				}
				attackCount++;
				attackAnimOver = false;
				actionStatus = true;
				actionTimer = 0f;
				if (gameparamsObj != null)
				{
					cutAnimTime = gameparamsObj.GetComponent<GameParamsScript>().getPLAYERCUTANIMTIMENORMAL() / 10f;
				}
				checkForRotate();
				soundObj.GetComponent<soundScript>().playPlayerPunchSound();
				soundObj.GetComponent<soundScript>().playPlayerVOAttackSound();
				if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0 && logicObj.GetComponent<logicScript>().getTapTutorialStatus() && (logicObj.GetComponent<logicScript>().getTutorialStatus() == 1 || logicObj.GetComponent<logicScript>().getTutorial1State() == 3 || logicObj.GetComponent<logicScript>().getTutorial1State() == 4))
				{
					tutorial1TapCount++;
					if (tutorial1TapCount >= 1)
					{
						DebugUtility.Log("TUTORIAL TAP DONE");
						logicObj.GetComponent<logicScript>().triggerWaitFor2Taps();
						tutorial1TapCount = 0;
					}
				}
			}
			touchStatus = false;
			touchTime = 0f;
			// Lifting the finger ends a block and its timer.
			if (blockStatus)
			{
				setAction(FightAction.IDLE);
				DebugUtility.Log("idle 2");
			}
			blockStatus = false;
			curBlockTime = 0f;
		}
		// The first frame inside the hit window sets currAtkStatus. The AI's processFightLevel
		// reads it to take damage, so the slow-motion roll and the rotate or move step run once
		// per attack. A block or hurt in progress cancels the hit.
		if (actionStatus)
		{
			float hurtAnimTime = getHurtAnimTime();
			if (actionTimer >= hurtAnimTime && actionTimer <= hurtAnimTime + 0.2f)
			{
				if (!currAtkStatus)
				{
					if (blockStatus)
					{
						DebugUtility.Log("*Action started, but Block executed, so cancel ATK");
						setAction(FightAction.BLOCK);
					}
					else if (hurtStatus)
					{
						DebugUtility.Log("*Action started, but HURT executed, so cancel ATK");
						setAction(FightAction.HURT);
					}
					else
					{
						currAtkStatus = true;
						opponentObj.GetComponent<spriteAnimScript>().resetHurtStatus();
						if (logicObj.GetComponent<logicScript>().getTutorialStatus() == 0 && !specialMoveStatus)
						{
							int slomoRoll;
							// From level 20 the roll is 0 to 9, so slow motion has a 2-in-10
							// chance; below that it is 0 to 19, a 2-in-20 chance.
							if (ObscuredPrefs.GetInt("currlevel") >= 20)
							{
								slomoRoll = UnityEngine.Random.Range(0, 10);
							}
							else
							{
								slomoRoll = UnityEngine.Random.Range(0, 20);
							}
							if (slomoRoll == 3 || slomoRoll == 6)
							{
								triggerSloMo();
							}
						}
						if (checkForRotateStatus)
						{
							rotatePlayer();
						}
						else
						{
							movePlayer();
						}
					}
				}
			}
			else
			{
				currAtkStatus = false;
			}
			actionTimer += Time.deltaTime;
			if (actionTimer >= cutAnimTime)
			{
				attackAnimOver = true;
				actionStatus = false;
				fightAnimInProgress = false;
				Camera.main.GetComponent<camScript>().resetZoomIn();
			}
		}
		// A touch held 0.2 s without moving 20 pixels, and not during a hit, becomes a block;
		// touchStatus is cleared, so a block starts only once per press.
		if (touchStatus && !blockStatus && swipeDistance < 20f && !currAtkStatus)
		{
			touchTime += Time.deltaTime;
			if (touchTime >= 0.2f)
			{
				touchStatus = false;
				touchTime = 0f;
				soundObj.GetComponent<soundScript>().playPlayerBlockSound();
				blockStatus = true;
				blockCount++;
				setAction(FightAction.BLOCK);
				currAtkStatus = false;
				DebugUtility.Log("Player BLOCK!");
				if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0 && (logicObj.GetComponent<logicScript>().getTutorialStatus() == 9 || logicObj.GetComponent<logicScript>().getTutorialStatus() == 10 || logicObj.GetComponent<logicScript>().getTutorial1State() == 11 || logicObj.GetComponent<logicScript>().getTutorial1State() == 12))
				{
					tutorial1BlockCount++;
					if (tutorial1BlockCount >= 1)
					{
						logicObj.GetComponent<logicScript>().triggerWaitFor2Taps();
						tutorial1BlockCount = 0;
						DebugUtility.Log("TUTORIAL BLOCK DONE");
					}
				}
			}
		}
		// While blocking, the block time grows, which the AI uses to break long blocks. Each frame
		// of the opponent's hit window spawns an impact effect.
		if (blockStatus)
		{
			curBlockTime += Time.deltaTime;
			if (opponentObj.GetComponent<spriteAnimScript>().getAttackStatus())
			{
				logicObj.GetComponent<logicScript>().triggerBloodFX(AIEnabled, fxpointObj.transform.position);
			}
		}
	}

	public float getBlockTime()
	{
		return curBlockTime;
	}

	public void resetBlockTime()
	{
		blockStatus = false;
		curBlockTime = 0f;
	}

	public void incrementComboCount()
	{
		comboCount++;
	}

	public void resetComboCount()
	{
		comboCount = 0;
	}

	public void checkForCombo()
	{
		hudObj.GetComponent<hudScript>().updateComboCount(comboCount, AIEnabled);
		if (comboCount == 1 && !AIEnabled)
		{
			hudObj.GetComponent<hudScript>().showCombo(AIEnabled);
		}
	}

	public int getBlockCount()
	{
		return blockCount;
	}

	/// <summary>
	/// Prepares this fighter for a new round. It resets timers, flags, counters and health, moves
	/// the fighter to its side's fixed start position and finds the opponent by tag. It also fills
	/// the HUD bar and finds the HUD and sound objects that most other methods use.
	/// </summary>
	public void reset(bool _roundStatus)
	{
		finalSPATKInProgress = false;
		bypassSPATK = false;
		if (gameparamsObj != null)
		{
			cutAnimTime = gameparamsObj.GetComponent<GameParamsScript>().getPLAYERCUTANIMTIMENORMAL() / 10f;
		}
		playerRegisterHitStatus = false;
		resetSpecialAttackStatus();
		if (opponentObj != null)
		{
			opponentObj.GetComponent<spriteAnimScript>().resetSpecialAttackStatus();
		}
		fightAnimInProgress = false;
		playerAtk1AnimIndex = 0;
		playerAtk2AnimIndex = 0;
		blockCount = 0;
		specialMoveStatus = false;
		// Randomizes the opening-attack delay between 0 and 0.6 s for each round.
		firstatkMaxTime = UnityEngine.Random.Range(0f, 0.6f);
		firstatktimer = 0f;
		dooncefirstattack = false;
		actionStatus = false;
		attackAnimOver = true;
		gethurtForSpecialAttack = false;
		currAtkStatus = false;
		hurtStatus = false;
		actionStatus = false;
		actionTimer = 0f;
		checkForRotateStatus = false;
		touchStatus = false;
		touchTime = 0f;
		lastHitImpact = false;
		lastImpactTimer = 0f;
		buttonmashcount = 0;
		specialAttack1Status = false;
		specialAttack2Status = false;
		specialAttack3Status = false;
		comboCount = 0;
		gameOverStatus = false;
		DebugUtility.Log("gameover FALSE");
		healthVal = totalhealthVal;
		blockoutStatus = false;
		attackCount = 0;
		fightTime = 0f;
		setAction(FightAction.IDLE);
		float _progressVal = 0f;
		if (AIEnabled)
		{
			playerPos = new Vector3(-2.146f, 0.83f, 0.228f);
			transform.position = playerPos;
			opponentObj = GameObject.FindGameObjectWithTag("Player");
			opponentPos = new Vector3(-3.12f, 0.83f, 0f);
			_progressVal = healthVal / totalhealthVal;
			hudObj.GetComponent<hudScript>().setOpponentHealth(_progressVal);
		}
		else
		{
			playerPos = new Vector3(-3.12f, 0.83f, 0f);
			transform.position = playerPos;
			opponentObj = GameObject.FindGameObjectWithTag("opponent");
			opponentPos = new Vector3(-2.2997f, 0.83f, 0.228f);
			_progressVal = healthVal / totalhealthVal;
			hudObj.GetComponent<hudScript>().setPlayerHealth(_progressVal);
		}
		if (AIEnabled)
		{
			renderObj.transform.localPosition = new Vector3(-0.021f, -0.789f, -0.297f);
		}
		else
		{
			renderObj.transform.localPosition = new Vector3(0f, -0.789f, 0f);
		}
		transform.eulerAngles = new Vector3(0f, 0f, 0f);
		hudObj = GameObject.FindGameObjectWithTag("hud");
		soundObj = GameObject.FindGameObjectWithTag("soundobj");
	}

	/// <summary>
	/// AI block against button mashing. It is skipped during the tutorial, when the player's health
	/// is at or below the params cutoff percent, or during a player special. Once the player has
	/// attacked 7 times since last being hurt, the AI blocks for 1 to 3 s.
	/// </summary>
	private void checkForBlock()
	{
		if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0)
		{
			return;
		}
		if (gameparamsObj != null && opponentObj.GetComponent<spriteAnimScript>().getHealthRemainingPerc() <= gameparamsObj.GetComponent<GameParamsScript>().getAIBLOCKHEALTHCUTOFFPERC())
		{
			return;
		}
		if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
		{
			return;
		}
		if (gameOverStatus)
		{
			blockoutStatus = false;
			blockStatus = false;
			return;
		}
		if (opponentObj.GetComponent<spriteAnimScript>().getRepeatAttackCount() >= 7 && !blockoutStatus)
		{
			UnityEngine.Random.Range(0, 10);
			opponentObj.GetComponent<spriteAnimScript>().resetRepeatAttackCount();
			aiblocktime = UnityEngine.Random.Range(1f, 3f);
			aiblocktimer = 0f;
			blockoutStatus = true;
			blockStatus = true;
			setAIState(AIStateType.BLOCK);
			DebugUtility.Log("AI - BLOCK - repeat attack, time " + aiblocktime);
			soundObj.GetComponent<soundScript>().playOpponentBlockSound();
		}
	}

	/// <summary>
	/// Times the AI's attacks. In tutorial states 10 to 12 it attacks every 2 s. Otherwise it waits
	/// while acting, blocking or in a special, then attacks when triggerFightState reaches
	/// nextAtkRange.
	/// </summary>
	private void checkForAttack()
	{
		if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0 && logicObj.GetComponent<logicScript>().getTutorial1State() >= 10 && logicObj.GetComponent<logicScript>().getTutorial1State() <= 12)
		{
			if (triggerFightState >= 2f)
			{
				triggerFightState = 0f;
				currAtkStatus = false;
				setAIState(AIStateType.ATTACK);
				actionStatus = true;
				actionTimer = 0f;
				checkForRotate();
				hurtStatus = false;
				takeDamageStatus = false;
			}
			else
			{
				triggerFightState += Time.deltaTime;
			}
		}
		else
		{
			if (logicObj.GetComponent<logicScript>().getTutorialStatus() > 0)
			{
				return;
			}
			if (opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
			{
				return;
			}
			if (actionStatus)
			{
				return;
			}
			if (blockStatus)
			{
				return;
			}
			if (specialMoveStatus)
			{
				return;
			}
			// When the player has held a block for blockcutTime seconds (5 at first, then 3 to 8),
			// the AI breaks it with a special attack.
			if (opponentObj.GetComponent<spriteAnimScript>().getBlockStatus() && opponentObj.GetComponent<spriteAnimScript>().getBlockTime() >= blockcutTime)
			{
				opponentObj.GetComponent<spriteAnimScript>().resetBlockTime();
				blockcutTime = UnityEngine.Random.Range(3f, 8f);
				DebugUtility.Log("AI - disable block, trigger spatk, next time " + blockcutTime);
				triggerFightState = 0f;
				setAIState(AIStateType.SPATTACK);
				aiSpecialMoveStatus = true;
				actionStatus = true;
				actionTimer = 0f;
				checkForRotate();
				hurtStatus = false;
				triggerFightState = 0f;
				actionStatus = true;
				actionTimer = 0f;
				triggerMoveOnHurt();
			}
			// The gap after each attack shrinks with the tier: 4 to 5 s at tier 0, 3 to 3.8 s at
			// tier 1, 2 to 2.75 s at tier 2 and 1.2 to 1.7 s at tier 3.
			if (fightLevel == 0)
			{
				if (triggerFightState >= nextAtkRange)
				{
					nextAtkRange = UnityEngine.Random.Range(4f, 5f);
					triggerFightState = 0f;
					currAtkStatus = false;
					setAIState(AIStateType.ATTACK);
					actionStatus = true;
					actionTimer = 0f;
					checkForRotate();
					hurtStatus = false;
					takeDamageStatus = false;
				}
				else
				{
					triggerFightState += Time.deltaTime;
				}
			}
			if (fightLevel == 1)
			{
				if (triggerFightState >= nextAtkRange)
				{
					nextAtkRange = UnityEngine.Random.Range(3f, 3.8f);
					triggerFightState = 0f;
					currAtkStatus = false;
					setAIState(AIStateType.ATTACK);
					actionStatus = true;
					actionTimer = 0f;
					checkForRotate();
					hurtStatus = false;
					takeDamageStatus = false;
				}
				else
				{
					triggerFightState += Time.deltaTime;
				}
			}
			if (fightLevel == 2)
			{
				if (triggerFightState >= nextAtkRange)
				{
					nextAtkRange = UnityEngine.Random.Range(2f, 2.75f);
					triggerFightState = 0f;
					currAtkStatus = false;
					setAIState(AIStateType.ATTACK);
					actionStatus = true;
					actionTimer = 0f;
					checkForRotate();
					hurtStatus = false;
					takeDamageStatus = false;
				}
				else
				{
					triggerFightState += Time.deltaTime;
				}
			}
			if (fightLevel == 3)
			{
				if (triggerFightState >= nextAtkRange)
				{
					nextAtkRange = UnityEngine.Random.Range(1.2f, 1.7f);
					triggerFightState = 0f;
					currAtkStatus = false;
					setAIState(AIStateType.ATTACK);
					actionStatus = true;
					actionTimer = 0f;
					checkForRotate();
					hurtStatus = false;
					takeDamageStatus = false;
				}
				else
				{
					triggerFightState += Time.deltaTime;
				}
			}
			checkForAISpecialAttack();
			if (prevfightLevel != fightLevel)
			{
				prevfightLevel = fightLevel;
			}
		}
	}

	/// <summary>
	/// Gives no specials while the player's health is at or below the params cutoff percent, so the
	/// AI eases off near the end.
	/// </summary>
	private void checkForAISpecialAttack()
	{
		if (gameparamsObj != null && opponentObj.GetComponent<spriteAnimScript>().getHealthRemainingPerc() <= gameparamsObj.GetComponent<GameParamsScript>().getAIBLOCKHEALTHCUTOFFPERC())
		{
			return;
		}
		if (enableAISpecialAttack)
		{
			if (aispecialatktimer >= aispecialatkMaxTime)
			{
				DebugUtility.Log("AI SPECIAL ATTACK!");
				aispecialatktimer = 0f;
				aispecialatkMaxTime = UnityEngine.Random.Range(5f, 15f);
				setAIState(AIStateType.SPATTACK);
				triggerFightState = 0f;
			}
			else
			{
				aispecialatktimer += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Runs the AI for one frame and raises aggression over fight time. SLOW goes to tier 1 after
	/// 10 s and tier 2 after 20 s, with specials after 25 s. MEDIUM goes 1, 2, 3 at 5 and 15 s,
	/// with specials after 15 s. FAST and WARRIOR reach tier 3 after 20 and 10 s respectively, and
	/// BRUCELEE is always tier 3.
	/// </summary>
	private void processFightLevel()
	{
		fightTime += Time.deltaTime;
		if (aiType == AIType.SLOW)
		{
			if (fightTime <= 10f)
			{
				fightLevel = 0;
			}
			if (fightTime > 10f && fightTime <= 20f)
			{
				fightLevel = 1;
			}
			if (fightTime > 20f && fightTime <= 30f)
			{
				fightLevel = 2;
			}
			if (fightTime > 25f)
			{
				enableAISpecialAttack = true;
			}
		}
		if (aiType == AIType.MEDIUM)
		{
			if (fightTime <= 5f)
			{
				fightLevel = 1;
			}
			if (fightTime > 5f && fightTime <= 15f)
			{
				fightLevel = 2;
			}
			if (fightTime > 15f && fightTime <= 30f)
			{
				fightLevel = 3;
			}
			if (fightTime > 15f)
			{
				enableAISpecialAttack = true;
			}
		}
		if (aiType == AIType.FAST)
		{
			if (fightTime <= 20f)
			{
				fightLevel = 2;
			}
			if (fightTime > 20f)
			{
				fightLevel = 3;
			}
			if (fightTime > 10f)
			{
				enableAISpecialAttack = true;
			}
		}
		if (aiType == AIType.WARRIOR)
		{
			if (fightTime <= 10f)
			{
				fightLevel = 2;
			}
			if (fightTime > 10f)
			{
				fightLevel = 3;
			}
			if (fightTime > 10f)
			{
				enableAISpecialAttack = true;
			}
		}
		if (aiType == AIType.BRUCELEE)
		{
			fightLevel = 3;
			if (fightTime > 10f)
			{
				enableAISpecialAttack = true;
			}
		}
		checkForAttack();
		checkForBlock();
		// The AI takes the player's hit only when the player is in a hit window and has registered
		// one, and the AI is not blocking, hurt, attacking or in a special. Clearing the register
		// flag limits each player attack to one hit.
		if (opponentObj.GetComponent<spriteAnimScript>().getAttackStatus() && !blockStatus && !getSpecialAttackStatus() && !hurtStatus && !getAttackStatus() && opponentObj.GetComponent<spriteAnimScript>().getPlayerRegisterHit())
		{
			triggerHurt();
			opponentObj.GetComponent<spriteAnimScript>().resetPlayerRegisterHit();
		}
		if (hurtStatus)
		{
			// The AI hurt pause is AIHURTPAUSE / 10 seconds, 1 by default.
			float hurtPause = 1f;
			if (gameparamsObj != null)
			{
				hurtPause = gameparamsObj.GetComponent<GameParamsScript>().getAIHURTPAUSE() / 10f;
			}
			if (hurtTimer >= hurtPause)
			{
				hurtTimer = 0f;
				hurtStatus = false;
			}
			else
			{
				hurtTimer += Time.deltaTime;
			}
		}
		// Ends a repeat-attack block with an immediate counterattack.
		if (blockoutStatus)
		{
			if (blockouttimer >= aiblocktime)
			{
				triggerFightState = 0f;
				setAIState(AIStateType.ATTACK);
				actionStatus = true;
				actionTimer = 0f;
				checkForRotate();
				blockoutStatus = false;
				blockouttimer = 0f;
				currAtkStatus = false;
				fightAnimInProgress = false;
				blockStatus = false;
				hurtStatus = false;
			}
			else
			{
				blockouttimer += Time.deltaTime;
			}
		}
		// AI hit window. The opponent is hurt once per action unless blocking, and a pending
		// special hit suppresses the window. The attack ends after AICUTANIMTIMENORMAL / 10
		// seconds, 1 by default.
		if (actionStatus)
		{
			float hurtAnimTime = getHurtAnimTime();
			if (actionTimer >= hurtAnimTime && actionTimer <= hurtAnimTime + 0.2f && !ai_spatkAnimProgress)
			{
				if (!takeDamageStatus && !opponentObj.GetComponent<spriteAnimScript>().getBlockStatus())
				{
					fightAnimInProgress = false;
					opponentObj.GetComponent<spriteAnimScript>().triggerHurt();
					takeDamageStatus = true;
				}
				currAtkStatus = true;
				if (checkForRotateStatus)
				{
					rotatePlayer();
				}
				else
				{
					movePlayer();
				}
			}
			else
			{
				currAtkStatus = false;
			}
			float aiCutAnimTime = 1f;
			if (gameparamsObj != null)
			{
				aiCutAnimTime = gameparamsObj.GetComponent<GameParamsScript>().getAICUTANIMTIMENORMAL() / 10f;
			}
			if (actionTimer >= aiCutAnimTime)
			{
				takeDamageStatus = false;
				actionStatus = false;
				fightAnimInProgress = false;
				Camera.main.GetComponent<camScript>().resetZoomIn();
				aiSpecialMoveStatus = false;
				currAtkStatus = false;
				actionTimer = 0f;
				fightAnimInProgress = false;
			}
			else
			{
				actionTimer += Time.deltaTime;
			}
		}
	}

	public void resetHurtStatus()
	{
		hurtStatus = false;
		hurtTimer = 0f;
	}

	private void updateAIStates()
	{
		if (!AIEnabled && opponentObj.GetComponent<spriteAnimScript>().getSpecialAttackStatus())
		{
			return;
		}
		processFightLevel();
	}

	public void triggerOpponentSpecialAttackStatus()
	{
		gethurtForSpecialAttack = true;
		gethurtForSpecialAttackTimer = 0f;
	}

	/// <summary>
	/// The AI reports aiSpecialMoveStatus and the player reports specialMoveStatus, so callers do
	/// not need to know which side they are asking.
	/// </summary>
	public bool getSpecialAttackStatus()
	{
		if (AIEnabled)
		{
			return aiSpecialMoveStatus;
		}
		return specialMoveStatus;
	}

	public int getSpecialAttackIndex()
	{
		return spAtkIndex;
	}

	public bool getSwipeAttackStatus()
	{
		return hurtOnSwipe;
	}

	public void resetSwipeAttackStatus()
	{
		hurtOnSwipe = false;
	}

	/// <summary>
	/// Copies the other fighter's orientation, so after an orbit both keep facing each other.
	/// </summary>
	public void rotateOpponent()
	{
		transform.eulerAngles = opponentObj.transform.eulerAngles;
	}

	/// <summary>
	/// Orbits around the opponent about the world up axis at 150 degrees per second, which is about
	/// 2.5 degrees per frame at 60 fps. The two sides turn in opposite directions, and the opponent
	/// then copies the new orientation.
	/// </summary>
	public void rotatePlayer()
	{
		if (!AIEnabled)
		{
			transform.RotateAround(opponentObj.transform.position, new Vector3(0f, 1f, 0f), Time.deltaTime * 150f);
		}
		else
		{
			transform.RotateAround(opponentObj.transform.position, new Vector3(0f, 1f, 0f), -Time.deltaTime * 150f);
		}
		opponentObj.GetComponent<spriteAnimScript>().rotateOpponent();
	}

	/// <summary>
	/// Order matters. The special-hit delay and slow motion run before the revival wait. The
	/// closing sequence runs before the pause, start and game-over checks, so it still plays after
	/// triggerVictory sets game over.
	/// </summary>
	private void Update()
	{
		if (ai_spatkAnimProgress)
		{
			if (ai_spatkAnimProgressTimer >= 0.5f)
			{
				ai_spatkAnimProgressTimer = 0f;
				ai_spatkAnimProgress = false;
				opponentObj.GetComponent<spriteAnimScript>().triggerHurt();
				DebugUtility.Log("AISPATK triggerhurt");
			}
			else
			{
				ai_spatkAnimProgressTimer += Time.deltaTime;
			}
		}
		if (slomo)
		{
			// slomotimer advances by scaled time, so 0.2 scaled seconds at timeScale 0.2 last
			// about one real second.
			Time.timeScale = 0.2f;
			if (slomotimer >= 0.2f)
			{
				slomo = false;
				slomotimer = 0f;
				Time.timeScale = 1f;
				hudObj.GetComponent<hudScript>().resetForSlomo();
			}
			else
			{
				slomotimer += Time.deltaTime;
			}
		}
		aiatktime += Time.deltaTime;
		if (logicObj.GetComponent<logicScript>().getWaitForRevivalStatus())
		{
			return;
		}
		if (sphurtinprogress)
		{
			if (sphurtinprogressTimer >= 2f)
			{
				DebugUtility.Log("SPHURT OVER " + sphurtinprogressTimer);
				sphurtinprogressTimer = 0f;
				sphurtinprogress = false;
			}
			else
			{
				sphurtinprogressTimer += Time.deltaTime;
			}
		}
		if (lastHitImpact)
		{
			if (lastImpactTimer >= 0.25f)
			{
				Time.timeScale = 1f;
			}
			// After 1.7 s the result screen and camera are scheduled 2.5 s later. The AI plays
			// victory directly; the player also gets music and an end camera, then returns to the
			// alert pose after 3 s.
			if (lastImpactTimer >= 1.7f)
			{
				Time.timeScale = 1f;
				LeanTween.delayedCall(2.5f, delegate
				{
					if (hudObj != null)
					{
						hudObj.GetComponent<hudScript>().triggerResultScreen();
					}
					if (Camera.main.GetComponent<camScript>() != null)
					{
						Camera.main.GetComponent<camScript>().triggerGameOverCamera(AIEnabled);
					}
				});
				lastHitImpact = false;
				if (AIEnabled)
				{
					setAIState(AIStateType.VICTORY);
				}
				else
				{
					soundObj.GetComponent<soundScript>().playVictoryMusic();
					setAction(FightAction.VICTORY);
					Camera.main.GetComponent<camScript>().triggerEndOfFight();
					LeanTween.delayedCall(3f, delegate
					{
						renderObj.GetComponent<Animator>().CrossFade("alert", 0.1f, -1, 0f);
					});
				}
			}
			else
			{
				lastImpactTimer += Time.deltaTime;
			}
		}
		if (logicObj.GetComponent<logicScript>().getPauseStatus())
		{
			return;
		}
		if (!logicObj.GetComponent<logicScript>().getGameStartStatus())
		{
			return;
		}
		if (gameOverStatus)
		{
			return;
		}
		if (logicObj.GetComponent<logicScript>().getGameStartStatus())
		{
			if (firstatktimer < firstatkMaxTime)
			{
				firstatktimer += Time.deltaTime;
			}
			// The opening attack fires once per round after the random delay, and only for the AI
			// outside the tutorial.
			if (firstatktimer >= firstatkMaxTime && !dooncefirstattack)
			{
				dooncefirstattack = true;
				if (AIEnabled && logicObj.GetComponent<logicScript>().getTutorialStatus() == 0)
				{
					triggerFightState = 0f;
					setAIState(AIStateType.ATTACK);
					actionStatus = true;
					actionTimer = 0f;
					checkForRotate();
				}
			}
		}
		if (!gameOverStatus)
		{
			if (moveonhurtstatus)
			{
				updateMoveOnHurtPlayer();
			}
			// The normal input or AI logic pauses while this fighter is in any special-attack
			// state. The time since last hurt only grows while it runs.
			if (!gethurtForSpecialAttack && !specialMoveStatus && !sphurtinprogress)
			{
				if (AIEnabled)
				{
					updateAIStates();
				}
				else
				{
					updatePlayerInput();
				}
				didNotGetHurtTime += Time.deltaTime;
			}
		}
	}

	public bool getBlockStatus()
	{
		return blockStatus;
	}

	public void resetSpecialAttackStatus()
	{
		aiSpecialMoveStatus = false;
		specialMoveStatus = false;
	}

	public void setBypassSPATKStatus(bool _status)
	{
		bypassSPATK = _status;
	}

	public bool getFinalSPATKStatus()
	{
		return finalSPATKInProgress;
	}

	/// <summary>
	/// Starts player special number _num. It predicts the opponent's health with a fixed 1.3
	/// factor: with health 12, damage 10 and defense 1, 12 − 13 − 1 = −2. A result at or below zero
	/// plays a kick finisher instead of the special.
	/// </summary>
	public void setSpecialAttackStatus(int _num)
	{
		float opponentHealthAfterHit = opponentObj.GetComponent<spriteAnimScript>().getHealth() - getDamageVal() * 1.3f - opponentObj.GetComponent<spriteAnimScript>().getDefenseVal();
		if (opponentHealthAfterHit <= 0f)
		{
			finalSPATKInProgress = true;
			setAction(FightAction.KICK1);
			hurtOnSwipe = true;
			triggerFightState = 0f;
			fightAnimInProgress = true;
			Camera.main.GetComponent<camScript>().triggerZoomIn();
			soundObj.GetComponent<soundScript>().playPlayerKickSound();
			actionStatus = true;
			actionTimer = 0f;
			checkForRotate();
			DebugUtility.Log("**SPATTACK, BYPASS as health is low, play kick atk instead.");
			// Both fighters get the bypass flag so that the victim's triggerHurt still applies the
			// special damage factor to the kick.
			setBypassSPATKStatus(true);
			opponentObj.GetComponent<spriteAnimScript>().setBypassSPATKStatus(true);
			opponentObj.GetComponent<spriteAnimScript>().triggerHurt();
			DebugUtility.Log("triggerhurt 4");
			comboCount = 0;
			spAtkHurtAnimTime = 0f;
			spAtkAnimTime = 0f;
			hudObj.GetComponent<hudScript>().resetSpecialMove(_num);
			actionStatus = true;
			actionTimer = 0f;
			hurtStatus = false;
			return;
		}
		DebugUtility.Log("***special atk " + _num);
		// Button numbers map in reverse order: 1 plays SPECIAL3, 2 plays SPECIAL2 and 3 plays
		// SPECIAL1.
		if (_num == 1)
		{
			specialAttack1Status = true;
			setAction(FightAction.SPECIAL3);
			soundObj.GetComponent<soundScript>().playPlayerSpecialAtkSound();
		}
		if (_num == 2)
		{
			specialAttack2Status = true;
			setAction(FightAction.SPECIAL2);
			soundObj.GetComponent<soundScript>().playPlayerSpecialAtkSound();
		}
		if (_num == 3)
		{
			specialAttack3Status = true;
			setAction(FightAction.SPECIAL1);
			soundObj.GetComponent<soundScript>().playPlayerSpecialAtkSound();
		}
		// triggerSpecialMove sets specialMoveStatus, and triggerMoveOnHurt clears it after 2 s.
		// The opponent is hurt at once, while its HUD bar waits 1.7 s inside triggerHurt.
		triggerMoveOnHurt();
		triggerSpecialMove();
		opponentObj.GetComponent<spriteAnimScript>().triggerHurt();
		DebugUtility.Log("triggerhurt 4");
		comboCount = 0;
		spAtkHurtAnimTime = 0f;
		spAtkAnimTime = 0f;
		hudObj.GetComponent<hudScript>().resetSpecialMove(_num);
		actionStatus = true;
		actionTimer = 0f;
		hurtStatus = false;
	}

	public void setModelType(int _type)
	{
		modelType = _type;
	}

	public void setAIEnabled(bool _status)
	{
	}

	public int getModelType()
	{
		return modelType;
	}

	/// <summary>
	/// Hides every child of the five gear groups. The fields must already be set by showUpgrade.
	/// </summary>
	private void hidelAllUpgrades()
	{
		for (int i = 0; i < footguardObj.transform.childCount; i++)
		{
			footguardObj.transform.GetChild(i).gameObject.SetActive(false);
		}
		for (int j = 0; j < glovesObj.transform.childCount; j++)
		{
			glovesObj.transform.GetChild(j).gameObject.SetActive(false);
		}
		for (int k = 0; k < helmetObj.transform.childCount; k++)
		{
			helmetObj.transform.GetChild(k).gameObject.SetActive(false);
		}
		for (int l = 0; l < kneeguardObj.transform.childCount; l++)
		{
			kneeguardObj.transform.GetChild(l).gameObject.SetActive(false);
		}
		for (int m = 0; m < shortsObj.transform.childCount; m++)
		{
			shortsObj.transform.GetChild(m).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the gear set for an upgrade level; any value above 14 is treated as 14. Groups are
	/// found by child position: renderObj's child 2 holds foot, glove, helmet, knee and shorts
	/// groups at children 0 to 4. Indexes below 0 only hide the gear.
	/// </summary>
	public void showUpgrade(int _index)
	{
		if (_index >= 14)
		{
			_index = 14;
		}
		bodygearsObj = renderObj.transform.GetChild(2).gameObject;
		footguardObj = bodygearsObj.transform.GetChild(0).gameObject;
		glovesObj = bodygearsObj.transform.GetChild(1).gameObject;
		helmetObj = bodygearsObj.transform.GetChild(2).gameObject;
		kneeguardObj = bodygearsObj.transform.GetChild(3).gameObject;
		shortsObj = bodygearsObj.transform.GetChild(4).gameObject;
		hidelAllUpgrades();
		if (_index == 0)
		{
			glovesObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(0).gameObject.SetActive(true);
		}
		if (_index == 1)
		{
			glovesObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(0).gameObject.SetActive(true);
			footguardObj.transform.GetChild(0).gameObject.SetActive(true);
		}
		if (_index == 2)
		{
			glovesObj.transform.GetChild(0).gameObject.SetActive(true);
			footguardObj.transform.GetChild(0).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(1).gameObject.SetActive(true);
		}
		if (_index == 3)
		{
			glovesObj.transform.GetChild(0).gameObject.SetActive(true);
			footguardObj.transform.GetChild(1).gameObject.SetActive(true);
			helmetObj.transform.GetChild(0).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(1).gameObject.SetActive(true);
		}
		if (_index == 4)
		{
			footguardObj.transform.GetChild(1).gameObject.SetActive(true);
			glovesObj.transform.GetChild(1).gameObject.SetActive(true);
			helmetObj.transform.GetChild(0).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(1).gameObject.SetActive(true);
		}
		if (_index == 5)
		{
			footguardObj.transform.GetChild(1).gameObject.SetActive(true);
			glovesObj.transform.GetChild(1).gameObject.SetActive(true);
			helmetObj.transform.GetChild(0).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(0).gameObject.SetActive(true);
			shortsObj.transform.GetChild(2).gameObject.SetActive(true);
		}
		if (_index == 6)
		{
			footguardObj.transform.GetChild(1).gameObject.SetActive(true);
			glovesObj.transform.GetChild(1).gameObject.SetActive(true);
			helmetObj.transform.GetChild(1).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(1).gameObject.SetActive(true);
			shortsObj.transform.GetChild(2).gameObject.SetActive(true);
		}
		if (_index == 7)
		{
			footguardObj.transform.GetChild(2).gameObject.SetActive(true);
			glovesObj.transform.GetChild(2).gameObject.SetActive(true);
			helmetObj.transform.GetChild(1).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(1).gameObject.SetActive(true);
			shortsObj.transform.GetChild(2).gameObject.SetActive(true);
		}
		if (_index == 8)
		{
			footguardObj.transform.GetChild(2).gameObject.SetActive(true);
			glovesObj.transform.GetChild(2).gameObject.SetActive(true);
			helmetObj.transform.GetChild(1).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(1).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 9)
		{
			footguardObj.transform.GetChild(2).gameObject.SetActive(true);
			glovesObj.transform.GetChild(2).gameObject.SetActive(true);
			helmetObj.transform.GetChild(2).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(2).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 10)
		{
			footguardObj.transform.GetChild(2).gameObject.SetActive(true);
			glovesObj.transform.GetChild(3).gameObject.SetActive(true);
			helmetObj.transform.GetChild(2).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(2).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 11)
		{
			footguardObj.transform.GetChild(3).gameObject.SetActive(true);
			glovesObj.transform.GetChild(3).gameObject.SetActive(true);
			helmetObj.transform.GetChild(2).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(2).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 12)
		{
			footguardObj.transform.GetChild(3).gameObject.SetActive(true);
			glovesObj.transform.GetChild(3).gameObject.SetActive(true);
			helmetObj.transform.GetChild(3).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(2).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 13)
		{
			footguardObj.transform.GetChild(3).gameObject.SetActive(true);
			glovesObj.transform.GetChild(4).gameObject.SetActive(true);
			helmetObj.transform.GetChild(3).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(3).gameObject.SetActive(true);
			shortsObj.transform.GetChild(3).gameObject.SetActive(true);
		}
		if (_index == 14)
		{
			footguardObj.transform.GetChild(3).gameObject.SetActive(true);
			glovesObj.transform.GetChild(4).gameObject.SetActive(true);
			helmetObj.transform.GetChild(3).gameObject.SetActive(true);
			kneeguardObj.transform.GetChild(3).gameObject.SetActive(true);
			shortsObj.transform.GetChild(4).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Loads damage, defense and health for an index from game params. Without params it falls back
	/// to 10, 0 and 100.
	/// </summary>
	public void setProperties(int _index)
	{
		if (gameparamsObj == null)
		{
			setDamageVal(10f);
			setDefenseVal(0f);
			setHealthVal(100f);
		}
		else
		{
			setDamageVal(gameparamsObj.GetComponent<GameParamsScript>().getPLAYERDAMAGE(_index));
			setDefenseVal(gameparamsObj.GetComponent<GameParamsScript>().getPLAYERDEFENSE(_index));
			setHealthVal(gameparamsObj.GetComponent<GameParamsScript>().getPLAYERHEALTH(_index));
		}
	}

	public void setDamageVal(float _val)
	{
		damageVal = _val;
		DebugUtility.Log("dmg " + damageVal);
	}

	public void setDefenseVal(float _val)
	{
		defenseVal = _val;
		DebugUtility.Log("def " + defenseVal);
	}

	public float getDamageVal()
	{
		return damageVal;
	}

	public float getDefenseVal()
	{
		return defenseVal;
	}

	/// <summary>
	/// Sets current and total health together, so the fighter starts with a full bar.
	/// </summary>
	public void setHealthVal(float _val)
	{
		healthVal = _val;
		totalhealthVal = _val;
		DebugUtility.Log("health " + healthVal);
	}

	/// <summary>
	/// Sets health without changing the total and updates the player bar, so 50 of 100 shows 0.5.
	/// </summary>
	public void setHealthForRevival(float _val)
	{
		healthVal = _val;
		float healthFraction = healthVal / totalhealthVal;
		hudObj.GetComponent<hudScript>().setPlayerHealth(healthFraction);
	}
}
