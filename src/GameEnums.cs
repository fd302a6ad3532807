// The game's enums: server messages and replies, stores, ads and rewards, locations, contest, offers, paywall.

// A reply's status. The server's int "status" is cast straight to it (PRServerManager): 0 = success,
// 1 = failure (the server refused the request). FailedToConnect is set by the game itself when the
// request times out or the connection fails; the server never sends it.
public enum eResponseStatus
{
	Success = 0,
	Failure = 1,
	FailedToConnect = 2,
}

// The "message_type" posted with every request.
public enum ePRRequestMessageType
{
	PushNotification = 1,
	AutoSync = 2,
	AuoSyncCompleted = 3,
	Register = 4,
	IsActivated = 5,
	IsRegisterd = 6,
	Login = 7,
	Logout = 8,
	ResetPassword = 9,
	LoginConfig = 10,
	AddLoyalty = 11,
	Analytics = 12,
	PurchaseLog = 13,
	SetGameData = 14,
	GetGameData = 15,
	AddUserDetails = 16,
	SetActivationStatus = 17,
	ForgotPassword = 18,
	// ServerInterface's requests
	VerifyReceipt = 19,
	TrackIAP = 20,
	CheckOffers = 21,
	CheckFreeOffers = 22,
	RedeemFreeOffer = 23,
	RequestSocialItems = 24,
	GetMySocialItems = 25,
	UpdateSocialItems = 26,
	GetLeaderBoard = 27,
	SetLeaderboard = 28,
	GetFriendsLevelInfo = 29,
	CheckIfDataSyncAvailable = 30,
	SaveProfileData = 31,
	GetProfileData = 32,
	GetConfigFingerPrint = 33,
	GetOptimizedGameSettings = 34,
	GetContestDetails = 35,
	SaveContestProgress = 36,
	GetContestProgress = 37,
	GetContestTotalAchieved = 38,
	IsExistInContestLeaderBoardList = 39,
	AddToContestLeaderBoardList = 40,
}

// The store the build ships to, sent as "store_id".
public enum StoreIDs
{
	NNAppStore = 1,
}

// Sent as "gender".
public enum UserGender
{
	Male = 0,
	Female = 1,
}

// Whether a rewarded video can be offered.
public enum AdAvialalityStatus
{
	eShowFreeAd = 0,
	eNoAd = 1,
	eWaitTillInterval = 2,
	eQuataForTheDayIsOver = 3,
}

// A video reward. The value indexes ad_networks_new.json "rewards" [coin, gold bar, energy, moves] and is
// the distribution position AdManager casts back (0..3); eNone is no reward and indexes nothing.
public enum RewardType
{
	eNone = -1,
	eCoin = 0,
	eGoldBar = 1,
	eEnergy = 2,
	eMoves = 3,
}

// Where an ad or offer shows. The value is the config's "location" int; the name forms the stored
// keys "rv_<name>" and "in_<name>".
public enum GameLocations
{
	eCoinStore = 0,
	eEnergyStore = 1,
	eLevelMap = 2,
	eOutOfMoves = 3,
	eOutOfEnergy = 4,
	eLevelComplete = 5,
}

public enum SaveProfileDataType
{
	kSaveProfileDataTypeLevelProgress = 0,
}

public enum FailureReasons
{
	eGem = 0,
	eBouncer = 1,
	eSecurity = 2,
	eGesture = 3,
	eStranger = 4,
	ePress = 5,
}

// Index into a level's "ease_levelDistribution".
public enum DifficultyLevel
{
	HARD = 0,
	MEDIUM = 1,
}

// The contest config's "contest_type".
public enum ContestType
{
	eGeneric = 0,
}

// The contest config's "product_type" (as eProductType: 0 = coins).
public enum ContestRewardType
{
	eCoin = 0,
}

public enum OfferType
{
	OFFER_TYPE_LIMITED = 0,
}

// An offer's "currency_type" from the server: 0 = coins, 1 = energy.
public enum eProductType
{
	eCoins = 0,
	eEnergy = 1,
}

// A paywall is its index in the paywall config's list; no paywall has a name.
public enum PaywallType
{
}

public enum PaywallParam
{
	kPaywallParamID,
	kPaywallParamName,
	kPaywallParamProductID,
	kPaywallParamVirtualPrice,
	kPaywallParamFrndsDetails,
	kPaywallParamDisplayLevel,
	kPaywallParamStarQuantity,
	kPaywallParamIsUnlocked,
}
