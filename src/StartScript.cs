/*
 * Startup behaviour for the first scene. It saves the screen size in ObscuredPrefs and decides
 * whether the device is low-end from its CPU count, RAM, graphics memory and screen width; on
 * low-end devices it lowers the quality level and rendering path. It then asks the object tagged
 * mainobj to load its menu model, stores a first-run install timestamp, shows or hides the expiry
 * object from _expiryStatus, and starts the config and ad singletons. Update counts time and loads
 * menuScene once five seconds have passed and the main object, if there is one, reports its asset
 * bundle loaded.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


using System;


public class startScript : MonoBehaviour {
	public GameObject dateexpiryObj;
	public GameObject sultanTextObj;
	public ParticleSystem textpsObj;

	private GameObject mainObj;

	// Use this for initialization
	private DateTime _currentDateTime;
	private bool _expiryStatus;

	private float startTimer;
	private bool triggerps;
	private bool loadMenuModelStatus;
	void Start () {
		ObscuredPrefs.SetInt ("SCREENWIDTH",Screen.width);
		ObscuredPrefs.SetInt ("SCREENHEIGHT",Screen.height);
		// Both sides are cast to float so the division is not an integer one: 1920x1080 stores
		// about 1.777 rather than 1.
		ObscuredPrefs.SetFloat ("SCREENRATIO",(float)Screen.width/(float)Screen.height);

		Application.targetFrameRate = 60;

        // Any single check below can set the flag, and nothing clears it again, so one weak spec
        // is enough to mark the device low-end.
        bool _lowend = false;
        /// LOWEND DETECTION CODE
        DebugUtility.Log("SystemInfo.processorCount "+SystemInfo.processorCount);
        if(SystemInfo.processorCount < 4){
        	_lowend = true;
        	DebugUtility.Log("LOWEND CHECK - processor count is below 4, it is "+SystemInfo.processorCount);
        }
        DebugUtility.Log("SystemInfo.systemMemorySize "+SystemInfo.systemMemorySize);
        if(SystemInfo.systemMemorySize <= 1024){
        	_lowend = true;
        	DebugUtility.Log("LOWEND CHECK - heap memory is below 1GB, it is "+SystemInfo.systemMemorySize);
        }
        DebugUtility.Log("SystemInfo.graphicsMemorySize "+SystemInfo.graphicsMemorySize);
        if(SystemInfo.graphicsMemorySize < 512){
        	_lowend = true;
        	DebugUtility.Log("LOWEND CHECK - graphics memory is below 512mb, it is "+SystemInfo.graphicsMemorySize);
        }

        DebugUtility.Log("Screen.width "+Screen.width);
        // The width test is skipped only on the macOS player, the macOS editor and the Windows
        // editor; every other platform gets it.
        if(Application.platform != RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor){
        	//only check this for mobile devices
        	if(Screen.width <= 800){
	        	_lowend = true;
	        	DebugUtility.Log("LOWEND CHECK - screen width is below 800, it is "+Screen.width);
	        }
        }
        // Example: a 1920x1080 screen with 768 MB RAM is set to Mathf.FloorToInt(1920*0.7)=1344 by
        // FloorToInt(1080*0.7)=756, in full screen.
        if(SystemInfo.systemMemorySize < 1024 || SystemInfo.graphicsMemorySize < 256 ){
        	//check those indicators that say are we fcked in the head with this device or not
        	if(Screen.width >= 1024){
        		DebugUtility.Log("LOWEND CHECK - small memory, BIG screen, get down resolution by 30%");
        		Screen.SetResolution(Mathf.FloorToInt(Screen.width*0.7f),Mathf.FloorToInt(Screen.height*0.7f), true);
        		_lowend = true;
        	}
        }



        if(_lowend){
        	ObscuredPrefs.SetInt("SETTINGLOWEND",1);
        }else{
        	ObscuredPrefs.SetInt("SETTINGLOWEND",0);
        }

        // Reads back the value just written, so quality level 0 and VertexLit apply exactly when
        // _lowend is true; Camera.main must exist here.
        if(ObscuredPrefs.GetInt("SETTINGLOWEND") == 1){
        	//turn on lowend
        	DebugUtility.Log("LOWEND: set quality settings to FASTEST");
        	QualitySettings.SetQualityLevel(0);
        	Camera.main.renderingPath = RenderingPath.VertexLit;
        }






		mainObj = GameObject.FindGameObjectWithTag("mainobj");
		// Without a mainobj-tagged object no menu model is loaded, and Update then skips the
		// asset-bundle wait.
		if(mainObj != null)mainObj.GetComponent<maingamescript>().loadMenuModel();

		_currentDateTime = System.DateTime.UtcNow;
		DebugUtility.Log("Date "+_currentDateTime.Day+", Month "+_currentDateTime.Month);
		// Written only on the first run, as DateTime.ToBinary text, so later launches keep the
		// original timestamp.
		if(!ObscuredPrefs.HasKey ("INSTALL_DATE_FOR_LVL")){
			ObscuredPrefs.SetString ("INSTALL_DATE_FOR_LVL",DateTime.UtcNow.ToBinary().ToString ());
		}
		if(_expiryStatus){
			dateexpiryObj.SetActive(true);
		}else{
			dateexpiryObj.SetActive(false);
		}

		AutoSingletonManager<GameConfigManager>.Instance.SaveAppInstallTime();
		AutoSingletonManager<AdManager>.Instance.Init();
	}
	
	// Update is called once per frame
	void Update () {
		if(startTimer >= 0.65f && triggerps == false){
			triggerps = true;
		}
		if(startTimer >= 1.5f && loadMenuModelStatus == false){
			loadMenuModelStatus = true;
		}


		// load scene after 5 second pause + check that models is loaded
		if(startTimer >= 5.0f && (mainObj == null || mainObj.GetComponent<maingamescript>().getAssetBundleLoaded())){
			Application.LoadLevel("menuScene");
		}else{//wait
			startTimer += Time.deltaTime;
		}
	}
}
