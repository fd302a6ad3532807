using UnityEngine;
using UnityEngine.UI;

public class MainGameRewardBtnScript : MonoBehaviour {

    private Button mRewBtn;

	// Use this for initialization
	void Start () 
    {
        mRewBtn = this.gameObject.GetComponent<Button>();
	}
	
    void OnBecameVisible()
    {
        if (AdmobManager.Instance.IsVideoAdAvailable())
        {
            mRewBtn.interactable = true;
        }
        else
        {
            mRewBtn.interactable = false;
        }
    }
}
