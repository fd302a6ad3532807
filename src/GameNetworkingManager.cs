/*
 * Forwards account, login, one-time-code and telemetry requests to the PRServerManager singleton
 * and keeps a little client state about the player. Methods that take an OnCompletionHandler pass
 * the caller's callback straight through, so the caller gets the result. LogoutPlayer,
 * LoginConfig, AddLoyalty, Analytics, PurchaseLog and ResumeSession instead pass one of this
 * class's private On... handlers. RegisterPlayer, LoginPlayer and ResendOTP store the id in
 * mLoginID before the request goes out. Every private handler ignores a null response and swallows
 * any exception in an empty catch, and the ones that keep state change it only on a Success
 * status.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameNetworkingManager : AutoSingletonManager<GameNetworkingManager> {
	
	//Variables
	private bool mIsPlayerActivated = false;
	/// <summary>
	/// Set to true by OnIsPlayerRegisted on a Success response; nothing in this class sets it back
	/// to false.
	/// </summary>
	private bool mIsPlayerRegisterd = false;
	/// <summary>
	/// Taken from the "session_token" entry of a successful login or add-details response; the
	/// as-string cast stores null if that value is not a string.
	/// </summary>
	private string mSesionToken = null;
	/// <summary>
	/// Latest one-time code, written by SetOTP or by the register and resend handlers when a
	/// success payload carries an "otp" key.
	/// </summary>
	private string mOTP = null;

	/// <summary>
	/// Holds the id from the last RegisterPlayer, LoginPlayer or ResendOTP call. It is recorded
	/// before the server answers, so it is kept even when the request fails.
	/// </summary>
	private string mLoginID;
	private string mUserName;

	//Constructor
	public GameNetworkingManager() {
	}
	
	//Functions
	public void RegisterPlayer(string registrationId, System.Action<ServerResponse> OnCompletionHandler) {
		mLoginID = registrationId;
		AutoSingletonManager<PRServerManager>.Instance.RegisterPlayer(registrationId, OnCompletionHandler);
	}
	public void IsPlayerActivated(string emailID, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.IsPlayerActivated(emailID, OnCompletionHandler);
	}
	
	public void IsPlayerRegisterd(string emailID, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.IsPlayerRegisterd(emailID, OnCompletionHandler);
	}
	
	public void LoginPlayer(string loginId, string loginPassword, System.Action<ServerResponse> OnCompletionHandler) {
		mLoginID = loginId;
		AutoSingletonManager<PRServerManager>.Instance.LoginPlayer(loginId, loginPassword, OnCompletionHandler);
	}
	
	public void LogoutPlayer(string loginId) {
		// No handler is taken from the caller here: the result goes to OnLogoutPlayer, which
		// changes no state, so callers are not told the outcome.
		AutoSingletonManager<PRServerManager>.Instance.LogoutPlayer(loginId, OnLogoutPlayer);
	}
	public void ResetPassword(string loginId, string password, string userOTP, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.ResetPassword(loginId, password, userOTP, OnCompletionHandler);
	}

	public void LoginConfig(string sessionID) 
	{
		// Follows the logout pattern: OnLoginConfig gets the response and keeps nothing from it.
		AutoSingletonManager<PRServerManager>.Instance.LoginConfig(sessionID, OnLoginConfig);
	}

	//Loyalty API		
	public void AddLoyalty(string sessionToken, string loyalty) {
		// AddLoyalty, Analytics, PurchaseLog and ResumeSession below are all fire-and-forget in
		// the same way, because their handlers change no state in this class.
		AutoSingletonManager<PRServerManager>.Instance.AddLoyalty(sessionToken, loyalty, OnAddLoyalty);
	}

	//Analytics API
	public void Analytics(string sessionToken, int session, int session_legth, float k_factor) {
		AutoSingletonManager<PRServerManager>.Instance.Analytics(sessionToken, session, session_legth, k_factor, OnAnalytics);
	}

	// Purchase log
	public void PurchaseLog(string sessionToken, int iap_cost, int iap_num) {
		AutoSingletonManager<PRServerManager>.Instance.PurchaseLog(sessionToken, iap_cost, iap_num, OnPurchaseLog);
	}
	
	
	public void ResumeSession(string loginId) {
		AutoSingletonManager<PRServerManager>.Instance.ResumeSession(loginId, OnResumeSession);
	}
	
	public void ResendOTP(string loginIdPhone, System.Action<ServerResponse> OnCompletionHandler) {
		// Overwrites any id stored by an earlier register or login call.
		mLoginID = loginIdPhone;
		AutoSingletonManager<PRServerManager>.Instance.ResendOTP(loginIdPhone, OnCompletionHandler);
	}
	
	public void AddUserDetails(string loginId, string password, string userName, UserGender gender, string dateOfBirth, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.AddUserDetails(loginId, password, userName, gender, dateOfBirth, OnCompletionHandler);	
	}
	public void SetActivationStatus(string loginIdPhone, string userOTP, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.SetActivationStatus(loginIdPhone, userOTP, OnCompletionHandler);
	}
	
	public void ForgotPassword(string playerID, System.Action<ServerResponse> OnCompletionHandler) {
		AutoSingletonManager<PRServerManager>.Instance.ForgotPassword(playerID, OnCompletionHandler);
	}
	// The server checks the code (SetActivationStatus, ResetPassword): here only that one was entered.
	public bool ValidateUserEnteredOTP(string userOTP) {
		// Null or empty input gives false, but a string of spaces gives true, because only
		// emptiness is checked, not whitespace or format.
		bool retValue = false;
		
		if(string.IsNullOrEmpty(userOTP)) {
			retValue = false;	
		}
		else {
			retValue = true;	
		}
		
		return retValue;
	}
	
	public void SetOTP(string otp) {
		// Replaces the stored code with whatever is passed, null included.
		mOTP = otp;
	}
	
	//DELEGATES
	private void OnRegisterPlayer(ServerResponse response) {
		// If m_data is not a Dictionary<string, object>, the as-cast yields null and ContainsKey
		// throws. The empty catch then leaves mOTP unchanged.
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
					
					if(retDict.ContainsKey("otp")) {
						// ToString keeps a non-string code usable; for example, a numeric 4821 in
						// the payload is stored as "4821".
						mOTP = retDict["otp"].ToString();
						DebugUtility.Log("Register OTP : received");
					}
				}
			}
		} catch {
		}
	}
	
	private void OnIsPlayerActivated(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					// Only a Success status sets the flag, so a failed response leaves the earlier
					// value.
					mIsPlayerActivated = true;
				}
			}
		} catch {
		}
	}
	
	private void OnIsPlayerRegisted(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					mIsPlayerRegisterd = true;
				}
			}
		} catch {
		}
	}
	
	private void OnLoginPlayer(ServerResponse response) {
		// A missing "session_token" key throws KeyNotFoundException, which the catch swallows, so
		// the old token stays. A key that is present but holds a non-string value replaces the
		// token with null.
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
					
					mSesionToken = retDict["session_token"] as string;
					DebugUtility.Log("Login SesionToken : received");
				}
			}
		} catch {
			
		}
	}
	
	private void OnLogoutPlayer(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}

	private void OnResetPassword(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}

	private void OnLoginConfig(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}

	//Loyalty API		
	private void OnAddLoyalty(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}
	
	//Analytics API
	private void OnAnalytics(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}
	
	// Purchase Log
	private void OnPurchaseLog(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}
	
	private void OnResumeSession(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}
	
	private void OnResendOTP(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
					
					// Uses the same extraction as OnRegisterPlayer: the code is taken only if the
					// success payload has an "otp" key.
					if(retDict.ContainsKey("otp")) {
						mOTP = retDict["otp"].ToString();
						DebugUtility.Log("Register OTP : received");
						DebugUtility.Log("Register OTP2 : received");
					}
				}
			}
		} catch {
		}
	}
	
	private void OnAddUserDetails(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
					
					// As in OnLoginPlayer, a successful add-details response replaces the stored
					// session token.
					mSesionToken = retDict["session_token"] as string;
					DebugUtility.Log("AddDetails SesionToken : received");
				}
			}
		} catch {
		}
	}
	
	private void OnSetActivationStatus(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					mIsPlayerActivated = true;
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
					DebugUtility.Log ("On SetActivationStatus : activation success");
				} else {
					DebugUtility.Log ("On SetActivationStatus : activation falied");
				}
			}
		} catch {
		}
	}	
	
	private void OnForgotPassword(ServerResponse response) {
		try {
			if(response != null) {
				if(response.m_status == eResponseStatus.Success) {
					Dictionary<string, object> retDict = response.m_data as Dictionary<string, object>;
				}
			}
		} catch {
		}
	}
}
