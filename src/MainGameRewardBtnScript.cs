/*
 * Makes a reward button clickable only if a video ad is ready when the button is enabled. A click
 * plays a video ad, and on success shows the level-map reward dialog through the linked rewards
 * script.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGameRewardBtnScript : MonoBehaviour {

    private Button mRewBtn;
    public rewardsScript mRewardsScript;

	// Use this for initialization
	void Awake () 
    {
        mRewBtn = this.gameObject.GetComponent<Button>();
	}
	
    void OnEnable()
    {
        // Availability is checked only here, so a change while the button stays enabled does not
        // update it.
        if (AdmobManager.Instance.IsVideoAdAvailable())
        {
            mRewBtn.interactable = true;
        }
        else
        {
            mRewBtn.interactable = false;
        }
    }

    public void OnRewardBtnClick()
    {
        AdManager.Instance.ShowVideoAdForLocation((bool success) => {
            if (success)
                mRewardsScript.ShowRewardDialog(AdManager.Instance.getRewardInfoForLocation(GameLocations.eLevelMap), (bool claimed) => { });
        });
    }
}
