/*
 * Runs one fight level between the player and an AI opponent. It reads the saved level number,
 * loads the arena, hero and opponent models from an asset bundle, and then drives the match one
 * frame at a time. Start finds the shared scene objects by tag and calls initializeAtStart, whose
 * coroutine places both fighters once the bundle arrives and only then sets menuLevelLoaded.
 * Update walks a fixed chain of flag-and-timer states: revival countdown, hurt light, the wait
 * between rounds, game over, the start sequence, the tutorial and the running fight, each able to
 * return early. Other scripts call back in to report hits, round wins, game over, pauses and
 * revivals, and the button handlers leave for other scenes after a short LeanTween delay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Most private fields below are a flag paired with a timer that Update advances by Time.deltaTime,
/// and the public callbacks set them to start each phase.
/// </summary>
public class logicScript : MonoBehaviour {



	private GameObject playerObj;
	private GameObject opponentObj;
	private GameObject hudObj;
	/// <summary>
	/// Raised by incComboCount and zeroed in initializeAtStart.
	/// </summary>
	private float comboCount = 0;
	/// <summary>
	/// Set by triggerGameOverLogic and cleared by resetLevel and ProvideRevival; while it is true,
	/// Update stops right after the wait between rounds.
	/// </summary>
	private bool gameoverstatus = false;

	/// <summary>
	/// Rounds per level come from the game params, or 1 when there is no params object;
	/// currroundCount is 1-based.
	/// </summary>
	private int roundCount = 1;
	private int currroundCount = 1;
	/// <summary>
	/// Both are set back to 60 on setup and at every round end, and the value is pushed to the HUD;
	/// processRoundTime is empty, so nothing here counts them down.
	/// </summary>
	private float totalroundTimeCount = 60;
	private float  currroundTimeCount = 0;

	public  ParticleSystem startFightPS;
	public GameObject outofstaminaObj;


	/// <summary>
	/// Stays false for the whole intro; Update starts the fight-start animation once gameStartTime
	/// reaches 6 and starts the fight itself at 8.
	/// </summary>
	private bool gameStartStatus = false;
	/// <summary>
	/// Starts at 0, so the first match waits 6 seconds before the intro; resetLevel sets it to 6 so
	/// later rounds begin the intro on the next frame.
	/// </summary>
	private float gameStartTime = 0;

	private int currLevel = 1;
	private GameObject mainObj;
	private GameObject soundObj;
	private GameObject gameparamsObj;
	private GameObject arenaLevel;
	/// <summary>
	/// AssetName is reused in sequence: first the arena name, then the hero, then the opponent name
	/// set by setAssetNameForOpponent.
	/// </summary>
	private string BundleURL;
	private string AssetName;

	/// <summary>
	/// Set only at the end of DownloadAndCache; until then Update never reaches the fight logic.
	/// </summary>
	private bool menuLevelLoaded = false;

	private bool tutorialStatus = false;
	private int tutorialIndex = 1;
	private GameObject tutorialObj;

	//local progress for the level
	private int currprogressLevel;
	/// <summary>
	/// While this or isSHowingRewardVideo is true, OnApplicationPause ignores pause events.
	/// </summary>
	private bool isShowingAds = false;

	public Button musicButton;
	public Button sfxButton;
	public Sprite musicActiveSprite;
	public Sprite musicInActiveSprite;
	public Sprite sfxActiveSprite;
	public Sprite sfxInActiveSprite;

	int version= 351;
	public GameObject roundcompleteObj;
	public Light direcLight;

	/// <summary>
	/// levelNum picks one of four arena assets; modelTypeAI is the opponent model number;
	/// staminaConsume is the fuel charged for each play.
	/// </summary>
	private int levelNum = 1;
	private int modelTypeAI = 1;
	private int staminaConsume = 1;

	public Canvas can_revivalTimer;
	public Text revivalCoundownText;

	public Light hurtLight;

	public Light attackLight;
	private int currUpgIndex = 0;
	private int AIUpgIndex = 0;
	private string opponentName = string.Empty;

	private bool outofstaminaStatus = false;
	private float outofstaminaTimer = 0;

	/// <summary>
	/// Ensures level progression is written only once; nothing in this class clears it.
	/// </summary>
	private bool dooncelevelup = false;

	/// <summary>
	/// Guards the fight-start animation so it runs once per resetLevel.
	/// </summary>
	private bool fightstartanimstatus = false;
	private float waitForNextRoundTimer = 0;

	/// <summary>
	/// Drives both the 4-second timeout that hides the revival HUD and the countdown text shown
	/// during waitForRevival.
	/// </summary>
	private float revivalTimer = 0;

	/// <summary>
	/// Set by triggerWaitFor2Taps and consumed by the tutorial-1 logic in Update.
	/// </summary>
	private bool tut_waitFor2taps = false;


	/// <summary>
	/// A random time between 15 and 30 seconds into the session when the crowd sound plays;
	/// crowdRandDoOnce lets it play only once for this component.
	/// </summary>
	private float crowdRandTime = 0;
	private bool crowdRandDoOnce = false;
	/// <summary>
	/// Seconds of active fight in the current round; resetForNextRound adds it to
	/// totalGameSessionTime and then zeroes it.
	/// </summary>
	public float gamesessionTime = 0;
	public float totalGameSessionTime = 0;

	public GameObject roundText;
	public GameObject totRoundText;

	public Canvas can_start;
	public GameObject fightstartObj;
	public Text fightroundText;

	/// <summary>
	/// Four hit effects used in turn by triggerHitPS, so a new hit does not cut off the previous
	/// effect at once.
	/// </summary>
	public ParticleSystem hitPS1;
	public ParticleSystem hitPS2;
	public ParticleSystem hitPS3;
	public ParticleSystem hitPS4;
	private float attackLightTimer = 0;

	public ParticleSystem waterPS;
	public ParticleSystem bloodFXplayer;
	public ParticleSystem bloodFXopponent;

	private bool pauseStatus = false;
	private bool levelCompleteStatus = false;
	private bool multipleRoundStatus = false;
	private bool waitForNextRound = false;
	private bool attackLightStatus = false;

	/// <summary>
	/// Cycles through 0 to 3 to pick which hit effect fires next.
	/// </summary>
	private int hitPSCount = 0;
	/// <summary>
	/// revivalStatus times the revival HUD, while waitForRevival holds the fight during the
	/// countdown; handlePauseResume and ProvideRevival set both together.
	/// </summary>
	private bool revivalStatus = false;
	private bool waitForRevival = false;
	private float waitForRevivalTimer = 0;
	private bool hurtLightStatus = false;
	private float hurtLightTimer = 0;

	private GameObject rewardShowObj;

	private bool isSHowingRewardVideo = false;

	public Text enrergyRemTimeTxt;
	public GameObject enrergyRemTimeTxtObj;
	public Button enrergyBtn;
	public GameObject enrergyBtnObj;

	public Text extraTxt;
	public Text healthTxt;



	// Use this for initialization
	void Start ()
	{
		
		// Must be read before initializeAtStart, because loadLevel and setupGameParams both look
		// up per-level params with it.
		currprogressLevel =  ObscuredPrefs.GetInt("currlevel");


		gameparamsObj = GameObject.FindGameObjectWithTag ("gameparams");
		tutorialObj = GameObject.FindGameObjectWithTag ("tutorial");
		// Assigns mainObj, playerObj, opponentObj and hudObj; the mainObj check further down
		// relies on this call coming first.
		initializeAtStart ();
	 
		
		if(gameparamsObj != null)
		{
			// This lookup uses the level number itself, while the other param lookups use the
			// level minus one.
			staminaConsume = gameparamsObj.GetComponent<GameParamsScript>().getSTAMINAPERLEVEL(ObscuredPrefs.GetInt("currlevel"));
		}
		soundObj = GameObject.FindGameObjectWithTag ("soundobj");


		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().checkForLowEnd ();
			mainObj.GetComponent<maingamescript> ().hideMenuModel ();
			// Reaches the contest screen through fixed child indices 4 and then 1 under mainObj,
			// so it depends on that hierarchy order.
			mainObj.transform.GetChild (4).transform.
			GetChild (1).gameObject.GetComponent<contestScript> 
				().hideContestActivationScreen ();
		}


		attackLight.gameObject.SetActive (false);
		hurtLight.gameObject.SetActive (false);
		can_revivalTimer.gameObject.SetActive (false);
		roundcompleteObj.SetActive (false);


		// Blur belongs to the pause screen: handlePauseButton and the Escape path turn it on, and
		// handlePauseResume turns it off.
		Camera.main.GetComponent<BlurOptimized>().enabled = false;

		checkForLowEnd ();


		// A stored 0 means off and any other value means on; the same rule applies to SETTINGSFX
		// below.
		if (ObscuredPrefs.GetInt ("SETTINGMUSIC") == 0) {
			musicButton.image.sprite = musicInActiveSprite;
		} else {
			musicButton.image.sprite = musicActiveSprite;
		}

		if (ObscuredPrefs.GetInt ("SETTINGSFX") == 0) {
			sfxButton.image.sprite = sfxInActiveSprite;
		} else {
			sfxButton.image.sprite = sfxActiveSprite;
		}

		
		Camera.main.GetComponent<BlurOptimized>().enabled = false;


		// Subscribes to ad availability changes; OnDestroy removes the handler so it does not
		// outlive this component.
		this.Inititialize ();

	}


	/// <summary>
	/// When the low-end setting is 1, this turns off bloom, forces vertex lighting and removes
	/// shadows from the two lights.
	/// </summary>
	private void checkForLowEnd(){
		if(ObscuredPrefs.GetInt("SETTINGLOWEND")==1)
		{
			Camera.main.GetComponent<BloomOptimized>().enabled = false;
			hurtLight.renderMode = LightRenderMode.ForceVertex;
			direcLight.renderMode = LightRenderMode.ForceVertex;
			direcLight.shadows = LightShadows.None;
			hurtLight.shadows = LightShadows.None;
		}
	}

	/// <summary>
	/// Chooses the arena asset for the current level and starts the coroutine that builds the
	/// scene. It only starts the coroutine, so the models do not exist yet when it returns.
	/// </summary>
	private void loadLevel()
	{
		int cloudflg = 1;



		int currlevel = currprogressLevel;

		if(gameparamsObj != null)
		{
			// Params are indexed from zero, so level 1 reads entry 0.
			levelNum = gameparamsObj.GetComponent<GameParamsScript>().getLEVELRENDER(currlevel-1);
		
		}
		// NEXTLEVEL is always written as 1 here.
		ObscuredPrefs.SetInt("NEXTLEVEL",cloudflg);

		// Values 1 to 4 each map to one arena asset; any other value leaves AssetName unchanged.
		if(levelNum == 1)
		{
			AssetName = "level2";
		}
		if(levelNum == 2)
		{
			AssetName = "level2_variation";
		}
		if(levelNum == 3)
		{
			AssetName = "level1";
		}
		if(levelNum == 4)
		{
			AssetName = "level1_variation";
		}


		// The jar:file URL with "!/" points inside the application package, as Unity uses for
		// bundled files on Android.
		BundleURL = "jar:file:///" + Application.dataPath + "!/assets/assetbundle";
		// The coroutine yields before it touches playerObj, so initializeAtStart has assigned the
		// tagged objects by the time the models are placed.
		StartCoroutine(DownloadAndCache ());

	}


	/// <summary>
	/// Loads the bundle, or takes it from the cache, then builds the arena and both fighters and
	/// marks the level as loaded. If the download reports an error, the exception ends the
	/// coroutine before any model is created and menuLevelLoaded stays false.
	/// </summary>
	IEnumerator DownloadAndCache (){
		// Caching must be ready before LoadFromCacheOrDownload can be used, so this waits one
		// frame at a time.
		while (!Caching.ready)
			yield return null;

		using(WWW www = WWW.LoadFromCacheOrDownload(BundleURL,version)) {
			// Suspends until the download or cache load has finished.
			yield return www;
			if (www.error != null)
				throw new Exception("WWW download had an error:" + www.error);
			AssetBundle bundle = www.assetBundle;



			arenaLevel = (GameObject)Instantiate(bundle.LoadAsset(AssetName));
			// Layer 11 is applied to the arena root and every child, including inactive ones.
			SetLayerRecursively(arenaLevel,11);
			// On low-end devices, crowd objects and named lights are turned off, some materials
			// get a cheaper shader, and the arena's first child is disabled.
			if(ObscuredPrefs.GetInt("SETTINGLOWEND")==1)
			{
				SetMaterialRecursively(arenaLevel);
				arenaLevel.transform.GetChild(0).gameObject.SetActive(false);
				
			}

			//level2a
			if(levelNum == 1 || levelNum == 2)
			{
				//set the pos
				arenaLevel.transform.position = new Vector3(-2.8f, -3.12f, 0.18f);
			}

			//level2b
			if(levelNum == 3 || levelNum == 4)
			{
				//set the scale
				arenaLevel.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				
				//set the pos
				arenaLevel.transform.position = new Vector3(-2.63f, -1.59f, 0);
				
				//set the rotation
				arenaLevel.transform.eulerAngles = new Vector3(0,270,0);
			}



			arenaLevel.SetActive(true);

			// One scale is shared by both fighters so they appear the same size.
			float modelScale = 0.6f;

			// instantiate the player model
			AssetName ="hero";
			playerObj.GetComponent<spriteAnimScript>().renderObj = (GameObject)Instantiate(bundle.LoadAsset(AssetName));
			playerObj.GetComponent<spriteAnimScript>().setAIEnabled(false);
			playerObj.GetComponent<spriteAnimScript>().setModelType(0);




			// The position is set again as localPosition after parenting, and that local offset is
			// what the model keeps.
			playerObj.GetComponent<spriteAnimScript>().renderObj.transform.position = new Vector3(0.0f,-0.789f,0.0f);
			playerObj.GetComponent<spriteAnimScript>().renderObj.transform.parent = playerObj.GetComponent<spriteAnimScript>().transform;
			playerObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = new Vector3(0.0f,-0.789f,0.0f);
			playerObj.GetComponent<spriteAnimScript>().renderObj.transform.eulerAngles = new Vector3(0,114,0);
			playerObj.GetComponent<spriteAnimScript>().renderObj.name = "playerRender";
			playerObj.GetComponent<spriteAnimScript>().renderObj.transform.localScale = new Vector3(modelScale,modelScale,modelScale);
			
			playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().Play("alert", -1, 0f);

			//get the upgrade index and show it

			currUpgIndex = ObscuredPrefs.GetInt("UPGINDEX");
			playerObj.GetComponent<spriteAnimScript>().showUpgrade(currUpgIndex);

			

			// The player uses the upgrade index exactly as stored.
			playerObj.GetComponent<spriteAnimScript>().setProperties(currUpgIndex);

			hudObj.GetComponent<hudScript>().setPlayerLevelText();

			// setAI must run first because it writes AIUPGINDEX, which is read back a few lines
			// down. setAssetNameForOpponent must run before the next Instantiate because it
			// replaces AssetName, which still holds the hero name.
			setAI();
			setAssetNameForOpponent ();


			

			// instantiate the opponent model
			opponentObj.GetComponent<spriteAnimScript>().renderObj = (GameObject)Instantiate(bundle.LoadAsset(AssetName));

			opponentObj.GetComponent<spriteAnimScript>().setAIEnabled(true);
			opponentObj.GetComponent<spriteAnimScript>().setModelType(modelTypeAI);
			opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.parent = 
				opponentObj.GetComponent<spriteAnimScript>().transform;
			opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.position = new Vector3(0.0f,-0.789f,0.0f);
			opponentObj.GetComponent<spriteAnimScript>().renderObj.name = "opponentRender";

			opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.localPosition = 
				new Vector3(-0.021f,-0.789f,-0.297f);

			opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.eulerAngles = new Vector3(0,283,0);
			opponentObj.GetComponent<spriteAnimScript>().renderObj.transform.localScale = new Vector3(modelScale,modelScale,modelScale);
			
			
			opponentObj.GetComponent<spriteAnimScript> ().renderObj.GetComponent<Animator> ().Play ("idle", -1, 0f);

			//get the upgrade index and show it
			AIUpgIndex = ObscuredPrefs.GetInt("AIUPGINDEX");
			// The stored opponent index is one-based, unlike the player's: an AIUPGINDEX of 1
			// becomes upgrade 0.
			opponentObj.GetComponent<spriteAnimScript>().showUpgrade(AIUpgIndex-1);

			opponentObj.GetComponent<spriteAnimScript>().setProperties(AIUpgIndex-1);

			hudObj.GetComponent<hudScript>().setAILevelText(opponentName);

			
			// Only after both fighters are placed does menuLevelLoaded let Update start the match.
			Camera.main.GetComponent<camScript>().setCamPoint();
			menuLevelLoaded = true;
			mainObj.GetComponent<maingamescript>().showFBHighScores();
			// Unload(false) frees the bundle data but keeps the objects already instantiated from
			// it.
			bundle.Unload(false) ;
			www.Dispose();
		}
	}

	/// <summary>
	/// GetComponentsInChildren with true includes the root and inactive children, so the whole
	/// hierarchy gets the layer; a null object is ignored.
	/// </summary>
	public static void SetLayerRecursively( GameObject go, int layerNumber ) {
		if( go == null ) return;

		foreach( Transform trans in go.GetComponentsInChildren<Transform>( true ) ) {
			trans.gameObject.layer = layerNumber;
		}
	}


	/// <summary>
	/// Walks the whole arena, including inactive objects. It disables objects whose names match
	/// exactly, including one name with a trailing space, and gives matching materials a mobile
	/// alpha-blended particle shader.
	/// </summary>
	public static void SetMaterialRecursively( GameObject go) {
		if( go == null ) return;
		
		foreach( Transform trans in go.GetComponentsInChildren<Transform>( true )) {
			if(trans.gameObject.name == "sitting_crowd_alpha")
			{
				trans.gameObject.SetActive(false);
			}
			if(trans.gameObject.name == "sitting_crowd_alpha (2)")
			{
				trans.gameObject.SetActive(false);
			}
			if(trans.gameObject.name == "sitting_crowd_alpha (3)")
			{
				trans.gameObject.SetActive(false);
			}
			if(trans.gameObject.name == "sitting_crowd_alpha (4)")
			{
				trans.gameObject.SetActive(false);
			}
			if(trans.gameObject.name == "sitting_crowd_alpha ")
			{
				trans.gameObject.SetActive(false);
			}
			if(trans.gameObject.name == "pasted__Lights")
			{
				trans.gameObject.SetActive(false);
			}

			// Only objects that have a MeshRenderer are checked for materials.
			if (trans.gameObject.GetComponent<MeshRenderer> ()) {

				// Renderer.material returns a per-renderer copy whose name ends in " (Instance)",
				// which is why the compared names carry that suffix; reading it also creates that
				// copy.
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "focus_01 (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "focus (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "ring_adds_net (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "addidas (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "crowd_standing (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
				if(trans.gameObject.GetComponent<MeshRenderer>().material.name == "crowd_sitting_2 (Instance)")
				{
					trans.gameObject.GetComponent<MeshRenderer>().material.shader =
						Shader.Find ("Mobile/Particles/Alpha Blended");
				}
			}







		}
	}


	/// <summary>
	/// Without a params object, the opponent gets upgrade index 1 and AI type 1. Otherwise both
	/// values come from the params entry at currLevel minus one, where currLevel equals
	/// currprogressLevel after initializeAtStart.
	/// </summary>
	private void setAI()
	{
		if(gameparamsObj == null)
		{

			ObscuredPrefs.SetInt("AIUPGINDEX",1);
			opponentObj.GetComponent<spriteAnimScript>().setAIType(1);
			return;
		}
		
		int currprogresslevel = currprogressLevel;
		int AIUpgindex = gameparamsObj.GetComponent<GameParamsScript>().getAIUPGINDEX(currLevel-1);
		ObscuredPrefs.SetInt("AIUPGINDEX",AIUpgindex);
		
		 
		
		int AIStyle = gameparamsObj.GetComponent<GameParamsScript>().getAISTYLE(currLevel-1);
		opponentObj.GetComponent<spriteAnimScript>().setAIType(AIStyle);
	}


	/// <summary>
	/// Maps the params model number to the opponent's bundle asset and the name shown on the HUD.
	/// Numbers 1 to 7 are mapped; any other value, including 0 when there is no params object,
	/// leaves AssetName and opponentName as they were.
	/// </summary>
	private void setAssetNameForOpponent()
	{
		int currprogresslevel = currprogressLevel;
		int modelAI = 0;
		if(gameparamsObj != null)
		{
			modelAI = gameparamsObj.GetComponent<GameParamsScript>().getAIMODEL(currLevel-1);
		}

		// The model number is also passed to the opponent's setModelType in DownloadAndCache.
		modelTypeAI = modelAI;

		if(modelAI == 1)
		{
			AssetName = "opponent1";
			opponentName = "Cain Johnson";
		}
		if(modelAI == 2)
		{
			AssetName = "opponent1_variation";
			opponentName = "Tyron";
		}
		if(modelAI == 3)
		{
			AssetName = "opponent2";
			opponentName = "Brahim";
		}
		if(modelAI == 4)
		{
			AssetName = "opponent2_variation";
			opponentName = "Trevor Hardy";
		}
		if(modelAI == 5)
		{
			AssetName = "opponent3";
			opponentName = "Aaron Bader";
		}
		if(modelAI == 6)
		{
			AssetName = "opponent3_variation";
			opponentName = "Gabriel Montano";
		}
		if(modelAI == 7)
		{
			AssetName = "opponent4";
			opponentName = "Felix Greger";
		}



	}

	/// <summary>
	/// Gives the round count for the current level, or 1 when there is no params object.
	/// </summary>
	private int getGameRoundCount()
	{
		if (gameparamsObj == null) {
			return 1;		
		}
				
		int currlevel = currprogressLevel;

		return gameparamsObj.GetComponent<GameParamsScript> ().getROUNDCOUNT (currlevel-1);
	}

	public float getGameSessionTime()
	{
		return gamesessionTime;
	}

	public float getTotalGameSessionTime()
	{
		// Adds the finished rounds' time to the running round; for example, 40 seconds done plus
		// 12 running gives 52.
		return  totalGameSessionTime + gamesessionTime;
	}


	/// <summary>
	/// Starts the match again from round 1 with a 60-second round and clears both session timers;
	/// used at scene start and before a rematch.
	/// </summary>
	private void setupGameParams()
	{


		gamesessionTime = 0;
		totalGameSessionTime = 0;
		roundCount = this.getGameRoundCount();
		currroundCount = 1;
		setFightRounds( roundCount,currroundCount);
		hudObj.GetComponent<hudScript>().setRoundCount(currroundCount);
		totalroundTimeCount = 60;
		currroundTimeCount = 60;
		hudObj.GetComponent<hudScript>().setTimeCount(totalroundTimeCount);
	}

	/// <summary>
	/// loadLevel only starts the asset coroutine, so the lookups after it still finish before any
	/// model is placed.
	/// </summary>
	public void initializeAtStart()
	{
		this.loadLevel();
		mainObj = GameObject.FindGameObjectWithTag ("mainobj");
		currLevel = currprogressLevel;
		comboCount = 0;
		playerObj = GameObject.FindGameObjectWithTag("Player");
		opponentObj = GameObject.FindGameObjectWithTag("opponent");
		hudObj = GameObject.FindGameObjectWithTag("hud");
		setupGameParams ();

	}



	public void incComboCount()
	{

		comboCount+=1;
	}


	/// <summary>
	/// Gets the fighters ready for a new round. Setting gameStartTime to 6 with
	/// fightstartanimstatus false makes Update play the intro on the next unpaused frame and begin
	/// the fight 2 seconds later. The flag is passed on to the fighters and the HUD; Update's own
	/// comments treat true as keeping health and false as full recovery.
	/// </summary>
	public void resetLevel(bool _roundStatus)
	{
		roundcompleteObj.SetActive (false);
		hideLights ();
		fightstartanimstatus = false;
		gameStartStatus = false;
		gameStartTime = 6;

		fightroundText.text = "ROUND " + currroundCount;
		fightstartObj.SetActive(true);

		gameoverstatus = false;
		playerObj.GetComponent<spriteAnimScript>().reset(_roundStatus);
		opponentObj.GetComponent<spriteAnimScript>().reset(_roundStatus);
		Camera.main.GetComponent<camScript>().reset();
		hudObj.GetComponent<hudScript>().reset(_roundStatus);
		hudObj.GetComponent<hudScript>().hideMainBar();		
		
	}

	/// <summary>
	/// With a network connection, the map scene loads only from the interstitial callback, 0.35
	/// seconds later, and isShowingAds stays true until then. Offline, it loads after 0.1 seconds.
	/// </summary>
	public void handleNextButton()
	{
		can_start.gameObject.SetActive (true);
		
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().playMenuMusic ();
		}
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			isShowingAds = true;
			AdManager.Instance.displayInterstetialAdAtLocation (GameLocations.eLevelComplete,
				ObscuredPrefs.GetInt ("currlevel"), (bool success) => {
				AdManager.Instance.UpdateInterstitialAdUser (GameLocations.eLevelComplete);
				LeanTween.delayedCall (0.35f, () => {
					isShowingAds = false;
					Application.LoadLevel ("mapScene");
				});
			});
		}
		else
		{
			LeanTween.delayedCall (0.1f, () => {
				Application.LoadLevel ("mapScene");
			});
		}
	}

	public void handleRestartButton()
	{
		// Time.timeScale is set back to 1 before the scene changes.
		Time.timeScale = 1;
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().playMenuMusic ();
		}
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().hideFBFeatures ();
			mainObj.GetComponent<maingamescript> ().hideLoginSuccess ();
			mainObj.GetComponent<maingamescript> ().hideInviteFriends ();
			mainObj.GetComponent<maingamescript> ().hideInviteSuccess ();
			mainObj.GetComponent<maingamescript> ().hideAskFriends ();
			mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
		}
		can_start.gameObject.SetActive (true);
		LeanTween.delayedCall (0.35f, () => {
			Application.LoadLevel ("upgradeScene");
		});
	}
	/// <summary>
	/// Hides the result screen and slides the out-of-stamina panel to local x 0; handleStaminaClose
	/// slides it back out to 4825 and brings the result screen back.
	/// </summary>
	private void triggerOutOfFuel(){

		hudObj.GetComponent<hudScript>().hideResultScreen();
		outofstaminaTimer = 0;
		outofstaminaStatus = true;
		LeanTween.moveLocalX(outofstaminaObj,0,0.5f).setEase(LeanTweenType.easeInQuad);
	}
	public void handleStaminaGotoStore()
	{
		can_start.gameObject.SetActive (true);
		
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().playMenuMusic ();
		}

		LeanTween.delayedCall (0.1f, () => {
			Application.LoadLevel ("menuScene");
		});

	}
	public void handleStaminaClose()
	{
		hudObj.GetComponent<hudScript>().resumeResultScreen();
		LeanTween.moveLocalX(outofstaminaObj,4825,0.5f).setEase(LeanTweenType.easeInQuad);
	}
	public void handleStamniaPurchase()
	{
	}


	/// <summary>
	/// Charges fuel for another play and restarts the match, or shows the out-of-fuel panel when
	/// there is not enough fuel. Nothing happens when mainObj is missing. For example, with
	/// staminaConsume 2 on level 7, the analytics event has the key "play_level_2" and the value
	/// "Level_007", since D3 pads to three digits.
	/// </summary>
	private void checkForStamina()
	{
		
		if(mainObj != null)
		{
			if(mainObj.GetComponent<maingamescript>().getFuelCount()>=staminaConsume)
			{
				mainObj.GetComponent<maingamescript>().consumeFuel(staminaConsume);
				
				Dictionary<string, object> attrVar = new Dictionary<string, object>();
				string levelvalue = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
				attrVar.Add("play_level_" + staminaConsume.ToString(), levelvalue);
				Apsalar.SendEvent(attrVar,"GD - Energy - Sinks");

				// Attempts are counted only when the player is replaying the newest unlocked
				// level.
				if (ObscuredPrefs.GetInt("currlevel") == ObscuredPrefs.GetInt("lastunlockedlevel")) {
					ObscuredPrefs.SetInt ("LEVEL_ATTEMPTS", ObscuredPrefs.GetInt ("LEVEL_ATTEMPTS") + 1);
				}
				//reset the game
				setupGameParams();
				resetLevel(false);
				soundObj.GetComponent<soundScript>().stopVictoryMusic();
				LeanTween.delayedCall (2.5f, () => {
					Camera.main.GetComponent<camScript> ().setCamState (1);
				});
			}
			else
			{
				triggerOutOfFuel();
			}
		}			
				
	}

	/// <summary>
	/// The stamina check and restart happen first. The interstitial is requested even offline, but
	/// isShowingAds is raised only when a network connection is reported, and the callback clears
	/// it.
	/// </summary>
	public void handleRematchButton()
	{
		
		checkForStamina ();
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			isShowingAds = true;
		}
		AdManager.Instance.displayInterstetialAdAtLocation (GameLocations.eLevelComplete,
			ObscuredPrefs.GetInt ("currlevel"), (bool success) => {
			AdManager.Instance.UpdateInterstitialAdUser (GameLocations.eLevelComplete);
			isShowingAds = false;
		});
	}

	public bool getGameOverStatus()
	{
		return gameoverstatus;
	}


	/// <summary>
	/// On the first win, this records the level as complete and moves the saved level forward,
	/// capped at GameConstants.kMaxGameLevels. For example, finishing level 5 with
	/// lastunlockedlevel 5 saves currlevel 6 and raises lastunlockedlevel to 6. On the last level,
	/// currlevel stays the same.
	/// </summary>
	public void triggerGameOverLogic(bool AIEnabled,int _starCount,bool _victoryStatus)
	{
		gameoverstatus = true;

		if(_victoryStatus && !dooncelevelup)
		{


			soundObj.GetComponent<soundScript>().playCrowdOpeningSound();

			dooncelevelup = true;
			//update the level in playerprefs;
			
			currLevel = currprogressLevel;
			ObscuredPrefs.SetInt("levelcomplete"+currLevel,1);


			if(currLevel<GameConstants.kMaxGameLevels)
			{
				currLevel+=1;								
			}

			ObscuredPrefs.SetInt("currlevel",currLevel);
						
			int lastunlevel = ObscuredPrefs.GetInt("lastunlockedlevel");
			
			if(currLevel>lastunlevel)
			{
				ObscuredPrefs.SetInt("lastunlockedlevel",currLevel);
			}
					
		}
	}

	public bool getWaitForRevivalStatus()
	{
		return waitForRevival;
	}

	/// <summary>
	/// Returns the active tutorial index (1 or 2), or 0 when no tutorial is running, so callers can
	/// test it against 0.
	/// </summary>
	public int getTutorialStatus()
	{
		if (tutorialStatus) {
			return tutorialIndex;		
		}

		return 0;
	}
	public bool getTapTutorialStatus()
	{
		return tutorialObj.GetComponent<tutorialScript> ().getTapTutorialStatus ();
	}
	
	public bool getSwipeTutorialStatus()
	{
		return tutorialObj.GetComponent<tutorialScript> ().getSwipeTutorialStatus ();
	}

	/// <summary>
	/// After the assignment, both tests come down to !_status, so turning the tutorial off always
	/// brings back the main HUD bar.
	/// </summary>
	public void setTutorialStatus(bool _status)
	{
		tutorialStatus = _status;
		if(!_status && !tutorialStatus)
		{
			hudObj.GetComponent<hudScript>().showMainBar();
		}
	}
	public void triggerWaitFor2Taps()
	{
		tut_waitFor2taps = true;
	}

	public void resetWaitFor2Taps()
	{
		tut_waitFor2taps = false;
	}



	// Update is called once per frame
	void Update () {
			
		// An application pause reported by mainObj is turned into an in-game pause once, since
		// pauseStatus then blocks a repeat.
		if(mainObj != null)
		{
			if(mainObj.GetComponent<maingamescript>().getApplicationPauseStatus() && pauseStatus == false)
			{
				handlePauseButton ();
				pauseStatus = true;
			}
		}

		// While paused, a login-success popup hides the pause canvas and several social panels.
		// When the popup's hide flag is set, both static flags are cleared and the pause canvas is
		// shown again.
		if (pauseStatus) {
			if(maingamescript.loginsuccesspopup == true)
			{
				if(hudObj.GetComponent<hudScript> ().can_pause.gameObject.activeSelf == true)
				{
					hudObj.GetComponent<hudScript> ().can_pause.gameObject.SetActive(false);
					mainObj.GetComponent<maingamescript>().hideFBMessagesNotification();
					mainObj.GetComponent<maingamescript> ().hideFBMapLogin ();
					mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
				}

			}
			if(maingamescript.hideloginsuccesspopup == true)
			{
				maingamescript.loginsuccesspopup = false;
				maingamescript.hideloginsuccesspopup = false;
				hudObj.GetComponent<hudScript> ().can_pause.gameObject.SetActive (true);
				mainObj.GetComponent<maingamescript>().hideFBMessagesNotification();
				mainObj.GetComponent<maingamescript> ().hideFBMapLogin ();
			}

		}

		// Escape is handled in this order: close a login popup, then leave the post-to-social
		// state, then toggle pause. Each of the first two returns at once, so one press does only
		// one of these.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Time.timeScale = 1;
			if(maingamescript.loginsuccesspopup == true)
			{
				maingamescript.loginsuccesspopup = false;
				maingamescript.hideloginsuccesspopup = false;
				hudObj.GetComponent<hudScript> ().can_pause.gameObject.SetActive (true);
				mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
				mainObj.GetComponent<maingamescript>().hideFBMessagesNotification();
				mainObj.GetComponent<maingamescript> ().hideFBMapLogin ();
				return;
			}
			
			//------------------
			if(maingamescript.postfbbackstatus == true)
			{
				maingamescript.postfbbackstatus = false;
				hudObj.GetComponent<hudScript>().handleNoInternetOk();
				return;
			}
			
			//------------------
			if(pauseStatus)
			{
				if(mainObj != null)
				{
					mainObj.GetComponent<maingamescript> ().hideFBFeatures ();
					mainObj.GetComponent<maingamescript> ().hideLoginSuccess ();
					mainObj.GetComponent<maingamescript> ().hideInviteFriends ();
					mainObj.GetComponent<maingamescript> ().hideInviteSuccess ();
					mainObj.GetComponent<maingamescript> ().hideAskFriends ();
					mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
				}
				handlePauseResume();
			}
			else
			{
				// The revival state is cleared only when no tutorial is running.
				if(getTutorialStatus () == 0)
				{
					resetRevival();
				}

				Camera.main.GetComponent<BlurOptimized>().enabled = true;
				hudObj.GetComponent<hudScript>().setPauseCanvasStatus(true);
				pauseStatus = true;
				if(mainObj != null)
				{
					mainObj.GetComponent<maingamescript> ().showFBHighScores ();
				}



			}

		}

		// The revival HUD is hidden once 4 seconds have passed.
		if(revivalStatus)
		{
			if(revivalTimer >=4)
			{
				revivalTimer = 0;
				revivalStatus = false;
				hudObj.GetComponent<hudScript>().hideRevival();
			}
			else
			{
				revivalTimer +=Time.deltaTime;
			}

		}
		// During the revival countdown, the fight is frozen by the return below. The text follows
		// revivalTimer: at 0.5 seconds it shows "3", at 1.5 "2", at 2.5 "1", and at 3.2 "FIGHT!".
		// After 4 seconds on waitForRevivalTimer, the fighters' animations resume.
		if (waitForRevival) {
			if(waitForRevivalTimer>=4)
			{
				waitForRevival=false;
				can_revivalTimer.gameObject.SetActive(false);
				resumePlayerAnimations();
	
			}
			else
			{
				waitForRevivalTimer+=Time.deltaTime;
			}

			if (revivalTimer <=1f) {
				revivalCoundownText.text = "3";				
			}
			if (revivalTimer > 1f && revivalTimer <=2f) {
				revivalCoundownText.text = "2";				
			}
			if (revivalTimer >2f && revivalTimer <=3f) {
				revivalCoundownText.text = "1";				
			}
			if (revivalTimer >3f) {
				revivalCoundownText.text = "FIGHT!";				
			}

			return;
		}

		// The hurt light stays on for 0.5 seconds after triggerHurtLight.
		if(hurtLightStatus)
		{
			if(hurtLightTimer>=0.5f)
			{
				hurtLightStatus = false;
				hurtLight.gameObject.SetActive(false);
			}
			hurtLightTimer+=Time.deltaTime;
		}


		// After a round win, this waits 3 seconds, then resetLevel(true) starts the next round's
		// intro; no other logic runs while waiting.
		if (waitForNextRound) {
			if(waitForNextRoundTimer>=3)
			{
				waitForNextRoundTimer = 0;
				waitForNextRound = false;
				this.resetLevel(true);
			}
			else
			{
				waitForNextRoundTimer+=Time.deltaTime;
			}
			return;
		}
		if (gameoverstatus) {
			return;
		}
		if(!menuLevelLoaded)
		{
			return;			
		}

		// can_start is shown by the exit handlers and is active when the scene opens. The first
		// frame after loading stops the menu music, plays the crowd sound and hides it.
		if (can_start.gameObject.activeSelf) {
			if (mainObj != null) {
				mainObj.GetComponent<maingamescript>().stopMenuMusic();
			}
			soundObj.GetComponent<soundScript>().playCrowdOpeningSound();
			can_start.gameObject.SetActive(false);
		}
		 

		if(getPauseStatus())
		{
			return;
		}


		// Intro phase: the start animation plays at 6 seconds and the fight begins at 8. Each
		// frame returns here until gameStartStatus is set.
		if(!gameStartStatus)
		{
			if(gameStartTime >= 6 && fightstartanimstatus == false)
			{
				fightstartanimstatus = true;
				Camera.main.GetComponent<camScript>().triggerStartGame();
				LeanTween.delayedCall (0.25f, () => {
					triggerFightFX();
				});

				fightstartObj.SetActive(true);

				fightroundText.text = "ROUND " + currroundCount;
					


				hudObj.GetComponent<hudScript>().setRoundCount(currroundCount);

				if (UIEffects.getInstance () != null) {
					UIEffects.getInstance ().animateLayered (fightstartObj, Vector3.zero, 
					       Vector3.zero, Vector3.zero, new Vector3 (1, 1, 1), 0.5f);
				}
					soundObj.GetComponent<soundScript>().playStartFightSound();

				playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().Play("alert", -1, 0f);
				opponentObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().Play("alert", -1, 0f);

				// Sets the crowd-sound time for this round, counted on gamesessionTime.
				crowdRandTime = UnityEngine.Random.Range(15f, 30f);
			
				// multipleRoundStatus is set by resetForNextRound, so only rounds after the first
				// keep the fighters' health.
				if (!multipleRoundStatus)
				{
					//full recovery
					playerObj.GetComponent<spriteAnimScript>().reset(false);
					opponentObj.GetComponent<spriteAnimScript>().reset(false);
				}
				else
				{
					//keep health
					playerObj.GetComponent<spriteAnimScript>().reset(true);
					opponentObj.GetComponent<spriteAnimScript>().reset(true);

				}
				
			}
			
			// This block runs once, because it sets gameStartStatus and the outer test then skips
			// the intro.
			if(gameStartTime >= 8)
			{
				
				//show some tutorials
				
				int currlevel = currprogressLevel;
				
				// Levels 1 and 2 always start their tutorial here; tutorial 1 shows tutorial
				// screen 1, and tutorial 2 shows screen 8.
				if(currlevel == 1)
				{
					tutorialStatus = true;
					tutorialIndex = 1;
				}
				if(currlevel == 2)
				{
					tutorialStatus = true;
					tutorialIndex = 2;
				}
				if(tutorialStatus)
				{
					if(mainObj != null)
					{
						mainObj.GetComponent<maingamescript> ().hideFBFeatures ();
						mainObj.GetComponent<maingamescript> ().hideLoginSuccess ();
						mainObj.GetComponent<maingamescript> ().hideInviteFriends ();
						mainObj.GetComponent<maingamescript> ().hideInviteSuccess ();
						mainObj.GetComponent<maingamescript> ().hideAskFriends ();
						mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
					}

					//displayTutorial
					if(tutorialIndex == 1)
					{
						tutorialObj.GetComponent<tutorialScript>().showTutorial(1);						
					}
					if(tutorialIndex == 2)
					{
						tutorialObj.GetComponent<tutorialScript>().showTutorial(8);						
					}
				}
				
				mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
				
				
				
				gameStartStatus = true;
				fightstartObj.SetActive(false);
				//show hud
				if(!tutorialStatus)
				{
					hudObj.GetComponent<hudScript>().showMainBar();					
				}
				
				//give a signal to run the game timer
				hudObj.GetComponent<hudScript>().triggerGameStart();
				//trigger the camera
				
				Camera.main.GetComponent<camScript>().setCamState(1);				
			}
			gameStartTime+=Time.deltaTime;
			return;
		}
	
		// While a tutorial runs, round time, lights and the session timer do not advance, because
		// of the return at the end of this block.
		if(tutorialStatus)
		{
			//tutorial logic
			
			
			if(tutorialIndex == 1)
			{
				// In tutorial-1 states 3, 7 and 11, a pending double tap counts as a tap success.
				// In states 4, 8 and 12, it completes the tutorial and saves TUTORIAL1 as 1. The
				// flag is cleared either way.
				if(tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 3 ||
				   tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 7 ||
				   tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 11 
				   )
				{
					if(tut_waitFor2taps)
					{
						tutorialObj.GetComponent<tutorialScript>().triggerTapSuccess();
						tut_waitFor2taps = false;
					}
				}
				if(tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 4  ||
				   tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 8  ||
				   tutorialObj.GetComponent<tutorialScript>().getTutorial1State() == 12 )
				{
					if(tut_waitFor2taps)
					{
						tut_waitFor2taps = false;
						tutorialObj.GetComponent<tutorialScript>().triggerTapFinalSuccess();
						ObscuredPrefs.SetInt("TUTORIAL1",1);
					}
				}
			}
			
			
			if(tutorialIndex == 2)
			{				
				// Tutorial 2 ends and is saved once its state reaches 8.
				if(tutorialObj.GetComponent<tutorialScript>().getTutorial2State() == 8)
				{				
					tutorialStatus = false;
					ObscuredPrefs.SetInt("TUTORIAL2",1);
				}
			}
			
			
			
			return;					
		}	
		
		this.processRoundTime();

		// The attack light from triggerBloodFX turns off 0.5 seconds after a hit.
		if(attackLightStatus)
		{
			if(attackLightTimer >=0.5f)
			{
				attackLightTimer = 0;
				attackLightStatus = false;
				attackLight.gameObject.SetActive(false);
			}
			else
			{
				attackLightTimer +=Time.deltaTime;
			}
		}
		if (gamesessionTime >= crowdRandTime && crowdRandDoOnce == false) {
			crowdRandDoOnce = true;
			soundObj.GetComponent<soundScript>().playCrowdOpeningSound();
		}

		// Counts only frames that reach this point, that is, a running fight that is not paused,
		// over, in a tutorial or in the intro.
		gamesessionTime+=Time.deltaTime;
	}

	public int getTutorial1State()
	{
		return tutorialObj.GetComponent<tutorialScript> ().getTutorial1State ();
	}

	/// <summary>
	/// Restores normal time, closes the social and contest overlays and returns to the map after
	/// 0.1 seconds.
	/// </summary>
	public void handlePauseQuit()
	{
		Time.timeScale = 1;
		can_start.gameObject.SetActive (true);
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().playMenuMusic ();
			mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
		}
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().hideFBFeatures ();
			mainObj.GetComponent<maingamescript> ().hideLoginSuccess ();
			mainObj.GetComponent<maingamescript> ().hideInviteFriends ();
			mainObj.GetComponent<maingamescript> ().hideInviteSuccess ();
			mainObj.GetComponent<maingamescript> ().hideAskFriends ();
			mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
		}
		if (mainObj != null) {
			mainObj.GetComponent<maingamescript> ().handleBackFromFBMessages ();
			mainObj.GetComponent<maingamescript>().transform.GetChild(4).transform.
				GetChild(1).gameObject.GetComponent<contestScript>().hideContestActivationScreen();
		}
		LeanTween.delayedCall (0.1f, () => {
			Application.LoadLevel ("mapScene");
		});
	}

	/// <summary>
	/// Closes the pause screen. If a fight was running and not over, with no tutorial active, it
	/// starts the 3-2-1 revival countdown and freezes both fighters instead of resuming straight
	/// away.
	/// </summary>
	public void handlePauseResume()
	{
		Camera.main.GetComponent<BlurOptimized>().enabled = false;
		hudObj.GetComponent<hudScript>().setPauseCanvasStatus(false);
		pauseStatus = false;

		if(mainObj != null)
		{
			mainObj.GetComponent<maingamescript>().setApplicationPauseStatus(false);
			mainObj.GetComponent<maingamescript>().stopMenuMusic();

			mainObj.GetComponent<maingamescript> ().hideFBHighScores ();
		}

		// gameStartTime of 8 or more together with gameStartStatus means the intro has finished.
		if (gameStartTime >= 8 && !gameoverstatus && getTutorialStatus () == 0 && gameStartStatus) {

			can_revivalTimer.gameObject.SetActive (true);
			revivalCoundownText.text = "3";
			waitForRevival = true;
			revivalStatus = true;
			waitForRevivalTimer = 0;
			
			pausePlayerAnimations ();
		}
	}
	/// <summary>
	/// Setting Animator.speed to 0 freezes the fighters in place; a null model is skipped, as
	/// happens before the bundle has loaded.
	/// </summary>
	public void pausePlayerAnimations()
	{
		if(playerObj.GetComponent<spriteAnimScript>().renderObj != null)
		{
			playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 0;
		}
		if(opponentObj.GetComponent<spriteAnimScript>().renderObj != null)
		{
			opponentObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 0;
		}
	}
	public void resumePlayerAnimations()
	{
		playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 1;
		opponentObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 1;
	}

	/// <summary>
	/// Clears every revival timer and flag and hides the countdown.
	/// </summary>
	private void resetRevival(){
		
		
		revivalTimer = 0;
		can_revivalTimer.gameObject.SetActive (false);
		revivalCoundownText.text = "3";
		waitForRevival = false;
		revivalStatus = false;
		waitForRevivalTimer = 0;
	}
	/// <summary>
	/// Freezes the fighters, blurs the view and shows the pause canvas. resetRevival runs last, so
	/// pausing during a countdown cancels it, and resuming starts a new one from 3.
	/// </summary>
	public void handlePauseButton()
	{

		if(playerObj.GetComponent<spriteAnimScript>().renderObj != null)
		{
			playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().StopPlayback();
		}

		Camera.main.GetComponent<BlurOptimized>().enabled = true;
		hudObj.GetComponent<hudScript>().setPauseCanvasStatus(true);
		pauseStatus = true;


		if(mainObj != null && mainObj.GetComponent<maingamescript>().fbscreen != 4)
		{
			mainObj.GetComponent<maingamescript> ().showFBHighScores ();
		}





		if(playerObj.GetComponent<spriteAnimScript>().renderObj != null)
		{
			playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 0;
		}
		if(opponentObj.GetComponent<spriteAnimScript>().renderObj != null)
		{
			opponentObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().speed = 0;
		}

		//revival fix
		resetRevival ();
	}

	public bool getPauseStatus()
	{
		return pauseStatus;
	}

	public bool getGameStartStatus()
	{
		return gameStartStatus;
	}

	/// <summary>
	/// Called on a round win. It shows the round-complete banner, which scales in from zero after
	/// 0.1 seconds, adds this round's time to the total and starts the 3-second wait that Update
	/// ends with resetLevel(true).
	/// </summary>
	public void resetForNextRound()
	{
		soundObj.GetComponent<soundScript>().playCrowdOpeningSound();
		roundcompleteObj.SetActive (true);
		roundcompleteObj.transform.GetChild (1).GetComponent<Text> ().text = "Round " + currroundCount + " :  YOU WIN!";
		roundcompleteObj.transform.localScale = new Vector3(0,0,0);
		LeanTween.delayedCall (0.1f, () => {
			LeanTween.scale (roundcompleteObj, new Vector3 (1, 1, 1), 0.5f)
				.setEase (LeanTweenType.easeInBack);
		});



		totalGameSessionTime+=gamesessionTime;

		gamesessionTime = 0;

		waitForNextRoundTimer = 0;
		waitForNextRound = true;

		// For example, with 3 rounds, a win in round 1 moves currroundCount to 2. A round count
		// already above the total instead marks the level complete, which turns off
		// multipleRoundStatus.
		if(currroundCount <= getTotalRound())
		{
			currroundCount++;
		}
		else
		{
			levelCompleteStatus = true;
		}

		//multi round
		if(!levelCompleteStatus)
		{
			multipleRoundStatus = true;

		}
		else
		{
			multipleRoundStatus = false;
		}

		fightroundText.text = "ROUND " + currroundCount;
		
		setFightRounds( roundCount,currroundCount);
		totalroundTimeCount = 60;
		currroundTimeCount = 60;
		hudObj.GetComponent<hudScript>().setTimeCount(totalroundTimeCount);

		// The HUD keeps health while the round number is within the total and gets a full reset
		// otherwise, matching the multiple-round rule.
		if (currroundCount <= getTotalRound()) {
			hudObj.GetComponent<hudScript> ().reset (true);
		} else {
			//full recovery when new game
			hudObj.GetComponent<hudScript> ().reset (false);
		}

		hudObj.GetComponent<hudScript>().hideMainBar();		
	}

	public void processRoundTime()
	{
	}
	public int getCurrRound()
	{
		return currroundCount;
	}
	public int getTotalRound()
	{
		return roundCount;
	}

	/// <summary>
	/// Plays a hit effect at the given position and turns on the attack light, which Update turns
	/// off after 0.5 seconds.
	/// </summary>
	public void triggerBloodFX(bool _AIEnabled,Vector3 _pos)
	{


		this.triggerHitPS (_pos);
		attackLightStatus = true;
		attackLight.gameObject.SetActive(true);

	}

	/// <summary>
	/// Fires the next of the four hit effects at the position and then moves the counter on. For
	/// example, counts 0, 1, 2, 3 fire hitPS1 to hitPS4, and the fifth hit wraps back to hitPS1.
	/// Stop before Emit restarts an effect that is still playing.
	/// </summary>
	private void triggerHitPS(Vector3 _pos)
	{
		if (hitPSCount == 0) {
			hitPS1.transform.position = _pos;
			hitPS1.Stop ();
			hitPS1.Emit (1);
			hitPS1.Play (true);
		}
		if (hitPSCount == 1) {
			hitPS2.transform.position = _pos;
			hitPS2.Stop ();
			hitPS2.Emit (1);
			hitPS2.Play (true);
		}
		if (hitPSCount == 2) {
			hitPS3.transform.position = _pos;
			hitPS3.Stop ();
			hitPS3.Emit (1);
			hitPS3.Play (true);
		}
		if (hitPSCount == 3) {
			hitPS4.transform.position = _pos;
			hitPS4.Stop ();
			hitPS4.Emit (1);
			hitPS4.Play (true);
		}
		
		if (hitPSCount >=3) {
			hitPSCount = 0;
		}
		else
		{
			hitPSCount++;
		}


		// The water effect plays on every hit, whichever hit effect was chosen.
		waterPS.transform.position = _pos;
		waterPS.Stop ();
		waterPS.Emit (1);
		waterPS.Play (true);
	}
	
	private void setFightRounds(int _totalRounds, int _currRound)
	{
		roundText.GetComponent<Text>().text = "" + _currRound;
		totRoundText.GetComponent<Text>().text = "" + _totalRounds;
	}
	
	/// <summary>
	/// Turns the attack light off and resets its timer so a leftover countdown cannot carry into
	/// the next round.
	/// </summary>
	public void hideLights()
	{
		attackLight.gameObject.SetActive(false);
		attackLightStatus = false;
		attackLightTimer =0;
	}

	/// <summary>
	/// Nothing happens when no video ad is available. The revival is given only when the video
	/// callback reports success, and that view is counted toward the revival limit.
	/// </summary>
	public void handleRevival(){
		
		if (AdManager.Instance.IsVideoAdAvailable ()) {
			isSHowingRewardVideo = true;
			AdManager.Instance.ShowVideoAdForLocation ((bool success) => {
				isSHowingRewardVideo = false;
				if (success) {
					AdManager.Instance.UpdateViewCountForRevival ();
					ProvideRevival ();
				}
			});
		}
	}
	public void triggerHurtLight()
	{
		hurtLight.gameObject.SetActive(true);
		hurtLightStatus = true;
		hurtLightTimer = 0;
	}
	/// <summary>
	/// Flips the stored music setting: 0 becomes 1 and any other value becomes 0. It then updates
	/// mainObj, the button sprite and the background music to match. handleSFX works the same way
	/// without touching playback.
	/// </summary>
	public void handleMusic()
	{
		int musicSetting = ObscuredPrefs.GetInt ("SETTINGMUSIC");
		if (musicSetting == 0) {
			musicSetting = 1;
		} else {
			musicSetting = 0;
		}
		ObscuredPrefs.SetInt ("SETTINGMUSIC", musicSetting);
		if (musicSetting == 0) {
			mainObj.GetComponent<maingamescript> ().setMusicSetting (false);
			musicButton.image.sprite = musicInActiveSprite;
			soundObj.GetComponent<soundScript>().stopBGMusic();
		} else {
			mainObj.GetComponent<maingamescript> ().setMusicSetting (true);
			musicButton.image.sprite = musicActiveSprite;
			soundObj.GetComponent<soundScript>().resumeBGMusic();
		}
	}
	
	public void handleSFX()
	{
		int sfxSetting = ObscuredPrefs.GetInt ("SETTINGSFX");
		if (sfxSetting == 0) {
			sfxSetting = 1;
		} else {
			sfxSetting = 0;
		}
		ObscuredPrefs.SetInt ("SETTINGSFX", sfxSetting);
		if (sfxSetting == 0) {
			mainObj.GetComponent<maingamescript> ().setSFXSetting (false);
			sfxButton.image.sprite = sfxInActiveSprite;
		} else {
			mainObj.GetComponent<maingamescript> ().setSFXSetting (true);
			sfxButton.image.sprite = sfxActiveSprite;
		}
	}
	
	public void triggerFightFX()
	{
		startFightPS.Emit (1);
		startFightPS.Play (true);
	}

	/// <summary>
	/// The parameter hides the field of the same name. Pause events are ignored while an
	/// interstitial or reward video is showing; otherwise going into the background opens the pause
	/// screen.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {

		if(isSHowingRewardVideo){
			return;
		}
		if (isShowingAds) {
			return;
		}
		if(pauseStatus == true)
		{
			handlePauseButton();
		}
	}

	private void Inititialize(){
		AdManager.OnRevivalVideoStatusChanged += OnRewardedVideoStatusChanged;
		enrergyBtn.interactable = false;
	}
	private void OnDestroy(){
		AdManager.OnRevivalVideoStatusChanged -= OnRewardedVideoStatusChanged;
	}

	/// <summary>
	/// Brings the player back after a successful reward video. It clears game over, marks the intro
	/// as finished so Update skips it, runs the 3-2-1 countdown and restarts the HUD timer.
	/// </summary>
	public void ProvideRevival(){
		
		can_revivalTimer.gameObject.SetActive(true);
		revivalCoundownText.text = "3";
		waitForRevival = true;
		revivalStatus = true;
		gameoverstatus = false;
		waitForRevivalTimer = 0;


		//replay
		playerObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().Play("alert", -1, 0f);
		opponentObj.GetComponent<spriteAnimScript>().renderObj.GetComponent<Animator>().Play("alert", -1, 0f);


		gameStartTime = 8;
		gameStartStatus = true;
		fightstartObj.SetActive(false);
		
		if (currroundCount <= getTotalRound ()) {
			hudObj.GetComponent<hudScript> ().reset (true);
		} 
		else {
			//full recovery when new game
			hudObj.GetComponent<hudScript> ().reset (false);
		}
		hudObj.GetComponent<hudScript> ().showMainBar ();
		
		//give a signal to run the game timer
		hudObj.GetComponent<hudScript> ().triggerGameStart ();


		playerObj.GetComponent<spriteAnimScript> ().resetForRevival ();
		opponentObj.GetComponent<spriteAnimScript> ().resetForRevival ();
		
		Camera.main.GetComponent<camScript> ().resetForRevival ();
		
		// The restored health is a fraction of the player's total; for example, a total of 100
		// with a revival factor of 0.5 restores 50.
		float remainingHP = playerObj.GetComponent<spriteAnimScript> ().getTotalHealth () 
			* AutoSingletonManager<GameConfigManager>.Instance.GetRevivalFactor ();
		
		playerObj.GetComponent<spriteAnimScript> ().setHealthForRevival (remainingHP);
		
		hudObj.GetComponent<hudScript> ().triggerRevival ();
	}

	/// <summary>
	/// Updates the extra-health button from the ad status. It is enabled for a free ad, disabled
	/// for no ad or when the day's quota is used up, and disabled with a countdown while waiting
	/// for the next interval. Text colors change only when the countdown text's visibility changes,
	/// because of the activeSelf checks.
	/// </summary>
	private void OnRewardedVideoStatusChanged(AdAvialalityStatus availablilityStatus, TimeSpan remainTime){

		if (availablilityStatus == AdAvialalityStatus.eShowFreeAd) {
			if (enrergyRemTimeTxtObj.activeSelf) {
				enrergyRemTimeTxtObj.SetActive (false);
				extraTxt.color = Color.white;
				healthTxt.color = Color.white;
			}
			if (enrergyBtn.IsInteractable () == false) {
				enrergyBtn.interactable = true;
			}
		} else if (availablilityStatus == AdAvialalityStatus.eQuataForTheDayIsOver
			|| availablilityStatus == AdAvialalityStatus.eNoAd) {
			if (enrergyRemTimeTxtObj.activeSelf) {
				enrergyRemTimeTxtObj.SetActive (false);
				extraTxt.color = new Color (156.0f / 255.0f, 132.0f / 255, 22.0f / 255);
				healthTxt.color = new Color (156.0f / 255.0f, 132.0f / 255, 22.0f / 255);
			}
			if (enrergyBtn.IsInteractable () == true) {
				enrergyBtn.interactable = false;
			}

		} else if (availablilityStatus == AdAvialalityStatus.eWaitTillInterval) {
			// Only the Minutes and Seconds parts are formatted, as two digits each; 4 minutes 5
			// seconds shows "More in 04:05", and 1 hour 2 minutes 3 seconds shows "More in 02:03".
			string stringTime = "More in " + string.Format ("{0:D2}:{1:D2}",
				remainTime.Minutes, 
				remainTime.Seconds);
			if (enrergyRemTimeTxtObj.activeSelf == false) {
				enrergyRemTimeTxtObj.SetActive (true);
				extraTxt.color = new Color (156.0f / 255.0f, 132.0f / 255, 22.0f / 255);
				healthTxt.color = new Color (156.0f / 255.0f, 132.0f / 255, 22.0f / 255);
			}
			if (enrergyBtn.IsInteractable () == true) {
				enrergyBtn.interactable = false;
			}
			enrergyRemTimeTxt.text = stringTime;

		}
	}
}
