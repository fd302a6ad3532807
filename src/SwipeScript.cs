/*
 * Loops a hint animation: each time scaleTime (1 s) passes, it alternates between tweening the
 * object to local (350,100,0) and back to the origin over 0.5 s with ease-in-back.
 */
using UnityEngine;




public class swipeScript : MonoBehaviour {
	//states
	private int currState;

	private float currtime;
	private float scaleTime = 1;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0,0,0);
	}
	
	// Update is called once per frame
	void Update () {
		if(currtime >= scaleTime){
			// The timer is reset to zero rather than reduced by scaleTime, so time left over from
			// the frame is dropped.
			currtime = 0;
			//two states
			if(currState == 0){
				currState = 1;
				
				LeanTween.delayedCall(0.01f, () => {
					LeanTween.moveLocal(gameObject, new Vector3(350,100,0), 0.5f).setEase(LeanTweenType.easeInBack);
				});
			}else{
				currState = 0;
				
				LeanTween.delayedCall(0.01f, () => {
					LeanTween.moveLocal(gameObject, new Vector3(0,0,0), 0.5f).setEase(LeanTweenType.easeInBack);
				});
			}
		}else{
			currtime += Time.deltaTime;
		}
	}
}
