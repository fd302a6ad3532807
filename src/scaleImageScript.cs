/*
 * Makes the object pulse once per second: Update accumulates frame time, and when it reaches
 * scaleTime it snaps localScale to 0.8, then LeanTween waits 0.1 s and scales it back to 1 over
 * 0.25 s with easeInBack.
 */
using UnityEngine;

public class scaleImageScript : MonoBehaviour {

    private float scaleTime = 1.0f;
    private float currtime = 0.0f;
    private int currState = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (currtime >= scaleTime)
        {
            currtime = 0.0f;
            if (currState == 0)
                currState = 1;
            else
                currState = 0;

            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            LeanTween.delayedCall(0.1f, () =>
            {

                LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.25f).setEase(LeanTweenType.easeInBack);
            });
        }
        else
        {
            currtime += Time.deltaTime;
        }

	}
}
