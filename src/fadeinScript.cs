/*
 * Tweens this UI element's alpha to zero over one second, then hides the object once its
 * accumulated frame time reaches that second.
 */
using UnityEngine;
using UnityEngine.UI;

public class fadeinScript : MonoBehaviour {

	private float fadetimer;
	void Start () 
	{
		LeanTween.alpha(GetComponent<RectTransform> (), 0, 1);
	}

	// Update is called once per frame
	void Update (){
		if (fadetimer >= 1)
		{
			this.gameObject.SetActive (false);
		}
		else
		{
			fadetimer += Time.deltaTime;
		}
		
	}
}
