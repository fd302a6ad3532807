using UnityEngine;

// The menu scene's script (on the "menuObj"-tagged object): on entering the menu it asks the server for the
// contest (popping its activation screen), syncs the contest progress and checks the offers (showing the
// limited-time offer and a free offer); it hides the menu while a contest or registration screen shows over
// it, and brings it back.
public class menuScript : MonoBehaviour {

	public GameObject menuPanel;		//The menu's own UI
	public contestScript m_contestScript;
	public offerpackScript m_offerpackScript;
	public freeOfferScript m_freeOfferScript;

	void Start()
	{
		AutoSingletonManager<ContestManager>.Instance.checkForContest((isContest, remainingMinutes, isNewContest) => {
			if(isContest && remainingMinutes > 0)
				m_contestScript.PopContestActivationScreen();
		});
		AutoSingletonManager<ContestManager>.Instance.checkForContestSync(null);
		AutoSingletonManager<LimitedTimeOffersManager>.Instance.checkForOffers((done) => {
			m_offerpackScript.CheckShowOfferPanel();
		});
		m_freeOfferScript.CheckFreeOffers();
	}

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
