/*
 * Shows the paywall that locks a level and lets the user unlock it by collected stars or by paying
 * coins. ShowPaywallDialogueForLevel stores the level, fetches its paywall type from
 * PaywallManager and fills the star and coin figures before sliding the panel in. The star and
 * coin handlers act on that stored level by writing it to "lastunlockedlevel". mUnLockLevel
 * returns to -1 when the dialog is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class paywallScript : MonoBehaviour {
	
	
	public  GameObject mPaywallObj;

	public  Text mStarsCountTxt;
	public  Text mAskBtnTxt;
	public  Text mCoinsToUnLockTxt;		// Price in Virtual coins def for unlock btn
	
	public Button mStarUnlockBtn; 		//Which changes it's image
	public Button mAskUnlockBtn;		//Which changes it's image
	public Button mCoinUnlockBtn;		//Which changes it's image

	
	public Text mTotalCoinsTxt;
	
	private PaywallType mCurrentPaywallType;

	private GameObject mMainObj;
	private int mUnLockLevel = -1;
	
	private void Start() {
	
		mMainObj = GameObject.FindGameObjectWithTag("mainobj");
	}
	
	public void ShowPaywallDialogueForLevel(int level) {
	
		mUnLockLevel = level;
		mCurrentPaywallType = (PaywallType)AutoSingletonManager<PaywallManager>.Instance.GetPaywallTypeForLevel(level);
		SetPaywallDetails();
		LeanTween.moveLocal(mPaywallObj,new Vector3(0f,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void HideRewardDialogue() {
	
		mUnLockLevel = -1;
		LeanTween.moveLocal(mPaywallObj,new Vector3(4825,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	public void OnStarsUnlockBtnClick() {
		// Stars are not rechecked here, so this relies on SetPaywallDetails disabling the button
		// when stars are short.
		ObscuredPrefs.SetInt("lastunlockedlevel",mUnLockLevel);
	}

	public void OnAskUnlockBtnClick() {

	}
	
	public void OnCoinsUnlockBtnClick() {
		int totalCoins = ObscuredPrefs.GetInt("TOTALCOINS");
		
		int mGoldCoinsToPaythis = Convert.ToInt32(AutoSingletonManager<PaywallManager>.Instance.GetPaywallValue(mCurrentPaywallType, PaywallParam.kPaywallParamVirtualPrice));
		// The comparison is strict, so a balance exactly equal to the price does not unlock; this
		// matches the button state set in SetPaywallDetails.
		if(mGoldCoinsToPaythis < totalCoins) {
			mMainObj.GetComponent<maingamescript>().deductFromTotalCoins((int)mGoldCoinsToPaythis);
			ObscuredPrefs.SetInt("lastunlockedlevel",mUnLockLevel);
		}
	}
	
	private void SetPaywallDetails() {
		
		int totalCoins = ObscuredPrefs.GetInt("TOTALCOINS");
		mTotalCoinsTxt.text = totalCoins.ToString();
		
		int mStarsToUnlock = Convert.ToInt32(AutoSingletonManager<PaywallManager>.Instance.GetPaywallValue(mCurrentPaywallType, PaywallParam.kPaywallParamStarQuantity));
		int currentStarQty = 0;
		
		// Sums the stars of every level before the locked one; for level 4 it adds levels 1, 2 and
		// 3, and for level 1 it adds none.
		for (int i=1; i<mUnLockLevel;i++) {
			currentStarQty += AutoSingletonManager<GameConfigManager>.Instance.getStarsCount(i);
		}
		
		mStarsCountTxt.text = currentStarQty.ToString()+"/"+mStarsToUnlock.ToString()+" STARS";
		
		int mGoldCoinsToPaythis = Convert.ToInt32(AutoSingletonManager<PaywallManager>.Instance.GetPaywallValue(mCurrentPaywallType, PaywallParam.kPaywallParamVirtualPrice));
		mCoinsToUnLockTxt.text = mGoldCoinsToPaythis.ToString();
		
		// The star button is enabled and punched only when the sum reaches the required quantity.
		if(currentStarQty >= mStarsToUnlock) {
			mStarUnlockBtn.interactable = true;
			AnimatePunch(mStarUnlockBtn.gameObject);
		}else {
			mStarUnlockBtn.interactable = false;
		}
		
		if(mGoldCoinsToPaythis < totalCoins) {
			mCoinUnlockBtn.interactable = true;
			AnimatePunch(mCoinUnlockBtn.gameObject);
		}else {
			mCoinUnlockBtn.interactable = false;
		}
	}
	
	private void AnimatePunch(GameObject obj) {
		// Plays a one-second punch-eased scale toward 0.8 on the button's RectTransform.
		LeanTween.scale(obj.GetComponent<RectTransform>(),new Vector3(0.8f,0.8f,0.8f),1f).setEase(LeanTweenType.punch);
	}
}
