/*
 * Builds a leaderboard panel from Play Games scores. ConstructPlayerList destroys the previous
 * rows, fills the player's own rank, name and score, and instantiates row prefabs under the
 * content object for the top entries. Every created row is tracked in lbCellObjList so that the
 * next build can destroy it. Closing is only reported through the static OnLeaderBoardClosed
 * event.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using System;
	
public class leaderboardScript : MonoBehaviour {
	
	public GameObject	mContentObj;	
	public GameObject 	mLeaderBoardCellObj;
	public GameObject	mleaderBoardObj;
	
	public UnityEngine.UI.Text mMyRankTxt;
	public UnityEngine.UI.Text mMyNameTxt;
	public UnityEngine.UI.Text mMyScoreTxt;
	public static Action<bool> OnLeaderBoardClosed;
	
	List<GameObject> lbCellObjList;
	void Awake()
	{
		lbCellObjList = new List<GameObject>();
	}
		
	private void Start(){
		
		// Until scores arrive, the own-score row shows placeholders when signed in and stays blank
		// otherwise.
		if(PlayGameServices.isSignedIn())
		{
			mMyNameTxt.text = "Me";
			mMyRankTxt.text = "?";
			mMyScoreTxt.text = "?";
		}else
		{
			mMyNameTxt.text = string.Empty;
			mMyRankTxt.text = string.Empty;
			mMyScoreTxt.text = string.Empty;
		}

		
	}
	
	/// <summary>
	/// Linear scan returning the zero-based list position of the matching player id, or -1 when it
	/// is absent.
	/// </summary>
	private int GetMyRank(List<GPGScore> scoreList,string myPlayerID)
	{
		for (int i=0;i<scoreList.Count;i++)
		{
			if(scoreList[i].playerId == myPlayerID)
			{
				return i;
			}
		}
		return -1;
	}
	
	private void RemoveAllCells()
	{
		while(lbCellObjList.Count >0)
		{
			GameObject.DestroyObject(lbCellObjList[0]);
			lbCellObjList.RemoveAt(0);
		}
		lbCellObjList.Clear();
	}
	
	public void ConstructPlayerList(GPGScore myScore,List<GPGScore> scoreList,string myPlayerID) {
		
		RemoveAllCells();
		
		mMyRankTxt.text = myScore.rank.ToString();
		mMyNameTxt.text = myScore.displayName;
		mMyScoreTxt.text = myScore.formattedScore;
		
		// Caps the row count at the smaller of the constant and the list size; for example, 40
		// scores with a cap of 25 build 25 rows.
		int count = GameConstants.kMaxLeaderBoardPlayers;
		if(scoreList.Count < count)
		{
			count = scoreList.Count;
		}
		for (int i=0; i<count; i++) {
			
			AddPlayer(scoreList[i]);
		}		
	}
	
	public void OnCloseBtn()
	{
		// The static event is shared by all instances and may have no subscriber, hence the null
		// check.
		if(OnLeaderBoardClosed!=null)
		{
			OnLeaderBoardClosed(true);
		}
	}
	
	public void BgBtnClick()
	{
	}
	
	public void AddPlayer(GPGScore lbScoreInfo) {
		
				
		GameObject mCellObjInst =  GameObject.Instantiate(mLeaderBoardCellObj) as GameObject;
		
		// SetParent keeps the world transform by default, so localScale is reset to 1 afterwards
		// to undo scaling inherited from the new parent.
		mCellObjInst.transform.position = Vector3.zero;
		mCellObjInst.transform.SetParent(mContentObj.transform);
		mCellObjInst.transform.localScale =  new Vector3(1f,1f,1f);

		
		leaderboardCellScript mCellObjScript = mCellObjInst.GetComponent<leaderboardCellScript>();
		mCellObjScript.mRankTxt.text = lbScoreInfo.rank.ToString();
		mCellObjScript.mNameTxt.text = lbScoreInfo.displayName;
		mCellObjScript.mScoreTxt.text = lbScoreInfo.formattedScore;
		lbCellObjList.Add(mCellObjInst);
	}
	
	public void ShowGPGSLeaderboard()
	{
		PlayGameServices.showLeaderboard("LEADERBOARD_ID_PLACEHOLDER");
	}
}
