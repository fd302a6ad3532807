/*
 * Keeps locally cached game configuration in step with the server by comparing a fingerprint
 * string per config. UpdateGameConfigIfRequired asks the server for the current fingerprints, and
 * ConfigFingerPrintHandler compares them with m_FingerPrintDict, which InitManager loads from
 * disk. Only configs whose fingerprint changed, or which are new, are then requested.
 * UpdateGameConfigHandler passes each returned config to UpdateGameConfigAndSave, which
 * decompresses it, hands it to the matching GameConfigManager property and writes it to a file
 * named after its key, then persists the fingerprints. A force_upgrade entry in the fingerprint
 * reply skips the comparison and only stores the upgrade details.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Text;
using System.IO;

public class GameConfigUpdateManager : AutoSingletonManager<GameConfigUpdateManager>
{
	
	/// <summary>
	/// Maps each config key to the fingerprint string last seen for it. It is updated in memory
	/// during the comparison and written out by SaveConfig.
	/// </summary>
	Dictionary<string, object> m_FingerPrintDict;
	
	/// <summary>
	/// Holds the force_upgrade object from the latest fingerprint reply, which is also written to
	/// the version-upgrade file.
	/// </summary>
	Dictionary<string, object> m_upgradeDetails;
	
	/// <summary>
	/// Only logs the persistent data path; the fingerprint load happens in InitManager.
	/// </summary>
	public void Init()
	{
		Debug.Log("persistentDataPath " + Application.persistentDataPath);
	}
	
	public override void InitManager()
	{
		LoadConfigFingerPrint ();
	}
	
	/// <summary>
	/// "fingerprint":
	/// {
	/// "leaderboard_info": "1232",
	/// "level_details": "2345",
	/// "powerup_details" : "irghiurgi",
	/// "iap_details" : "3443r3",
	/// "location_config" : "934843598345",
	/// "difficulty_config" :"asdsdasd"
	/// }
	/// </summary>
	public void UpdateGameConfigIfRequired()
	{
		// Passed straight to GetConfigFingerPrint with the trailing flag. The reply, whether
		// success or failure, comes back through ConfigFingerPrintHandler.
		int serverTimeOut = 1;
		ServerInterface.Instance.GetConfigFingerPrint ((response) => { ConfigFingerPrintHandler (response);},serverTimeOut, true);
	}
	
	
	/// <summary>
	/// Loads the config finger print.
	/// </summary>
	private void LoadConfigFingerPrint()
	{
		// This path is built from persistentDataPath directly, while SaveConfig passes only a file
		// name to SaveToFile. Both must resolve to the same file for saved fingerprints to be read
		// back on the next start.
		string path = Application.persistentDataPath + "/configFingerPrint.json";
		m_FingerPrintDict = (Dictionary<string, object>)Json.Deserialize (Encoding.UTF8.GetString(GameUtilities.SharedInstance().LoadFromFile(path)));
	}
	
	/// <summary>
	/// Saves the config finger print.
	/// </summary>
	private void SaveConfig()
	{
		// Serializes the whole fingerprint dictionary as JSON and encodes it as UTF-8.
		GameUtilities.SharedInstance ().SaveToFile (GameConstants.kLocalConfigFingerPrintFileName, System.Text.Encoding.UTF8.GetBytes(Json.Serialize(m_FingerPrintDict)));
	}
	
	/// <summary>
	/// Asks the server for the config.
	/// </summary>
	private void UpdateGameConfig(List<object> configList)
	{
		// configList holds the config keys whose fingerprints differ; the server's reply is
		// handled by UpdateGameConfigHandler.
		ServerInterface.Instance.GetOptimizedGameSettings (configList,(response) => { UpdateGameConfigHandler(response);}, true);
	}
	
	/// <summary>
	/// Configs the finger print handler.
	/// </summary>
	private void ConfigFingerPrintHandler(ServerResponse response)
	{
		
		// Covers a reply that arrives while no fingerprints are loaded.
		if (m_FingerPrintDict == null)
		{
			LoadConfigFingerPrint ();
		}
		
		if (response.m_status == eResponseStatus.Success) {
			DebugUtility.Log("Cipher: FingerPrint Successful");
			List<object> updateList = new List<object> ();
			Dictionary<string, object> responseData = response.m_data as Dictionary<string, object>;
			
			// A forced upgrade takes priority: the upgrade details are stored and no config is
			// fetched in this round.
			if (responseData.ContainsKey("force_upgrade")) {
				m_upgradeDetails  = (Dictionary<string, object>)responseData["force_upgrade"];
				GameUtilities.SharedInstance().SaveToFile(GameConstants.kLocalConfigVersionUpgradeFileName, GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_upgradeDetails)));
			} else {
				// Written before the comparison, so the file still holds the old fingerprints. The
				// new ones reach disk only through the SaveConfig in UpdateGameConfigHandler,
				// after the configs download successfully. If the download fails, the file keeps
				// the old values and the configs are requested again after a restart.
				SaveConfig ();
				Dictionary<string, object> fingerPrintDict = responseData[GameConstants.kServerResponseFingerPrint] as Dictionary<string, object>;
				if (null != fingerPrintDict) {
					foreach (KeyValuePair<string, object> entry in fingerPrintDict) {
						string key = entry.Key;
						// Example: local {level_details: 2345} and server {level_details: 9999,
						// tips: 1} give updateList [level_details, tips], and both fingerprints
						// are overwritten in memory. An equal value, or one that is not a string,
						// leaves the key out.
						if (m_FingerPrintDict.ContainsKey(key)){
							string value = entry.Value as string; //value is new FingerPrint in server
							if(null != value && value != m_FingerPrintDict[key] as string) //changed on the server
							{
								updateList.Add(key);
								m_FingerPrintDict[key]= value;
							}
							else
							{
							}
						}
						else
						{
							// A key unknown locally is always requested and recorded, whatever the
							// type of its value.
							updateList.Add(key);
							m_FingerPrintDict.Add(entry.Key, entry.Value);
						}
					}
				}
				// When nothing changed, no config request is made.
				if (updateList.Count>0)
				{
					UpdateGameConfig(updateList);
				}
			}
		} else {
			DebugUtility.Log ("Cipher: FingerPrint Failure");	
 		}
 		
	}
	
	/// <summary>
	/// Updates the game config handler.
	/// </summary>
	private void UpdateGameConfigHandler(ServerResponse response)
	{
		
		if (response.m_status == eResponseStatus.Success)
		{
			Dictionary<string, object> responseData = response.m_data as Dictionary<string, object>;
			// Maps config keys to their payloads, which UpdateGameConfigAndSave tries to
			// decompress.
			Dictionary <string, object> gameConfigDict = responseData[GameConstants.kServerResponseGameConfig] as Dictionary<string, object>;
			
			foreach(KeyValuePair<string, object> entry in gameConfigDict)
			{
				UpdateGameConfigAndSave(entry);
			}
			// The updated fingerprints are persisted only after every config has been applied.
			SaveConfig();
		}
	}
	
	/// <summary>
	/// Updates the game config and save.
	/// </summary>
	/// <param name="gameConfig">Game config.</param>
	private void UpdateGameConfigAndSave(KeyValuePair<string,object> gameConfig) {
		
		string key = gameConfig.Key;
		object valueObj =  null;
		DebugUtility.Log("UpdateGameConfigAndSave ****************************************");
		string valueArr = gameConfig.Value as string;
		string json = null;
		// Cipher: Applying GZIP decompression to config
		json = GZip.DecompressBase64 (valueArr);
		if (null != json) {		
			valueObj = Json.Deserialize (json);		
			
		} else {
			valueObj = gameConfig.Value;
		}
		
		
		// Keys are matched against file names without their extension, so level_details.json
		// matches the key level_details. The chain stops at the first match.
		if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalLevelDetailsConfigFileName)))
		{
			GameConfigManager.Instance .LevelConfig = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalInAppDetailsFileName)))
		{
			GameConfigManager.Instance .InAppConfig = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalPowerUpDetailsFileName)))
		{
			GameConfigManager.Instance .PowerUpConfig = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalAchievementsDetailsFileName)))
		{
			GameConfigManager.Instance .AchievementDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalConfigLocationDetailsFileName)))
		{
			// Location, difficulty and deep-link offers expect a JSON array, while the others
			// expect an object. A payload of the other shape becomes null through the as cast.
			GameConfigManager.Instance .LocationDetails = valueObj as List<object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalDifficultyConfigFileName)))
		{
			GameConfigManager.Instance .DifficultyDetails = valueObj as List<object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalScoreConfigFileName)))
		{
			GameConfigManager.Instance .ScoreConfidDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalGameSettingsFileName)))
		{
			GameConfigManager.Instance .GameSettings = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalOfferFileName)))
		{
			GameConfigManager.Instance.LimitedOfferDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalDeepLinkOfferFileName)))
		{
			GameConfigManager.Instance.DeepLinkOfferDetails = valueObj as List<object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalTutorialsFileName)))
		{
			GameConfigManager.Instance.TutorialsDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalCharacterPositionsFileName)))
		{
			GameConfigManager.Instance.CharacterPositions = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kTweetFeedFileName)))
		{
			GameConfigManager.Instance.TweetFeedsDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalTipsFileName)))
		{
			GameConfigManager.Instance.TipsDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalizationFileName)))
		{
			GameConfigManager.Instance.LocalizationDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalCollectablesConfigFileName)))
		{
			GameConfigManager.Instance.CollectablesInfo = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kBrandingFileName)))
		{
			GameConfigManager.Instance.BrandingDetails = valueObj as Dictionary<string, object>;
		}
		else if(key.Equals(Path.GetFileNameWithoutExtension(GameConstants.kLocalUsersAdConfigFileName)))
		{
			GameConfigManager.Instance.AdConfig = valueObj as Dictionary<string, object>;
		}
		else
		{
		}
		// Every key is saved as key.json, whether or not it matched a branch above.
		string gameFile = key + ".json";
		// Rejects keys that contain directory parts. For ../x the file name is x.json, which
		// differs from ../x.json, so nothing is written. The GameConfigManager assignment above
		// has already happened by then.
		if (Path.GetFileName (gameFile) != gameFile) {
			DebugUtility.Log ("Cipher: config key is not a plain file name: " + key);
			return;
		}
		
		GameUtilities.SharedInstance ().SaveToFile (gameFile, Encoding.UTF8.GetBytes(Json.Serialize (valueObj)));
	}
}
