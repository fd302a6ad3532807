using UnityEngine;

// The menu scene's script (on the "menuObj"-tagged object): hides the menu while a contest or
// registration screen shows over it, and brings it back.
public class menuScript : MonoBehaviour {

	public GameObject menuPanel;		//The menu's own UI

	public void hideForContest()
	{
		menuPanel.SetActive(false);
	}

	public void handleBackForContest()
	{
		maingamescript.contestScreen = 0;
		menuPanel.SetActive(true);
	}
}
