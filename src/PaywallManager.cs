/*
 * Reads and updates paywall entries held in two lists from GameConfigManager. Both lists are
 * indexed by (int)PaywallType and hold one string-keyed dictionary per paywall. IsDataParam splits
 * the parameters: the unlocked flag and friends details are per-player data read from
 * m_PaywallProgress, while every other parameter comes from PaywallConfig. EnablePaywall marks a
 * paywall unlocked, resets its friends details to an empty list and assigns the progress list back
 * to GameConfigManager. Level lookups scan PaywallConfig in type order for a matching
 * display_level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


public class PaywallManager : AutoSingletonManager<PaywallManager> {
	public delegate void OnPaywallBuySuccess();

	public static event OnPaywallBuySuccess PaywallBuySuccess;

	/// <summary>
	/// Captured in Awake; updateUserPaywallData reads it again from GameConfigManager.
	/// </summary>
	private List<object> m_PaywallProgress = null;


	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(gameObject);

		m_PaywallProgress = AutoSingletonManager<GameConfigManager>.Instance.PaywallProgress;
	}

	public object GetPaywallValue(PaywallType type, PaywallParam param)
	{
		object val = null;
		List<object> m_activeList = null;
		// If progress has not been loaded, data params fall back to PaywallConfig.
		if(IsDataParam(param) && m_PaywallProgress != null)
		{
			m_activeList = m_PaywallProgress;
		}
		else
		{
			m_activeList = AutoSingletonManager<GameConfigManager>.Instance.PaywallConfig;
		}
		
		string key = GetPaywallParamString(param);
		
		Dictionary<string,object> paywallData = null;
		// A type index past the end of the list returns null rather than throwing. A missing key
		// is caught, logged and also gives null.
		if(m_activeList.Count > (int)type)
		{
			paywallData = m_activeList[(int)type] as Dictionary<string, object>;
			try
			{
				val = paywallData[key];
			}
			catch
			{
				Debug.LogError("Key Not Found");
			}
		}
		return val;
	}

	private void SetPaywallValue(PaywallType type, PaywallParam param, object val)
	{
		Dictionary<string,object> paywallData = null;
		// Only data params are written, and any other param is ignored. The write needs
		// m_PaywallProgress loaded with an entry for the type, or it throws.
		if(IsDataParam(param))
		{
			string key = GetPaywallParamString(param);
			List<object> m_activeList = m_PaywallProgress;
			paywallData = m_activeList[(int)type] as Dictionary<string, object>;
			paywallData[key] = val;
		}
	}

	public void EnablePaywall(PaywallType type)
	{
		SetPaywallValue(type, PaywallParam.kPaywallParamIsUnlocked, true);
		clearAllPaywallHelps(type);
		savePaywallProgress();
	}
	
	public bool isPaywallLevel(int inLevel)
	{
		bool foundEventForPaywallLevel = false;
		int level = 0; 
		for (int i = 0; i < AutoSingletonManager<GameConfigManager>.Instance.PaywallConfig.Count; i++)
		{
			// A missing display_level comes back as null, and Convert.ToInt16 turns null into 0,
			// so such a paywall matches an inLevel of 0.
			level = Convert.ToInt16(GetPaywallValue((PaywallType)i, PaywallParam.kPaywallParamDisplayLevel));
			if(level == inLevel)
			{
				foundEventForPaywallLevel = true;
				break;
			}
		}

		return foundEventForPaywallLevel;
	}
	
	private string GetPaywallParamString(PaywallParam type)
	{
		string strParam = string.Empty;
		switch (type)
		{
		case PaywallParam.kPaywallParamID:
			strParam = "id";
			break;
		case PaywallParam.kPaywallParamName:
			strParam = "name";
			break;
		case PaywallParam.kPaywallParamProductID:
			strParam = "product_id";
			break;
		case PaywallParam.kPaywallParamVirtualPrice:
			strParam = "virtual_price";
			break;
		case PaywallParam.kPaywallParamFrndsDetails:
			strParam = "frnds_details";
			break;
		case PaywallParam.kPaywallParamDisplayLevel:
			strParam = "display_level";
			break;
		case PaywallParam.kPaywallParamStarQuantity:
			strParam = "star_quantity";
			break;
		default:
			DebugUtility.Log("Invalid paywall param");
			break;
		}
		
		return strParam;
	}

	/// <summary>
	/// Returns the first type whose display_level equals inLevel, or -1 if none does.
	/// isPaywallLevel is true exactly when this returns something other than -1.
	/// </summary>
	public int GetPaywallTypeForLevel(int inLevel)
	{
		int paywallType = -1;
		for (int i = 0; i < AutoSingletonManager<GameConfigManager>.Instance.PaywallConfig.Count; i++)
		{
			int val = Convert.ToInt16(GetPaywallValue((PaywallType)i, PaywallParam.kPaywallParamDisplayLevel));
			if(val == inLevel)
			{
				paywallType = i;
				break;
			}
		}
		return paywallType;
	}

	private void clearAllPaywallHelps(PaywallType type)
	{
		SetPaywallValue(type, PaywallParam.kPaywallParamFrndsDetails, new List<object>());
	}

	private void savePaywallProgress()
	{
		AutoSingletonManager<GameConfigManager>.Instance.PaywallProgress = m_PaywallProgress;
	}

	private bool IsDataParam(PaywallParam param)
	{
		bool retVal = false;
		if(param == PaywallParam.kPaywallParamIsUnlocked
		   || param == PaywallParam.kPaywallParamFrndsDetails)
		{
			retVal = true;
		}
		return retVal;
	}

	private void updateUserPaywallData()
	{
		m_PaywallProgress = AutoSingletonManager<GameConfigManager>.Instance.PaywallProgress;		
	}
}
