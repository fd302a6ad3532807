/*
 * Holds the string and integer constants shared across the game: local config file names, JSON
 * keys for each config section, per-user keys, server reply keys and a few limits. Because they
 * are C# const fields, their values are compiled into every caller, so changing one means
 * rebuilding all code that uses it. Several keys share one value, such as count, id, name, tile_id
 * and reward_coins. A search by value can therefore find more than one meaning.
 */
using UnityEngine;

/// <summary>
/// Members are read through the type name, for example GameConstants.kServerResponseFingerPrint.
/// </summary>
public class GameConstants {

	/// <summary>
	/// The name of the file that local configuration.
	/// Local Configuration FileNames
	/// </summary>
	public const string kLocalConfigFingerPrintFileName = "configFingerPrint.json";
	/// <summary>
	/// GameConfigUpdateManager strips the extension from these names and compares the rest with
	/// server config keys. The part before .json must therefore equal the key the server sends; for
	/// example, level_details matches level_details.json. The same key plus .json is also the file
	/// name the config is saved under.
	/// </summary>
	public const string kLocalInAppDetailsFileName = "inapp_details.json";
	public const string kLocalPowerUpDetailsFileName = "powerup_details.json";
	public const string kLocalAchievementsDetailsFileName = "achievement_infos.json";
	public const string kLocalLevelDetailsConfigFileName = "level_details.json";
	/// <summary>
	/// Receives the force_upgrade object taken from a fingerprint reply.
	/// </summary>
	public const string kLocalConfigVersionUpgradeFileName = "version_upgrade.json";
	public const string kLocalConfigLevelProgressFileName = "level_progress.json";
	public const string kLocalConfigLocationDetailsFileName = "location_config.json";
	public const string kLocalSocialItemConfigFileName = "socialItems.json";
	/// <summary>
	/// Paywall.json starts with a capital letter, unlike its neighbours. On case-sensitive file
	/// systems it must be matched exactly.
	/// </summary>
	public const string kLocalPaywallConfigFileName = "Paywall.json";
	public const string kLocalDifficultyConfigFileName = "difficulty_config.json";
	public const string kLocalScoreConfigFileName = "score_config.json";
	public const string kLocalUserConfigFileName = "user_config.json";
	public const string kLocalGameSettingsFileName = "game_settings.json";
	public const string kLocalTipsFileName = "tips.json";
	/// <summary>
	/// twitter_feeds, branding, localisation and tips are also config keys that
	/// UpdateGameConfigAndSave routes through these names.
	/// </summary>
	public const string kTweetFeedFileName = "twitter_feeds.json";
	public const string kBrandingFileName = "branding.json";
    public const string kLocalizationFileName = "localisation.json";
	public const string kLocalUserAdDisplay = "user_ad.json";
    public const string kLocalAchievementProgressFileName = "Achievements.json";
	public const string kLocalCharacterConfigFileName = "character_config.json";
	/// <summary>
	/// character_position is the routing key for character positions; it is singular, while the
	/// property it fills is plural.
	/// </summary>
	public const string kLocalCharacterPositionsFileName = "character_position.json";
	public const string kLocalOfferFileName = "offer_packs.json";
	public const string kLocalDeepLinkOfferFileName = "deeplink_offers.json";
	public const string kLocalTutorialsFileName = "tutorials.json";
	public const string kLocalCollectablesConfigFileName = "collectibles_config.json";
	public const string kLocalContestConfigFileName = "local_data.json";
	public const string kLocalCameraProgressConfigFileName = "camera_progress.json";
	public const string kLocalOfferConfigFileName = "offers.json";
	public const string kLocalUsersOfferConfigFileName = "users_offers.json";
	/// <summary>
	/// The ad config is routed by the key ad_networks_new, which differs from the ad display file
	/// user_ad.json above.
	/// </summary>
	public const string kLocalUsersAdConfigFileName = "ad_networks_new.json";
	//LevelProgress
	public const string kLevelProgressLevelName = "level_";
	public const string kLevelProgressScore = "Score";

	/// <summary>
	/// The name of the file that local configuration.
	/// Paywall Configuration
	/// </summary>
	public const string kPaywallId="id";
	public const string kPaywallName="name";
	public const string kPaywallProductId="product_id";
	public const string kPaywallVirtualPrice="virtual_price";
	public const string kPaywallFrndsDetails="frnds_details";
	public const string kPaywallKey = "pay_walls";
	public const string kPaywallStarQuantity = "star_quantity";
	public const string kPaywallDisplayLevel = "display_level";

