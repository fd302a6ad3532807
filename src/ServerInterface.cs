/*
 * Turns each backend call into a request. A method builds the message_data dictionary from its
 * arguments, and the private Request hands it, with its message type, to PRServerManager's
 * RequestServer. The ServerResponse then reaches the caller's completionHandler. The class holds
 * no fields of its own, and every call builds a new dictionary. The contest calls start from the
 * dictionary ContestData gives and add their own keys to it. CheckOffers, CheckFreeOffers and
 * GetConfigFingerPrint send null as their message data, so their requests carry only the message
 * type.
 */
using System;
using System.Collections.Generic;

// The game's link to its backend for everything but registration: each call is a request of the same
// protocol as PRServerManager's (message_type + data {common, message_data}) and goes through it.
// The trailing bool some callers pass marks a request made in the background; the request is the same.
public class ServerInterface : AutoSingletonManager<ServerInterface>
{
	/// <summary>
	/// Every request goes out with the same two flags, true and false. The default timeOut of 0 is
	/// what every method passes except GetConfigFingerPrint, which passes its own. The first use of
	/// PRServerManager.Instance finds or makes that manager, so no setup call is needed before a
	/// request.
	/// </summary>
	private void Request(ePRRequestMessageType msgType, Dictionary<string, object> msgData, Action<ServerResponse> completionHandler, float timeOut = 0f)
	{
		AutoSingletonManager<PRServerManager>.Instance.RequestServer(msgType, msgData, completionHandler, true, false, timeOut);
	}

