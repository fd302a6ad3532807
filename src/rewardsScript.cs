/*
 * Shows a reward dialog for coins or energy and credits the reward when it is claimed.
 * ShowRewardDialog stores the RewardInfo and callback, switches on the matching currency widgets
 * and slides the panel in; any other reward type is stored but nothing is shown. OnClaimBtnClick
 * credits the amount through the main game script, sets the matching static success flag on
 * maingamescript, hides the dialog, sends a tracking event and finally reports the result to the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class rewardsScript : MonoBehaviour {

	public  GameObject mRewardObj;
	
	public  GameObject mTotalCoinsObj;
	public  GameObject mCenterCoinImageObj;
	public  GameObject mRewardCoinObj;
	
	public  Text mTotalCoinsTxt;
	public  Text mRewardCoinsTxt;
	
	public  GameObject mTotalEnergyObj;
	public  GameObject mCenterEnergyImageObj;
	public  GameObject mRewardEnergyObj;
	
	public  Text mTotalEnergyTxt;
	public  Text mRewardEnergyTxt;
	
	private RewardInfo mCurrentRewardInfo;
	private  GameObject mMainObj;
	private Action<bool> mOnAdRewardedClaimedCallBack;
	
	void Start () {
		mMainObj = GameObject.FindGameObjectWithTag("mainobj");
	}
	
	public void ShowRewardDialog(RewardInfo rewardInfo, Action<bool> onAdRewardedClaimedClbk) {
		mCurrentRewardInfo = rewardInfo;
		this.mOnAdRewardedClaimedCallBack = onAdRewardedClaimedClbk;
		
		if(rewardInfo.mRewardType ==  RewardType.eCoin) {
			ShowRewardCoins(rewardInfo.mRewardAmount);
			LeanTween.moveLocal(mRewardObj,new Vector3(0f,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
		}else if(rewardInfo.mRewardType == RewardType.eEnergy) {
			ShowRewardEnergy(rewardInfo.mRewardAmount);
			LeanTween.moveLocal(mRewardObj,new Vector3(0f,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
		}
	}
	
	public void HideRewardDialog() {
		LeanTween.moveLocal(mRewardObj,new Vector3(4825,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void OnClaimBtnClick() {
		// A reward type other than coin or energy credits nothing, and the callback receives
		// false.
		Boolean isVideoSuccess = false;
		if(mCurrentRewardInfo.mRewardType ==  RewardType.eCoin) {
			isVideoSuccess = true;
			mMainObj.GetComponent<maingamescript>().addToTotalCoins(mCurrentRewardInfo.mRewardAmount);
			maingamescript.inappSuccessCoins = true;
			HideRewardDialog();
			
			Dictionary<string,object> aEventData = new Dictionary<string,object>();
	       	// The event maps the reward amount to the current level padded to three digits; for
	       	// example, 50 coins on level 7 sends "video_watch_50" with "Level_007".
	       	string levelName = "Level_"+ObscuredPrefs.GetInt("currlevel").ToString("D3");
	  		aEventData.Add("video_watch_"+mCurrentRewardInfo.mRewardAmount.ToString(),levelName);
			Apsalar.SendEvent(aEventData,"GD - Coin - Sources");
		}else if(mCurrentRewardInfo.mRewardType == RewardType.eEnergy) {
			isVideoSuccess = true;
			mMainObj.GetComponent<maingamescript>().addFuelCount(mCurrentRewardInfo.mRewardAmount);
			maingamescript.inappSuccessStamina = true;
			HideRewardDialog();
			
			Dictionary<string,object> aEventData = new Dictionary<string,object>();
	       	string levelName = "Level_"+ObscuredPrefs.GetInt("currlevel").ToString("D3");
	  		aEventData.Add("video_watch_"+mCurrentRewardInfo.mRewardAmount.ToString(),levelName);
			Apsalar.SendEvent(aEventData,"GD - Energy - Sources");
		}
		// Invoked without a null check, so ShowRewardDialog must have been given a callback.
		mOnAdRewardedClaimedCallBack(isVideoSuccess);
	}
	
	private void ShowRewardCoins(int rewardedCoins) {
		// Each show method turns off the other currency's three objects, so only one currency set
		// is visible at a time.
		mTotalEnergyObj.SetActive(false);
		mCenterEnergyImageObj.SetActive(false);
		mRewardEnergyObj.SetActive(false);
		
		mTotalCoinsObj.SetActive(true);
		mCenterCoinImageObj.SetActive(true);
		mRewardCoinObj.SetActive(true);
		
		mRewardCoinsTxt.text = "+"+rewardedCoins.ToString();
	}
	
	private void ShowRewardEnergy(int rewardedEnergy) {
		mTotalEnergyObj.SetActive(true);
		mCenterEnergyImageObj.SetActive(true);
		mRewardEnergyObj.SetActive(true);
		
		mTotalCoinsObj.SetActive(false);
		mCenterCoinImageObj.SetActive(false);
		mRewardCoinObj.SetActive(false);
		
		mRewardEnergyTxt.text = "+"+rewardedEnergy.ToString();
	}
}
