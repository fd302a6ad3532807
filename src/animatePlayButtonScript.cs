/*
 * Pulses this object's scale in an endless loop, alternating a 0.75-second LeanTween grow to 1.195
 * with a bouncing ease and a shrink back to 1.0 with a quadratic ease.
 */
using UnityEngine;
using UnityEngine.UI;

public class animatePlayButtonScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private float tweenTimer;
    /// <summary>
    /// 0 means the next tween grows the object; 1 means it shrinks it.
    /// </summary>
    private int tweenstate;
    
    void Update()
    {
        float scale = 1.0f;
        
        // The 0.85 s wait is longer than the 0.75 s tween, so each tween finishes before the next
        // one starts.
        if (tweenTimer>= 0.85f)
        {
            tweenTimer = 0.0f;

            if (tweenstate == 0)
            {
                scale = 1.195f;
                tweenstate = 1;
                LeanTween.scale(this.gameObject,new Vector3(scale,scale,scale),0.75f).setEase(LeanTweenType.easeInBounce);
            }
            else
            {
                scale = 1.0f;
                tweenstate = 0;
                LeanTween.scale(this.gameObject,new Vector3(scale,scale,scale),0.75f).setEase(LeanTweenType.easeOutQuad);                
            }
        }
        else
        {
            tweenTimer += Time.deltaTime;
        }
    }
}
