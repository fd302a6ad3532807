/*
 * Runs two timed tutorial state machines, one for level 1 (tap, swipe, hold) and one for level 2
 * (special attack, then taps). showTutorial(index) hides the step panels, marks the tutorial
 * running, restarts the shared timer and shows one panel whose text fades in; index 1 arms level 1
 * and index 8 arms level 2. Update moves the active machine one step every 4 seconds. Other
 * scripts push it past the waiting states through triggerTapSuccess, triggerTapFinalSuccess and
 * setTutorial2State, and poll the getters. The objects tagged logic, hud and soundobj are looked
 * up in Start and used later without null checks.
 */
using UnityEngine;
using UnityEngine.UI;


public class tutorialScript : MonoBehaviour {
	//tutorial for level 1
	public GameObject level1step1;
	public GameObject level1step2;
	public GameObject level1step3successonemore;
	public GameObject level1step3finalsuccess;
	public GameObject level1step4;
	public GameObject level1step5;
	public GameObject level1step6;

	/// <summary>
	/// Finger hint objects shown by Update for the tap, swipe and hold steps; hideAllTutorials
	/// leaves them alone.
	/// </summary>
	public GameObject tapObj;
	public GameObject swipeObj;
	public GameObject holdObj;

	//specialatk + 2 taps tutorial for level 2
	public GameObject level2step1;
	public GameObject level2step2;


	public GameObject tapObjForSpecial;


	private GameObject logicObj;
	private GameObject hudObj;
	private GameObject soundObj;

	private bool tutorialStatus;
	/// <summary>
	/// A single timer shared by both machines; every showTutorial call resets it, so each panel
	/// stays up for 4 s before Update's next step.
	/// </summary>
	private float tutorialTimer;
	private bool tutorial1Active;
	private bool tutorial2Active;
	private bool tapTutorialStatus;
	private bool swipeTutorialStatus;

	private int tutorial1State;
	private int tutorial2State;
	// Use this for initialization
	void Start () {
		hideAllTutorials();
		tapObj.SetActive(false);
		swipeObj.SetActive(false);
		holdObj.SetActive(false);
		tapObjForSpecial.SetActive(false);
		logicObj = GameObject.FindGameObjectWithTag("logic");
		hudObj = GameObject.FindGameObjectWithTag("hud");
		soundObj = GameObject.FindGameObjectWithTag("soundobj");
	}

	/// <summary>
	/// Hides every step panel and the special-attack finger, but not tapObj, swipeObj or holdObj;
	/// Start and triggerTapFinalSuccess switch those off.
	/// </summary>
	public void hideAllTutorials(){
		/// TUTORIAL LVL 1
		level1step1.SetActive(false);
		level1step2.SetActive(false);
		level1step3successonemore.SetActive(false);
		level1step3finalsuccess.SetActive(false);
		level1step4.SetActive(false);
		level1step5.SetActive(false);
		level1step6.SetActive(false);

		/// TUTORIAL LVL 2
		level2step1.SetActive(false);
		level2step2.SetActive(false);
		tapObjForSpecial.SetActive(false);
	}

	///input
	public bool getTapTutorialStatus(){
		return tapTutorialStatus;
	}
	public bool getSwipeTutorialStatus(){
		return swipeTutorialStatus;
	}

