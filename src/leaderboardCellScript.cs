/*
 * Exposes the rank, name and score text fields of one leaderboard row prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class leaderboardCellScript : MonoBehaviour {
	
	public Text	 	mRankTxt;
	public Text	 	mNameTxt;
	public Text	 	mScoreTxt;
}
