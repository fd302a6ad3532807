/*
 * Presents a paid limited-time offer on the level map. CheckShowOfferPanel decides whether to open
 * it, and SetOfferDetails reads the current offer from LimitedTimeOffersManager and the cached
 * store price. While an offer exists, Update recomputes the countdown and the pre-discount price
 * every frame. Buying maps the last digit of the offer id to a product index for the main game
 * script's purchaseProduct. Hiding sets "userOfferDisplayedOnLaunch" to 1 and pausing or quitting
 * resets it to 0, so the automatic display repeats only after a pause or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class offerpackScript : MonoBehaviour {

	public  GameObject mOfferPackObj;				//Main Obj
	public  GameObject mCoinsPanelObj;				//Used for dfferentiating Energy / coins
	public  GameObject mEnergyPanelObj;				//Used for dfferentiating Energy / coins
	
	public  Text mTotalCoinsTxt;					//Total coins text
	public  Text mTotalEnergyTxt;					//Total Energy text
	
	public	Text mTitleTxt;							//Offer text
	public	Text mDescTxt;							//Offer text
	public  Text mBuyableProductAmountTxt;			//Bag of coins or Gold bars text
	public  Text mRemTimeTxt;						//Countdown timer for offer
	public  Text mActualPriceTxt;					//Actual price of the offer Coins
	public  Text mOfferPriceTxt;					//Actual price of the offer Coins
	public  Text mDiscountTxt;						//% of discount
	
	private long mOfferCoinCount;					//For ex if 1000, 2000...
	private string mDiscount;						//Number of Discount
	private string mOfferId;
	private eProductType mOfferType;

	private Action<bool> mOnOfferAcceptedCallBack;
	private GameObject mMainObj;
	private bool isAnimationRunning;
	private Dictionary<string,object> mCurrentOfferDetails;
	
	void Start () {
		mMainObj = GameObject.FindGameObjectWithTag("mainobj");
	}
	
	void OnApplicationPause(bool pauseStatus) {

		if(pauseStatus) {
			ObscuredPrefs.SetInt("userOfferDisplayedOnLaunch",0);
		}
	}
	
	void OnApplicationQuit() {
		ObscuredPrefs.SetInt("userOfferDisplayedOnLaunch",0);
	}
	
	public void ShowOfferPackDialog() {
		
		SetOfferDetails();
		
		LeanTween.moveLocal(mOfferPackObj,new Vector3(0f,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	
	public void HideOfferPackDialog() {
		ObscuredPrefs.SetInt("userOfferDisplayedOnLaunch",1);
		LeanTween.moveLocal(mOfferPackObj,new Vector3(4825,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	
	private void updateScreenValues() {
		
		if(mOfferType == eProductType.eCoins) {
			mCoinsPanelObj.SetActive(true);
			mEnergyPanelObj.SetActive(false);
			mTotalCoinsTxt.text = (ObscuredPrefs.GetInt("TOTALCOINS")).ToString();
		}else if(mOfferType == eProductType.eEnergy) {
			mCoinsPanelObj.SetActive(false);
			mEnergyPanelObj.SetActive(true);
			mTotalEnergyTxt.text = (ObscuredPrefs.GetInt("TotalFuel")).ToString();
		}
	}
	
	
	/// <summary>
	/// Treats the first character of the offer price as a currency symbol and the rest as the
	/// number, then undoes the discount: "$4.00" with discount "20" gives 100/80*4 = 5, shown as
	/// "$5.00". Any parse failure, such as an empty text, a multi-character symbol or a culture
	/// with a different decimal separator, is swallowed and keeps the old text.
	/// </summary>
	private void updateActualPrice() {
		
		try{
		char[] mPriceArray = mOfferPriceTxt.text.ToCharArray();
		string mPriceString = string.Empty;
		for (int i=1;i<mPriceArray.Length;i++){
			mPriceString += mPriceArray[i];
		}
		
		double mOfferPrice = Convert.ToDouble(mPriceString);
		double mActualPrice = 100.0/(100.0-Convert.ToDouble(mDiscount))*mOfferPrice;
		
		mActualPriceTxt.text = (mPriceArray[0]+string.Format("{0:0.00}",mActualPrice));
		}catch {
		}
	} 
	
	public void SetOfferDetails() {
		
		// The offer_id, discount and coin_count reads sit outside any try, so a missing key throws
		// here; mMainObj must already be set by Start.
		mCurrentOfferDetails = AutoSingletonManager<LimitedTimeOffersManager>.Instance.getCurrentAvailbleOfferDetailsForLocation(GameLocations.eLevelMap);
		mOfferId = mCurrentOfferDetails["offer_id"].ToString();
		// The displayed price is the stored string under "ProductPrice" followed by the product
		// index that the main script derives from the offer id.
		mOfferPriceTxt.text =  ObscuredPrefs.GetString("ProductPrice"+mMainObj.GetComponent<maingamescript>().getProductIndex(mOfferId));
		string shownOfferId = mCurrentOfferDetails["offer_id"].ToString();
		if(mOfferId == shownOfferId) {
			
			mDiscount = mCurrentOfferDetails["discount"].ToString();
			mDiscountTxt.text = mDiscount+"%";
			mOfferCoinCount = Convert.ToInt64(mCurrentOfferDetails["coin_count"]);
			mBuyableProductAmountTxt.text = mCurrentOfferDetails["coin_count"].ToString();
			
			// Description and title fall back to fixed text when the key is missing or null.
			try{
			mDescTxt.text = mCurrentOfferDetails["offer_desc"].ToString();
			}catch{
				mDescTxt.text = "HURRY UP!!!";
			}
			
			try{
			mTitleTxt.text = mCurrentOfferDetails["offer_title"].ToString();
			}catch {
				mTitleTxt.text = "LIMITED TIME OFFER";
			}
			
			try{
				// An unparsable currency_type keeps the previous mOfferType.
				mOfferType =  (eProductType)Convert.ToInt32(mCurrentOfferDetails["currency_type"]);
			}catch{
			}
			updateScreenValues();
		}
		
	}
	
	public void Update() {
		
		if(AutoSingletonManager<LimitedTimeOffersManager>.Instance.isOfferExistForLocation(GameLocations.eLevelMap)) {
			displayTime();
			updateActualPrice();
		}
	}
	
	private void displayTime() {
		
		Dictionary<string,object>  mDispatchedCurrentOffer = AutoSingletonManager<LimitedTimeOffersManager>.Instance.getCurrentAvailbleOfferForLocation(GameLocations.eLevelMap);
		
		
		if(mDispatchedCurrentOffer != null) {
		
			// expires_on is read as DateTime ticks, with any fraction truncated by the long cast,
			// and is compared against local time.
			long expiresOn = (long) Convert.ToDecimal(mDispatchedCurrentOffer["expires_on"]);
			DateTime offerExpireTime = new DateTime(expiresOn);
			TimeSpan mTimeLeft = offerExpireTime.Subtract(DateTime.Now);
			
			// Shows only the hours, minutes and seconds components; whole days are excluded from
			// Hours, so 26 hours left shows "02:00:00".
			mRemTimeTxt.text = mTimeLeft.Hours.ToString("D2")+ ":" +  mTimeLeft.Minutes.ToString("D2") + ":" + mTimeLeft.Seconds.ToString("D2");
			
			// The colour turns red under one hour left and is not set back anywhere in this class.
			if(mTimeLeft.TotalMinutes < 60) {
				mRemTimeTxt.color = Color.red;
			}
		}
		
		
	}
	
	
	private void addCoinToUser() {
		
		mTotalCoinsTxt.text = (ObscuredPrefs.GetInt("TOTALCOINS")).ToString();
		mTotalEnergyTxt.text = (ObscuredPrefs.GetInt("TotalFuel")).ToString();
		isAnimationRunning = false;
	}
	
	private void eachCoinAnim() {

		if(mOfferType == eProductType.eCoins) {
			mTotalCoinsTxt.text = (Convert.ToInt64(mTotalCoinsTxt.text)+1).ToString();
		}else {
			mTotalEnergyTxt.text = (Convert.ToInt64(mTotalEnergyTxt.text)+1).ToString();
		}
	}
	
	private void redeemCallback() {
		
		if(mOfferType == eProductType.eCoins) {
			isAnimationRunning = true;
			// Displays the stored total minus the offer amount; for example, 500 stored coins and
			// a 200 offer show 300.
			mTotalCoinsTxt.text = (ObscuredPrefs.GetInt("TOTALCOINS") - mOfferCoinCount).ToString();
		}else if(mOfferType == eProductType.eEnergy) {
			mTotalEnergyTxt.text = (ObscuredPrefs.GetInt("TotalFuel") - mOfferCoinCount).ToString();
		}
	}

	public void onBuyButton() {
		
		// Only the last character of the id is parsed, so "offer_3" gives 3 and buys product 2 for
		// coins or product 9 for energy; energy indexes are offset by 7.
		int mOfferIndex = Convert.ToInt32(mOfferId.Substring(mOfferId.Length - 1));
		if(mOfferType == eProductType.eCoins) {
			mMainObj.GetComponent<maingamescript>().purchaseProduct(mOfferIndex-1);
		}else if(mOfferType == eProductType.eEnergy) {
			mMainObj.GetComponent<maingamescript>().purchaseProduct(7+mOfferIndex-1);
		}
	}
	
	public void CheckShowOfferPanel() {
		
		if(AutoSingletonManager<LimitedTimeOffersManager>.Instance.isOfferExistForLocation(GameLocations.eLevelMap)) {

			// Defaults to level 5 when the game settings lack offer_display_level or it fails to
			// convert.
			int offerDisplayLevel = 5;
			try
			{
				offerDisplayLevel = Convert.ToInt32(AutoSingletonManager<GameConfigManager>.Instance.GameSettings["offer_display_level"]);
			}
			catch {
			}
			
			int currentLevel = ObscuredPrefs.GetInt("currlevel");
			
			if (currentLevel >= offerDisplayLevel )
			{
				bool userOfferDisplayedOnLaunch = false;
				// Any non-zero stored value counts as already shown; a key that was never set
				// reads as 0.
				if(ObscuredPrefs.GetInt("userOfferDisplayedOnLaunch") != 0) {
					userOfferDisplayedOnLaunch = true;
				}
				
				if(userOfferDisplayedOnLaunch == false) {
					
					ShowOfferPackDialog();
				}
			}
		
		}
	}
}