	/// <summary>
	/// The name of the file that local configuration FILE
	/// LevelConfiguration Details.
	/// </summary>
	public const string kLevelDetailsLevelName = "level_";
	public const string kLevelDetailsTargetScores = "target_score";
	public const string kLevelDetailTargetMoves = "target_moves";
	public const string kLevelDetailsTagetDuration = "target_duration";
	public const string kLevelDetailsLevelStartBoosters = "level_start_booster";
	public const string kLevelDetailsDifficulty = "difficulty";
	public const string kLevelDetailsTargetGoals = "target_goals";
	public const string kLevelDetailsTargetGestures = "target_gestures";
	public const string kLevelDetailsTargetCharacters = "target_characters";
	public const string kLevelDetailsTargetGems = "target_gems";
	public const string kLevelDetailsTileId = "tile_id";
	/// <summary>
	/// tile_id, character_id and count reappear with the same values in other sections below.
	/// </summary>
	public const string kLevelDetailsCharacterId = "character_id";
	public const string kLevelDetailsGemId = "gem_id";
	public const string kLevelDetailsCount = "count";
	public const string kLevelDetailsEnergyRequired = "energy_required";
	public const string kLevelDetailsCharacterLayout = "character_layout";
	public const string kLevelDetailsBoosterTrigger = "powerup_trigger";
	public const string kLevelDetailsRewardCoins = "reward_coins";
	public const string kLevelDetailsRewardCoinsPercentages = "reward_coins_percentages";

	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for Version Upgrade;
	/// </summary>
	public const string kForceUpgradeKey = "force_upgrade";

	/// Keys for GridStructure;
	public const string kGridStructureKey = "grid_layout";

	/// <summary>
	/// The name of the file that local configuration keys for 
	/// DeepLink keys.
	/// </summary>

	public const string kDeepLinkRewardString = "fb_reward_id";
	public const string kDeepLinkTargetUrl = "target_url";

	/// <summary>
	/// User default Keys.
	/// </summary>
	public const string kUserCashKey = "cash_balance";
	public const string kUserGoldBarKey = "gold_bar_balance";
	public const string kUserLastFillTime = "last_fill_time";
	public const string kUserEnergyCount = "energy_count";
	public const string kUserPowerUps = "powerups";
	public const string kUserPowerUpCount = "count";
	public const string kUserGestures = "gestures";
	public const string kUserGestureId = "id";
	public const string kUserGestureLevel = "level";
	public const string kUserLevelAttempt = "level_failed_attempt";
	public const string kUserAppInstallTime = "app_install_time";
	public const string kUserPaywalls = "paywalls";

	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for Local Inapp Configurations
	/// </summary>
	public const string kCoinPacks = "coin_packs";
	public const string kGemPacks = "gem_packs";
	public const string kProductId = "product_id";
	public const string kId = "id";
	public const string kName = "name";
	public const string kPrice = "price";
	public const string kDiscount = "discount";
	public const string kCount = "count";
	public const string kType = "type";
	public const string kText = "text";
	public const string k9AppsID = "product_9Apps_id";
	public const string k9AppsConfig = "nn_apps_config";
	public const string kAchievement = "achievements";

	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for Achievements Configurations
	/// </summary>
	public const string kAchievementName = "name";
	public const string kAchievementDescription = "description";
	public const string kAchievementCompletedDescription = "description_complete";
	/// <summary>
	/// achievement_id and id are separate fields of one achievement entry.
	/// </summary>
	public const string kAchievementAID = "achievement_id";
	public const string kAchievementTarget = "target";
	public const string kAchievementID = "id";
	public const string kAchievementHeader = "header";
	public const string kAchievementRewardCount = "reward_coins";
	public const string kAchievementProgress = "progress";
	/// <summary>
	/// Completion and claim are kept as two separate flags.
	/// </summary>
	public const string kAchievementIsCompleted = "achievement_completed";
	public const string kAchievementIsClaimed = "achievement_claimed";
	
