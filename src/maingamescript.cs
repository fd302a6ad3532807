/*
 * Keeps one persistent game-wide object that owns saved progress and the outside services. Start
 * seeds first-run values and a purchase catalogue in ObscuredPrefs and loads the audio settings.
 * After that, Update recomputes the energy count every frame from a saved timestamp, so the prefs,
 * not the static fields, hold the real values. Purchases through Google Play or the nineStoreIAP
 * path read the quantity from the stored product title and credit coins or energy. Facebook login
 * loads a friend list whose indexes line up with profile sprites, leaderboard rows, ask-for-energy
 * rows and gift rows, and LeanTween slides the matching panels on and off screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Unity component run as a single instance that survives scene loads. Much of its state is static,
/// so other scripts can reach it without holding a reference.
/// </summary>
public class maingamescript : MonoBehaviour
{
	/// <summary>
	/// menuModelObj is replaced by the model that DownloadAndCache instantiates. leaderboardObj is
	/// the panel that ShowLeaderBoard and HideGPGSLeaderboard move.
	/// </summary>
	public GameObject menuModelObj, leaderboardObj;
	/// <summary>
	/// Menu music plays only when settings_music is on. Every other clip here plays only when
	/// settings_sfx is on.
	/// </summary>
	public AudioSource menumusicObj, fightbuttonsoundObj, clicksoundObj, firstselectmarkersoundObj, upgstartSoundObj;

	/// <summary>
	/// Set by the first instance to run Start. Any later copy finds it set and destroys its own
	/// GameObject.
	/// </summary>
	private static maingamescript instance;
	private DateTime onQuitDateTime;
	private float fuelPanelOffset;
	/// <summary>
	/// fuelCount mirrors the saved TotalFuel key, and checkFuelTimer reloads it every frame. A
	/// change survives only if it goes through setFuelCount, addFuelCount or consumeFuel, which
	/// write the key.
	/// </summary>
	public static int fuelCount, profile_curr_day, profile_curr_month, profile_curr_year, profile_curr_hour, profile_curr_min, profile_curr_sec;
	private DateTime profile_DateTime;
	public static float currFuelTimer = 360.0f;
	private DateTime startDateTime;
	private bool showFuelPanelStatus;
	private string showTimeString;
	/// <summary>
	/// The refill timestamp and the time elapsed since it, as last computed by checkFuelTimer.
	/// getDiffTime returns the elapsed time.
	/// </summary>
	public static DateTime _lastSavedTime;
	public static TimeSpan _diffTime;
	/// <summary>
	/// These are defaults only. Start overwrites MAX_FUEL_COUNT and energyRefillTime from
	/// GameParamsScript.
	/// </summary>
	public static int MAX_FUEL_COUNT = 10;
	public static int energyRefillTime = 10; //time in minutes
	public static int energyCost = 500;
	public static int energyPerMatch = 1;
	public static int sessionCount = 0;
	public static int sessionCountAfterRefill = 0;
	public static int contestScreen = 0;
	public static bool postfbbackstatus = false;
	/// <summary>
	/// Energy assumed when LastFuelTime has never been stored. checkFuelTimer uses this value
	/// without saving it.
	/// </summary>
	public static int initialEnergy = 10;
	
	//Asset Bundle
	private string BundleURL, AssetName;
	private bool assetbundleLoaded = false;
	private int version = 351;

	//Lowend variables
	public bool lowendstatus;
	
	//Settings Variables
	public Sprite player_profile_pic;
	/// <summary>
	/// Start loads these from SETTINGMUSIC, SETTINGSFX and SETTINGLOWEND, where 0 means off and any
	/// other value means on. setMusicSetting and setSFXSetting change only the in-memory value.
	/// </summary>
	public bool settings_music, settings_sfx, settings_lowend;

	/// <summary>
	/// Found by the gameparams tag in Start, then used to read the refill interval and the energy
	/// cap.
	/// </summary>
	private GameObject gameparamsObj;
	public Sprite defaultProfilePic;
	public GameObject friendContentPanel, friendItem;
	public GameObject giftObj, giftPanel;
	public GameObject highScoreItem, highScorePlayerPanel, highScoreFriendsPanel;

	/// <summary>
	/// Static flags that other scripts can read without a reference to the instance. This class
	/// sets them to request UI refreshes or popups, for example updateMenu after a coin change.
	/// </summary>
	public static bool updateMenu, updateHUDinMenu, SettingsMenuOpen, MapLoginFromfbIcon, showStaminaPurchase, showStaminaPurchaseLogin, updateMap, updateCoinsText, updateContest, updateFBIcons;
	/// <summary>
	/// getFriendLevels sets this to 1 when the server reports at least one friend.
	/// </summary>
	public static int createFBIcons;

	public GameObject fbHighScoresObj, fbMessagesObj, fbMessagesNotificationObj, fbMapLoginObj, fbFeaturesObj, fbSuccessObj, fbAskFriendsObj, fbInviteFriendsObj, fbInviteSuccessObj;

	/// <summary>
	/// The two inapp flags are raised after a credited purchase or coin reward. facebookLogin
	/// raises inshownonetwork when there is no connection.
	/// </summary>
	public static bool inappSuccessCoins, inappSuccessStamina, inshownonetwork;
	private Texture2D tmpProfilePic;
	private bool fbloginSuccess;

	public leaderboardScript mLeaderboard;
	/// <summary>
	/// The player's own score and the fetched score list, filled by the leaderboard callback chain
	/// and passed to mLeaderboard.ConstructPlayerList.
	/// </summary>
	public GPGScore mMyLBSCore;
	private List<GPGScore> mLeaderBoardPlayerList;

	/// <summary>
	/// Order matters: indexes 0 to 6 are coin packs and 7 to 13 are energy packs. The same order is
	/// used for the ProductIDn keys written by initEssentials and for the case ranges in both
	/// purchase handlers.
	/// </summary>
	private string[] androidSKUs = new string[]{
		"com.garvitra.sultancoins1",
		"com.garvitra.sultancoins2",
		"com.garvitra.sultancoins3",
		"com.garvitra.sultancoins4",
		"com.garvitra.sultancoins5",
		"com.garvitra.sultancoins6",
		"com.garvitra.sultancoins7",
		"com.garvitra.sultanenergy1",
		"com.garvitra.sultanenergy2",
		"com.garvitra.sultanenergy3",
		"com.garvitra.sultanenergy4",
		"com.garvitra.sultanenergy5",
		"com.garvitra.sultanenergy6",
		"com.garvitra.sultanenergy7",
	};
	/// <summary>
	/// Same entries, in the same order, as androidSKUs.
	/// </summary>
	private string[] iosSKUs = new string[]{
		"com.garvitra.sultancoins1",
		"com.garvitra.sultancoins2",
		"com.garvitra.sultancoins3",
		"com.garvitra.sultancoins4",
		"com.garvitra.sultancoins5",
		"com.garvitra.sultancoins6",
		"com.garvitra.sultancoins7",
		"com.garvitra.sultanenergy1",
		"com.garvitra.sultanenergy2",
		"com.garvitra.sultanenergy3",
		"com.garvitra.sultanenergy4",
		"com.garvitra.sultanenergy5",
		"com.garvitra.sultanenergy6",
		"com.garvitra.sultanenergy7"
	};
	//Achievement IDs
	private string[] achievementIDs = new string[]{
		"CgkIn-fEjPYfEAIQAA",
		"CgkIn-fEjPYfEAIQAQ",
		"CgkIn-fEjPYfEAIQAg",
		"CgkIn-fEjPYfEAIQAw",
		"CgkIn-fEjPYfEAIQBA",
		"CgkIn-fEjPYfEAIQBQ",
		"CgkIn-fEjPYfEAIQBg",
		"CgkIn-fEjPYfEAIQBw",
		"CgkIn-fEjPYfEAIQCA",
		"CgkIn-fEjPYfEAIQCQ",
		"CgkIn-fEjPYfEAIQCg",
		"CgkIn-fEjPYfEAIQCw",
		"CgkIn-fEjPYfEAIQDA",
		"CgkIn-fEjPYfEAIQDQ",
		"CgkIn-fEjPYfEAIQDg",
		"CgkIn-fEjPYfEAIQDw",
		"CgkIn-fEjPYfEAIQEA",
		"CgkIn-fEjPYfEAIQEQ",
		"CgkIn-fEjPYfEAIQEg",
		"CgkIn-fEjPYfEAIQEw",
		"CgkIn-fEjPYfEAIQFA",
		"CgkIn-fEjPYfEAIQFQ",
		"CgkIn-fEjPYfEAIQFg",
		"CgkIn-fEjPYfEAIQFw",
		"CgkIn-fEjPYfEAIQGA",
		"CgkIn-fEjPYfEAIQGQ",
		"CgkIn-fEjPYfEAIQGg",
		"CgkIn-fEjPYfEAIQGw",
		"CgkIn-fEjPYfEAIQHA",
		"CgkIn-fEjPYfEAIQHQ",
		"CgkIn-fEjPYfEAIQHg",
		"CgkIn-fEjPYfEAIQHw"
	};

	/// <summary>
	/// Runs once per instance. The singleton check comes first, so a duplicate leaves before
	/// touching prefs or services. initEssentials runs before the first-run block, and both run
	/// before checkFuelTimer, so the timer sees a seeded LastFuelTime and TotalFuel.
	/// </summary>
	void Start(){
		fuelPanelOffset = -Screen.height * 0.75f;
		// A second copy destroys itself and stops here, leaving the first instance in charge.
		if (instance) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		GameObject.DontDestroyOnLoad(instance);

		checkForLowEnd ();

		gameparamsObj = GameObject.FindGameObjectWithTag ("gameparams");
		// The refill interval in minutes and the energy cap come from GameParamsScript. Start
		// throws if no object carries the gameparams tag.
		energyRefillTime = gameparamsObj.GetComponent<GameParamsScript>().getSTAMINAREFILLTIME();

		int tempMaxCount = (int)gameparamsObj.GetComponent<GameParamsScript>().getSTAMINAMAXCOUNT();
		int checkprefmax = ObscuredPrefs.GetInt ("MAXFUELCOUNT");
		MAX_FUEL_COUNT = tempMaxCount;

		// When the configured cap reads 0, the getter is asked again and its value is stored under
		// MAXFUELCOUNT.
		if (MAX_FUEL_COUNT == 0){
			MAX_FUEL_COUNT = (int)gameparamsObj.GetComponent<GameParamsScript>().getSTAMINAMAXCOUNT();
			ObscuredPrefs.SetInt("MAXFUELCOUNT", (int)gameparamsObj.GetComponent<GameParamsScript>().getSTAMINAMAXCOUNT());
		}

		// Seeds the product catalogue, initialises IAP, Facebook and Twitter, and starts fetching
		// the logged-in user's profile.
		initEssentials ();
		int firsttime = ObscuredPrefs.GetInt ("FIRSTTIME");
		// First launch only, since FIRSTTIME reads 0 when unset. It starts the refill clock at
		// now, fills energy to the cap, gives 20 coins, turns music and effects on and sets the
		// current level to 1. The Last_ keys get the same values so they start equal to the live
		// ones.
		if (firsttime == 0) {
			ObscuredPrefs.SetInt ("FIRSTTIME", 1);
			ObscuredPrefs.SetString ("LastFuelTime", DateTime.UtcNow.ToBinary ().ToString ());
			ObscuredPrefs.SetInt ("TotalFuel", MAX_FUEL_COUNT);
			ObscuredPrefs.SetInt ("Last_TotalFuel", MAX_FUEL_COUNT);
			ObscuredPrefs.SetInt ("NEXTLEVEL", 2);
			ObscuredPrefs.SetInt ("UPGINDEX", 0);
			ObscuredPrefs.SetInt ("TOTALCOINS", 20);
			ObscuredPrefs.SetInt ("Last_TOTALCOINS", 20);
			ObscuredPrefs.SetInt ("SETTINGMUSIC", 1);
			settings_music = true;
			ObscuredPrefs.SetInt ("SETTINGSFX", 1);
			settings_sfx = true;
			ObscuredPrefs.SetInt ("SETTINGLOWEND", 0);
			settings_lowend = false;
			ObscuredPrefs.SetInt ("currlevel", 1);
		}

		// Settings are read back on every launch, so both the seeded values and later saved
		// choices end up here.
		if (ObscuredPrefs.GetInt ("SETTINGMUSIC") == 0) {
			settings_music = false;
		} else {
			settings_music = true;
		}

		if (ObscuredPrefs.GetInt ("SETTINGSFX") == 0) {
			settings_sfx = false;
		} else {
			settings_sfx = true;
		}

		if (ObscuredPrefs.GetInt ("SETTINGLOWEND") == 0) {
			settings_lowend = false;
		} else {
			settings_lowend = true;
		}

		// storeFuelParametersOnExit runs only while the OnQuitFuelDay key is missing.
		bool firsttimeFuelStored = ObscuredPrefs.HasKey ("OnQuitFuelDay");

		if (!firsttimeFuelStored) {
			storeFuelParametersOnExit ();
		}

		// Credits energy earned while the game was closed before the first Update; from then on
		// Update repeats this every frame.
		checkFuelTimer ();
		Inititialize ();
	}
	
	public void setMusicSetting (bool _status) {
		settings_music = _status;
	}
	
	public void setSFXSetting (bool _status) {
		settings_sfx = _status;
	}
	
	/// <summary>
	/// Sets up purchase, Facebook and Twitter services once per launch. The catalogue is written to
	/// the indexed keys ProductTitleN, ProductPriceN, ProductCurrencyCodeN, ProductDescriptionN and
	/// ProductIDN only when the Products key is absent. Stored values therefore persist across
	/// launches.
	/// </summary>
	private void initEssentials(){
		IAP.init ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		//setup the IAP products
		if (!ObscuredPrefs.HasKey("Products")) {
			// Each title starts with the pack quantity followed by a space. The purchase handlers
			// parse that leading number, so "750 Gold" credits 750 coins.
			ObscuredPrefs.SetString("ProductTitle0", "750 Gold");
			ObscuredPrefs.SetString("ProductPrice0", "Rs. 10");
			ObscuredPrefs.SetString("ProductCurrencyCode0", "Rs.");
			ObscuredPrefs.SetString("ProductDescription0", String.Empty);
			ObscuredPrefs.SetString("ProductID0", androidSKUs[0]);
			
			ObscuredPrefs.SetString("ProductTitle1", "2000 Gold");
			ObscuredPrefs.SetString("ProductPrice1", "Rs. 20");
			ObscuredPrefs.SetString("ProductCurrencyCode1", "Rs.");
			ObscuredPrefs.SetString("ProductDescription1", String.Empty);
			ObscuredPrefs.SetString("ProductID1", androidSKUs[1]);
			
			ObscuredPrefs.SetString("ProductTitle2", "3000 Gold");
			ObscuredPrefs.SetString("ProductPrice2", "Rs. 30");
			ObscuredPrefs.SetString("ProductCurrencyCode2", "Rs.");
			ObscuredPrefs.SetString("ProductDescription2", String.Empty);
			ObscuredPrefs.SetString("ProductID2", androidSKUs[2]);			
			
			ObscuredPrefs.SetString("ProductTitle3", "7000 Gold");
			ObscuredPrefs.SetString("ProductPrice3", "Rs. 50");
			ObscuredPrefs.SetString("ProductCurrencyCode3", "Rs.");
			ObscuredPrefs.SetString("ProductDescription3", String.Empty);
			ObscuredPrefs.SetString("ProductID3", androidSKUs[3]);			
			
			ObscuredPrefs.SetString("ProductTitle4", "16000 Gold");
			ObscuredPrefs.SetString("ProductPrice4", "Rs. 100");
			ObscuredPrefs.SetString("ProductCurrencyCode4", "Rs.");
			ObscuredPrefs.SetString("ProductDescription4", String.Empty);
			ObscuredPrefs.SetString("ProductID4", androidSKUs[4]);			
			
			ObscuredPrefs.SetString("ProductTitle5", "35000 Gold");
			ObscuredPrefs.SetString("ProductPrice5", "Rs. 200");
			ObscuredPrefs.SetString("ProductCurrencyCode5", "Rs.");
			ObscuredPrefs.SetString("ProductDescription5", String.Empty);
			ObscuredPrefs.SetString("ProductID5", androidSKUs[5]);		
			
			ObscuredPrefs.SetString("ProductTitle6", "35000 Gold");
			ObscuredPrefs.SetString("ProductPrice6", "Rs. 150");
			ObscuredPrefs.SetString("ProductCurrencyCode6", "Rs.");
			ObscuredPrefs.SetString("ProductDescription6", String.Empty);
			ObscuredPrefs.SetString("ProductID6", androidSKUs[6]);		
			
			// Entries 7 to 13 are energy packs. "10 Energy" credits 10 energy through
			// addFuelCount.
			ObscuredPrefs.SetString("ProductTitle7", "10 Energy");
			ObscuredPrefs.SetString("ProductPrice7", "Rs. 10");
			ObscuredPrefs.SetString("ProductCurrencyCode7", "Rs.");
			ObscuredPrefs.SetString("ProductDescription7", String.Empty);
			ObscuredPrefs.SetString("ProductID7", androidSKUs[7]);			
			
			ObscuredPrefs.SetString("ProductTitle8", "25 Energy");
			ObscuredPrefs.SetString("ProductPrice8", "Rs. 20");
			ObscuredPrefs.SetString("ProductCurrencyCode8", "Rs.");
			ObscuredPrefs.SetString("ProductDescription8", String.Empty);
			ObscuredPrefs.SetString("ProductID8", androidSKUs[8]);			
			
			ObscuredPrefs.SetString("ProductTitle9", "40 Energy");
			ObscuredPrefs.SetString("ProductPrice9", "Rs. 30");
			ObscuredPrefs.SetString("ProductCurrencyCode9", "Rs.");
			ObscuredPrefs.SetString("ProductDescription9", String.Empty);
			ObscuredPrefs.SetString("ProductID9", androidSKUs[9]);			
			
			ObscuredPrefs.SetString("ProductTitle10", "70 Energy");
			ObscuredPrefs.SetString("ProductPrice10", "Rs. 50");
			ObscuredPrefs.SetString("ProductCurrencyCode10", "Rs.");
			ObscuredPrefs.SetString("ProductDescription10", String.Empty);
			ObscuredPrefs.SetString("ProductID10", androidSKUs[10]);			
			
			ObscuredPrefs.SetString("ProductTitle11", "150 Energy");
			ObscuredPrefs.SetString("ProductPrice11", "Rs. 100");
			ObscuredPrefs.SetString("ProductCurrencyCode11", "Rs.");
			ObscuredPrefs.SetString("ProductDescription11", String.Empty);
			ObscuredPrefs.SetString("ProductID11", androidSKUs[11]);			
			
			ObscuredPrefs.SetString("ProductTitle12", "350 Energy");
			ObscuredPrefs.SetString("ProductPrice12", "Rs. 200");
			ObscuredPrefs.SetString("ProductCurrencyCode12", "Rs.");
			ObscuredPrefs.SetString("ProductDescription12", String.Empty);
			ObscuredPrefs.SetString("ProductID12", androidSKUs[12]);		
			
			ObscuredPrefs.SetString("ProductTitle13", "350 Energy");
			ObscuredPrefs.SetString("ProductPrice13", "Rs. 150");
			ObscuredPrefs.SetString("ProductCurrencyCode13", "Rs.");
			ObscuredPrefs.SetString("ProductDescription13", String.Empty);
			ObscuredPrefs.SetString("ProductID13", androidSKUs[13]);		

			// Written last. It marks the catalogue as present and bounds the search in
			// getProductIndex.
			ObscuredPrefs.SetInt("Products", 14);
		}

		FacebookCombo.init();
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "sultan-tweeter");


		// get the currently logged in user if logged in
		if (FacebookCombo.isSessionValid()){
			Facebook.instance.getMe((error, result) =>
	     	{
	         	if (error != null)
				{
					return;
				}
		        
				if (result == null)
				{
					return;
				}
				string idenID = result.id;

				ObscuredPrefs.SetString ("FB_ID", idenID);
				ObscuredPrefs.SetString ("FB_NAME", result.name);
				Facebook.instance.fetchProfileImageForUserId (idenID, playerProfile);
				Facebook.instance.graphRequest ("me/friends", this.getInvitableFriends);
		         
	         });		
		}
	}

	/// <summary>
	/// Callback in a chain that fetches friend pictures one at a time. It fills slot friendImage
	/// with the returned sprite, or defaultProfilePic when the image is null, then advances the
	/// cursor and requests the next picture. The bound is read from friendIDs.Count at each step,
	/// so friends appended by a later page are reached while the chain is still running. After the
	/// last picture it calls getGifts, whose rows look up these sprites.
	/// </summary>
	private void loadFriendImages(Texture2D profile_pic){
		if(profile_pic!=null){
			friendProfilePics[friendImage] = Sprite.Create(profile_pic, new Rect(0, 0, profile_pic.width, profile_pic.height), new Vector2(0.5f, 0.5f));
		}
		else{
			friendProfilePics[friendImage] = defaultProfilePic;
		}

		friendImage++;
		if(friendImage<friendIDs.Count){
			Facebook.instance.fetchProfileImageForUserId (friendIDs[friendImage], loadFriendImages);
		}
		else{
			getGifts();
		}
		updateFBIcons = true;
	}
	/// <summary>
	/// Handles one page of the me/friends graph response. The first page (friendsNextPage false)
	/// resets the friend lists, sizes friendProfilePics to that page and resets the saved
	/// friendIndex. Later pages grow the array to the combined count. friendIDs, friendNames and
	/// friendProfilePics stay index-aligned, and friendIndex ends equal to the total friend count.
	/// </summary>
	public void getInvitableFriends(string error, object result){
		if(error==null){
			FacebookInvitableFriendsResult friendsResult = Json.decodeObject<FacebookInvitableFriendsResult>(result,null);
			int friendIndex=0;
			if(!friendsNextPage){
			friendImage = 0;
			friendIDs = new List<string>();
			friendNames = new List<string>();
			friendProfileImages = new List<string>();
			friendProfilePics = new Sprite[friendsResult.data.Count];
			ObscuredPrefs.SetInt("friendIndex", 0);
			}
			else Array.Resize(ref friendProfilePics, friendIDs.Count + friendsResult.data.Count);
			// The loadFriendImages chain is started once, by the first friend of the first page.
			// The chain itself requests every later picture.
			foreach( FacebookInvitableFriend friend in friendsResult.data ){
				friendIDs.Add(friend.id);
				friendNames.Add(friend.name);
				if(friendIndex==0 && !friendsNextPage){
					Facebook.instance.fetchProfileImageForUserId (friend.id, loadFriendImages);
				}
				ObscuredPrefs.SetInt("friendIndex", ObscuredPrefs.GetInt("friendIndex", 0)+1);
				friendIndex++;
				// Leaves the loop after the page's last entry, the same point at which the foreach
				// would end.
				if(friendIndex >= friendsResult.data.Count){
					break;
				}
			}
			// Runs after every page and sends all friend IDs collected so far to the server.
			getFriendLevels();
			// A next link longer than four characters means another page exists. It is downloaded
			// with WWW and fed back through nextFriends.
			if(friendsResult.paging.next!=null){
				if(friendsResult.paging.next.Length>4){
					WWW www = new WWW(friendsResult.paging.next);
					StartCoroutine(nextFriends(www));
				}
			}
		}
	}

	/// <summary>
	/// Waits for the next page and replays it through getInvitableFriends. friendsNextPage is
	/// raised only for that call, so the append branch is taken. A failed download, or a body of
	/// two characters or fewer, ends the paging.
	/// </summary>
	IEnumerator nextFriends(WWW _www){
		yield return _www;
		if (_www.error == null && _www.text.Length > 2){
			friendsNextPage = true;
			getInvitableFriends(null,Json.jsonDecode(_www.text));
			friendsNextPage = false;
		}
		_www.Dispose();
	}
	
	public void checkForLowEnd () {
	}
	/// <summary>
	/// Low-end mode applies when the saved SCREENWIDTH is below 1280, or when lowendstatus is
	/// already true. It selects quality level 0 with expensive changes applied and disables bloom
	/// on cameras named playercam.
	/// </summary>
	public void setupForLowEnd () {
		DebugUtility.Log ("######## LOW END settings activated!");
		if (ObscuredPrefs.GetInt ("SCREENWIDTH") < 1280) {
			lowendstatus = true;
		}
		if (lowendstatus) {
			DebugUtility.Log ("######## LOW END settings activated!");
			QualitySettings.SetQualityLevel(0, true);
			GameObject maincam = GameObject.FindGameObjectWithTag("playercam");
			for (int camidx = 0; camidx<Camera.allCamerasCount; camidx++) {
				if (Camera.allCameras[camidx].name == "playercam") {
					// The component is looked up by its type name string. Cameras without it are
					// left unchanged.
					BloomOptimized pceffect = Camera.allCameras[camidx].gameObject.GetComponent("BloomOptimized") as BloomOptimized;
					if (pceffect != null) {
						pceffect.enabled = false;
					}		
				}
			}			
		}
	}
	
	public void stopMenuMusic () {
		menumusicObj.Stop ();
	}
	
	/// <summary>
	/// Does nothing when music is off or already playing, so calling it on every menu entry does
	/// not restart the track.
	/// </summary>
	public void playMenuMusic () {
		if (settings_music && !menumusicObj.isPlaying) {
			menumusicObj.Play ();
		}
	}
	
	public void playFightButtonSound () {
		if (settings_sfx) {
			fightbuttonsoundObj.Play ();
		}
	}
	
	public void playUpgStartSound () {
		if (settings_sfx) {
			upgstartSoundObj.Play ();
		}
	}
	
	public void playClickSound () {
		if (settings_sfx) {
			clicksoundObj.Play ();
		}
	}
	
	public void playFirstSelectMarkerSound () {
		if (settings_sfx) {
			firstselectmarkersoundObj.Play ();
		}
	}

	/// <summary>
	/// Calls checkFuelTimer every frame, which reads prefs and may write them each time.
	/// </summary>
	void Update(){
		updateFuelPanel();	
	}
	/// <summary>
	/// Works out the energy count from the saved LastFuelTime. That key holds a DateTime.ToBinary
	/// string while a refill is pending, "0" when energy is full, or nothing before it was ever
	/// stored. At most one point is credited per call, and the stamp moves forward by one refill
	/// period rather than to now, so leftover time carries over. Example with a 10 minute period, a
	/// stamp of 12:00 and a clock of 12:25: the first frame credits one and moves the stamp to
	/// 12:10, the second credits one and moves it to 12:20, and the third sees 5 minutes and waits.
	/// </summary>
	private void checkFuelTimer(){
		int refilledEnergyCount = 0;
		refilledEnergyCount = ObscuredPrefs.GetInt ("RefilledEnergy", 0);
		// Reloaded from prefs on every call, which undoes any in-memory change that was not saved
		// to TotalFuel.
		fuelCount = ObscuredPrefs.GetInt("TotalFuel");

		// A one-character value is the "0" marker for full energy. Once energy drops below the
		// cap, the clock restarts from now.
		if(ObscuredPrefs.GetString("LastFuelTime").Length == 1 && fuelCount < MAX_FUEL_COUNT){
			ObscuredPrefs.SetString("LastFuelTime", DateTime.UtcNow.ToBinary().ToString());
		}

		if(ObscuredPrefs.GetString("LastFuelTime").Length > 1){
			_lastSavedTime = DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString("LastFuelTime")));
			DateTime currTime = DateTime.UtcNow;
			_diffTime = currTime.Subtract(_lastSavedTime);
			// Only whole periods count. Nothing is credited until energyRefillTime minutes have
			// passed since the stamp.
			if(_diffTime.TotalMinutes>=energyRefillTime){
				//give one free fuel
				if(fuelCount<MAX_FUEL_COUNT){
					fuelCount++;
					refilledEnergyCount++;
					ObscuredPrefs.SetInt ("RefilledEnergy", refilledEnergyCount);
					ObscuredPrefs.SetInt("TotalFuel", fuelCount);
					sessionCountAfterRefill = 0;
					ObscuredPrefs.SetInt("SessionCountAfterRefill", sessionCountAfterRefill);
					_lastSavedTime = _lastSavedTime.AddMinutes(energyRefillTime*1);
					// Reaching the cap stops the clock by writing "0". Below the cap, the advanced
					// stamp is saved for the next period.
					if(fuelCount<MAX_FUEL_COUNT){
						ObscuredPrefs.SetString("LastFuelTime", _lastSavedTime.ToBinary().ToString());
					}
					else{
						ObscuredPrefs.SetString("LastFuelTime", "0");
					}
				}
				else{
					// At or above the cap, the in-memory count is set to the cap without writing
					// TotalFuel, so the next call reloads the stored value. The clock is then
					// stopped.
					fuelCount = MAX_FUEL_COUNT;
					refilledEnergyCount++;
					sessionCountAfterRefill = 0;
					ObscuredPrefs.SetInt("SessionCountAfterRefill", sessionCountAfterRefill);
					ObscuredPrefs.SetInt ("RefilledEnergy", refilledEnergyCount);
					ObscuredPrefs.SetString("LastFuelTime", "0");
				}
			}
		}else if(ObscuredPrefs.GetString("LastFuelTime").Length == 0){
			// No timestamp has ever been stored, so initialEnergy is used without being saved.
			fuelCount = initialEnergy;
		}
	}

	/// <summary>
	/// Pause flag read through getApplicationPauseStatus. It is written by OnApplicationPause,
	/// setApplicationPauseStatus and facebookLogin.
	/// </summary>
	bool gamePaused = false;
	public bool getApplicationPauseStatus(){
		return gamePaused;
	}
	
	DateTime pauseTime;
	public void setApplicationPauseStatus(bool _status){
		gamePaused = _status;
	}
	
	/// <summary>
	/// Raised when the app goes to the background and cleared when it returns.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {		
		if(pauseStatus){
			gamePaused = true;
		}
		else{
			if(gamePaused){
				gamePaused = false;
			}
		}
	}

	void OnApplicationQuit(){
	}

	void updateFuelPanel(){
		checkFuelTimer();
	}

	private void storeFuelParametersOnExit(){
	}

	/// <summary>
	/// Returns the raw stored marker, which is a ToBinary string, "0" or empty, as checkFuelTimer
	/// describes.
	/// </summary>
	public string getFuelTime(){
		return ObscuredPrefs.GetString("LastFuelTime");
	}

	public int getFuelCount(){
		return fuelCount;
	}

	public int getMaxFuelCount(){
		return MAX_FUEL_COUNT;
	}

	public int getEnergyRefillTime(){
		return energyRefillTime;
	}

	public TimeSpan getDiffTime(){
		return _diffTime;
	}

	/// <summary>
	/// Copies the stored TotalFuel into Last_TotalFuel before overwriting it, so the previous saved
	/// count stays readable. There is no clamping: counts above MAX_FUEL_COUNT or below zero are
	/// stored as given.
	/// </summary>
	public void setFuelCount(int _count){
		ObscuredPrefs.SetInt ("Last_TotalFuel", ObscuredPrefs.GetInt("TotalFuel"));
		fuelCount = _count;
		ObscuredPrefs.SetInt("TotalFuel", fuelCount);
	}

	/// <summary>
	/// Same bookkeeping as setFuelCount, but adds to the count. Purchases and rewards can push it
	/// past the cap, which checkFuelTimer then treats as full.
	/// </summary>
	public void addFuelCount(int _count){
		ObscuredPrefs.SetInt ("Last_TotalFuel", ObscuredPrefs.GetInt("TotalFuel"));
		fuelCount += _count;
		ObscuredPrefs.SetInt("TotalFuel", fuelCount);
	}

	/// <summary>
	/// Subtracts, then saves through setFuelCount. Passing more than the current count stores a
	/// negative value.
	/// </summary>
	public void consumeFuel(int _count){
		fuelCount -= _count;
		setFuelCount(fuelCount);
	}

	public int getEnergyPerMatch(){
		return energyPerMatch;
	}

	/// <summary>
	/// Sets the layer of go and of every descendant, inactive ones included.
	/// GetComponentsInChildren&lt;Transform&gt;(true) also returns the root. A null go is ignored.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, int layerNumber)
	{
		if (go == null)
			return;
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = layerNumber;
		}
	}
	public void hideMenuModel(){
	}

	/// <summary>
	/// Needs menuModelObj to be set, normally by DownloadAndCache. The rotation is given as Euler
	/// angles in degrees.
	/// </summary>
	public void setMenuModePos(Vector3 _pos, Vector3 _rot){
		menuModelObj.transform.position = _pos;
		menuModelObj.transform.rotation = Quaternion.Euler(_rot);
	}

	public bool getAssetBundleLoaded(){
		return assetbundleLoaded;
	}
	
	/// <summary>
	/// Builds a jar:file URL to the assetbundle file inside the Android package, then starts
	/// DownloadAndCache. Completion is reported through getAssetBundleLoaded, not a callback.
	/// </summary>
	public void loadMenuModel(){
		AssetName = "opponent1";
		BundleURL = "jar:file://" + Application.dataPath + "!/assets/assetbundle";
		StartCoroutine (DownloadAndCache ());
	}
	
	/// <summary>
	/// Waits for Unity's cache, then loads the bundle from cache or from the URL under the version
	/// number. It instantiates the menu model asset at a fixed pose and scale, starts its idle
	/// animation at frame 0, keeps it across scene loads and moves it to layer 10. Unload(false)
	/// frees the bundle data but keeps the instantiated model. On a download error, the exception
	/// ends the coroutine before assetbundleLoaded is set.
	/// </summary>
	IEnumerator DownloadAndCache () {
		while (!Caching.ready) {
			yield return null;
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version)) {
			yield return www;
			
			if (www.error != null){
				throw new Exception("WWW download had an error:" + www.error);
			}

			AssetBundle bundle = www.assetBundle;
			float modelScale = 1;
			AssetName = "salman_menu";
			menuModelObj = (GameObject)Instantiate(bundle.LoadAsset(AssetName));
			menuModelObj.name = "menuModel";
			menuModelObj.transform.position = new Vector3(-2.9f, -0.837f, 1.09f);
			menuModelObj.transform.rotation = Quaternion.Euler (new Vector3 (339f,180.04f,0f));
			menuModelObj.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
			menuModelObj.GetComponent<Animator>().Play("idle", -1, 0);
			DontDestroyOnLoad (menuModelObj);
			SetLayerRecursively(menuModelObj, 10);
						
			bundle.Unload(false);
			www.Dispose();
			
			assetbundleLoaded = true;
		}
	}

	/// <summary>
	/// Coins live only in the TOTALCOINS pref; there is no static copy to keep in step.
	/// </summary>
	public static int getTotalCoins(){
		return ObscuredPrefs.GetInt("TOTALCOINS");
	}

	/// <summary>
	/// Writes the total without touching Last_TOTALCOINS or raising any refresh flag.
	/// </summary>
	public static void setTotalCoinsForAchv(int _val){
		ObscuredPrefs.SetInt("TOTALCOINS", _val);
	}

	/// <summary>
	/// Saves the previous total into Last_TOTALCOINS, then asks for a UI refresh. It raises
	/// updateHUDinMenu when the settings menu is open in menuScene, and updateMenu in every other
	/// case.
	/// </summary>
	public static void setTotalCoins(int _val){
		ObscuredPrefs.SetInt("Last_TOTALCOINS", getTotalCoins());
		if(Application.loadedLevelName == "menuScene" && SettingsMenuOpen){
			updateHUDinMenu = true;
		}
		else{
			updateMenu = true;
		}
		ObscuredPrefs.SetInt("TOTALCOINS", _val);
	}

	/// <summary>
	/// Adds straight to TOTALCOINS, with no Last_ record, no refresh flag and no bounds check.
	/// deductFromTotalCoins works the same way with subtraction, so deducting more than the total
	/// leaves it negative.
	/// </summary>
	public void addToTotalCoins(int _val){
		ObscuredPrefs.SetInt("TOTALCOINS", ObscuredPrefs.GetInt ("TOTALCOINS") + _val);
	}
	
	public void deductFromTotalCoins(int _val){
		ObscuredPrefs.SetInt("TOTALCOINS",ObscuredPrefs.GetInt ("TOTALCOINS") - _val);
	}
	
	/// <summary>
	/// Linear search of the stored catalogue, bounded by the Products count. Returns -1 when
	/// nothing matches or when the catalogue is absent, because Products then reads 0.
	/// initEssentials stores androidSKUs[n] as ProductIDn, so this normally agrees with
	/// getIndexForProductID.
	/// </summary>
	public int getProductIndex(string product){
		for(int i=0;i<ObscuredPrefs.GetInt("Products");i++){
			if(ObscuredPrefs.GetString("ProductID"+i).Equals(product)){
				return i;
			}
		}
		return -1;
	}

	public int getIndexForProductID (string productID) {
		for (int i = 0; i < androidSKUs.Length; i++) {
			if (androidSKUs[i].Equals(productID)) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the stored currency code for the catalogue slot at the SKU's position, or null for
	/// an unknown SKU.
	/// </summary>
	public string GetCurrencyCodeForProductInProductList (string productId) {
		for(int j = 0; j < androidSKUs.Length; j++) {
			if (androidSKUs[j].Equals (productId)) {
				return ObscuredPrefs.GetString ("ProductCurrencyCode" + j);
			}
		}
		return null;
	}

	/// <summary>
	/// Set through SetnineStoreIAP. purchaseProduct and purchase9StoreSucceedEvent both call into
	/// it.
	/// </summary>
	IAP9Apps nineStoreIAP = null;
	/// <summary>
	/// Starts a purchase through nineStoreIAP only when the stored title of the first coin pack
	/// contains a space, meaning the catalogue holds a parsable title.
	/// </summary>
	public void purchaseProduct(int productID)
	{
		string tprocesssingProd = ObscuredPrefs.GetString ("ProductTitle" + getProductIndex("com.garvitra.sultancoins1"));
		int loadedindex = tprocesssingProd.IndexOf(' ');
		
		if(loadedindex != -1){
			nineStoreIAP.PurchaseProduct(productID);
		}
	}
	
	/// <summary>
	/// Google Play purchase callback. Coins or energy are credited only after the server accepts
	/// the receipt, inside the VerifyReceipt callback. The quantity is the number before the first
	/// space of the stored title, so "2000 Gold" gives 2000. The index picks coins (0 to 6) or
	/// energy (7 to 13) and the analytics key: index 1 sends coinpack2_2000, index 8 sends
	/// energypack_2_25 and index 13 sends SaleEnergyPack_1_350.
	/// </summary>
	private void purchaseSucceedEvent(GooglePurchase transaction){
		DebugUtility.Log("purchaseSuccessfulEvent: " + transaction);

		string currCode = GetCurrencyCodeForProductInProductList (transaction.productId);
		AutoSingletonManager<ServerInterface>.Instance.VerifyReceipt (transaction.originalJson, transaction.productId, currCode, transaction.signature, (ServerResponse response) => {
			if (response.m_status == eResponseStatus.Success) {
				Dictionary<string, object> dictn = new Dictionary<string, object>();
				// Analytics label for the current level, zero-padded to three digits, so level 7
				// becomes Level_007.
				string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");

				updateMenu = true;												
				int tproductqty = 0;
				
				int productindexID = getIndexForProductID (transaction.productId);
				string titleproduct = ObscuredPrefs.GetString ("ProductTitle" + getProductIndex(transaction.productId));
				
				int.TryParse(titleproduct.Substring(0, ObscuredPrefs.GetString ("ProductTitle" + getProductIndex(androidSKUs[productindexID])).IndexOf(' ')), out tproductqty);
				switch(productindexID){
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					addToTotalCoins(tproductqty);
					inappSuccessCoins = true;
					
					dictn.Clear();
					dictn.Add("coinpack"+(productindexID+1)+"_"+tproductqty, levelComplted);
					Apsalar.SendEvent(dictn, "GD - Coin - Sources");
					break;
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
					addFuelCount(tproductqty);
					inappSuccessStamina = true;

					dictn.Clear();
					if(productindexID == 13){
						dictn.Add("SaleEnergyPack_1_"+tproductqty, levelComplted);
					}
					else{
						dictn.Add("energypack_"+(productindexID-6)+"_"+tproductqty, levelComplted);
					}
					Apsalar.SendEvent(dictn, "GD - Energy - Sources");
					break;
				}

				// The time since install is computed from DateTime.Now.Ticks and the stored
				// install time, then reported with the purchase. The TrackIAP reply is ignored.
				long nsSinceInstall = DateTime.Now.Ticks - AutoSingletonManager<GameConfigManager>.Instance.GetAppInstallTime ();
				AutoSingletonManager<ServerInterface>.Instance.TrackIAP (nsSinceInstall, transaction.productId, ObscuredPrefs.GetInt ("lastunlockedlevel"), 0, (ServerResponse iTrackresponse) => {

				});

			}
			else{
				// A rejected receipt credits nothing and is only logged.
				DebugUtility.Log ("Crediting_Purchase For ID FAILED");
			}
			
		});
	}

	public void purchaseFailed(string inResponse, int data = 0){
		DebugUtility.Log ("Purchase failed" + inResponse);
	}
	
	/// <summary>
	/// Every handler attaches to a static event, so each subscription has a matching removal in
	/// OnDisable. A duplicate instance also subscribes here before Start destroys it, and its
	/// OnDisable removes those handlers during destruction.
	/// </summary>
	void OnEnable(){
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent += finishedSharingEvent;
		GPGManager.loadPlayerCompletedEvent += loadPlayerCompletedEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += loadCurrentPlayerLeaderboardScoreSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailedEvent;

		//FACEBOOK LISTENERS
		FacebookManager.sessionOpenedEvent += fbloginSucceededEvent;
		FacebookManager.loginFailedEvent += fbloginFailedEvent;
		FacebookManager.shareDialogSucceededEvent += fbshareDialogSucceeded;

		// IAP Listener
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceedEvent;

		TwitterManager.requestDidFinishEvent += requestDidFinishEvent;

	}
	

	void OnDisable(){
		// Remove all event handlers
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent -= finishedSharingEvent;
		GPGManager.loadPlayerCompletedEvent -= loadPlayerCompletedEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= loadCurrentPlayerLeaderboardScoreSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= loadCurrentPlayerLeaderboardScoreFailedEvent;

		FacebookManager.sessionOpenedEvent -= fbloginSucceededEvent;
		FacebookManager.loginFailedEvent -= fbloginFailedEvent;
		FacebookManager.shareDialogSucceededEvent -= fbshareDialogSucceeded;

		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceedEvent;

		TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
	}
	
	
	//GPGS EVENT DEFINITIONS START
	private void authenticationSucceededEvent( string param )
	{
		// Start of the leaderboard chain after Play Games sign-in. It marks the list as not
		// fetched and loads the avatar on Android, which arrives in profileImageLoadedAtPathEvent.
		// It then syncs user data and asks for the player's all-time score on the single
		// leaderboard used here.
		leaderBoardFetched = false;
		DebugUtility.Log("authenticationSucceededEvent: " + param);
		GPGPlayerInfo gpgplayer = PlayGameServices.getLocalPlayerInfo();
		if(Application.platform == RuntimePlatform.Android && gpgplayer.avatarUri != null)
			PlayGameServices.loadProfileImageForUri(gpgplayer.avatarUri);

		AutoSingletonManager<GameConfigManager>.Instance.SyncUserData ((object response) => {

		});

		PlayGameServices.loadCurrentPlayerLeaderboardScore("CgkIn-fEjPYfEAIQIQ", GPGLeaderboardTimeScope.AllTime, false);
	}

	private void authenticationFailedEvent(string error)
	{
		DebugUtility.Log("authenticationFailedEvent: " + error);
		// Only a cancelled sign-in is remembered, by storing ISGPGSCANCELLED as 1.
		if(error == "Canceled"){
			ObscuredPrefs.SetInt ("ISGPGSCANCELLED", 1);
		}
	}

	private void licenseCheckFailedEvent(){
	}

	/// <summary>
	/// Loads the image file that Play Games saved at path and turns it into player_profile_pic.
	/// </summary>
	private void profileImageLoadedAtPathEvent(string path){
		WWW www = new WWW(path);
		StartCoroutine(getProfileImage(www));
	}
	
	/// <summary>
	/// Polls the download every half second instead of yielding on it. tmpProfilePic is created
	/// once as a 2x2 texture and reused, and LoadImageIntoTexture resizes it to the image. A failed
	/// load leaves the old sprite in place.
	/// </summary>
	IEnumerator getProfileImage(WWW _www){
		while(!_www.isDone){
			yield return new WaitForSeconds(0.5f);
		}
		if(_www.error==null){
			if(tmpProfilePic == null){
				tmpProfilePic = new Texture2D(2, 2);
			}
			_www.LoadImageIntoTexture(tmpProfilePic);
			player_profile_pic = Sprite.Create(tmpProfilePic, new Rect(0, 0, tmpProfilePic.width, tmpProfilePic.height), new Vector2(0.5f, 0.5f));
		}
		_www.Dispose();
	}

	private void finishedSharingEvent(string errorOrNull){
	}

	private void loadPlayerCompletedEvent(GPGPlayerInfo playerInfo, string error){
	}

	private void userSignedOutEvent(){
	}

	private void reloadDataForKeyFailedEvent(string error){
	}

	private void reloadDataForKeySucceededEvent(string param){
	}

	private void unlockAchievementFailedEvent(string achievementId, string error){
	}

	private void unlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked){
	}

	private void incrementAchievementFailedEvent(string achievementId, string error){
	}

	private void incrementAchievementSucceededEvent(string achievementId, bool newlyUnlocked){
	}
	
	private void revealAchievementFailedEvent(string achievementId, string error){
	}

	private void revealAchievementSucceededEvent(string achievementId){
	}

	private void submitScoreFailedEvent(string leaderboardId, string error){
	}

	/// <summary>
	/// Restarts the chain after a score is submitted, so the cached list includes the new score.
	/// </summary>
	private void submitScoreSucceededEvent(string leaderboardId, Dictionary<string,object> scoreReport){
		PlayGameServices.loadCurrentPlayerLeaderboardScore("CgkIn-fEjPYfEAIQIQ", GPGLeaderboardTimeScope.AllTime, false);
	}

	private void loadScoresFailedEvent(string leaderboardId, string error){
	}

	/// <summary>
	/// End of the chain. It caches the list, builds the UI through mLeaderboard with the player's
	/// score from the previous step, and sets leaderBoardFetched.
	/// </summary>
	private void loadScoresSucceededEvent( List<GPGScore> scores ){
		mLeaderBoardPlayerList = scores;
		mLeaderboard.ConstructPlayerList(mMyLBSCore, mLeaderBoardPlayerList, PlayGameServices.getLocalPlayerInfo().playerId);
		leaderBoardFetched = true;
	}

	/// <summary>
	/// Second step of the chain. It keeps the player's own score, then requests the full all-time
	/// list for the same leaderboard.
	/// </summary>
	private void loadCurrentPlayerLeaderboardScoreSucceededEvent( GPGScore score ){
		mMyLBSCore = score;
		PlayGameServices.loadScoresForLeaderboard("CgkIn-fEjPYfEAIQIQ", GPGLeaderboardTimeScope.AllTime, false, false);
	}

	/// <summary>
	/// On failure, the same request is sent again straight away.
	/// </summary>
	private void loadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error){
		PlayGameServices.loadCurrentPlayerLeaderboardScore("CgkIn-fEjPYfEAIQIQ", GPGLeaderboardTimeScope.AllTime, false);
	}

	/// <summary>
	/// id indexes achievementIDs, which holds 32 entries, so valid ids are 0 to 31. The same holds
	/// for incrementAchievement.
	/// </summary>
	public void unlockAchievement (int id, bool showBanner) {
		PlayGameServices.unlockAchievement(achievementIDs[id], showBanner);
	}

	/// <summary>
	/// noofSteps is added to the progress of an incremental achievement.
	/// </summary>
	public void incrementAchievement (int id, int noofSteps) {
		PlayGameServices.incrementAchievement(achievementIDs[id], noofSteps);
	}


	/********************************FACEBOOK SDK ***********************************/
	private void fbloginSucceededEvent(){
		// Runs when a Facebook session opens. The first login on this install (no FirstFB key)
		// shows the success panel with fbscreen 6 and logs fblogin_50. The 50 coins themselves are
		// granted later by handleLoginSucessFacebookMenu. Later logins raise showStaminaPurchase
		// instead, unless the login came from settings or from the map's Facebook icon.
		DebugUtility.Log("Facebook login succeeded");
		fbloginSuccess = true;
		hideEverything();
		Facebook.instance.getMe((error, result) =>
	     	{
	         	if (error != null)
				{
					return;
				}
		        
				if (result == null)
				{
					return;
				}
				string idenID = result.id;
				if(!ObscuredPrefs.HasKey("FirstFB")){
					fbscreen = 6;
					showLoginSuccess();
					Dictionary<string, object> dictn = new Dictionary<string, object>();
					string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
					dictn.Add("fblogin_50", levelComplted);
					Apsalar.SendEvent(dictn, "GD - Coin - Sources");

					ObscuredPrefs.SetInt("FirstFB", 1);
				}
				else{
					if(!SettingsMenuOpen && !MapLoginFromfbIcon){
						showStaminaPurchaseLogin = false;
						showStaminaPurchase = true;
					}
				}
				// The MapLoginFromfbIcon value set by facebookLogin applies to this one login
				// only.
				MapLoginFromfbIcon = false;
				Facebook.instance.graphRequest ("me/friends", this.getInvitableFriends);
				ObscuredPrefs.SetString ("FB_ID", idenID);
				ObscuredPrefs.SetString ("FB_NAME", result.name);
				DebugUtility.Log("result.first_name "+result.name);
				// Resets the picture cursor that loadFriendImages walks.
				friendImage = 0;
				Facebook.instance.fetchProfileImageForUserId (idenID, playerProfile);
		         
	         });
	}

	public bool getFbLoginSuccess(){
		return fbloginSuccess;
	}

	/// <summary>
	/// Drops any pending stamina-after-login request, hides the Facebook panel and shows the
	/// stamina purchase offer instead.
	/// </summary>
	private void fbloginFailedEvent(P31Error error){	
		DebugUtility.Log("Facebook login failed"+error.message);
		if (showStaminaPurchaseLogin == true) {
			showStaminaPurchaseLogin = false;
		} 
		hideFBFeatures();
		showStaminaPurchase = true;
		fbloginSuccess = false;
	}
	/// <summary>
	/// Set to true by invitePlayers and to false by postFB. fbshareDialogSucceeded reads it to
	/// decide whether to show the invite success panel.
	/// </summary>
	private static bool shareDialog = false;
	/// <summary>
	/// Every successful dialog is logged as a share. Only an invite also refreshes the menu and
	/// shows the invite success panel. The flag is then cleared, so a later post is not taken for
	/// an invite.
	/// </summary>
	private void fbshareDialogSucceeded(string msg){
		DebugUtility.Log("Share succeeded:"+msg);
		DebugUtility.Log("@@@@@@@@@@@@@@@ Friends Invite Dialog POPUP : shareDialog "+shareDialog);
		if(shareDialog){
			shareDialog = false;
			updateMenu = true;
			showInviteSuccess();
		}

		Dictionary<string, object> dictn = new Dictionary<string, object>();
		string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
		dictn.Add("Shares", levelComplted);
		Apsalar.SendEvent(dictn, "VR - Facebook shares");
	}

	/// <summary>
	/// Twitter request callback. Any non-null result is counted as a share for analytics.
	/// </summary>
	private void requestDidFinishEvent(object result){
		if(result != null){
			Dictionary<string, object> dictn = new Dictionary<string, object>();
			string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
			dictn.Add("Shares", levelComplted);
			Apsalar.SendEvent(dictn, "VR - Twitter shares");
		}
	}

	/// <summary>
	/// A null picture keeps the current player_profile_pic. The icon refresh flag is raised either
	/// way.
	/// </summary>
	private void playerProfile(Texture2D profile_pic){
		if(profile_pic!=null){
			player_profile_pic = Sprite.Create(profile_pic, new Rect(0, 0, profile_pic.width, profile_pic.height), new Vector2(0.5f, 0.5f));
		}
		updateFBIcons = true;
	}

	/// <summary>
	/// Toggles the session. With no session it logs in with the user_friends permission. Otherwise
	/// it deletes FB_ID and FB_NAME and logs out; the keys must go with the session because several
	/// methods treat a present FB_ID as logged in.
	/// </summary>
	public void loginFacebook(){
		if (!FacebookCombo.isSessionValid()){
			fbloginSuccess = false;
			string[] readPermissions = new string[] { "user_friends"};
			FacebookCombo.loginWithReadPermissions( readPermissions);
		}
		else {
			ObscuredPrefs.DeleteKey("FB_ID");
			ObscuredPrefs.DeleteKey("FB_NAME");
			FacebookCombo.logout();
		}
	}

	/// <summary>
	/// Logs in only, never out. From panel state 7 it resets fbscreen and sets
	/// showStaminaPurchaseLogin. handleLoginSucessFacebookMenu can then reopen the stamina offer
	/// after login, and fbloginFailedEvent can drop it.
	/// </summary>
	public void loginFacebookMenu(){
		if (!FacebookCombo.isSessionValid()){
			fbloginSuccess = false;
			string[] readPermissions = new string[] { "user_friends"};
			FacebookCombo.loginWithReadPermissions( readPermissions);
			if (fbscreen == 7) {
				fbscreen = 0;
				showStaminaPurchaseLogin = true;
			}
		}
	}

	/// <summary>
	/// Grants the 50-coin first-login reward through setTotalCoins, which also records
	/// Last_TOTALCOINS and raises a refresh flag. In menuScene, a pending stamina-after-login
	/// request becomes showStaminaPurchase. In other scenes, the stamina offer is raised unless
	/// settings or the map icon started the login, and the gift notification shows the stored
	/// TotalGifts count in its child 10.
	/// </summary>
	public void handleLoginSucessFacebookMenu(){
		setTotalCoins (getTotalCoins () + 50);
		if (Application.loadedLevelName == "menuScene") {
			if (!SettingsMenuOpen && !MapLoginFromfbIcon) {
				if(showStaminaPurchaseLogin == true){
					showStaminaPurchaseLogin = false;
					showStaminaPurchase = true;
				}
			}
			hideLoginSuccess();
		} else {
			hideLoginSuccess();
			if (!SettingsMenuOpen && !MapLoginFromfbIcon) {
				showStaminaPurchase = true;
			}
			if(ObscuredPrefs.GetInt("TotalGifts") > 0){
				DebugUtility.Log("Total Gifts :"+ObscuredPrefs.GetInt("TotalGifts"));
				showFBMessagesNotification();
				fbMessagesNotificationObj.transform.GetChild (10).GetComponent<Text> ().text = ""+ObscuredPrefs.GetInt ("TotalGifts");
			}
		}
	}

	public void handleBackFromFacebookMenu(){
		if (Application.loadedLevelName == "menuScene") {
			updateMenu = true;
			hideLoginSuccess();
		} else {
			hideFBFeatures ();
			showFBMapLogin ();
		}
	}

	/// <summary>
	/// Invite reward: 50 coins, the friend_invite_50 analytics event, inappSuccessCoins raised and
	/// the invite success panel hidden.
	/// </summary>
	public void handleBackFromFacebookShareMenu(){
		setTotalCoins (getTotalCoins () + 50);
		Dictionary<string, object> dictn = new Dictionary<string, object>();
		string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
		dictn.Add("friend_invite_50", levelComplted);
		Apsalar.SendEvent(dictn, "GD - Coin - Sources");
		inappSuccessCoins = true;
		hideInviteSuccess();
		updateMenu = true;
	}

	/// <summary>
	/// Toggles the tick (child 6) on ask-friend row ctr. Unticking any row also clears the
	/// select-all tick (child 5 of fbAskFriendsObj). Afterwards child 8 is switched on if any row
	/// is ticked; nothing here switches it off. The loop bound askFriendIndex is the row count
	/// saved by showAskFriends.
	/// </summary>
	private void tickClicked(int ctr){
		DebugUtility.Log("Tick Clicked::"+ctr);
		if(friendsObj[ctr].transform.GetChild(6).gameObject.activeSelf){
			friendsObj[ctr].transform.GetChild(6).gameObject.SetActive(false);
			fbAskFriendsObj.transform.GetChild(5).gameObject.SetActive(false);
		}
		else{
			friendsObj[ctr].transform.GetChild(6).gameObject.SetActive(true);
		}

		for(int i=0;i<ObscuredPrefs.GetInt("askFriendIndex");i++){
			if(friendsObj[i].transform.GetChild(6).gameObject.activeSelf){
					fbAskFriendsObj.transform.GetChild(8).gameObject.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Select-all toggle. When child 5 is on, every row is unticked and child 5 cleared; otherwise
	/// every row is ticked and child 5 set. Child 8 is then switched on if any row ended up ticked.
	/// </summary>
	public void tickAll (){
		if(fbAskFriendsObj.transform.GetChild(5).gameObject.activeSelf){
			for(int i=0;i<ObscuredPrefs.GetInt("askFriendIndex");i++){
				friendsObj[i].transform.GetChild(6).gameObject.SetActive(false);
			}
			fbAskFriendsObj.transform.GetChild(5).gameObject.SetActive(false);
		}
		else{
			for(int i=0;i<ObscuredPrefs.GetInt("askFriendIndex");i++){
				friendsObj[i].transform.GetChild(6).gameObject.SetActive(true);
			}
			fbAskFriendsObj.transform.GetChild(5).gameObject.SetActive(true);
		}
		for(int i=0;i<ObscuredPrefs.GetInt("askFriendIndex");i++){
			if(friendsObj[i].transform.GetChild(6).gameObject.activeSelf){
				fbAskFriendsObj.transform.GetChild(8).gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sends one energy request per ticked row, with item_state 0, count 1 and type 0.
	/// askFriendIDs[i] is the ID for row i, and the name is found through that ID's position in
	/// friendIDs. On server success, an LR&lt;id&gt; key stores the current UTC time for each
	/// friend, which keeps them out of showAskFriends for a day. The panel closes at once through
	/// handleBackFromInvitePlayers, without waiting for the reply.
	/// </summary>
	public void sendStamina(){
		List<object> friendsItemInfoList = new List<object>();

		for(int i=0;i<ObscuredPrefs.GetInt("askFriendIndex");i++){
			if(friendsObj[i].transform.GetChild(6).gameObject.activeSelf){
				var param = new Dictionary<string, object>();
				param.Add ("id", askFriendIDs[i]);
				param.Add ("item_state", 0);
				param.Add ("count", 1);
				param.Add ("type", 0);
				param.Add ("name", friendNames[friendIDs.IndexOf(askFriendIDs[i])]);
				friendsItemInfoList.Add(param);
			}
		}
		if(friendsItemInfoList.Count > 0){
			AutoSingletonManager<ServerInterface>.Instance.RequestSocialItems(ObscuredPrefs.GetString("FB_NAME"), ObscuredPrefs.GetString("FB_ID"), friendsItemInfoList, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					foreach (Dictionary<string,object> param in friendsItemInfoList) {
						if (param.ContainsKey ("id")) {
							DebugUtility.Log ("Friend ID Set to Sent:" + param ["id"]);
							// Stored as a culture-formatted string; showAskFriends reads it back
							// with DateTime.TryParse.
							ObscuredPrefs.SetString ("LR" + param ["id"], DateTime.UtcNow.ToString ());
						}
					}
					AutoSingletonManager<SocialItemManager>.Instance.UpdateStaminaFriendsList (friendsItemInfoList);
					DebugUtility.Log ("Item Request Sent to Friend");

					Dictionary<string, object> dictn = new Dictionary<string, object> ();
					string levelComplted = "Level_" + ObscuredPrefs.GetInt ("currlevel").ToString ("D3");
					dictn.Add ("Levels", levelComplted);
					Apsalar.SendEvent (dictn, "VR - Energy Help - Request Sent");
				}
			}, true);
		}
		handleBackFromInvitePlayers();
	}
	
	/// <summary>
	/// Marks the next share callback as an invite before opening the app invite dialog.
	/// </summary>
	public void invitePlayers(){
		shareDialog = true;
		DebugUtility.Log("@@@@@@@@@@@@@@@ Friends Invite Dialog POPUP : shareDialog "+shareDialog);
		FacebookCombo.showAppInviteDialog("https://fb.me/YOUR_APP_LINK_ID", "http://www.fightgame.example/images/hero_1024.jpg");
	}

	/// <summary>
	/// Closes both friend panels and raises showStaminaPurchase. It also raises updateMenu in
	/// menuScene, or updateMap elsewhere.
	/// </summary>
	public void handleBackFromInvitePlayers(){
		hideInviteFriends ();
		hideAskFriends ();
		if (Application.loadedLevelName == "menuScene") {
			updateMenu = true;
			showStaminaPurchase = true;
		} else {
			DebugUtility.Log("Back from Invite Players");
			updateMap = true;
			showStaminaPurchase = true;
		}
	}

	/// <summary>
	/// Without a session this only starts login and returns, so posting needs a second call after
	/// login. The post names the level before currlevel: with currlevel 5 it reads Level 4
	/// Complete!.
	/// </summary>
	public static void postFB(){
		if (!FacebookCombo.isSessionValid()){
			string[] readPermissions = new string[] { "user_friends"};
			FacebookCombo.loginWithReadPermissions( readPermissions);
			return;
		}

		int contestEntryID = 0;
		List<object> permissions = FacebookCombo.getSessionPermissions();
		int tstory_id;
		tstory_id = ObscuredPrefs.GetInt("currlevel")-1;

		Dictionary<string,object> parameters = new Dictionary<string,object>{
			{ "contentURL", "https://fb.me/YOUR_APP_LINK_ID" },
			{ "imageURL", "http://www.fightgame.example/images/hero_1024.jpg" },
			{ "title", "Sultan: The Game" },
			{ "description", "Level "+(tstory_id)+" Complete! On my way to MMA stardom in Sultan: The Game."}
		};
		shareDialog = false;
		FacebookCombo.showFacebookShareDialog( parameters );
	}

	/// <summary>
	/// Posts at once when logged in. Otherwise it opens the login dialog and checks once more after
	/// two seconds; if login has not finished by then, nothing is posted.
	/// </summary>
	public static void tweetTwitter(){

		DebugUtility.Log("tweetTwitter 1");
		int tstory_id;
		tstory_id = ObscuredPrefs.GetInt("currlevel") - 1;

		if(TwitterCombo.isLoggedIn()){
			TwitterCombo.postStatusUpdate ("Level "+(tstory_id)+" Complete! On my way to MMA stardom in @yourgamehandle https://goo.gl/YOUR_SHORT_LINK #BeingSultan #SULTAN");
			DebugUtility.Log("tweetTwitter 2");
		}
		else{
			TwitterCombo.showLoginDialog ();
			// The retry runs once after 2 seconds. tstory_id is captured, so the text names the
			// same level even if currlevel changes in the meantime.
			LeanTween.delayedCall (2f, () => {
				if(TwitterCombo.isLoggedIn()){
					TwitterCombo.postStatusUpdate ("Level "+(tstory_id)+" Complete! On my way to MMA stardom in @yourgamehandle https://goo.gl/YOUR_SHORT_LINK #BeingSultan #SULTAN");
					DebugUtility.Log("tweetTwitter 2");
				}
			});
		}
	}

	public bool isShowingGPGSLeaderBoard = false;
	public ParticleSystem loginSuccesPS;
	public void loginGPGS(){
	}

	public static bool showFBStatus(){
		return FacebookCombo.isSessionValid();
	}

	public static bool showGPGSStatus(){
		return PlayGameServices.isSignedIn();
	}

	public void showAchievements(){
	}

	/// <summary>
	/// leaderBoardFetched is cleared on Play Games sign-in and set once loadScoresSucceededEvent
	/// has built the list.
	/// </summary>
	public static bool doShowLeaderBoard;
	public static bool leaderBoardFetched;
	/// <summary>
	/// Builds the Facebook friends high-score list for the current level. Reading FB_ID with the
	/// default "EmptyString" is how these methods tell a logged-in player from one who is not. The
	/// server reply is sorted highest first, then the player's own saved score is merged in as a ME
	/// row.
	/// </summary>
	public void getLeaderBoard(){
		if(!ObscuredPrefs.GetString("FB_ID", "EmptyString").Equals("EmptyString")){
			DebugUtility.Log("Trying to get Leaderboard for :"+ObscuredPrefs.GetString("FB_ID")+":: at level ::"+ObscuredPrefs.GetInt("currlevel")+"::");
			AutoSingletonManager<ServerInterface>.Instance.GetLeaderBoard (ObscuredPrefs.GetString("FB_ID"), ObscuredPrefs.GetInt("currlevel")
				,friendIDs, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log ("Response from GetLeaderboard:"+response.m_data);
					lbdata = Json.decodeObject<LeaderboardData> (response.m_data);
					DebugUtility.Log ("Post handling response.m_data");
					lbscores = lbdata.scores;
					lbscores.Sort (new sort ());
					DebugUtility.Log ("Leaderboard count::" + lbscores.Count);
					// No friend scores. It shows the single-player panel (child 3) with the
					// player's own score instead of the list.
					if(lbscores.Count==0){
						DebugUtility.Log ("Got Highscores as none");
						fbHighScoresObj.transform.GetChild (2).gameObject.SetActive (false);
						fbHighScoresObj.transform.GetChild (3).gameObject.SetActive (true);
						fbHighScoresObj.transform.GetChild (4).gameObject.SetActive (false);
						highScorePlayerPanel.transform.GetChild (2).transform.GetChild (1).GetComponent<Image> ().sprite = player_profile_pic;
						highScorePlayerPanel.transform.GetChild (2).transform.GetChild (3).GetComponent <Text> ().text = "ME";
						highScorePlayerPanel.transform.GetChild (2).transform.GetChild (4).GetComponent <Text> ().text = "" + ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0);
					}
					else{
						DebugUtility.Log ("Got Highscores "+lbscores.Count);
						fbHighScoresObj.transform.GetChild (2).gameObject.SetActive (false);
						fbHighScoresObj.transform.GetChild (3).gameObject.SetActive (false);
						fbHighScoresObj.transform.GetChild (4).gameObject.SetActive (true);
						// Old rows are destroyed and detached. Destroy only takes effect at the
						// end of the frame, so DetachChildren is what empties the panel before new
						// rows are added.
						for(int i=0;i<highScoreFriendsPanel.transform.childCount;i++){
							highScoreFriendsPanel.transform.GetChild(i).gameObject.SetActive(false);
							Destroy(highScoreFriendsPanel.transform.GetChild(i).gameObject);
						}
						highScoreFriendsPanel.transform.DetachChildren();
						
						// Adds one slot for the player only when their saved score for the level
						// is above 0. With a score of 0 the player row never appears, because the
						// insertion test needs a strictly higher score or an exhausted friend
						// list, and the loop stops as the friends run out.
						int tsizeList = lbscores.Count; 
						if(ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0) > 0){
							tsizeList = lbscores.Count + 1;	
						}
						
						highScoreItems = new GameObject[tsizeList];
						
						int ctr = 1;
						playerScored = false;
						int zeroFriendScoreCount = 0;
						int arrayPos = 0;
						for(int j=0;j<tsizeList;j++){
							// Merge step: the player row is inserted once, before the first friend
							// with a lower score or after all friends. Example with friends 90,
							// 40, 0 and a player score of 60: 90 is rank 1, ME rank 2 and 40 rank
							// 3. The friend with 0 is skipped and that slot stays null. In a tie,
							// the friend is placed first.
							if((arrayPos==lbscores.Count || ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0) > lbscores[arrayPos].score) && playerScored==false){
								DebugUtility.Log ("Got Highscores inserting player score "+lbscores.Count);
								playerScored = true;
								highScoreItems[j] = Instantiate(highScoreItem) as GameObject;
								highScoreItems[j].transform.GetChild(0).GetComponent<Text>().text = (""+ctr);
								highScoreItems[j].transform.GetChild(1).GetComponent<Image>().sprite = player_profile_pic;
								highScoreItems[j].transform.GetChild(3).GetComponent<Text>().text = "ME";
								highScoreItems[j].transform.GetChild(4).GetComponent<Text>().text = ""+ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0);
								highScoreItems[j].transform.SetParent(highScoreFriendsPanel.transform);
								highScoreItems[j].transform.localScale = new Vector3(1f,1f,1f);
								ctr++;
							}
							else{
								// Friends with a zero score get no row and no rank, but arrayPos
								// still moves past them.
								if(lbscores[arrayPos].score>0){
									DebugUtility.Log ("Got Highscores inserting non zero friend score "+arrayPos);
									highScoreItems[j] = Instantiate(highScoreItem) as GameObject;
									highScoreItems[j].transform.GetChild(0).GetComponent<Text>().text = (""+ctr);
									if(friendIDs.IndexOf(lbscores[arrayPos].fid)!=-1){
										highScoreItems[j].transform.GetChild(1).GetComponent<Image>().sprite = friendProfilePics[friendIDs.IndexOf(lbscores[arrayPos].fid)];
									}
									else{
										highScoreItems[j].transform.GetChild(1).GetComponent<Image>().sprite = defaultProfilePic;
									}
									// Names longer than 13 characters are cut to their first 10
									// characters plus an ellipsis.
									if(lbscores[arrayPos].name.Length > 13){
										highScoreItems[j].transform.GetChild(3).GetComponent<Text>().text = lbscores[arrayPos].name.Substring(0,10)+"...";
									}
									else{
										highScoreItems[j].transform.GetChild(3).GetComponent<Text>().text = lbscores[arrayPos].name;
									}
									highScoreItems[j].transform.GetChild(4).GetComponent<Text>().text = ""+lbscores[arrayPos].score;
									highScoreItems[j].transform.SetParent(highScoreFriendsPanel.transform);
									highScoreItems[j].transform.localScale = new Vector3(1f,1f,1f);
									ctr++;
								}
								else{
									zeroFriendScoreCount++;
								}
								arrayPos = arrayPos + 1;
							}
						}
					}
				}
			}, true);
		}
		else
		{
			// Not logged in, so the list holds only the player's row at rank 1.
			DebugUtility.Log ("No Highscores No facebook id ");
			fbHighScoresObj.transform.GetChild (2).gameObject.SetActive (false);
			fbHighScoresObj.transform.GetChild (3).gameObject.SetActive (true);
			fbHighScoresObj.transform.GetChild (4).gameObject.SetActive (false);
			for(int i=0;i<highScoreFriendsPanel.transform.childCount;i++){
				highScoreFriendsPanel.transform.GetChild(i).gameObject.SetActive(false);
				Destroy(highScoreFriendsPanel.transform.GetChild(i).gameObject);
			}
			highScoreFriendsPanel.transform.DetachChildren();
			
			highScoreItems = new GameObject[1];
			highScoreItems[0] = Instantiate(highScoreItem) as GameObject;
			highScoreItems[0].transform.GetChild(0).GetComponent<Text>().text = "1";
			highScoreItems[0].transform.GetChild(1).GetComponent<Image>().sprite = player_profile_pic;
			highScoreItems[0].transform.GetChild(3).GetComponent<Text>().text = "ME";
			highScoreItems[0].transform.GetChild(4).GetComponent<Text>().text = ""+ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0);

			highScoreItems[0].transform.SetParent(highScoreFriendsPanel.transform);
			highScoreItems[0].transform.localScale = new Vector3(1f,1f,1f);
		}
	}

	/// <summary>
	/// Uploads the saved scores for levels 0 up to lastunlockedlevel minus one as level_&lt;i&gt;
	/// keys, with missing scores sent as 0, along with the friend IDs. The reply is only logged.
	/// </summary>
	public void setLeaderBoard(){
		if(!ObscuredPrefs.GetString("FB_ID", "EmptyString").Equals("EmptyString")){
			DebugUtility.Log("Posting Scores on Leaderboard");
			levelScores = new Dictionary<string, object> ();
			for(int i=0;i<ObscuredPrefs.GetInt ("lastunlockedlevel");i++){
				levelScores.Add("level_"+i, ObscuredPrefs.GetInt ("Level"+i+"Score", 0));
			}
			AutoSingletonManager<ServerInterface>.Instance.SetLeaderboard (ObscuredPrefs.GetString("FB_NAME"), ObscuredPrefs.GetString("FB_ID"), friendIDs, levelScores, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log ("Leaderboard have been Set.");
				}
			});
		}
	}

	/// <summary>
	/// Asks the server for friends' levels and stores them 1-based as FriendID&lt;n&gt; and
	/// FriendLevel&lt;n&gt;, with TotalFriends set to the count. Keys left over from an earlier,
	/// longer list remain but fall outside TotalFriends. createFBIcons is set to 1 when there is at
	/// least one friend.
	/// </summary>
	public void getFriendLevels(){
		if(!ObscuredPrefs.GetString("FB_ID", "EmptyString").Equals("EmptyString")){
			AutoSingletonManager<ServerInterface>.Instance.GetFriendsLevelInfo (ObscuredPrefs.GetString("FB_ID"), friendIDs, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log ("getFriendLevels Success Response");
					Utils.logObject (response.m_data);
					int i = 0;
					var responseDict = response.m_data as Dictionary<string,object> ;
					var dictionaryRecord = responseDict ["friends"] as Dictionary<string,object> ;
					DebugUtility.Log ("getFriendLevels Success Response Data");
					foreach (var kv in dictionaryRecord) {
						i++;
						DebugUtility.Log("FriendID : "+i+" : "+kv.Key);
						ObscuredPrefs.SetString("FriendID"+i, kv.Key);
						DebugUtility.Log("FriendLevel : "+i+" : "+kv.Value.ToString());
						ObscuredPrefs.SetString("FriendLevel"+i, kv.Value.ToString());
					}
					ObscuredPrefs.SetInt("TotalFriends", i);
					if (i > 0) {
						createFBIcons = 1;
					}
					DebugUtility.Log("TotalFriends : "+i);
				}
			}, true);
		}
	}

	/// <summary>
	/// Requests energy from the friend at friendIndex in friendIDs and friendNames. It uses the
	/// same item fields as sendStamina but writes no LR record.
	/// </summary>
	public void requestGift(int friendIndex){
		if(!ObscuredPrefs.GetString("FB_ID", "EmptyString").Equals("EmptyString")){
			List<object> friendsItemInfoList = new List<object>();
			var param = new Dictionary<string, object>();
			param.Add ("id", friendIDs[friendIndex]);
			param.Add ("item_state", 0);
			param.Add ("count", 1);
			param.Add ("type", 0);
			param.Add ("name", friendNames[friendIndex]);
			friendsItemInfoList.Add(param);

			AutoSingletonManager<ServerInterface>.Instance.RequestSocialItems(ObscuredPrefs.GetString("FB_NAME"), ObscuredPrefs.GetString("FB_ID"), friendsItemInfoList, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log ("Item Request Sent to Friend");
				}
			}, true);
		}
	}
	
	/// <summary>
	/// Rebuilds the gift panel from the server's social items, running three filters in order.
	/// Items in state 2 are dropped. Items the player sent (from.fid equals FB_ID) are dropped
	/// unless in state 1. Items whose id is FB_ID and in state 1 are dropped. What remains is
	/// shown: state 0 as a HELP request from the sender, state 1 as YOU GOT A GIFT naming
	/// item.name. giftMsgs and gfItems stay index-aligned for acceptGifts, and TotalGifts ends
	/// equal to their length.
	/// </summary>
	public void getGifts(){
		if(!ObscuredPrefs.GetString("FB_ID", "EmptyString").Equals("EmptyString")){
			string tmpplayerid = String.Empty, tmpplayername = String.Empty;
			int ctr = 0;
			string gifttype = String.Empty;
			AutoSingletonManager<ServerInterface>.Instance.GetMySocialItems (ObscuredPrefs.GetString("FB_ID"), (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log ("Success Response received.");
					Utils.logObject (response.m_data);
					gfData = Json.decodeObject<GiftData> (response.m_data);
					gfItems = gfData.items;
					if(gfItems.Count > 0){
						DebugUtility.Log ("All Gifts Retrieved:"+gfItems.Count);
						for(int i=0;i<giftPanel.transform.childCount;i++){
							giftPanel.transform.GetChild(i).gameObject.SetActive(false);
							Destroy(giftPanel.transform.GetChild(i).gameObject);
						}
						giftPanel.transform.DetachChildren();
						
						//Removing Item that has been already handled
						List <GiftItems> tempItem = new List <GiftItems> ();
						for(int i=0;i<gfItems.Count;i++){
							if(gfItems[i].item_state == 2){
								tempItem.Add(gfItems[i]);
							}
						}
						for(int i=0;i<tempItem.Count;i++){
							gfItems.Remove(tempItem[i]);
						}
						tempItem.Clear();
						
						for(int i=0;i<gfItems.Count;i++){
							if(gfItems[i].from.fid == ObscuredPrefs.GetString("FB_ID") && gfItems[i].item_state != 1){
								tempItem.Add(gfItems[i]);
							}
						}
						for(int i=0;i<tempItem.Count;i++){
							gfItems.Remove(tempItem[i]);
						}
						tempItem.Clear();
						
						for(int i=0;i<gfItems.Count;i++){
							if(gfItems[i].id == ObscuredPrefs.GetString("FB_ID") && gfItems[i].item_state == 1){
								tempItem.Add(gfItems[i]);
							}
						}
						for(int i=0;i<tempItem.Count;i++){
							gfItems.Remove(tempItem[i]);
						}
						tempItem.Clear();
						DebugUtility.Log("Count after removing itemstate 2:"+gfItems.Count);
						
						giftMsgs = new GameObject[gfItems.Count];
						
						int ppos = 0;
						for(int j=0;j<gfItems.Count;j++){
							GiftItems tempItems = gfItems[j];
							string obj_id = tempItems.obj_id;
							tmpplayerid = tempItems.from.fid;
							GameObject currMsg = null;
							int currItemState = tempItems.item_state;
							giftMsgs[ppos] = currMsg = Instantiate(giftObj) as GameObject;
							tmpplayername = tempItems.from.name;
							tmpplayerid = tempItems.from.fid;
							DebugUtility.Log("Id"+ppos+"::"+obj_id+"::"+tmpplayerid+"::"+tmpplayername+"::"+currItemState);
							if(currItemState == 0){
								// Sender names longer than 13 characters are cut to 10 and
								// upper-cased.
								if(tempItems.from.name.Length > 13){
									giftMsgs[ppos].transform.GetChild(1).GetComponent<Text>().text = "HELP "+tempItems.from.name.ToUpper().Substring(0, 10)+"....";
								}
								else{
									giftMsgs[ppos].transform.GetChild(1).GetComponent<Text>().text = "HELP "+tempItems.from.name.ToUpper()+".";
								}
								giftMsgs[ppos].transform.GetChild(2).GetComponent<Text>().text = tempItems.from.name.ToUpper()+" NEEDS ENERGY TO PLAY.";
							}
							else if(currItemState == 1 && tempItems.id != ObscuredPrefs.GetString("FB_ID")){
								// For a received gift, the picture is looked up by item.id, not by
								// the sender.
								tmpplayerid = tempItems.id;
								giftMsgs[ppos].transform.GetChild(1).GetComponent<Text>().text = "YOU GOT A GIFT.";
								if(tempItems.name.Length > 13){
									giftMsgs[ppos].transform.GetChild(2).GetComponent<Text>().text = tempItems.name.ToUpper().Substring(0,10)+".... SENT YOU ENERGY.";
								}
								else{
									giftMsgs[ppos].transform.GetChild(2).GetComponent<Text>().text = tempItems.name.ToUpper()+" SENT YOU ENERGY.";
								}
							}
							giftMsgs[ppos].transform.GetChild(4).gameObject.SetActive(false);
							// The click handler looks up the row's current position with
							// Array.IndexOf at click time. It stays correct after acceptGifts
							// shifts the array.
							giftMsgs[ppos].transform.GetChild (5).GetComponent<Button> ().onClick.AddListener (()=> {
								giftTickClicked(Array.IndexOf(giftMsgs, currMsg));
							});
							// Pictures are found through the ID's position in friendIDs. An
							// unknown ID gets defaultProfilePic.
							if(friendIDs.IndexOf(tmpplayerid)!=-1){
								giftMsgs[ppos].transform.GetChild(6).GetComponent<Image>().sprite = friendProfilePics[friendIDs.IndexOf(tmpplayerid)];
							}
							else{
								giftMsgs[ppos].transform.GetChild(6).GetComponent<Image>().sprite = defaultProfilePic;
							}
							giftMsgs[ppos].transform.SetParent(giftPanel.transform);
							giftMsgs[ppos].transform.localScale = new Vector3(1f,1f,1f);
							ppos++;
							ObscuredPrefs.SetInt("TotalGifts", ppos);
						}
						DebugUtility.Log("After processing Gifts Remaining:"+ObscuredPrefs.GetInt("TotalGifts"));
					}
					else{
						ObscuredPrefs.SetInt("TotalGifts", 0);
					}
					updateFBIcons = true;
				}
			}, true);
		}
	}

	/// <summary>
	/// Toggles the tick (child 4) on gift row ctr, and unticking also clears the select-all tick
	/// (child 5). Child 8 of fbMessagesObj is on when at least one row is ticked and off when none
	/// are. With three rows and only row 1 ticked, checkctr reaches 2, not 3, so child 8 stays on.
	/// </summary>
	public void giftTickClicked (int ctr){
		if(giftMsgs[ctr].transform.GetChild (4).gameObject.activeSelf){
			fbMessagesObj.transform.GetChild(5).gameObject.SetActive(false);
			giftMsgs [ctr].transform.GetChild (4).gameObject.SetActive (false);
		}
		else{
			giftMsgs [ctr].transform.GetChild (4).gameObject.SetActive (true);
		}
		int checkctr = 0;

		for(int i=0;i<ObscuredPrefs.GetInt("TotalGifts");i++){
			if(giftMsgs[i].transform.GetChild (4).gameObject.activeSelf){
				fbMessagesObj.transform.GetChild(8).gameObject.SetActive (true);
			}
			else{
				checkctr++;
			}
		}
		if(checkctr == ObscuredPrefs.GetInt("TotalGifts")){
			fbMessagesObj.transform.GetChild(8).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Select-all for gift rows, skipping null slots. When clearing, it also switches child 8 off;
	/// when setting, child 8 comes on through the final check.
	/// </summary>
	public void giftTickAll() {
		DebugUtility.Log ("Gift Tick All:" + ObscuredPrefs.GetInt ("TotalGifts"));
		if(fbMessagesObj.transform.GetChild(5).gameObject.activeSelf){
			for(int i=0;i<ObscuredPrefs.GetInt("TotalGifts");i++){
				if(giftMsgs[i]!=null){
				giftMsgs[i].transform.GetChild(4).gameObject.SetActive(false);
				}
			}
			fbMessagesObj.transform.GetChild(5).gameObject.SetActive(false);
			fbMessagesObj.transform.GetChild(8).gameObject.SetActive (false);
		}
		else{
			for(int i=0;i<ObscuredPrefs.GetInt("TotalGifts");i++){
				if(giftMsgs[i]!=null){
				giftMsgs[i].transform.GetChild(4).gameObject.SetActive(true);
				}
			}
			fbMessagesObj.transform.GetChild(5).gameObject.SetActive(true);
		}
		for(int i=0;i<ObscuredPrefs.GetInt("TotalGifts");i++){
			if(giftMsgs[i]!=null && giftMsgs[i].transform.GetChild (4).gameObject.activeSelf){
				fbMessagesObj.transform.GetChild(8).gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Acts on every ticked gift row, using the same index in gfItems. A state 0 request is
	/// answered by sending item_state 1 for its obj_id. A state 1 gift is acknowledged with flag 1.
	/// The ticked rows are removed locally straight away, without waiting for the server reply.
	/// </summary>
	public void acceptGifts(){
		int ctr = 0;
		DebugUtility.Log("Accepting Total Gifts:"+ObscuredPrefs.GetInt("TotalGifts"));
		List<object> notificationUpdateInfoList = new List<object>();
		int gotEnergyFromFriends = 0;
		int helpedEnergyToFriends = 0;
		for(int i=0;i<ObscuredPrefs.GetInt("TotalGifts");i++){
			if(giftMsgs[i].transform.GetChild (4).gameObject.activeSelf){
				if(gfItems[i].item_state == 0){
					var param = new Dictionary<string, object>();
					param.Add ("obj_id", gfItems [i].obj_id);
					param.Add ("item_state", 1);
					helpedEnergyToFriends++;
					notificationUpdateInfoList.Add(param);
				}
				else if(gfItems[i].item_state == 1){
					var param = new Dictionary<string, object>();
					param.Add ("obj_id", gfItems [i].obj_id);
					param.Add ("flag", 1);
					notificationUpdateInfoList.Add(param);
					gotEnergyFromFriends++;
				}
			}
		}
		if(notificationUpdateInfoList.Count > 0){
			Dictionary<string, object> dictn = new Dictionary<string, object>();
			string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");
			AutoSingletonManager<ServerInterface>.Instance.UpdateSocialItems (ObscuredPrefs.GetString("FB_ID"), notificationUpdateInfoList, (ServerResponse response) => {
				if (response.m_status == eResponseStatus.Success) {
					DebugUtility.Log("Gift approved.");
					if(gotEnergyFromFriends > 0){
						// Energy is credited only in the success callback, one point per
						// acknowledged gift.
						setFuelCount(getFuelCount() + gotEnergyFromFriends);
						dictn.Clear();
						dictn.Add("asked_friend_"+gotEnergyFromFriends, levelComplted);
						Apsalar.SendEvent(dictn, "GD - Energy - Sources");
					}
					if(helpedEnergyToFriends > 0){
						dictn.Clear();
						dictn.Add("Levels", levelComplted);
						Apsalar.SendEvent(dictn, "VR - Energy Help - Helped Others");
					}
				}
			}, true);
		}

		// Walks backwards, so removing row i does not shift rows not yet visited. Array.Copy
		// slides later rows down by one and RemoveAt does the same in gfItems, keeping the two
		// aligned. The last slot is left as a duplicate and trimmed by the Resize after the loop.
		// With rows a, b, c and b ticked, the array becomes a, c, c and then a, c.
		for(int i=ObscuredPrefs.GetInt("TotalGifts")-1;i>=0;i--){
			if(giftMsgs[i].transform.GetChild (4).gameObject.activeSelf){
				Destroy(giftMsgs[i]);
				Array.Copy(giftMsgs, i + 1, giftMsgs, i, giftMsgs.Length - i - 1);
				gfItems.RemoveAt(i);
				DebugUtility.Log("Removing Gift::"+gfItems.Count);
			}
		}
		Array.Resize(ref giftMsgs, gfItems.Count);

		// TotalGifts and the notification badge (child 10) follow the new count. With FB_ID
		// present, the notification returns only when gifts remain; otherwise the map login button
		// is shown.
		ObscuredPrefs.SetInt("TotalGifts", gfItems.Count);
		fbMessagesNotificationObj.transform.GetChild (10).GetComponent<Text> ().text = ""+ObscuredPrefs.GetInt ("TotalGifts");
		hideFBMessages();
		if(ObscuredPrefs.HasKey("FB_ID")){
			if(ObscuredPrefs.GetInt("TotalGifts") > 0){
				showFBMessagesNotification();
			}
		}
		else{
			showFBMapLogin();
		}
	}

	/// <summary>
	/// Entry point from the map's Facebook icon. MapLoginFromfbIcon suppresses the stamina offer
	/// after this login. Half a second later, gamePaused is set if mainScene is loaded. Without
	/// internet only inshownonetwork is raised; otherwise every panel is hidden and the features
	/// panel slides in.
	/// </summary>
	public void facebookLogin(){
		LeanTween.delayedCall (0.5f, () => {
			if(Application.loadedLevelName == "mainScene"){
				gamePaused = true;
			}
		});
		MapLoginFromfbIcon = true;
		bool internetpresent = false;
		if ((Application.internetReachability == NetworkReachability.NotReachable)) {
			internetpresent = false;
		} else {
			internetpresent = true;
		}
		if (!internetpresent) {
			inshownonetwork = true;
		} else {
			DebugUtility.Log ("Facebook Being Called");
			hideEverything ();
			showFBFeatures ();
		}
	}
	
	public void facebookLoginSettings(){
		fbscreen = 5;
		hideEverything();
		showFBFeatures ();
	}

	public void handleBackFromFacebookLoginSettings(){
		fbscreen = 0;
		hideEverything();
		hideFBFeatures ();
	}

	/// <summary>
	/// Panels are shown by tweening their local position to the origin over half a second, and
	/// hidden by moving them off screen, here to x 4825. fbscreen records which panel is open.
	/// </summary>
	public void showFBFeatures(){
		fbscreen = 4;
		LeanTween.moveLocal(fbFeaturesObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideFBFeatures(){
		fbscreen = 0;
		LeanTween.moveLocal(fbFeaturesObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}

	public void hideFBHighScores(){
		LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,-400,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	/// <summary>
	/// When logged in with friend scores loaded, the panel slides in only if at least one score is
	/// non-zero. With no scores loaded, it slides in only when the saved friendIndex is 0. When
	/// logged out, the single-player panel is filled with the player's score and always slides in.
	/// </summary>
	public void showFBHighScores(){
		if (ObscuredPrefs.HasKey ("FB_ID")) {
			if(lbscores != null && lbscores.Count>0){
					int zeroScoreCount=0;
					for(int i=0;i<lbscores.Count;i++){
						if(lbscores[i].score == 0){
							zeroScoreCount++;
						}
					}
					if(zeroScoreCount != lbscores.Count){
						LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
					}
					DebugUtility.Log("In fbhighscores 1");
			}
			else{
				if(ObscuredPrefs.GetInt ("friendIndex") == 0){
					DebugUtility.Log("In fbhighscores 2");
					LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
				}
			}
		} 
		else{
			DebugUtility.Log("In fbhighscores 3");
			if(ObscuredPrefs.GetInt("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0) > 0){
				DebugUtility.Log("In fbhighscores 4");
				DebugUtility.Log("in high scores if"+ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0));
				fbHighScoresObj.transform.GetChild (2).gameObject.SetActive (false);
				fbHighScoresObj.transform.GetChild (3).gameObject.SetActive (true);
				fbHighScoresObj.transform.GetChild (4).gameObject.SetActive (false);
						
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (1).GetComponent<Image> ().sprite = player_profile_pic;
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (3).GetComponent <Text> ().text = "ME";
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (4).GetComponent <Text> ().text = "" + ObscuredPrefs.GetInt ("Level"+ObscuredPrefs.GetInt("currlevel")+"Score", 0);
						
				LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
			}
			else{
				DebugUtility.Log("In fbhighscores 5");
				fbHighScoresObj.transform.GetChild (2).gameObject.SetActive (false);
				fbHighScoresObj.transform.GetChild (3).gameObject.SetActive (true);
				fbHighScoresObj.transform.GetChild (4).gameObject.SetActive (false);
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (1).GetComponent<Image> ().sprite = player_profile_pic;
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (3).GetComponent <Text> ().text = "ME";
				highScorePlayerPanel.transform.GetChild (2).transform.GetChild (4).GetComponent <Text> ().text = "" +ObscuredPrefs.GetInt("LEVEL"+ObscuredPrefs.GetInt("currlevel")+"Score");
				
				LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
			}
		}
	}
	
	public void hideFBMessages(){
		fbscreen = 0;
		LeanTween.moveLocal(fbMessagesObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	/// <summary>
	/// Resets both child 8 and the select-all tick (child 5), so giftTickAll takes its tick-all
	/// branch and the panel opens with every gift ticked.
	/// </summary>
	public void showFBMessages(){
		fbscreen = 3;
		fbMessagesObj.transform.GetChild(8).gameObject.SetActive(false);
		fbMessagesObj.transform.GetChild(5).gameObject.SetActive(false);
		giftTickAll();
		LeanTween.moveLocal(fbMessagesObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideFBMessagesNotification(){
		LeanTween.moveLocal(fbMessagesNotificationObj, new Vector3(-1000,0,0), 0.1f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void showFBMessagesNotification(){
		LeanTween.moveLocal(fbMessagesNotificationObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideFBMapLogin(){
		DebugUtility.Log ("hide FBMapLogin");
		LeanTween.moveLocal(fbMapLoginObj, new Vector3(-1000,0,0), 0.1f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void showFBMapLogin(){
		DebugUtility.Log ("here 1");
		LeanTween.moveLocal(fbMapLoginObj, new Vector3(10,0,0), 0.1f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void handleFBMessagesNotification(){
		DebugUtility.Log ("Inside handle FB Messages Notification");
		hideFBMessagesNotification();
		showFBMessages();
	}
	
	/// <summary>
	/// Refetches gifts and closes the messages panel. Outside menuScene it then shows either the
	/// gift notification or the map login button.
	/// </summary>
	public void handleBackFromFBMessages(){
		getGifts();
		hideFBMessages();
		if(Application.loadedLevelName != "menuScene"){
			if(ObscuredPrefs.HasKey("FB_ID")){
				if(ObscuredPrefs.GetInt("TotalGifts") > 0){
					showFBMessagesNotification();
				}
			}
			else{
				showFBMapLogin();
			}
		}
	}
	
	/// <summary>
	/// Raised when the login success panel is shown or hidden. Nothing here clears them.
	/// </summary>
	public static bool loginsuccesspopup = false;
	public static bool hideloginsuccesspopup = false;
	public void showLoginSuccess(){
		loginsuccesspopup = true;
		DebugUtility.Log ("showLoginSuccess");
		LeanTween.moveLocalX(fbSuccessObj, 0, 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideLoginSuccess(){
		hideloginsuccesspopup = true;
		DebugUtility.Log ("hideLoginSuccess");
		LeanTween.moveLocal(fbSuccessObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	/// <summary>
	/// Records which Facebook panel is open: 0 none, 1 invite friends, 2 ask friends, 3 messages, 4
	/// features, 6 first-login success. Values 5 and 7 belong to the settings and stamina paths and
	/// are read by hideFBFeaturesClose and loginFacebookMenu.
	/// </summary>
	public int fbscreen = 0;
	/// <summary>
	/// Lists only friends not asked within the last day, by comparing each LR&lt;id&gt; time with
	/// now. A friend with no LR key defaults to three days ago and qualifies; one asked 20 hours
	/// ago is at 0.83 days and is left out. The first pass counts eligible friends to size
	/// friendsObj and the second builds the rows. askFriendIndex is saved as the row count, and
	/// with nobody eligible the invite panel opens instead.
	/// </summary>
	public void showAskFriends(){
		fbscreen = 2;
		for(int i=0;i<friendContentPanel.transform.childCount;i++){
			Destroy(friendContentPanel.transform.GetChild(i).transform.gameObject);
		}
		
		friendContentPanel.transform.DetachChildren();
		DateTime currTime = DateTime.UtcNow;
		
		int friendctr = 0;
		// Only the first friendIndex friends are considered, the total saved while paging in
		// getInvitableFriends.
		for(int fcount=0;fcount<ObscuredPrefs.GetInt ("friendIndex");fcount++){
			string checkFriendID = "LR"+friendIDs[fcount];
			DateTime lastreq;
			// If the stored text cannot be parsed, lastreq stays DateTime.MinValue and the friend
			// counts as eligible.
			DateTime.TryParse (ObscuredPrefs.GetString(checkFriendID, (currTime.AddDays(-3)).ToString()),out lastreq);
			TimeSpan diffStatus = currTime.Subtract(lastreq);
			if(diffStatus.TotalDays >= 1){
				Debug.Log("Friend ID Set to Sent:"+friendIDs[fcount]);
				friendctr++;
			}
		}
		if(friendctr > 0){
			friendsObj = new GameObject[friendctr];
			askFriendIDs = new List<string>();
			int fcount=0;
			int arrCtr = 0;
			for(;fcount<ObscuredPrefs.GetInt ("friendIndex");fcount++){
				string checkFriendID = "LR"+friendIDs[fcount];
				DateTime lastreq;
				DateTime currTimeAgain = DateTime.UtcNow;
				DateTime.TryParse (ObscuredPrefs.GetString(checkFriendID, (currTimeAgain.AddDays(-3)).ToString()),out lastreq);
				TimeSpan diffStatus = currTime.Subtract(lastreq);
				if(diffStatus.TotalDays >= 1){
					Debug.Log("Checking Friend Ids:"+friendIDs[fcount]);
					askFriendIDs.Add(friendIDs[fcount]);
					friendsObj[arrCtr] = Instantiate(friendItem) as GameObject;
					if(friendNames.Count>fcount){
					friendsObj[arrCtr].transform.GetChild(1).GetComponent<Text>().text = friendNames[fcount];
					}else{
						friendsObj[arrCtr].transform.GetChild(1).GetComponent<Text>().text = "Friend";
					}
					if(friendProfilePics.Length>fcount){
					friendsObj[arrCtr].transform.GetChild(2).GetComponent<Image>().sprite = friendProfilePics[fcount];
					}else{
						friendsObj[arrCtr].transform.GetChild(2).GetComponent<Image>().sprite = defaultProfilePic;
					}
					// A per-row copy of the index. arrCtr is shared by every listener and would
					// hold its final value by the time a row is clicked.
					int index = arrCtr;

					friendsObj[arrCtr].transform.GetChild (4).GetComponent<Button> ().onClick.AddListener (() => {
						tickClicked (index);
					}); 
					friendsObj[arrCtr].transform.SetParent(friendContentPanel.transform);
					friendsObj[arrCtr].transform.localScale = new Vector3(1f,1f,1f);
					arrCtr++;
				}
			}
			ObscuredPrefs.SetInt ("askFriendIndex", friendctr);
			fbAskFriendsObj.transform.GetChild(8).gameObject.SetActive(false);
			Debug.Log("in here set active");
			tickAll();
			fbAskFriendsObj.transform.GetChild(5).gameObject.SetActive(true);
			
			LeanTween.moveLocal(fbAskFriendsObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		}
		else{
			showInviteFriends();
		}
	}
	
	public void hideAskFriends(){
		fbscreen = 0;
		LeanTween.moveLocal(fbAskFriendsObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	/// <summary>
	/// Slides every Facebook panel off screen at once, including the high-score panel down to y
	/// -400. It is called before showing another panel.
	/// </summary>
	public void hideEverything(){
		DebugUtility.Log ("@@@@@@@@@@@@@@@@ Hiding Everything");
		LeanTween.moveLocal(fbAskFriendsObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbSuccessObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbMapLoginObj, new Vector3(-1000,0,0), 0.1f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbMessagesNotificationObj, new Vector3(-1000,0,0), 0.1f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbMessagesObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbHighScoresObj, new Vector3(0,-400,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		LeanTween.moveLocal(fbFeaturesObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void showInviteFriends(){
		fbscreen = 1;
		LeanTween.moveLocal(fbInviteFriendsObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void hideInviteFriends(){
		fbscreen = 0;
		LeanTween.moveLocal(fbInviteFriendsObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void showInviteSuccess(){
		LeanTween.moveLocal(fbInviteSuccessObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}
	public void hideInviteSuccess(){
		LeanTween.moveLocal(fbInviteSuccessObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
	}

	/// <summary>
	/// Close button of the features panel. From state 7 it raises showStaminaPurchase. From state 4
	/// in mapScene it restores the gift notification or the map login button. Any other case
	/// requests a menu refresh and sets state 5, and the panel slides off in every case.
	/// </summary>
	public void hideFBFeaturesClose(){
		DebugUtility.Log ("FB Features close:" + fbscreen);
		if (fbscreen == 7) {
			showStaminaPurchase = true;
		} else if (fbscreen == 4) {
			if (Application.loadedLevelName == "mapScene") {
				hideFBFeatures ();
				if (ObscuredPrefs.HasKey ("FB_ID")) {
					if(ObscuredPrefs.GetInt("TotalGifts") > 0){
						showFBMessagesNotification();
					}
				} else {
					showFBMapLogin ();
				}
			} else {
				updateMenu = true;
				fbscreen = 5;
			}
		} else {
			updateMenu = true;
			fbscreen = 5;
		}
		LeanTween.moveLocal (fbFeaturesObj, new Vector3 (4825, 0, 0), 0.5f).setEase (LeanTweenType.easeInQuad);
	}

	/// <summary>
	/// Asks the config manager to update game config if needed, then starts ads. Called at the end
	/// of Start.
	/// </summary>
	private void Inititialize()
	{
		AutoSingletonManager<GameConfigUpdateManager>.Instance.UpdateGameConfigIfRequired ();
		AutoSingletonManager<AdManager>.Instance.Init ();
	}

	/// <summary>
	/// Must be called before purchaseProduct or purchase9StoreSucceedEvent, which both use this
	/// reference.
	/// </summary>
	public void SetnineStoreIAP(IAP9Apps inNineStoreIAP)
	{
		nineStoreIAP = inNineStoreIAP;
	}

	public void ShowLeaderBoard()
	{
		LeanTween.moveLocal(leaderboardObj, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		isShowingGPGSLeaderBoard = true;
	}

	/// <summary>
	/// Shows the panel and rebuilds it from the score and list cached by the leaderboard callbacks.
	/// </summary>
	public void DisplayLeaderboard()
	{
		ShowLeaderBoard ();
		mLeaderboard.ConstructPlayerList (mMyLBSCore, mLeaderBoardPlayerList, PlayGameServices.getLocalPlayerInfo().playerId);
	}

	public void HideGPGSLeaderboard()
	{
		LeanTween.moveLocal(leaderboardObj, new Vector3(4825,0,0), 0.5f).setEase(LeanTweenType.easeInQuad);
		isShowingGPGSLeaderBoard = false;
	}

	public void SignInToGPGS () {
	}

	/// <summary>
	/// Crediting path for nineStoreIAP purchases, and an unknown product (index -1) is ignored. The
	/// store's index selects the SKU. From there, the quantity, the coin or energy range and the
	/// analytics key work as in purchaseSucceedEvent, but with no server receipt check.
	/// </summary>
	public void purchase9StoreSucceedEvent(string inProductID)
	{
		int index = nineStoreIAP.Get9StoreIndexForProductID (inProductID);
		if (index == -1) {
			return;
		}
		Dictionary<string, object> dictn = new Dictionary<string, object>();
		string levelComplted = "Level_" + ObscuredPrefs.GetInt("currlevel").ToString("D3");

		int tproductqty = 0;
		Debug.Log ("Crediting_Purchase For ID SUCCESS " + index + " " + inProductID +" "+androidSKUs[index]);
		int.TryParse(ObscuredPrefs.GetString ("ProductTitle" + getProductIndex(androidSKUs[index])).Substring(0, ObscuredPrefs.GetString ("ProductTitle" + getProductIndex(androidSKUs[index])).IndexOf(' ')), out tproductqty);

		updateMenu = true;
		switch(index){
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			addToTotalCoins(tproductqty);
			inappSuccessCoins = true;
			
			dictn.Clear();
			dictn.Add("coinpack"+(index+1)+"_"+tproductqty, levelComplted);
			Apsalar.SendEvent(dictn, "GD - Coin - Sources");
			break;
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
			addFuelCount(tproductqty);
			inappSuccessStamina = true;
			
			dictn.Clear();
			if(index == 13){
				dictn.Add("SaleEnergyPack_1_"+tproductqty, levelComplted);
			}
			else{
				dictn.Add("energypack_"+(index-6)+"_"+tproductqty, levelComplted);
			}
			Apsalar.SendEvent(dictn, "GD - Energy - Sources");
			break;
		}

		long nsSinceInstall = DateTime.Now.Ticks - AutoSingletonManager<GameConfigManager>.Instance.GetAppInstallTime ();
		AutoSingletonManager<ServerInterface>.Instance.TrackIAP (nsSinceInstall, inProductID, ObscuredPrefs.GetInt ("lastunlockedlevel"), 0, (ServerResponse iTrackresponse) => {

		});
	}

	/// <summary>
	/// Shape of one me/friends page as decoded by Json.decodeObject. paging.next holds the link to
	/// the next page.
	/// </summary>
	public class FacebookInvitableFriendsResult : FacebookBaseDTO
	{
		public List<FacebookInvitableFriend> data = new List<FacebookInvitableFriend>();
		public FacebookResultsPaging paging;
	}

	public class FacebookInvitableFriend : FacebookBaseDTO
	{
		public string name;
		public string id;
	}
	
	#region For Leaderboard - Friends Scores

	private Dictionary<string,object> levelScores;
	public class ResponseResult
	{
		public int message_type { get; set; }
		public LeaderboardData message_data { get; set; }
	}
	private ResponseResult lbresult = new ResponseResult();

	/// <summary>
	/// Server reply for getLeaderBoard. Its scores list is sorted in place before use.
	/// </summary>
	public class LeaderboardData
	{
		public int status { get; set; }
		public List<LeaderboardScores> scores { get; set; }
	}

	/// <summary>
	/// Sorts highest score first by comparing B against A. For A = 30 and B = 50, 50.CompareTo(30)
	/// is positive, so A goes after B.
	/// </summary>
	private class sort: IComparer<LeaderboardScores> {
		public int Compare (LeaderboardScores _objA, LeaderboardScores _objB){
			int _intA = _objA.score;
			return _objB.score.CompareTo(_intA);
		}
	}

	/// <summary>
	/// getLeaderBoard matches fid against friendIDs to pick a picture.
	/// </summary>
	public class LeaderboardScores{
		public string fid { get; set; }
		public int score { get; set; }
		public string name { get; set; }
		public int rank { get; set; }
	}

	private LeaderboardData lbdata = new LeaderboardData();
	private List<LeaderboardScores> lbscores;
	
	#endregion

	#region For Gift Packs

	public class GiftData
	{
		public int status { get; set; }
		public List<GiftItems> items { get; set; }
	}

	/// <summary>
	/// item_state values used here: 0 is a request as sent by sendStamina, 1 is set by acceptGifts
	/// when answering, and getGifts drops 2. id and name are filled with the asked friend by
	/// sendStamina and requestGift, while from carries the sender's details.
	/// </summary>
	public class GiftItems{
		public string obj_id { get; set; }
		public string id { get; set; }
		public int item_state { get; set; }
		public int count { get; set; }
		public int type { get; set; }
		public GiftGiver from { get; set; }
		public string name { get; set; }
	}
	
	public class GiftGiver{
		public string uid { get; set; }
		public string fid { get; set; }
		public string name { get; set; }
	}

	private GiftData gfData = new GiftData();
	private List<GiftItems> gfItems;
	#endregion

	#region For FB Friends

	/// <summary>
	/// getInvitableFriends keeps friendIDs, friendNames and friendProfilePics index-aligned.
	/// askFriendIDs lines up with the friendsObj rows built by showAskFriends.
	/// </summary>
	public List<string> friendIDs, askFriendIDs, friendNames, friendProfileImages;
	public Sprite[] friendProfilePics;

	#endregion

	private bool playerScored = false;
	/// <summary>
	/// highScoreItems can hold null slots for zero-score friends skipped by getLeaderBoard.
	/// </summary>
	private GameObject[] highScoreItems, friendsObj;
	/// <summary>
	/// Cursor of the picture chain in loadFriendImages.
	/// </summary>
	private int friendImage;
	/// <summary>
	/// True only while nextFriends replays a later page.
	/// </summary>
	private bool friendsNextPage;

	private Dictionary<string,object> friendLevels;
	
	/// <summary>
	/// Gift rows, kept aligned with gfItems by getGifts and acceptGifts.
	/// </summary>
	private GameObject[] giftMsgs;
	
	private string objectid;
}
