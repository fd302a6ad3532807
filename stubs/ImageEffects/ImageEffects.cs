// Stand-in for Unity's Standard Assets image effects: the camera effects the game turns off; they draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : Behaviour
	{
	}

	public class BloomOptimized : Behaviour
	{
	}
}
