/// <summary>
/// Constaint definitions related to server and data communication
/// </summary>

public class PRConstants 
{
	#region Server & Data related constants 

    /// <summary>
    /// GetCommonData sends this value twice, as both app_id and appname.
    /// </summary>
    public const string kBundleIdentifier = "com.examplestudio.sultan";
    /// <summary>
    /// Sent with every request as common.version.
    /// </summary>
    public const string kBundleVersion = "1.05";
    /// <summary>
    /// Sent with every request as common.lan.
    /// </summary>
    public const string kGameLanguage = "EN";

    public const string kServerLiveServer = "https://api.gamestudio.example/game_networking/common.php";
    public const string kServerStageServer = "https://stage.gamestudio.example/gusteau/game_networking/common.php";
    /// <summary>
    /// The environment variable is read on every access, because this is a getter and not a const.
    /// When the variable is unset, the fallback is the same URL as kServerLiveServer.
    /// </summary>
    public static string kServerBaseAddress { get { return System.Environment.GetEnvironmentVariable("SULTAN_SERVER_URL") ?? "https://api.gamestudio.example/game_networking/common.php"; } }

	//Common - message type
    public const string kServerMessgeType = "message_type";
    /// <summary>
    /// Form field holding the JSON text built by RequestServer: a "common" object, plus
    /// "message_data" when the request has arguments.
    /// </summary>
    public const string kServerData = "data";

	//Common - data param
    public const string kServerCommonData = "common";
    /// <summary>
    /// The keys from here down to kServerCommonDataAppName name the entries of the "common"
    /// dictionary filled by GetCommonData.
    /// </summary>
    public const string kServerCommonDataUniqueId = "device_id";
    public const string kServerCommonDataVersion = "version";
    public const string kServerCommonDataAppId = "app_id";
    public const string kServerCommonDataPlatform = "platform";
    public const string kServerCommonDataDeviceName = "device_name";
    public const string kServerCommonDataSystemVersion = "system_version";
    public const string kServerCommonDataDeviceModel = "device_model";
    /// <summary>
    /// Added only for compressed requests, and then always with the value "gz".
    /// </summary>
    public const string kServerCommonDataCompression = "compression";
    public const string kServerCommonDataLevelNum = "level_num";
    public const string kServerCommonDataStoreID = "store_id";
    public const string kServerCommonDataGameLanguage = "lan";
    public const string kServerCommonDataAppName = "appname";

	//Common - message params
    public const string kServerMessageData = "message_data";
    public const string kServerMessageDataProfileData = "profile_data";
    /// <summary>
    /// Key for the token argument of APNSDeviceToken.
    /// </summary>
    public const string kServerMessageDataDeviceToken = "push_devicetoken";

    //Server response
    public const string kServerResponseData = "message_data";
    /// <summary>
    /// kServerResponseData above is the same string as kServerMessageData, so a reply's payload
    /// sits under the same key that requests use for their arguments.
    /// </summary>
    public const string kServerResponseType = "message_type";
    /// <summary>
    /// Read from inside the reply's message_data object, converted to int and cast to
    /// eResponseStatus.
    /// </summary>
    public const string kServerResponseStatus = "status";

    //Login and Registration 
    public const string kGameNetworkingId = "id";
    public const string kGameNetworkingPassword = "password";
    public const string kGameNetworkingUserOTP = "otp";

    /// <summary>
    /// Sent by login, reset, activation-check, registered-check, forgot-password and resume
    /// requests.
    /// </summary>
    public const string kGameNetworkingLoginEmailOrPhone = "email_or_phone";
    /// <summary>
    /// The session id is sent only by LoginConfig, while the token below is sent by AddLoyalty,
    /// Analytics and PurchaseLog.
    /// </summary>
    public const string kGameNetworkingSessionId = "session_id";
    public const string kGameNetworkingSessionToken = "session_token";

    public const string kGameNetworkingSessionLoyalty = "loyalty";
    public const string kGameNetworkingSession = "session";
    /// <summary>
    /// The quoted text is the key the server receives, so editing it changes the request, while
    /// renaming the constant does not.
    /// </summary>
    public const string kGameNetworkingSessionLength = "session_legth";
    public const string kGameNetworkingkFactor = "k_factor";

    /// <summary>
    /// Both are sent as ints by PurchaseLog.
    /// </summary>
    public const string kGameNetworkingkIAPCost = "iap_cost";
    public const string kGameNetworkingkIAPNum = "iap_num";

    /// <summary>
    /// Sent by ResendOTP and SetActivationStatus instead of email_or_phone.
    /// </summary>
    public const string kGameNetworkingLoginIDPhone = "phone";
    public const string kGameNetworkingUserName = "user_name";
    /// <summary>
    /// Sent as the integer value of UserGender. The date of birth below is passed through as the
    /// caller's string unchanged.
    /// </summary>
    public const string kGameNetworkingUserGender = "gender";
    public const string kGameNetworkingUserDOB = "dob";

    #endregion

}
