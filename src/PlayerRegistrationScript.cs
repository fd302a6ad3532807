using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerRegistrationScript : MonoBehaviour
{
	public GameObject m_registrationCanvas;//from inspector

	public GameObject m_registrationFormMain;
	public GameObject m_verificationFromPhone;
	public GameObject m_verificationFromMail;
	public GameObject m_registrationForNewUsers;
	public GameObject m_registrationForOldUsers;
	public GameObject m_registrationSuccess;
	public GameObject m_forgotPassword;
	public GameObject m_loginForm;

	[Header("Registration_Main_Screen:")]
	public Button m_continueRegistration;
	public InputField m_mailOrNumber;
	public Text m_invalidMailIDAlert;
	public Button m_termsConditions_main;
	public Button m_privacyPolicy_main;
	public Image m_loadingMain;

	[Header("Verification_Mobile:")]
	public Button m_verifyMobile;
	public Button m_editNumber;
	public Button m_resendVerifyCode;
	public Text m_numberText;
	public Text m_incorrectCodeAlert;
	public InputField m_verificationCode;
	public Image m_loadingVerifyPhone;

	[Header("Verification_Email:")]
	public Button m_editEmail;
	public Text m_mailID;

	[Header("Registraion_NewUser:")]
	public InputField m_userNameNew;
	public InputField m_passwordNew;
	public InputField m_reEnterPasswordNew;
	public Text m_invalidPasswodAlertNew;
	public Button m_registerNewUser;
	public Image m_loadingNewUser;

	[Header("Registration_Success:")]
	public Text m_congratulate;
	public Button m_participate;

	[Header("Registraion_ExistingUser:")]
	public InputField m_userNameOld;
	public InputField m_passwordOld;
	public InputField m_reEnterPasswordOld;
	public Text m_bodyTextOld;
	public Text m_invalidPasswodAlertOld;
	public Button m_registerExistingUser;
	public Image m_loadingOldUser;

	[Header("Login:")]
	public InputField m_passwordInput;
	public Text m_incorrectPasswordAlert;
	public Button m_forgotPasswordButton;
	public Button m_login;
	public Button m_tcLogin;
	public Button m_ppLogin;
	public Image m_loadingLogin;

	[Header("ForgotPassword:")]
	public Text m_recoveryCode;
	public Text m_incorrectPasswodAlert;
	public Text m_bodyText;
	public InputField m_forgot_vcInput;
	public InputField m_forgot_passwordInput;
	public InputField m_forgot_repasswordInput;
	public Button m_confirm;
	public Button m_resendVC;
	public Image m_loadingForgotPassword;
	string m_userName = "User Name";

	enum SCREEN_TYPES
	{
		REGISTRATION_MAIN_SCREEN=0,
		VERIFICATION_MOBILE,
		VERIFICATION_EMAIL,
		REGISTRATION_NEW_USER,
		REGISTRATION_EXISTING_USER,
		REGISTRATION_SUCCESS,
		LOGIN_SCREEN,
		FORGOT_PASSWORD_SCREEN
	}
	
	public contestScript m_contestScript;
	public bool m_isRegWindowOpen = false;

	private GameObject m_nextMenuPannel = null;
	private GameObject m_lastMenuPannel = null;

	public GameObject mainObj;

	private bool mIsPlayerActivated = false;
	private string mSesionToken;
	private string mOTP;
	private string m_userID;
	private bool m_isInProgress = false;
	private bool m_isEmailId = false;

	//ENTRY POINT **************************************************************************************
	public void HandelRegistrationEvent()
	{
		if (mainObj != null) {
			//execute methode daar --  MENU here
			mainObj.GetComponent<menuScript>().hideForContest();
		} else {
			Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@ null");
		}
		m_isRegWindowOpen = true;
		m_nextMenuPannel = m_registrationFormMain;

		OnEnterRegistrationMainScreen();

		ShowMenuPannel();
	}

	public void handleBackForBottom()
	{
		if (mainObj != null) {
			//execute methodfrom -- MENU here.
			mainObj.GetComponent<menuScript>().handleBackForContest();
		}

		m_isRegWindowOpen = false;
		m_contestScript.BackRegistrationScreen();
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = null;
		ShowMenuPannel();
	}
	
	void ShowMenuPannel()
	{
		if(m_lastMenuPannel != null)
		{
			LeanTween.moveLocal(m_lastMenuPannel, new Vector3(4825f, 0f, 0f), 0.5f).setEase(LeanTweenType.easeInQuad);
		}
		if(m_nextMenuPannel != null)
		{
			LeanTween.moveLocal(m_nextMenuPannel, new Vector3(0f, 0f, 0f), 0.5f).setEase(LeanTweenType.easeInQuad);
		}
	}
	

	#region UNITY_CALLBACKS
	void Start()
	{
		mainObj = GameObject.FindGameObjectWithTag("menuObj");
		DontDestroyOnLoad(m_registrationCanvas);
		m_isRegWindowOpen = false;

		//Registration_Main_Screen
		m_continueRegistration.onClick.AddListener(OnClickContinue);
		m_mailOrNumber.onValueChange.AddListener(OnChangeInputMainScene);
		m_termsConditions_main.onClick.AddListener(TermsANDConditions);
		m_privacyPolicy_main.onClick.AddListener(PrivacyPolicy);
		m_tcLogin.onClick.AddListener(TermsANDConditions);
		m_ppLogin.onClick.AddListener(PrivacyPolicy);

		//Verification_Mobile
		m_verifyMobile.onClick.AddListener(OnClickVerifyMobile);
		m_verificationCode.onValueChange.AddListener(OnChangeInputVeriPhone);
		m_editNumber.onClick.AddListener(OnClickEditNumber);
		m_resendVerifyCode.onClick.AddListener(OnClickResendVerifyCode);

		//Verification_Email
		m_editEmail.onClick.AddListener(OnClickEditEmail);

		//Registraion_NewUser
		m_registerNewUser.onClick.AddListener(OnClickRegisterNewUser);
		m_userNameNew.onValueChange.AddListener(OnChangeInputNewUser);
		m_passwordNew.onValueChange.AddListener(OnChangeInputNewUser);
		m_reEnterPasswordNew.onValueChange.AddListener(OnChangeInputNewUser);


		//Registraion_ExistingUser
		m_registerExistingUser.onClick.AddListener(OnClickRegisterExistingUser);
		m_userNameOld.onValueChange.AddListener(OnChangeInputOldUser);
		m_passwordOld.onValueChange.AddListener(OnChangeInputOldUser);
		m_reEnterPasswordOld.onValueChange.AddListener(OnChangeInputOldUser);

		//Registration_Success
		m_participate.onClick.AddListener(OnClickParticipate);

		//Login
		m_login.onClick.AddListener(OnClickLogin);
		m_forgotPasswordButton.onClick.AddListener(OnClickForgotPassword);
		m_passwordInput.onValueChange.AddListener(OnChangeInputLogin);

		//ForgotPassword
		m_confirm.onClick.AddListener(OnClickConfirm);
		m_resendVC.onClick.AddListener(OnClickResendVC);
		m_forgot_vcInput.onValueChange.AddListener(OnChangeInputForgotPassword);
		m_forgot_passwordInput.onValueChange.AddListener(OnChangeInputForgotPassword);
		m_forgot_repasswordInput.onValueChange.AddListener(OnChangeInputForgotPassword);
	}

	#endregion

	//////////////////////////////////////////////////////REGISTRATION_MAIN_SCREEN//////////////////////////////////////////////////////

	//On entering the State(i.e, REGISTRATION_MAIN_SCREEN)
	void OnEnterRegistrationMainScreen ()
	{
		Debug.Log("Entering to Registration_Main_Screen");
		m_invalidMailIDAlert.text = "Please enter a valid number or Email ID!";
		m_invalidMailIDAlert.gameObject.SetActive(false);
		m_loadingMain.gameObject.SetActive (false);
		m_isInProgress = false;
		m_isEmailId = false;
	}

	//On input change method
	void OnChangeInputMainScene (string val) 
	{
		m_invalidMailIDAlert.gameObject.SetActive(false);
	}


	//invoked on tapping/clicking "Continue" button on main scene
	void OnClickContinue ()
	{
		m_userID = m_mailOrNumber.text;
		m_invalidMailIDAlert.gameObject.SetActive(false);
		
		if(m_isInProgress)
			return;
		
		if(m_userID.Length == 10 && m_userID.All(char.IsDigit))
		{
			m_isEmailId = false;
			m_loadingMain.gameObject.SetActive(true);
			OnValidNumber();
		}
		else if(string.IsNullOrEmpty(m_userID)==false && Regex.IsMatch(m_userID, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
		{
			m_isEmailId = true;
			Debug.Log("Valid Mail");
			m_loadingMain.gameObject.SetActive(true);
			OnValidMail();
		}
		else
		{
			Debug.Log("Invalid Mail");
			m_invalidMailIDAlert.text = "Please enter a valid number or Email ID!";
			m_invalidMailIDAlert.gameObject.SetActive(true);
		}
	}

	void TermsANDConditions()
	{
		Debug.Log("Trigger to terms and condition WEB page");
		#if UNITY_IOS
		Application.OpenURL("http://www.garvitra.example/sultan/tac/");
		#elif UNITY_ANDROID
		Application.OpenURL("http://www.garvitra.example/sultan/tac/");
		#else
		Application.OpenURL("http://www.garvitra.example/sultan/tac/");
		#endif
	}

	void PrivacyPolicy()
	{
		Debug.Log("Trigger to pryvacy policy WEB page");
		#if UNITY_IOS
		Application.OpenURL("http://www.garvitra.example/privacypolicy");
		#elif UNITY_ANDROID
		Application.OpenURL("http://www.garvitra.example/privacypolicy");
		#else
		Application.OpenURL("http://www.garvitra.example/privacypolicy");
		#endif
	}

	void OnValidMail()
	{
		m_isInProgress = true;
		AutoSingletonManager<GameNetworkingManager>.Instance.IsPlayerActivated(m_userID, (isPlayerActivated)=>
		{
			if(isPlayerActivated != null)
			{
				if(isPlayerActivated.m_status == eResponseStatus.Success)
				{
					AutoSingletonManager<GameNetworkingManager>.Instance.IsPlayerRegisterd(m_userID, (isPlayerRegisterd)=>
						{
							if(isPlayerRegisterd != null)
							{
								if(isPlayerRegisterd.m_status == eResponseStatus.Success)
								{
									PlayerEmailRegisterd();
								}
								else
								{
									PlayerEmailIsActivated();
								}
							}
							m_loadingMain.gameObject.SetActive(false);
							m_isInProgress = false;
						});
				}
				else if(isPlayerActivated.m_status == eResponseStatus.Failure)
				{
					PlayerEmailNotAcivated();
				}
				else
				{
					m_loadingMain.gameObject.SetActive(false);
					m_invalidMailIDAlert.text = "Unable to connect. Please check your Network and try again later.";
					m_invalidMailIDAlert.gameObject.SetActive(true);
					m_isInProgress = false;
				}
			}else
			{
				m_loadingMain.gameObject.SetActive(false);
				m_invalidMailIDAlert.text = "Unable to connect. Please check your Network and try again later.";
				m_invalidMailIDAlert.gameObject.SetActive(true);
				m_isInProgress = false;
			}
		});
	}

	void PlayerEmailNotAcivated()
	{
		AutoSingletonManager<GameNetworkingManager>.Instance.RegisterPlayer(m_userID, (response)=>
		{
			if(response != null )
			{
				if(response.m_status == eResponseStatus.Success)
				{
					m_lastMenuPannel = m_nextMenuPannel;
					m_nextMenuPannel = m_verificationFromMail;
					OnEnterVerificationEmail();
					ShowMenuPannel();
					m_isInProgress = false;
					
					Dictionary<string, object> attributes = new Dictionary<string, object>();
					attributes.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Started Contest EMAIL");
					Apsalar.SendEvent(attributes, "GD - Sultan Contest");
				}
				else
				{
					Debug.Log("OnValidMail: PlayerEmailNOTActivated : failed response");
				}
			}
			m_isInProgress = false;
			m_loadingMain.gameObject.SetActive(false);
		});
	}

	void PlayerEmailIsActivated()
	{
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_registrationForOldUsers;
		OnEnterRegistraionOldUser();
		ShowMenuPannel();
		m_isInProgress = false;
		
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		attributes.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Started Contest EMAIL");
		Apsalar.SendEvent(attributes, "GD - Sultan Contest");
	}

	void PlayerEmailRegisterd()
	{
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_loginForm;
		OnEnterLogin();
		ShowMenuPannel();
		m_isInProgress = false;
	}

	void OnValidNumber()
	{
		m_isInProgress = true;
		AutoSingletonManager<GameNetworkingManager>.Instance.IsPlayerActivated(m_userID, (isPlayerActivated)=>
		{
			if(isPlayerActivated != null)
			{
				if(isPlayerActivated.m_status == eResponseStatus.Success)
				{
					AutoSingletonManager<GameNetworkingManager>.Instance.IsPlayerRegisterd(m_userID, (isPlayerRegisterd)=>
						{
							if(isPlayerRegisterd != null)
							{
								if(isPlayerRegisterd.m_status == eResponseStatus.Success)
								{
									PlayerMobileRegisterd();
								}
								else
								{
									PlayerMobileActivated();
								}
							}
							m_loadingMain.gameObject.SetActive(false);
							m_isInProgress = false;
						});
				}
				else if(isPlayerActivated.m_status == eResponseStatus.Failure)
				{
					PlayerMobileNotAcivated();
				}
				else
				{
					m_loadingMain.gameObject.SetActive(false);
					m_invalidMailIDAlert.text = "Unable to connect. Please check your Network and try again later.";
					m_invalidMailIDAlert.gameObject.SetActive(true);
					m_isInProgress = false;
				}
			}else
			{
				m_loadingMain.gameObject.SetActive(false);
				m_invalidMailIDAlert.text = "Unable to connect. Please check your Network and try again later.";
				m_invalidMailIDAlert.gameObject.SetActive(true);
				m_isInProgress = false;
			}
		});
	}

	void PlayerMobileRegisterd()
	{
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_loginForm;
		OnEnterLogin();
		ShowMenuPannel();
		m_isInProgress = false;
	}

	void PlayerMobileActivated()
	{
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_registrationForOldUsers;
		OnEnterRegistraionOldUser();
		ShowMenuPannel();
		m_isInProgress = false;
		
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		attributes.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Started Contest MOBILE");
		Apsalar.SendEvent(attributes, "GD - Sultan Contest");
	}

	void PlayerMobileNotAcivated()
	{
		AutoSingletonManager<GameNetworkingManager>.Instance.RegisterPlayer(m_userID, (response)=>
		{
			if(response != null )
			{
				if(response.m_status == eResponseStatus.Success)
				{	Dictionary<string, object> resData = response.m_data as Dictionary<string,object>;
					if (resData.ContainsKey("otp") == true){
						mOTP = resData["otp"].ToString();
						AutoSingletonManager<GameNetworkingManager>.Instance.SetOTP(mOTP);
						Debug.Log("Register OTP : received");
					}
					m_lastMenuPannel = m_nextMenuPannel;
					m_nextMenuPannel = m_verificationFromPhone;
					OnEnterVerificationMobile();
					ShowMenuPannel();
				}
				else{
					Debug.Log("OnValidNumber: PlayerEmailNOTActivated : failed response");
				}
			}
			m_isInProgress = false;
			m_loadingMain.gameObject.SetActive(false);
		});
	}

	//////////////////////////////////////////////////////VERIFICATION_MOBILE//////////////////////////////////////////////////////
	/*  
	 *  invokes on every entry into this State
	 * 		message at show time
	 * 		input receives whatever user enters
	 */
	void OnEnterVerificationMobile ()
	{
		Debug.Log("Entering to Verification_Mobile");
		m_incorrectCodeAlert.text = "Incorrect verification code!";
		m_incorrectCodeAlert.gameObject.SetActive(false);
		m_loadingVerifyPhone.gameObject.SetActive (false);
		m_numberText.text = m_userID;
		m_isInProgress = false;
	}

	//On input change method
	void OnChangeInputVeriPhone (string val) 
	{
		m_incorrectCodeAlert.gameObject.SetActive(false);
	} 

	//On click of Verify button after entering the Verification Code ==> responses to the input filled
	void OnClickVerifyMobile ()
	{
		if(m_isInProgress)
			return;
		
		if(AutoSingletonManager<GameNetworkingManager>.Instance.ValidateUserEnteredOTP(m_verificationCode.text))
		{
			m_isInProgress = true;
			m_loadingVerifyPhone.gameObject.SetActive(true);
			AutoSingletonManager<GameNetworkingManager>.Instance.SetActivationStatus(m_userID, m_verificationCode.text, (response)=>
			{
				if(response != null)
				{
					if(response.m_status == eResponseStatus.Success)
					{
						Debug.Log("On SetActivationStatus : activation Success");
						OnEnterRegistraionNewUser();
						m_lastMenuPannel = m_nextMenuPannel;
						m_nextMenuPannel = m_registrationForNewUsers;
						ShowMenuPannel();

						Dictionary<string, object> attributes = new Dictionary<string, object>();
						attributes.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(),"Started Contest MOBILE");
						Apsalar.SendEvent(attributes, "GD - Sultan Contest");
					}
					else
					{
						Debug.Log("On SetActivationStatus : activation falied");
						m_incorrectCodeAlert.text = response.m_status == eResponseStatus.Failure ? "Incorrect verification code!" : "Unable to connect. Please check your Network and try again later.";
						m_incorrectCodeAlert.gameObject.SetActive(true);
					}
				}
				m_loadingVerifyPhone.gameObject.SetActive(false);
				m_isInProgress = false;
			});
		}
		else
		{
			m_incorrectCodeAlert.text = "Incorrect verification code!";
			m_incorrectCodeAlert.gameObject.SetActive(true);
			m_isInProgress = false;
		}
	}

	//On click of Edit number button ==> getss back to REGISTRATION_MAIN_SCREEN
	public void OnClickEditNumber ()
	{
		OnEnterRegistrationMainScreen();
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_registrationFormMain;
		ShowMenuPannel();
	}

	//On click of Resend verification code button ==> Invoked if user didn’t get an OTP or code got expired
	public void OnClickResendVerifyCode ()
	{
		m_incorrectCodeAlert.text = "Verification Code resent";
		m_incorrectCodeAlert.gameObject.SetActive(true);
		
		if(m_isInProgress)
			return;
		m_isInProgress = true;
		AutoSingletonManager<GameNetworkingManager>.Instance.ResendOTP(m_userID, (response)=>
		{
			if(response != null)
			{
				if(response.m_status == eResponseStatus.Success)
				{
					Dictionary<string, object> resData = response.m_data as Dictionary<string,object>;
					if (resData.ContainsKey("otp") == true){
						mOTP = resData["otp"].ToString();
						AutoSingletonManager<GameNetworkingManager>.Instance.SetOTP(mOTP);
						Debug.Log("Register OTP1 : received");
						Debug.Log("Register OTP2 : received");
					}
				}
				else
				{
					Debug.Log("Server error => OTP could not sent");
				}
			}
			m_isInProgress = false;
		});
	} 

	//////////////////////////////////////////////////////VERIFICATION_MAIL//////////////////////////////////////////////////////

	/*  
	 *  invokes on every entry into this State
	 * 	Flags:
	 *  	not flag intialization for this state
	 * 		message at show time
	 */
	public void OnEnterVerificationEmail ()
	{
		Debug.Log("Entering to Verification_Email");
		m_mailID.text = m_userID;
	}

	//On click of Edit Email button ==> getss back to REGISTRATION_MAIN_SCREEN
	public void OnClickEditEmail ()
	{
		OnEnterRegistrationMainScreen();
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_registrationFormMain;
		ShowMenuPannel();
	}

	//////////////////////////////////////////////////////REGISTRATION_NEW_USER//////////////////////////////////////////////////////
	/*  
	 *  invokes on every entry into this State
	 */
	void OnEnterRegistraionNewUser ()
	{
		Debug.Log("Entering to Registraion_NewUser");
		m_invalidPasswodAlertNew.gameObject.SetActive(false);
		m_loadingNewUser.gameObject.SetActive(false);
		m_isInProgress = false;
	}

	void OnChangeInputNewUser (string val) 
	{
		m_invalidPasswodAlertNew.gameObject.SetActive(false);
	}

	void OnClickRegisterNewUser ()
	{
		if(m_userNameNew.text.Length<5)
		{
			m_invalidPasswodAlertNew.text = "Username should contain minimum of 5 characters!";
			m_invalidPasswodAlertNew.gameObject.SetActive(true);
		}
		else if(m_passwordNew.text.Length<6)
		{
			m_invalidPasswodAlertNew.text = "Password should contain minimum of 6 characters!";
			m_invalidPasswodAlertNew.gameObject.SetActive(true);
		}
		else if(m_passwordNew.text!=m_reEnterPasswordNew.text)
		{
			m_invalidPasswodAlertNew.text = "Passwords do not match!";
			m_invalidPasswodAlertNew.gameObject.SetActive(true); 
		}
		else
		{
			if(m_isInProgress)
				return;
			m_userName = m_userNameNew.text;
			m_isInProgress = true;
			m_loadingNewUser.gameObject.SetActive(true);
			AutoSingletonManager<GameNetworkingManager>.Instance.AddUserDetails(m_userID, m_passwordNew.text, m_userName, UserGender.Male, string.Empty, (response)=>
			{
				if(response != null )
				{
					if (response.m_status == eResponseStatus.Success)
					{
						Dictionary<string, object> data = response.m_data as Dictionary<string, object>;
						mSesionToken = data["session_token"] as string;
						Debug.Log("AddDetails SesionToken : received");
						Debug.Log("Registration succesfull");
						OnEnterRegistrationSuccess();
						m_lastMenuPannel = m_nextMenuPannel;
						m_nextMenuPannel = m_registrationSuccess;
						ShowMenuPannel();
					}	
					else
					{
						Debug.Log("Registration failed");
					}					
					
				}
				m_isInProgress = false;
				m_loadingNewUser.gameObject.SetActive(false);
			});
		}
	}

	//////////////////////////////////////////////////////REGISTRATION_SUCCESS//////////////////////////////////////////////////////
	public void OnEnterRegistrationSuccess ()
	{
		m_congratulate.text = "Congratulations "+m_userName +"!";
		Debug.Log("Entering to Registration_Success");

		ObscuredPrefs.SetString("contestregid", m_userID);
		m_contestScript.contestRegistrationComplete();
		Dictionary<string, object> registrationDone = new Dictionary<string, object>();
		registrationDone.Add(AutoSingletonManager<ContestManager>.Instance.getUserContestId().ToString(), "Registration Required Notification");
		Apsalar.SendEvent(registrationDone, "GD - Sultan Contest");

	}

	public void OnClickParticipate ()
	{
		handleBackForBottom();
	}

	//////////////////////////////////////////////////////REGISTRAION_OLD_USER//////////////////////////////////////////////////////
	/*  
	 *  invokes on every entry into this State
	 * 		message at show time
	 */
	void OnEnterRegistraionOldUser ()
	{
		Debug.Log("Entering to Registraion_OldUser");
		string textMobileNum = "Your mobile number "+ m_userID + " is already with us.\nPlease provide following details.";
		string tesxMail = "Your mail ID "+ m_userID + " is already with us.\nPlease provide following details.";
		m_bodyTextOld.text = m_isEmailId? tesxMail : textMobileNum;
		m_invalidPasswodAlertOld.gameObject.SetActive(false);
		m_loadingOldUser.gameObject.SetActive(false);
		m_isInProgress = false;
	}

	void OnChangeInputOldUser (string val) 
	{
		m_invalidPasswodAlertOld.gameObject.SetActive(false);
	}

	void OnClickRegisterExistingUser ()
	{
		if(m_userNameOld.text.Length<5)
		{
			m_invalidPasswodAlertOld.text = "Username should contain minimum of 5 characters!";
			m_invalidPasswodAlertOld.gameObject.SetActive(true); 
		}
		else if(m_passwordOld.text.Length<6)
		{
			m_invalidPasswodAlertOld.text = "Password should contain minimum of 6 characters!";
			m_invalidPasswodAlertOld.gameObject.SetActive(true); 
		}
		else if(m_passwordOld.text!=m_reEnterPasswordOld.text)
		{
			m_invalidPasswodAlertOld.text = "Passwords do not match!";
			m_invalidPasswodAlertOld.gameObject.SetActive(true); 
		}
		else
		{
			if(m_isInProgress)
				return;
			m_isInProgress = true;
			m_loadingOldUser.gameObject.SetActive(true);
			m_userName = m_userNameOld.text;
			AutoSingletonManager<GameNetworkingManager>.Instance.AddUserDetails(m_userID, m_passwordOld.text, m_userName, UserGender.Male, string.Empty, (response)=>
			{
				if(response != null )
				{
					if (response.m_status == eResponseStatus.Success)
					{
						Dictionary<string, object> data = response.m_data as Dictionary<string, object>;
						mSesionToken = data["session_token"] as string;
						Debug.Log("AddDetails SesionToken : received");
						Debug.Log("Registration succesfull");
						OnEnterRegistrationSuccess();
						m_lastMenuPannel = m_nextMenuPannel;
						m_nextMenuPannel = m_registrationSuccess;
						ShowMenuPannel();
					}	
					else
					{
						Debug.Log("Registration failed");
					}					
				}
				m_isInProgress = false;
				m_loadingOldUser.gameObject.SetActive(false);
			});
		}
	}

	//////////////////////////////////////////////////////LOGIN//////////////////////////////////////////////////////
	/*  
	 *  invokes on every entry into this State
	 * 		message at show time
	 */
	void OnEnterLogin()
	{
		Debug.Log("Entering to Login");
		m_incorrectPasswordAlert.text = "Incorrect password!";
		m_incorrectPasswordAlert.gameObject.SetActive(false);
		m_isInProgress = false;
		m_loadingLogin.gameObject.SetActive(false);
	}
	
	//On input change method
	void OnChangeInputLogin (string val) 
	{
		m_incorrectPasswordAlert.gameObject.SetActive(false);
	} 
	
	void OnClickLogin()
	{
		if(m_isInProgress)
			return;
		m_isInProgress = true;
		m_loadingLogin.gameObject.SetActive(true);
		Debug.Log("Login attempt");
		if(!string.IsNullOrEmpty(m_passwordInput.text))
		{
			AutoSingletonManager<GameNetworkingManager>.Instance.LoginPlayer(m_userID, m_passwordInput.text, (response)=>
			{
				if(response != null)
				{
					if(response.m_status == eResponseStatus.Success)
					{
						handleBackForBottom();
						ObscuredPrefs.SetString("contestregid", m_userID);
						m_contestScript.contestRegistrationComplete();
					}
					else
					{
						m_incorrectPasswordAlert.gameObject.SetActive(true);
					}
				}
				m_isInProgress = false;
				m_loadingLogin.gameObject.SetActive(false);
			});
		}
		else{
			//alert for empty password here.
			m_incorrectPasswordAlert.gameObject.SetActive(true);
			m_isInProgress = false;
			m_loadingLogin.gameObject.SetActive(false);
		}
	}

	//On click of Forgot Password button
	public void OnClickForgotPassword ()
	{
		OnEnterForgotPassword();
		m_lastMenuPannel = m_nextMenuPannel;
		m_nextMenuPannel = m_forgotPassword;
		ShowMenuPannel();
	}

	//////////////////////////////////////////////////////FORGOT_PASSWORD_SCREEN//////////////////////////////////////////////////////
	/*  
	 *  invokes on every entry into this State
	 * 		message at show time
	 */
	void OnEnterForgotPassword()
	{
		Debug.Log("Entering to ForgotPassword");
		m_incorrectPasswodAlert.gameObject.SetActive(false);
		string textMobileNum = "Please check your phone, we have sent a recovery code to "+ m_userID;
		string tesxMail = "Please check your mail, we have sent a recovery code to "+ m_userID;
		m_bodyText.text = m_isEmailId? tesxMail : textMobileNum;
		m_isInProgress = true;
		m_loadingForgotPassword.gameObject.SetActive(false);
		AutoSingletonManager<GameNetworkingManager>.Instance.ForgotPassword(m_userID, (response)=>
		{
			if(response != null)
			{
				if(response.m_status == eResponseStatus.Success)
				{
					Dictionary<string, object> resData = response.m_data as Dictionary<string,object>;
					Debug.Log("Forgot password OTP has sent");
					if (resData.ContainsKey("otp") == true){
						mOTP = resData["otp"].ToString();
						AutoSingletonManager<GameNetworkingManager>.Instance.SetOTP(mOTP);
						Debug.Log("Register OTP : received");
						Debug.Log("Register OTP2 : received");
					}
				}
				else{
					Debug.Log("Forgot password OTP has NOT sent");
				}
			}
			m_isInProgress = false;
		});
	}

	//On input change method
	void OnChangeInputForgotPassword (string val) 
	{
		m_incorrectPasswodAlert.gameObject.SetActive(false);
	}

	//On click of Resend VC button
	void OnClickResendVC ()
	{
		m_incorrectPasswodAlert.text = "Verification Code resent";
		m_incorrectPasswodAlert.gameObject.SetActive(true);
		
		if(m_isInProgress)
			return;
		m_isInProgress = true;

		Debug.Log("The Code is sent");
		
		AutoSingletonManager<GameNetworkingManager>.Instance.ResendOTP(m_userID, (response)=>
		{
			if(response != null)
			{
				if(response.m_status == eResponseStatus.Success)
				{
					Dictionary<string, object> resData = response.m_data as Dictionary<string,object>;
					if (resData.ContainsKey("otp") == true){
						mOTP = resData["otp"].ToString();
						AutoSingletonManager<GameNetworkingManager>.Instance.SetOTP(mOTP);
						Debug.Log("Register OTP1 : received");
						Debug.Log("Register OTP2 : received");
					}
				}
				else
				{
					Debug.Log("Server error => OTP could not sent");
				}
			}
			m_isInProgress = false;
		});
	}

	void OnClickConfirm ()
	{
		if(m_isInProgress)
			return;

		if(!AutoSingletonManager<GameNetworkingManager>.Instance.ValidateUserEnteredOTP(m_forgot_vcInput.text))
		{
			m_incorrectPasswodAlert.text = "Incorrect Verification Code!";
			m_incorrectPasswodAlert.gameObject.SetActive(true); 
		}
		else if(m_forgot_passwordInput.text.Length<6)
		{
			m_incorrectPasswodAlert.text = "Password should contain minimum of 6 characters!";
			m_incorrectPasswodAlert.gameObject.SetActive(true); 
		}
		else if(m_forgot_passwordInput.text!=m_forgot_repasswordInput.text)
		{
			m_incorrectPasswodAlert.text = "Passwords do not match!";
			m_incorrectPasswodAlert.gameObject.SetActive(true); 
		}
		else
		{
			m_isInProgress = true;
			m_loadingForgotPassword.gameObject.SetActive(true);
			AutoSingletonManager<GameNetworkingManager>.Instance.ResetPassword(m_userID, m_forgot_passwordInput.text, m_forgot_vcInput.text, (response)=>
			{
				if(response != null )
				{
					if(response.m_status == eResponseStatus.Success)
					{
						Debug.Log("Password reset success");
						ObscuredPrefs.SetString("contestregid", m_userID);
						m_contestScript.contestRegistrationComplete();
						handleBackForBottom();
					}
					else
					{
						Debug.Log("Password reset failur");
						m_incorrectPasswodAlert.text = response.m_status == eResponseStatus.Failure ? "Incorrect Verification Code!" : "Unable to connect. Please check your Network and try again later.";
						m_incorrectPasswodAlert.gameObject.SetActive(true);
					}
				}
				m_isInProgress = false;
				m_loadingForgotPassword.gameObject.SetActive(false);
			});
		}
	}
}
