/*
 * Shows a free-offer dialog from a server check and credits coins or fuel when the user claims it.
 * CheckFreeOffers asks the server for offers. On success it passes the response data through
 * ShowFreeOfferPackDialog to SetOfferDetails, which copies the first entry of "offers" into the
 * title, count, id and product-type fields, and then the panel slides in. onClaimButtonClick sends
 * mOfferId to the server, and redeemCallback credits mOfferCoinCount through the main game script
 * and slides the panel away. Fields persist between dialogs, so a value that fails to parse in a
 * later offer keeps the previous offer's value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class freeOfferScript : MonoBehaviour {

	public  GameObject mOfferPackObj;				//Main Obj
	public  GameObject mCoinsPanelObj;				//Used for dfferentiating Energy / coins
	public  GameObject mEnergyPanelObj;				//Used for dfferentiating Energy / coins
	
	public  Text mTotalCoinsTxt;					//Total coins text
	public  Text mTotalEnergyTxt;					//Total Energy text
	
	public	Text mTitleTxt;							//Offer text
	public	Text mDescTxt;							//Offer text
	public  Text mCountTxt;							//Bag of coins or Gold bars text
	
	private int mOfferCoinCount;					//Number of Coins offered
	private int mOfferId;
	private eProductType mProductType;

	private Action<bool> mOnOfferAcceptedCallBack;
	private GameObject mMainObj;
	private bool isAnimationRunning;
	private Dictionary<string, object> mCurrentOfferDetails;
	
	void Start () {
		mMainObj = GameObject.FindGameObjectWithTag("mainobj");
	}
	
	public void ShowFreeOfferPackDialog(object details) {
		SetOfferDetails(details);
		
		// Slides the panel to the local origin over half a second; HideFreeOfferPackDialog parks
		// it back at x = 4825 with the same ease.
		LeanTween.moveLocal(mOfferPackObj,new Vector3(0f,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
		
	}
	
	
	public void HideFreeOfferPackDialog() {

		LeanTween.moveLocal(mOfferPackObj,new Vector3(4825,0f,0f),0.5f).setEase(LeanTweenType.easeInQuad);
	}
	
	
	private void updateScreenValues() {
		
		// Any product type other than eCoins or eEnergy leaves both panels and both totals as they
		// were.
		if(mProductType == eProductType.eCoins) {
			mCoinsPanelObj.SetActive(true);
			mEnergyPanelObj.SetActive(false);
			mTotalCoinsTxt.text = (ObscuredPrefs.GetInt("TOTALCOINS")).ToString();
		}else if(mProductType == eProductType.eEnergy) {
			mCoinsPanelObj.SetActive(false);
			mEnergyPanelObj.SetActive(true);
			mTotalEnergyTxt.text = (ObscuredPrefs.GetInt("TotalFuel")).ToString();
		}
	}
	
	
	private void addCoinToUser() {
		
		// Coins are credited only when the count is positive, while every non-coin type goes to
		// fuel without that check.
		if(mProductType == eProductType.eCoins) {
			if(mOfferCoinCount >0)
			{
				mMainObj.GetComponent<maingamescript>().addToTotalCoins(mOfferCoinCount);
			}
		}else {
			mMainObj.GetComponent<maingamescript>().addFuelCount(mOfferCoinCount);
		}
	
		isAnimationRunning = false;
		
		HideFreeOfferPackDialog();		
	}
	
	private void eachCoinAnim() {

		mTotalCoinsTxt.text = (Convert.ToUInt64(mTotalCoinsTxt.text)+1).ToString();
	}
	
	
	
	private void eachGoldBarAnim() {

		mTotalEnergyTxt.text = (Convert.ToUInt64(mTotalEnergyTxt.text)+1).ToString();
	}
	
	

	public void onClaimButtonClick() {
		
		AutoSingletonManager<ServerInterface>.Instance.RedeemFreeOffer(mOfferId, redeemCallback);
	}
	
	
	private void redeemCallback(ServerResponse res) {
		
		try {
			// Only a Success status credits the user; any exception thrown while crediting or
			// hiding is swallowed silently.
			if(this.gameObject!=null && res.m_status == eResponseStatus.Success ) {
			
			if(mProductType == eProductType.eCoins) {
				isAnimationRunning = true;
			}
			addCoinToUser();
			}
		} catch {
	    }
	}
	
	public void SetOfferDetails(object details) {
		
		if (details != null)
	    {
	        // The casts expect a dictionary holding an "offers" list of dictionaries, and only the
	        // first offer is used; an empty list or wrong shape throws here, outside any try.
	        Dictionary<string, object> extraData = (Dictionary<string, object>)details;
			
	        List<object> mOffersList = (List<object>)extraData["offers"];
		Dictionary<string, object> aCurrentOfferDetails  = (Dictionary<string,object>)mOffersList[0];
	        // Fixed default title, replaced when "offer_title" exists and is non-null.
	        mTitleTxt.text = "LIMITED TIME OFFER";
	        try{
	        	mTitleTxt.text = aCurrentOfferDetails["offer_title"].ToString();
	        }catch {
	        }
	        // Unlike the title, a missing or null description throws out of SetOfferDetails before
	        // the count, id and type are read.
	        mDescTxt.text = aCurrentOfferDetails["offer_desc"].ToString();
	        
	        try
	        {
	        	mOfferCoinCount = Convert.ToInt32(aCurrentOfferDetails["coin_count"]);
	        }
	        catch {
			}
			
			try {   mOfferId = Convert.ToInt32(aCurrentOfferDetails["offer_id"]);
	        } catch {
			}
			
			// A zero or negative count leaves mCountTxt showing whatever it held before.
			if(mOfferCoinCount >0)
			{
	        		mCountTxt.text = mOfferCoinCount.ToString();
			}
	        try {
	        	// The integer is cast straight to eProductType; a value matching neither eCoins
	        	// nor eEnergy is still stored, so updateScreenValues changes nothing and
	        	// addCoinToUser treats it as fuel.
	        	mProductType =  (eProductType)Convert.ToInt32(aCurrentOfferDetails["currency_type"]);
			} catch {
			}
	        
	        
	        
	        
	        updateScreenValues();
	    }
		
	}
	
	
	public void CheckFreeOffers() {
		
		AutoSingletonManager<ServerInterface>.Instance.CheckFreeOffers(response =>
		{
			
	            try
	            {
	               
	                if (this.gameObject != null && response.m_status == eResponseStatus.Success)
	                {
				        // A non-dictionary m_data becomes null here, and SetOfferDetails then
				        // skips everything, yet the panel still slides in.
				        Dictionary<string, object> extraData = response.m_data as Dictionary<string, object>;
				         
				        ShowFreeOfferPackDialog(extraData);
					}
				}
					
			    catch
			    {
			    }
			}
		);
		
		
		
		
	}
}