	#region Store
	/// <summary>
	/// The receipt JSON and its signature go as the strings given, unparsed, next to the product
	/// and the currency code.
	/// </summary>
	public void VerifyReceipt(string originalJson, string productId, string currencyCode, string signature, Action<ServerResponse> completionHandler)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("receipt", originalJson);
		data.Add("product_id", productId);
		data.Add("currency_code", currencyCode);
		data.Add("signature", signature);
		Request(ePRRequestMessageType.VerifyReceipt, data, completionHandler);
	}

	/// <summary>
	/// The time since install is sent as the long it is given, under "time_since_install".
	/// retryCount is passed through as given, so counting retries is up to the caller.
	/// </summary>
	public void TrackIAP(long ticksSinceInstall, string productId, int level, int retryCount, Action<ServerResponse> completionHandler)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("time_since_install", ticksSinceInstall);
		data.Add("product_id", productId);
		data.Add("level", level);
		data.Add("retry_count", retryCount);
		Request(ePRRequestMessageType.TrackIAP, data, completionHandler);
	}

	public void CheckOffers(Action<ServerResponse> completionHandler)
	{
		Request(ePRRequestMessageType.CheckOffers, null, completionHandler);
	}

	public void CheckFreeOffers(Action<ServerResponse> completionHandler)
	{
		Request(ePRRequestMessageType.CheckFreeOffers, null, completionHandler);
	}

	/// <summary>
	/// offerId is the only field, and it is sent as an int under "offer_id".
	/// </summary>
	public void RedeemFreeOffer(int offerId, Action<ServerResponse> completionHandler)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("offer_id", offerId);
		Request(ePRRequestMessageType.RedeemFreeOffer, data, completionHandler);
	}
	#endregion

	#region Friends
	/// <summary>
	/// The items list is put into the request as the object the caller passed, under "items", next
	/// to the player's fb name and id.
	/// </summary>
	public void RequestSocialItems(string fbName, string fbId, List<object> items, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_name", fbName);
		data.Add("fb_id", fbId);
		data.Add("items", items);
		Request(ePRRequestMessageType.RequestSocialItems, data, completionHandler);
	}

	public void GetMySocialItems(string fbId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_id", fbId);
		Request(ePRRequestMessageType.GetMySocialItems, data, completionHandler);
	}

	public void UpdateSocialItems(string fbId, List<object> items, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_id", fbId);
		data.Add("items", items);
		Request(ePRRequestMessageType.UpdateSocialItems, data, completionHandler);
	}

	/// <summary>
	/// Asks for one level's leaderboard among the given friend ids. level is an int and friendIds
	/// is sent as a list of strings.
	/// </summary>
	public void GetLeaderBoard(string fbId, int level, List<string> friendIds, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_id", fbId);
		data.Add("level", level);
		data.Add("friend_ids", friendIds);
		Request(ePRRequestMessageType.GetLeaderBoard, data, completionHandler);
	}

	/// <summary>
	/// Unlike the other leaderboard calls, this one has no background flag. levelScores is sent as
	/// a nested dictionary under "level_scores".
	/// </summary>
	public void SetLeaderboard(string fbName, string fbId, List<string> friendIds, Dictionary<string, object> levelScores, Action<ServerResponse> completionHandler)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_name", fbName);
		data.Add("fb_id", fbId);
		data.Add("friend_ids", friendIds);
		data.Add("level_scores", levelScores);
		Request(ePRRequestMessageType.SetLeaderboard, data, completionHandler);
	}

	public void GetFriendsLevelInfo(string fbId, List<string> friendIds, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_id", fbId);
		data.Add("friend_ids", friendIds);
		Request(ePRRequestMessageType.GetFriendsLevelInfo, data, completionHandler);
	}
	#endregion

	#region Profile and config
	public void CheckIfDataSyncAvailable(string playerId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("player_id", playerId);
		Request(ePRRequestMessageType.CheckIfDataSyncAvailable, data, completionHandler);
	}

	/// <summary>
	/// Here the completion handler comes before the profile data, unlike the argument order
	/// elsewhere. The profile payload goes under the key PRConstants.kServerMessageDataProfileData,
	/// not under a literal name.
	/// </summary>
	public void SaveProfileData(string playerId, string fbLinkId, Action<ServerResponse> completionHandler, string profileData)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("player_id", playerId);
		data.Add("fb_id", fbLinkId);
		data.Add(PRConstants.kServerMessageDataProfileData, profileData);
		Request(ePRRequestMessageType.SaveProfileData, data, completionHandler);
	}

	public void GetProfileData(string playerId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("player_id", playerId);
		Request(ePRRequestMessageType.GetProfileData, data, completionHandler);
	}

	/// <summary>
	/// The int timeOut is widened to float for Request. This is the one call that sets a timeout of
	/// its own.
	/// </summary>
	public void GetConfigFingerPrint(Action<ServerResponse> completionHandler, int timeOut, bool isBackground = false)
	{
		Request(ePRRequestMessageType.GetConfigFingerPrint, null, completionHandler, timeOut);
	}

	/// <summary>
	/// configNames is sent as given, under "config_names". Its entries are whatever objects the
	/// caller put in the list.
	/// </summary>
	public void GetOptimizedGameSettings(List<object> configNames, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("config_names", configNames);
		Request(ePRRequestMessageType.GetOptimizedGameSettings, data, completionHandler);
	}
	#endregion

	#region Contest
	/// <summary>
	/// Each of the four contest calls below sends only "reg_id", built by ContestData.
	/// </summary>
	public void GetContestDetails(string regId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Request(ePRRequestMessageType.GetContestDetails, ContestData(regId), completionHandler);
	}

	public void SaveContestProgress(string regId, Action<ServerResponse> completionHandler)
	{
		Request(ePRRequestMessageType.SaveContestProgress, ContestData(regId), completionHandler);
	}

	public void GetContestProgress(string regId, Action<ServerResponse> completionHandler)
	{
		Request(ePRRequestMessageType.GetContestProgress, ContestData(regId), completionHandler);
	}

	public void GetContestTotalAchieved(string regId, Action<ServerResponse> completionHandler)
	{
		Request(ePRRequestMessageType.GetContestTotalAchieved, ContestData(regId), completionHandler);
	}

	/// <summary>
	/// Adds "contest_id" to the reg_id dictionary. Dictionary.Add would throw on a key already
	/// present, but the two keys here differ.
	/// </summary>
	public void isExistInContestLeaderBoardList(string regId, int contestId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = ContestData(regId);
		data.Add("contest_id", contestId);
		Request(ePRRequestMessageType.IsExistInContestLeaderBoardList, data, completionHandler);
	}

	/// <summary>
	/// Sends the contest id and the winner flag, a bool under "is_winner", along with reg_id.
	/// </summary>
	public void AddToContestLeaderBoardList(string regId, bool isWinner, int contestId, Action<ServerResponse> completionHandler, bool isBackground = false)
	{
		Dictionary<string, object> data = ContestData(regId);
		data.Add("contest_id", contestId);
		data.Add("is_winner", isWinner);
		Request(ePRRequestMessageType.AddToContestLeaderBoardList, data, completionHandler);
	}

	/// <summary>
	/// Returns a new dictionary on each call, so a caller that adds keys changes only its own
	/// request. A caller must not add "reg_id" again, or Dictionary.Add throws ArgumentException.
	/// </summary>
	private Dictionary<string, object> ContestData(string regId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("reg_id", regId);
		return data;
	}
	#endregion
}
