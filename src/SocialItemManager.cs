/*
 * Keeps a record of friends in a dictionary saved to socialItems.json, under the "stamina" key, as
 * a list of entries holding fbid and time. InitManager loads the file, UpdateStaminaFriendsList
 * appends one entry per friend stamped with today's date, and AutoUpdateStaminaFriendsList drops
 * each entry whose stamp is not today's. IsValidStaminaFriend reports whether a friend id is
 * absent from that list. The dictionary is saved after each change and on every pause or resume.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;

public class SocialItemManager : AutoSingletonManager<SocialItemManager> {

	private const string kSocialItemLives = "stamina";
	private const string kSocialItemLivesFriendId = "lives_friend_id";
	private const string kSocialItemLivesFriendTime = "lives_friend_time";

	Dictionary<string, object> m_socialItemDict = null;
	List<object> m_livesFriendsList = null;
	List<object> m_paywallFriendsList = null;



	public override void InitManager()
	{
		byte[] readSocialItemDict = GameUtilities.SharedInstance().LoadFromFile("socialItems.json");
		if(readSocialItemDict == null)
		{
			m_socialItemDict = new Dictionary<string, object>();
		}
		else
		{
			// Uses an explicit cast, so a JSON root that is not an object throws
			// InvalidCastException here.
			m_socialItemDict = (Dictionary<string, object>)Json.Deserialize(GameUtilities.SharedInstance().GetUTF8EncodedString(readSocialItemDict)
			                                    );
		}
		// Catches deserialization that returns null as well as a missing file.
		if(m_socialItemDict == null)
		{
			m_socialItemDict = new Dictionary<string, object>();
		}
		AutoUpdateStaminaFriendsList ();
	}

	/// <summary>
	/// Runs on both pause and resume because pauseStatus is not checked. It saves first, then
	/// prunes stale entries, which saves again if any were removed.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		SaveConfig ();
		AutoUpdateStaminaFriendsList ();
	}

	private void SaveConfig()
	{
		GameUtilities.SharedInstance().SaveToFile("socialItems.json", GameUtilities.SharedInstance().GetUTF8EncodedBytes(Json.Serialize(m_socialItemDict)));
	}
    
	public void UpdateStaminaFriendsList(List<object> friendsList) {

		bool shouldUpdate = false;
		List<object> m_activeList = null;
		if(m_socialItemDict.ContainsKey (kSocialItemLives))
		{
			m_activeList = m_socialItemDict [kSocialItemLives] as List<object>;
		} 
		else
		{
			m_activeList = new List<object>();
			m_socialItemDict.Add(kSocialItemLives, m_activeList);
		}

		if (m_activeList != null) {
			// There is no duplicate check, so an id passed twice adds two entries.
			for(int i=0; i<friendsList.Count; i++) {
				// create friend object with id and time
				Dictionary<string, object> friend = friendsList [i] as Dictionary<string, object>;

				// Each friend must carry an "id" key, and its value is stored under "fbid".
				string key = friend["id"] as string;

				Dictionary<string,object> friendShareDict;
				friendShareDict = new Dictionary<string, object>() {
					{"fbid", key},
					{"time", System.DateTime.Now.Date.ToString()}
					};

				m_activeList.Add (friendShareDict);
				shouldUpdate = true;
			}
		}

		if(shouldUpdate == true)
		{
			SaveConfig ();
		}
	}

	private void AutoUpdateStaminaFriendsList() {
		bool shouldUpdate = false;
		// Date.ToString gives midnight in the current culture's format. Entries match only if they
		// were written on the same calendar day and with the same format.
		string timeToMatch = System.DateTime.Now.Date.ToString();
		if (m_socialItemDict != null && m_socialItemDict.ContainsKey(kSocialItemLives)) {
			List<object> activeList = m_socialItemDict[kSocialItemLives] as List<object>;
			
			// Walks backwards so that RemoveAt never shifts an entry that has not been checked
			// yet.
			for (int i = activeList.Count - 1; i >= 0; i--)
			{
				Dictionary<string, object> dict = activeList[i] as Dictionary<string, object>;
				
				string checkTime = dict[ "time" ].ToString();
				
				if(timeToMatch != checkTime)
				{
					activeList.RemoveAt(i);
					shouldUpdate = true;
				}
			}
		}

		if(shouldUpdate == true)
		{
			SaveConfig();
		}
	}

	private bool IsValidStaminaFriend(string friendId) {
		
		bool isValid = true;
		
		if (m_socialItemDict != null && m_socialItemDict.ContainsKey(kSocialItemLives)) {
			List<object> activeList = m_socialItemDict[kSocialItemLives] as List<object>;
			
			int index = activeList.FindIndex(delegate(object item) {
				Dictionary<string, object> dict = item as Dictionary<string, object>;
				
				string istFriendId = dict["fbid"] as string;
				
				return (istFriendId == friendId);
			});
			
			// FindIndex returns -1 when no entry matches, which keeps isValid true. Any match
			// means the friend is already recorded.
			if(index != -1)
			{
				isValid = false;
			}
		}
		
		return isValid;
	}	
}
