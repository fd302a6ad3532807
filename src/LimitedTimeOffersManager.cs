/*
 * Tracks limited-time offers through two dictionaries: a catalog of offers fetched from the server
 * and a per-user record of when each offer expires. checkForOffers replaces the catalog, starts a
 * timer entry for each new offer and drops entries for offers the server no longer sends. Update
 * marks entries whose time has passed, and the lookup methods return the first entry still
 * running. Both dictionaries are read from GameConfigManager and handed back to it after changes.
 * An entry counts as expired once it has an isExpired key, whatever that key's value is.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LimitedTimeOffersManager : AutoSingletonManager<LimitedTimeOffersManager>
{
	/// <summary>
	/// Empty dictionaries are set first, but loadLocalGameConfig then replaces both with
	/// GameConfigManager's, which may be null.
	/// </summary>
	private LimitedTimeOffersManager()
	{
		if (m_offersConfig == null) {
			m_offersConfig = new Dictionary<string,object>();
		}
		if (m_UsersoffersConfig == null) {
			m_UsersoffersConfig = new Dictionary<string,object>();
		}
		loadLocalGameConfig ();
	}
	/// <summary>
	/// Catalog: under limited_time, a list of offer objects with offer_id, id, duration and,
	/// optionally, is_one_time_offer.
	/// </summary>
	private Dictionary<string, object> m_offersConfig;
	/// <summary>
	/// Keyed by id_ plus an offer's id; each value holds expires_on in ticks and, once the offer
	/// has expired, isExpired.
	/// </summary>
	private Dictionary<string, object> m_UsersoffersConfig;

	public Dictionary<string, object> OFFERS {
		get {
			return m_offersConfig;
		}
	}

	/// <summary>
	/// Cleared while Update scans the entries and set again afterwards.
	/// </summary>
	private bool m_runTimer = true;

	private void Awake ()
	{
		// Keeps the manager and its offer state alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}

	public bool isOfferExistForLocation (GameLocations location)
	{
		// The lookup does not use location, so the answer is the same for every location.
		Dictionary<string,object> offer = getCurrentAvailbleOfferForLocation (location);

		if (offer != null) {
			return true;
		}

		return false;
	}

	public void setOfferAsExpired (string inOfferId)
	{
		// Requires at least seven characters. The seventh is upper-cased before the comparison
		// with offer_id, so only stored ids with that letter in upper case can match.
		char[] stringArray = inOfferId.ToCharArray ();
		stringArray [6] = char.ToUpper (stringArray [6]);
		inOfferId = new string (stringArray);
		
		if (m_offersConfig != null && m_offersConfig.ContainsKey ("limited_time")) {
			List<object> offers = m_offersConfig ["limited_time"] as List<object>;
			
			for (int i=0; i<offers.Count; i++) {
				Dictionary<string, object> offer = offers [i] as Dictionary<string, object>;
				
				string offerId = offer ["offer_id"].ToString ();
				if (offerId == inOfferId) {
					// Offers without a readable id fall back to this value, the same fallback
					// checkForOffers uses when it creates entries.
					string id = "420";
					try {
						id = offer ["id"].ToString ();		
					} catch {
                    }
					
					bool isOneTime = false;
					try {
						// A missing or non-bool is_one_time_offer counts as false, and such offers
						// are never marked here.
						isOneTime = (bool)offer ["is_one_time_offer"];			
					} catch {
			
                    }
						
					if (isOneTime) {
						// Only offers that already have a timer entry are marked, and the change
						// is handed back through saveUsersOffersDetails.
						if (m_UsersoffersConfig.ContainsKey ("id_" + id.ToString ())) {
							Dictionary<string, object> usersOffer = m_UsersoffersConfig ["id_" + id.ToString ()] as Dictionary<string, object>;
							usersOffer ["isExpired"] = true;
							
							if (!m_UsersoffersConfig.ContainsKey ("id_" + id.ToString ())) {
								m_UsersoffersConfig.Add ("id_" + id.ToString (), usersOffer);
							} else {
								m_UsersoffersConfig ["id_" + id.ToString ()] = usersOffer;
							}
							
							saveUsersOffersDetails ();
						}
						
					}
				}
			}
		}
	}

	public Dictionary<string, object> getCurrentAvailbleOfferDetailsForLocation (GameLocations location)
	{
		Dictionary<string,object> offer = null;
		string offerID = string.Empty;
		
		if (m_UsersoffersConfig != null) {
			// Takes the first non-expired entry in the dictionary's enumeration order.
			foreach (KeyValuePair<string, object> entry in m_UsersoffersConfig) {
				Dictionary<string, object> val = m_UsersoffersConfig [entry.Key] as Dictionary<string, object>;
				if (!val.ContainsKey ("isExpired")) {
					// Strips the id_ prefix: id_17 gives 17, which is compared with each catalog
					// offer's id as a string.
					offerID = entry.Key.Substring (3);
					
					break;
				}
			}
			
			if (offerID != string.Empty) {
				// Returns null when no catalog offer has that id.
				offer = ((List<object>)m_offersConfig ["limited_time"]).Find (o => ((Dictionary<string,object>)o) ["id"].ToString () == offerID) as Dictionary<string,object>;
			}
		}
		
		return offer;
	}

	public Dictionary<string, object> getCurrentAvailbleOfferForLocation (GameLocations location)
	{
		Dictionary<string,object> offer = null;

		if (m_UsersoffersConfig != null) {
			foreach (KeyValuePair<string, object> entry in m_UsersoffersConfig) {
				Dictionary<string, object> val = m_UsersoffersConfig [entry.Key] as Dictionary<string, object>;
				// Returns the timer entry itself, not the catalog offer.
				if (!val.ContainsKey ("isExpired")) {
					offer = val;
					return offer;
				}
			}
		}
		
		return offer;
	}

	public void Update ()
	{
		if (m_runTimer) {
			m_runTimer = false;
			if (m_UsersoffersConfig != null) {
				foreach (KeyValuePair<string, object> entry in m_UsersoffersConfig) {
					Dictionary<string, object> offer = m_UsersoffersConfig [entry.Key] as Dictionary<string, object>;
					
					if (!offer.ContainsKey ("isExpired")) {
						// expires_on is in ticks. Converting through decimal accepts it whether
						// the JSON layer gives a long or a double.
						DateTime expiryDate = new DateTime ((long)Convert.ToDecimal (offer ["expires_on"]));
						
						// Zero or negative remaining seconds means the offer has run out. Only the
						// flag is set, and the entry stays.
						if (expiryDate.Subtract (DateTime.Now).TotalSeconds <= 0) {
							offer ["isExpired"] = true;
							
							if (!m_UsersoffersConfig.ContainsKey (entry.Key)) {
								m_UsersoffersConfig.Add (entry.Key, offer);
							}
							
							saveUsersOffersDetails ();
						}
					}
				}
			}
			
			m_runTimer = true;
		}
	}

	public void checkForOffers (Action<bool> completionCallback = null)
	{
		ServerInterface.Instance.CheckOffers (
			(response) => {
			if (response.m_status == eResponseStatus.Success) {
				Dictionary<string, object> responseData = response.m_data as Dictionary<string, object>;
				
				if (responseData.ContainsKey ("offers")) {
					Dictionary<string, object> offers = responseData ["offers"] as Dictionary<string, object>;
					
					// An offers value that is null or not an object clears all timer entries.
					if (offers == null) {
						if (m_UsersoffersConfig == null) {
							m_UsersoffersConfig = new Dictionary<string,object> ();
						}
						
						m_UsersoffersConfig.Clear ();
					} else if (offers.ContainsKey ("limited_time")) {
						
						
						List<object> offerData = offers ["limited_time"] as List<object>;
						
						if (m_offersConfig != null) {
							// The catalog is replaced as a whole by the server list.
							m_offersConfig.Clear ();
						} else {
							m_offersConfig = new Dictionary<string, object> ();			
						}
						
						m_offersConfig.Add ("limited_time", offerData);
						saveOffersDetails ();
						
						for (int i=0; i<offerData.Count; i++) {
							
							Dictionary<string, object> tempOffer = new Dictionary<string, object> ();
							
							tempOffer = offerData [i] as Dictionary<string, object>;
							
							string trutlyUnique = "420";
							try {
								trutlyUnique = tempOffer ["id"].ToString ();		
							} catch {
                            }
							
							if (m_UsersoffersConfig == null) {
								m_UsersoffersConfig = new Dictionary<string,object>();
							}
									
							// Existing entries are kept, so repeated checks do not restart an
							// offer's countdown.
							if (!m_UsersoffersConfig.ContainsKey ("id_" + trutlyUnique)) {
								Dictionary<string, object> userOffer = new Dictionary<string, object> ();
								int duration = Convert.ToInt32 (tempOffer ["duration"]);
								// TimeSpan(hours, minutes, seconds) means duration is in minutes:
								// 90 expires 1 h 30 min from now, stored as ticks.
								TimeSpan timeSpan = new TimeSpan (0, duration, 0);
								userOffer ["expires_on"] = DateTime.Now.Add (timeSpan).Ticks;
          
								m_UsersoffersConfig.Add ("id_" + trutlyUnique, userOffer);
								saveUsersOffersDetails ();
							}
					
						}
						
						// Ids are copied to a list first, because removing from
						// m_UsersoffersConfig while enumerating it would throw.
						List<string> trutlyUniqueList = new List<string> ();
						
						foreach (KeyValuePair<string, object> entry in m_UsersoffersConfig) {
							string truelUnique = entry.Key.Remove (0, 3);
							
							trutlyUniqueList.Add (truelUnique);
						}
						
						//Remove Expired offer Details
						foreach (string userOfferId in trutlyUniqueList) {
							
							bool isExist = false;
							for (int i=0; i<offerData.Count; i++) {
								
								Dictionary<string, object> tempOffer = new Dictionary<string, object> ();
								
								tempOffer = offerData [i] as Dictionary<string, object>;
								
								string trutlyUnique = "420";
								try {
									trutlyUnique = tempOffer ["id"].ToString ();		
								} catch {
                                }
								
								if (trutlyUnique == userOfferId) {
									isExist = true;
									break;
								}
							}
							
							if (!isExist) {
								// Drops entries whose id is no longer in the server list.
								m_UsersoffersConfig.Remove ("id_" + userOfferId);
							}
						}
						
						
						
					}
				}
				
				DebugUtility.Log ("Offers received");
			} else {
				
			}
			
			// Also called on failure, with false. A success without an offers key leaves both
			// dictionaries as they were.
			if (completionCallback != null) {
				completionCallback.Invoke (response.m_status == eResponseStatus.Success);
			}
		}
		);
	}

	private void loadLocalGameConfig ()
	{
		// Clears the old catalog's contents before taking GameConfigManager's dictionaries.
		unloadConfig ();
		m_offersConfig = GameConfigManager.Instance.OffersConfig;
		m_UsersoffersConfig = GameConfigManager.Instance.UserOffersConfig;
	}

	private void saveOffersDetails ()
	{
		// Changes reach GameConfigManager only through this setter and the one below.
		GameConfigManager.Instance.OffersConfig = m_offersConfig;
	}

	private void saveUsersOffersDetails ()
	{
		GameConfigManager.Instance.UserOffersConfig = m_UsersoffersConfig;
	}

	private void unloadConfig ()
	{
		if (m_offersConfig != null) {
			m_offersConfig.Clear ();
		}
	}

	public Dictionary<string,object> GetOffer (string inOfferId, OfferType offerType)
	{
		// Only limited-time offers are looked up, and other types return null. offer_id must match
		// exactly, with no case change.
		if (offerType == OfferType.OFFER_TYPE_LIMITED) {
			if (m_offersConfig != null && m_offersConfig.ContainsKey ("limited_time")) {
				List<object> offers = m_offersConfig ["limited_time"] as List<object>;
				
				for (int i=0; i<offers.Count; i++) {
					Dictionary<string, object> offer = offers [i] as Dictionary<string, object>;
					
					string offerId = offer ["offer_id"].ToString ();
					if (offerId == inOfferId) {
						return offer;
					}
				}
			}
		}
		return null;
	}

	public string GetOfferPrice (string curPrice, float discount)
	{
		// Any price containing Rs. returns a fixed string without calculation.
		if (curPrice.Contains ("Rs.")) {
			return "Rs. 187.50";
		}
		
		char[] priceArray = curPrice.ToCharArray ();
		string trimPrice = string.Empty;
		
		// Drops the first character, taken as the currency symbol; the rest must parse as a number
		// in the current culture.
		for (int i=1; i<priceArray.Length; i++) {
			trimPrice += priceArray [i];
		}
		
		double price = System.Convert.ToDouble (trimPrice);
		
		// Reverses a percentage discount: $4.99 with discount 50 gives 4.99 * 100 / 50 = 9.98,
		// returned as $ 9.98. A discount of 100 divides by zero and gives infinity.
		double totalPrice = (100 / (100 - System.Convert.ToDouble (discount))) * price;
		
		return priceArray [0] + " " + string.Format ("{0:0.00}", totalPrice);
	}
}
