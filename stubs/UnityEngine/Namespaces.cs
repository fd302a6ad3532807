// Stand-in for the Unity engine namespaces the game imports and does not use.
namespace UnityEngine.Analytics { }
namespace UnityEngine.SocialPlatforms { }
