/*
 * Sends game requests to the server as HTTP form posts and returns a ServerResponse through a
 * callback. Each public request method packs its arguments into a dictionary and calls
 * RequestServer. RequestServer adds a message_type field and a data field holding JSON of device
 * and app details under "common", plus the arguments under "message_data", then starts a coroutine
 * on this object. The coroutine polls the request each frame until it finishes or times out, then
 * sets the shared network-available flag from the outcome. It then reads message_data and its
 * status from the JSON reply and calls the callback. A separate coroutine probes general
 * connectivity and writes the same flag.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// StartCoroutine is called on this instance, so requests run only while its GameObject is active.
/// </summary>
public class PRServerManager : AutoSingletonManager<PRServerManager> 
{

    #region Member Variables

    /// <summary>
    /// Set false on a timeout or transport error, and true on any reply without an error.
    /// CheckIfNetworkIsAvailable clears it at its start and sets it true only on success.
    /// </summary>
    private bool m_isNetworkAvailable = false;
    /// <summary>
    /// Timeout in seconds, used when RequestServer gets a timeOutPeriod of zero or less. Every
    /// wrapper here passes none, so each of them waits up to 20 seconds.
    /// </summary>
    private float m_timeOutPeriod = 20.0f;
    /// <summary>
    /// Raw text of the latest reply that had a body, or null when that reply was compressed.
    /// Timeouts, errors and empty bodies leave it unchanged.
    /// </summary>
    public string mCurrentResponse;

    #endregion

    #region Property Implementations

    /// <summary>
    /// A value written from outside is overwritten by the next finished request or connectivity
    /// check.
    /// </summary>
    public bool m_IsNetworkAvailable
    {
        get { return m_isNetworkAvailable; }
        set { m_isNetworkAvailable = value; }
    }

    #endregion

    #region Server Requests

    /// <summary>
    /// Returns at once, and the result arrives on a later frame through completionHandler. With
    /// hasData false the form carries only message_type, and msgData is ignored. Example:
    /// RegisterPlayer("abc") sends data = {"common":{...},"message_data":{"id":"abc"}}.
    /// </summary>
    public void RequestServer(ePRRequestMessageType msgType, Dictionary<string, object> msgData, Action<ServerResponse> completionHandler, bool hasData = true, bool isCompressed = false, float timeOutPeriod = 0f)
    {
        WWWForm formResquest = new WWWForm();
        // The enum travels as its integer, so renumbering ePRRequestMessageType changes what the
        // server receives.
        formResquest.AddField(PRConstants.kServerMessgeType, (int)msgType);

        if (hasData == true)
        {
            Dictionary<string, object> dictionaryForm = new Dictionary<string, object>();
            dictionaryForm.Add(PRConstants.kServerCommonData, GetCommonData(isCompressed));
            // Null msgData, as from CheckForAutoSync, leaves out the message_data key entirely
            // instead of sending an empty object.
            if (null != msgData)
            {
                dictionaryForm.Add(PRConstants.kServerMessageData, msgData);
            }

            string serializedData = MiniJSON.Json.Serialize(dictionaryForm).ToString();
            DebugUtility.Log("Data dict prepared for message type " + msgType);
            formResquest.AddField(PRConstants.kServerData, serializedData);
        }

        // Each call starts its own coroutine, so overlapping requests may complete in any order.
        StartCoroutine(RequestServer(formResquest, completionHandler, isCompressed, timeOutPeriod));
    }

    /// <summary>
    /// Builds a new dictionary on each call. Device values come from SystemInfo, and app values
    /// come from PRConstants.
    /// </summary>
    private Dictionary<string, object> GetCommonData(bool isCompressed = false)
    {
        string deviceName = SystemInfo.deviceName;
        // This overwrites the name just read, so device_name and device_model are sent with the
        // same model string.
        deviceName = SystemInfo.deviceModel;
        Dictionary<string, object> commonData = new Dictionary<string, object>();
        commonData.Add(PRConstants.kServerCommonDataUniqueId, GameUtilities.SharedInstance().GetDeviceIdentifier());	//common.device_id
        commonData.Add(PRConstants.kServerCommonDataVersion, PRConstants.kBundleVersion);							//common.version
        commonData.Add(PRConstants.kServerCommonDataAppId, PRConstants.kBundleIdentifier);							//common.app_id
        commonData.Add(PRConstants.kServerCommonDataGameLanguage, PRConstants.kGameLanguage);						//common.lan
        commonData.Add(PRConstants.kServerCommonDataAppName, PRConstants.kBundleIdentifier);						//common.appname
        // The name of the RuntimePlatform enum value, for example "Android" or "IPhonePlayer".
        string platform = Application.platform.ToString();
        // The store id is fixed regardless of platform and sent as its integer value.
        var storeId = StoreIDs.NNAppStore;
        commonData.Add(PRConstants.kServerCommonDataStoreID, (int)storeId);

        commonData.Add(PRConstants.kServerCommonDataPlatform, platform);															    //common.platform
        commonData.Add(PRConstants.kServerCommonDataSystemVersion, SystemInfo.operatingSystem);
        commonData.Add(PRConstants.kServerCommonDataDeviceModel, SystemInfo.deviceModel);											    //common.device_model
        commonData.Add(PRConstants.kServerCommonDataDeviceName, deviceName);														    //common.device_name
        if (isCompressed)
        {
            commonData.Add(PRConstants.kServerCommonDataCompression, "gz");
        }
        return commonData;
    }                                                 
#pragma warning disable 0168 //Unity3d

    /// <summary>
    /// Bound to a caller-supplied timeout, or to m_timeOutPeriod when that is zero or less. Every
    /// path that returns normally ends by passing one ServerResponse to completionHandler.
    /// </summary>
    private IEnumerator RequestServer(WWWForm formdata, Action<ServerResponse> completionHandler, bool isCompressed = false, float timeOutPeriod = 0f)
    {
        // Creating the request one frame late also means it never starts on the same frame as the
        // RequestServer call.
        yield return null; //workd around the unity3d error that occured n device build
        // Passing a form makes WWW send a POST.
        WWW httpRequest = new WWW(PRConstants.kServerBaseAddress, formdata);
        DebugUtility.Log(string.Format("Url requested is {0}", PRConstants.kServerBaseAddress));
        float timeSinceRequest = 0.0f;
        bool timeOut = false;
        if (null != httpRequest)
        {
            while (false == httpRequest.isDone)
            {
                // Example: timeOutPeriod 5 stops once more than 5 seconds have accumulated, and 0
                // falls back to 20. Elapsed time is summed from Time.deltaTime, so it follows
                // Time.timeScale.
                if (timeSinceRequest > (timeOutPeriod > 0f ? timeOutPeriod : m_timeOutPeriod))
                {
                    timeOut = true;
                    DebugUtility.Log("Error: timeOut"); 
                    break;
                }
                yield return null;
                timeSinceRequest += Time.deltaTime;
                DebugUtility.Log("Time :" + timeSinceRequest); 
            }
        }
        ServerResponse response = new ServerResponse();
        // Disposing and nulling the request here is why the Dispose after the branches skips this
        // path.
        if (timeOut == true)
        {
            response.m_status = eResponseStatus.FailedToConnect;
            response.m_data = "ServerRequest: Time out";
            DebugUtility.Log("ServerRequest: Time out");
            m_isNetworkAvailable = false;

            httpRequest.Dispose();
            httpRequest = null;
        }
        else if (string.IsNullOrEmpty(httpRequest.error) == false)
        {
            m_isNetworkAvailable = false;
            DebugUtility.Log("Error: " + httpRequest.error);
            response.m_status = eResponseStatus.FailedToConnect;
            response.m_data = "ServerRequest: Failed to connect server";
            DebugUtility.Log("ServerRequest: Failed to connect server");


        }
        else
        {
            // Any error-free reply counts as network available, even if its body is empty or fails
            // to parse below.
            m_isNetworkAvailable = true;
            if (string.IsNullOrEmpty(httpRequest.text) == false)
            {
                string responseString = null;
                // Compressed replies are only logged here. responseString stays null, so parsing
                // is skipped and the callback receives the ServerResponse exactly as it was
                // created above.
                if (isCompressed)
                {
                    string base64String = Convert.ToBase64String(httpRequest.bytes);
                    DebugUtility.Log("Uncompressed data is :" + httpRequest.text);
                    DebugUtility.Log("Base 64 data is :" + base64String);
                }
                else
                {
                    responseString = httpRequest.text; 
                }
                mCurrentResponse = responseString;
                DebugUtility.Log("Response is " + responseString);

                if (responseString != null)
                {
                    // The expected reply shape is {"message_data":{"status":1,...}}. A reply that
                    // is not a JSON object yields null here.
                    Dictionary<string, object> responseDictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                    Dictionary<string, object> responseData = null;
                    // A null dictionary, a missing message_data key, a non-object message_data and
                    // an unconvertible status all throw inside this block. Each of them becomes
                    // Failure in the catch.
                    try
                    {
                        responseData = responseDictionary[PRConstants.kServerResponseData] as Dictionary<string, object>;
                        response.m_data = responseData;
                        // m_data holds the whole message_data dictionary, status included.
                        // Example: "status":1 becomes (eResponseStatus)1.
                        response.m_status = (eResponseStatus)System.Convert.ToInt32(responseData[PRConstants.kServerResponseStatus]);
                    }
                    catch (Exception e)
                    {
                        response.m_data = "failed due to null";
                        response.m_status = eResponseStatus.Failure;
                    }
                }
            }
            else
            {
                // An empty body is reported as Failure, not FailedToConnect, even though the
                // network flag was just set true.
                response = new ServerResponse();
                response.m_status = eResponseStatus.Failure;
                response.m_data = "ServerRequest: Time out";
                DebugUtility.Log("ServerRequest: Time out2");
            }
        }
        // Releases the request on the error and reply paths, since the timeout path has already
        // nulled it.
        if (httpRequest != null)
            httpRequest.Dispose();
        // The handler runs inside this coroutine on the main thread, so an exception it throws
        // ends the coroutine.
        completionHandler(response);
    }

#pragma warning restore 0168  //Unity3d

    #endregion

    #region NetworkStatus Check
    /// <summary>
    /// The caller must run this with StartCoroutine. It sends a GET to a fixed public page, and the
    /// flag becomes true only if that page loads without error within 10 seconds.
    /// </summary>
    public IEnumerator CheckIfNetworkIsAvailable()
    {
        //Check to see if internet connectivity is avaialble
        WWW testPing = new WWW("http://www.google.com");
        float timeTaken = 0.0f;
        float maxTime = 10.0f;
        m_isNetworkAvailable = false;
        while (testPing.isDone == false)
        {
            // Time is added before the yield, so a probe that is still pending after 10 seconds
            // breaks out with timeTaken above maxTime. The check below then rejects it even though
            // error is empty.
            timeTaken += Time.deltaTime;
            if (timeTaken > maxTime)
            {
                break;
            }
            yield return null;
        }
        if (string.IsNullOrEmpty(testPing.error))
        {
            if (timeTaken <= maxTime)
            {
                m_isNetworkAvailable = true;
                
            }
        }
        // Disposing also drops a probe that was still pending after the time limit.
        testPing.Dispose();
    }

    #endregion

    #region PRServerManager Server Requests

    /// <summary>
    /// This is the only wrapper that asks for compression, so its reply takes the compressed branch
    /// and the callback receives the default response.
    /// </summary>
    public void APNSDeviceToken(string deviceToken, Action<ServerResponse> completionHandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kServerMessageDataDeviceToken, deviceToken);
        RequestServer(ePRRequestMessageType.PushNotification, dataDictionary, completionHandler, true, true);
    }

    /// <summary>
    /// Sends common data only, with no message_data.
    /// </summary>
    public void CheckForAutoSync(Action<ServerResponse> completionhandler)
    {
        RequestServer(ePRRequestMessageType.AutoSync, null, completionhandler, true, false);
    }

    /// <summary>
    /// Sends the id under the literal key "sync_id", with the AuoSyncCompleted message type.
    /// </summary>
    public void AutoSyncCompleted(int id, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add("sync_id", id);
        RequestServer(ePRRequestMessageType.AuoSyncCompleted, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends the registration id under "id".
    /// </summary>
    public void RegisterPlayer(string registrationId, Action<ServerResponse> completionhandler)
    {
        DebugUtility.Log("Server request *************************");
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingId, registrationId);
        RequestServer(ePRRequestMessageType.Register, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Both this and IsPlayerRegisterd send the address under email_or_phone and differ only in
    /// message type.
    /// </summary>
    public void IsPlayerActivated(string emailID, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, emailID);
        RequestServer(ePRRequestMessageType.IsActivated, dataDictionary, completionhandler, true, false);
    }

    public void IsPlayerRegisterd(string emailID, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, emailID);
        RequestServer(ePRRequestMessageType.IsRegisterd, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends the password as given in the form data, alongside email_or_phone.
    /// </summary>
    public void LoginPlayer(string loginId, string loginPassword, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, loginId);
        dataDictionary.Add(PRConstants.kGameNetworkingPassword, loginPassword);

        RequestServer(ePRRequestMessageType.Login, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// The id goes under "id", not email_or_phone as in LoginPlayer.
    /// </summary>
    public void LogoutPlayer(string loginId,Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingId, loginId);

        RequestServer(ePRRequestMessageType.Logout, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// The OTP is sent with the new password in a single request.
    /// </summary>
    public void ResetPassword(string loginId, string password, string userOTP, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, loginId);
        dataDictionary.Add(PRConstants.kGameNetworkingPassword, password);
        dataDictionary.Add(PRConstants.kGameNetworkingUserOTP, userOTP);

        RequestServer(ePRRequestMessageType.ResetPassword, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends session_id, unlike the later calls, which send session_token.
    /// </summary>
    public void LoginConfig(string sessionID, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

        dataDictionary.Add(PRConstants.kGameNetworkingSessionId, sessionID);

        RequestServer(ePRRequestMessageType.LoginConfig, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Loyalty is passed through as the caller's string.
    /// </summary>
    public void AddLoyalty(string sessionToken, string loyalty, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

        dataDictionary.Add(PRConstants.kGameNetworkingSessionToken, sessionToken);
        dataDictionary.Add(PRConstants.kGameNetworkingSessionLoyalty, loyalty);

        RequestServer(ePRRequestMessageType.AddLoyalty, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// session and session_legth go as ints and k_factor as a float, all under the caller's session
    /// token.
    /// </summary>
    public void Analytics(string sessionToken, int session, int session_legth, float k_factor, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

        dataDictionary.Add(PRConstants.kGameNetworkingSessionToken, sessionToken);
        dataDictionary.Add(PRConstants.kGameNetworkingSession, session);
        dataDictionary.Add(PRConstants.kGameNetworkingSessionLength,session_legth);
        dataDictionary.Add(PRConstants.kGameNetworkingkFactor, k_factor);
        
        RequestServer(ePRRequestMessageType.Analytics, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Both amounts are sent as ints under the caller's session token.
    /// </summary>
    public void PurchaseLog(string sessionToken, int iap_cost, int iap_num, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

        dataDictionary.Add(PRConstants.kGameNetworkingSessionToken, sessionToken);
        dataDictionary.Add(PRConstants.kGameNetworkingkIAPCost, iap_cost);
        dataDictionary.Add(PRConstants.kGameNetworkingkIAPNum, iap_num);

        RequestServer(ePRRequestMessageType.PurchaseLog, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends email_or_phone with the SetGameData message type.
    /// </summary>
    public void ResumeSession(string loginId, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, loginId);

        RequestServer(ePRRequestMessageType.SetGameData, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends the phone number under "phone" with the GetGameData message type.
    /// </summary>
    public void ResendOTP(string loginIdPhone, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginIDPhone, loginIdPhone);

        RequestServer(ePRRequestMessageType.GetGameData, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Gender is sent as its integer value, and the date of birth is sent unchanged as the caller's
    /// string.
    /// </summary>
    public void AddUserDetails(string loginId, string password, string userName, UserGender gender, string dateOfBirth, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingId, loginId);
        dataDictionary.Add(PRConstants.kGameNetworkingPassword, password);
        dataDictionary.Add(PRConstants.kGameNetworkingUserName, userName);
        dataDictionary.Add(PRConstants.kGameNetworkingUserGender, (int)gender);
        dataDictionary.Add(PRConstants.kGameNetworkingUserDOB, dateOfBirth);

        RequestServer(ePRRequestMessageType.AddUserDetails, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Pairs the phone number with the OTP to confirm activation.
    /// </summary>
    public void SetActivationStatus(string loginIdPhone, string userOTP, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginIDPhone, loginIdPhone);
        dataDictionary.Add(PRConstants.kGameNetworkingUserOTP, userOTP);

        RequestServer(ePRRequestMessageType.SetActivationStatus, dataDictionary, completionhandler, true, false);
    }

    /// <summary>
    /// Sends only email_or_phone and the message type.
    /// </summary>
    public void ForgotPassword(string playerID, Action<ServerResponse> completionhandler)
    {
        Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
        dataDictionary.Add(PRConstants.kGameNetworkingLoginEmailOrPhone, playerID);

        RequestServer(ePRRequestMessageType.ForgotPassword, dataDictionary, completionhandler, true, false);
    }
#endregion

    #region Compression Helpers

    /// <summary>
    /// Encodes the string as UTF-8 bytes, then as Base64. Example: "hi" becomes "aGk=".
    /// </summary>
    private string ConvertToBase64(string utfString)
    {
        byte[] utfBytes = System.Text.Encoding.UTF8.GetBytes(utfString);
        return Convert.ToBase64String(utfBytes);
    }

    /// <summary>
    /// Reverses ConvertToBase64. Input that is not valid Base64 throws FormatException from
    /// Convert.FromBase64String.
    /// </summary>
    private string ConvertFromBase64(string base64String)
    {
        var bytes = Convert.FromBase64String(base64String);
        return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// True when any char is above 255. Example: 'é' (233) does not count and '€' (8364) does,
    /// while an empty array gives false.
    /// </summary>
    private bool ContainsUnicodeCharacter(char[] input)
    {
        return input.Any(c => c > 255);
    }
    #endregion
}
