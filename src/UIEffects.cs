using UnityEngine;

// The game's UI tweens: brings a panel in from one position and scale to another.
public class UIEffects
{
	private static UIEffects s_instance;

	public static UIEffects getInstance()
	{
		if(s_instance == null)
			s_instance = new UIEffects();
		return s_instance;
	}

	// Puts obj at fromPosition and fromScale, then moves and scales it to toPosition and toScale over time seconds.
	public void animateLayered(GameObject obj, Vector3 fromPosition, Vector3 toPosition, Vector3 fromScale, Vector3 toScale, float time)
	{
		obj.transform.localPosition = fromPosition;
		obj.transform.localScale = fromScale;
		LeanTween.moveLocal(obj, toPosition, time).setEase(LeanTweenType.easeOutQuad);
		LeanTween.scale(obj, toScale, time).setEase(LeanTweenType.easeOutElastic);
	}
}