	/// <summary>
	/// The name of the file for tutorials configuration 
	/// Keys for tutorials Configurations
	/// </summary>
	public const string kTutorialID = "tutorial_id";
	public const string kTutorialTileID = "tile_id";
	public const string kTutorialTilePosition = "tile_pos";
	public const string kTutorialCanDismiss = "should_dismiss";
	public const string kTutorialImageRequired = "image_required";
	public const string kTutorialDesc = "tut_desc";
	public const string kTutorialOrientation = "tut_orientation";

	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for PowerUp Configurations
	/// </summary>
	public const string kPowerUpStartBooster ="start_booster";
	public const string kPowerUpInGameBooster = "ingame_booster";
	public const string kPowerUpEndGameBooster = "endgame_booster";
	public const string kPowerUpName = "name";
	public const string kPowerUpId = "id";
	public const string kPowerUpProductID = "product_id";
	public const string kPowerUpVirtualPrice = "virtual_price";
	public const string kPowerUpUnlockLevel = "unlock_level";
	public const string kPowerUpQuantity = "quantity";
	public const string kPowerUpDescription = "description";
	public const string kPowerUpCurrencyType = "currency_type";
	
	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for Game Settins;
	/// </summary>
	public const string kMaxEnergyCountSetting = "max_energyCount";
	public const string kFilltimeForEnergySetting = "filltime_for_energy";
	public const string kGestureUpgradeSetting = "gesture_upgrade";
	public const string kTileIdSetting = "tile_id";
	public const string kTileLevelSetting = "levels";
	public const string kTileStrengthSetting = "strength";
	public const string kTileDescriptionSetting = "description";
	public const string kTileCostSetting = "cost";
	public const string kDailyBonus = "daily_bonus";
	/// <summary>
	/// daily_bonus and native_ads sit with the game settings keys.
	/// </summary>
	public const string kNativeConfig = "native_ads";
	
	
	/// <summary>
	/// The name of the file that local configuration keys
	/// Keys for Character Details
	/// </summary>
	public const string kCharacterDetailsID = "id";
	public const string kCharacterDetailsCharID = "character_id";
	public const string kCharacterDetailsCharName = "character_name";
	public const string kCharacterDetailsPriorityTiles = "priority_tild_ids";
	public const string kCharacterDetailsMaxEnergy = "max_energy";
	public const string kCharacterDetailsType = "character_type";
	
	/// <summary>
	/// Counter and flag names with camel-case values, unlike the snake-case config keys.
	/// </summary>
	public const string kCoinStoreVideoViews = "CoinStoreVideoViews";
	
	public const string kEnergyStoreVideoViews = "EnergyStoreVideoViews";
	
	public const string kUserOfferDisplayedOnLaunch = "userOfferDisplayedOnLaunch";
	
	public const string kUploadVersion = "v 1.05";

	/// <summary>
	/// Server response keys.
	/// </summary>
	public const string kServerResponseData = "message_data";
	public const string kServerResponseType = "message_type";
	public const string kServerResponseStatus = "status";
	public const string kServerResponseGameConfig = "game_config";
	public const string kServerResponseFingerPrint = "fingerprint";
	public const string kServerResponseMaxLevel = "max_level";
	public const string kServerResponseSameDevice = "same_device";
	public const string kServerResponseOthersScore = "scores";
	public const string kServerResponseScore = "score";
	public const string kServerResponseFbId = "fid";
	public const string kServerResponseName = "name";
	public const string kServerResponseFrom = "from";
	public const string kServerResponseItems = "items";

	/// <summary>
	/// Version Need to Upgraded Key
	/// </summary>
	public const string kVersionType = "upgrade_type";
	public const string kVersionHasGift = "incentivize";
	public const string kVersionGiftCount = "giftCoin_count";
	public const string kVersionVersionList = "versions";
	public const string kVersionUpgradeText = "upgrade_text";
	public const string kContestAchieved = "achieved";
	public const string kContestCompleted = "user_won";
	public const string kContestParticipant = "participant";
	/// <summary>
	/// appinstallTime differs from kUserAppInstallTime (app_install_time), so the two keys address
	/// different values.
	/// </summary>
	public const string kAppInstallTime = "appinstallTime";
	
	public const string kHasDoneRevivalOnce = "hasdonerevivalonce";
	/// <summary>
	/// Integer limits: a level count and a leaderboard player count.
	/// </summary>
	public const int kMaxGameLevels = 60;
	public const string kLeaderBoardID = "YOUR_LEADERBOARD_ID";
	public const int kMaxLeaderBoardPlayers = 25;
	
	public const string kProductName = "Sultan: The Game";
	public const string kPlayStoreID = "YOUR_PLAY_GAMES_APP_ID";
}