	///tutorial showing
	public void showTutorial(int _index){
		hideAllTutorials();
		tutorialStatus = true;
		tutorialTimer = 0;
		if(_index == 1){
			tutorial1Active = true;
			level1step1.SetActive(true);
			

			// Text children 1 and 2 are made fully transparent first, then faded to alpha 1 over 1
			// s after a 0.1 s delay; these panels need Text components at those child indices.
			level1step1.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level1step1.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step1.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level1step1.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
			tutorial1State = 1;
		}
		if(_index == 2){
			level1step2.SetActive(true);
			level1step2.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step2.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);

			});
		}
		if(_index == 3){
			soundObj.GetComponent<soundScript>().playTutSuccessSound();
			
			level1step3successonemore.SetActive(true);
			level1step3successonemore.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level1step3successonemore.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step3successonemore.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level1step3successonemore.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
		}
		if(_index == 4){
			soundObj.GetComponent<soundScript>().playTutSuccessSound();
			level1step3finalsuccess.SetActive(true);
			level1step3finalsuccess.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step3finalsuccess.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);

			});
		}
		if(_index == 5){
			level1step4.SetActive(true);
			level1step4.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step4.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);

			});
			// Index 5 also resets the logic script's wait for two taps.
			logicObj.GetComponent<logicScript>().resetWaitFor2Taps();
		}
		if(_index == 6){
			level1step5.SetActive(true);
			level1step5.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level1step5.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step5.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level1step5.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
		}
		if(_index == 7){
			level1step6.SetActive(true);
			level1step6.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level1step6.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level1step6.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level1step6.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
		}


		if(_index == 8){
			tutorial2Active = true;
			level2step1.SetActive(true);
			tutorial2State = 1;

			level2step1.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level2step1.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level2step1.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level2step1.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
		}
		if(_index == 9){
			level2step2.SetActive(true);
			level2step2.transform.GetChild(1).GetComponent<Text>().color = new Color(1,1,1,0);
			level2step2.transform.GetChild(2).GetComponent<Text>().color = new Color(1,1,1,0);
			LeanTween.delayedCall(0.1f, () => {
				//fade in text
				LeanTween.textAlpha(level2step2.transform.GetChild(1).GetComponent<RectTransform>(),1,1f);
				LeanTween.textAlpha(level2step2.transform.GetChild(2).GetComponent<RectTransform>(),1,1f);

			});
		}







		DebugUtility.Log("showTutorial "+_index);
	}

	///output
	public bool getTutorialStatus(){
		return tutorialStatus;
	}

	public void triggerTapSuccess(){
		DebugUtility.Log("triggerTapSuccess "+tutorial1State);
		// Moves the tap steps 3→4, 7→8 and 11→12. None of the targets is tested later in this
		// method, so a call advances at most one step. In any other state only panel 3 is shown.
		if(tutorial1State == 3){
			tutorial1State = 4;
		}
		if(tutorial1State == 7){
			tutorial1State = 8;
		}
		if(tutorial1State == 11){
			tutorial1State = 12;
		}
		showTutorial(3);
	}

	public void triggerTapFinalSuccess(){
		DebugUtility.Log("triggerTapFinalSuccess "+tutorial1State);
		// Moves 4→5, 8→9 and 12→13, hides all three finger hints and shows panel 4; the restarted
		// timer gives the panel 4 s before Update continues.
		if(tutorial1State == 4){
			tutorial1State = 5;
		}

		if(tutorial1State == 8){
			tutorial1State = 9;
		}
		if(tutorial1State == 12){
			tutorial1State = 13;
		}
		tapObj.SetActive(false);
		swipeObj.SetActive(false);
		holdObj.SetActive(false);
		showTutorial(4);
	}

	public int getTutorial1State(){
		return tutorial1State;
	}
	public int getTutorial2State(){
		return tutorial2State;
	}
	/// <summary>
	/// Update never moves level 2 out of state 2 or state 4, so other code has to set the state
	/// here.
	/// </summary>
	public void setTutorial2State(int _state){
		tutorial2State = _state;
	}


    
	// Update is called once per frame
	void Update () {
		if(tutorial1Active && tutorialStatus){
			// do tutorial for level 1
			if(tutorialTimer >= 4.0f){
				tutorialTimer = 0;
				
				/// state 2 pop up tap finger
				if(tutorial1State == 2){
					tutorial1State = 3;
					hideAllTutorials();
					tapObj.SetActive(true);
				}
				
				/// state 1 popup finish
				if(tutorial1State == 1){
					tutorial1State = 2;
					showTutorial(2);
					tapTutorialStatus = true;
				}
				/// state 6 pop up swipe finger
				if(tutorial1State == 6){
					tutorial1State = 7;
					hideAllTutorials();
					swipeObj.SetActive(true);
					DebugUtility.Log("TUTORIAL swipeobj is active");
				}
				///state 5 , show swipe
				if(tutorial1State == 5){
					DebugUtility.Log("TUTORIAL show swipe");
					tutorial1State = 6;
					showTutorial(5);
					tapTutorialStatus = false;
					swipeTutorialStatus = true;
				}
				/// state 10 pop up hold finger
				if(tutorial1State == 10){
					tutorial1State = 11;
					hideAllTutorials();
					holdObj.SetActive(true);
					
					DebugUtility.Log("TUTORIAL holdObj is active");
				}
				/// state 9 , show block
				if(tutorial1State == 9){
					tutorial1State = 10;
					showTutorial(6);
					DebugUtility.Log("TUTORIAL show block");
					swipeTutorialStatus = false;
					tapTutorialStatus = false;
				}


				
				/// state 14 , popup green block off
				if(tutorial1State == 14){
					// The final step clears both flags, which stops this machine and its timer,
					// and hands control back to the logic script.
					tutorial1State = 15;
					hideAllTutorials();
					tutorialStatus = false;
					tutorial1Active = false;
					DebugUtility.Log("TUTORIAL END!!!!");
					logicObj.GetComponent<logicScript>().setTutorialStatus(false);
				}
				/// state 13 , popup green success
				if(tutorial1State == 13){
					tutorial1State = 14;
					showTutorial(7);
					DebugUtility.Log("TUTORIAL 1 LAST SCREEN");
					
					hudObj.GetComponent<hudScript>().hideSpecialAttacks();
				}
			}else{
				tutorialTimer += Time.deltaTime;
			}
		}
		if(tutorial2Active && tutorialStatus){
			// do tutorial for level 2
			if(tutorialTimer >= 4.0f){
				tutorialTimer = 0;
				
				/// state 1 set up for special attack tutorial
				if(tutorial2State == 1){
					tutorial2State = 2;
					hudObj.GetComponent<hudScript>().setupForTutorialSpecialAtk();
					tapObjForSpecial.SetActive(true);
				}
				/// state 4 special 1 enabled popup 2
				if(tutorial2State == 4){
					hudObj.GetComponent<hudScript>().setSpecialActive(1);
					tapObjForSpecial.SetActive(true);
				}

				/// state 3 user pressed special 1, popup 2
				if(tutorial2State == 3){
					tutorial2State = 4;
					tapObjForSpecial.SetActive(false);
					showTutorial(3);
				}
				

				/// state 7 level 2 completed
				if(tutorial2State == 7){
					tutorial2State = 8;
					hideAllTutorials();
					hudObj.GetComponent<hudScript>().resumeForTutorialSpecialAtk();
					
					DebugUtility.Log("TUTORIAL LEVEL 2 complete!");
				}
				/// state 6 level 2 step 2 of tap success
				if(tutorial2State == 6){
					tutorial2State = 7;
					hideAllTutorials();
					showTutorial(9);
					
				}

				/// state 5 level 2 step 2 of tap finger popup
				if(tutorial2State == 5){
					tutorial2State = 6;
					tapObjForSpecial.SetActive(false);
					showTutorial(4);
					
				}
			}else{
				tutorialTimer += Time.deltaTime;
			}
		}
	}
}
