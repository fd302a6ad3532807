// Stand-in for the Java side of the Unity player on Android (com.unity3d.player.UnityPlayer): the game
// only names the class.
namespace com.unity3d.player
{
	public static class UnityPlayer { }
}
