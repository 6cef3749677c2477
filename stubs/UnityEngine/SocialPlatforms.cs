// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
// Two scripts import these namespaces and use nothing from them; C# needs a type for a namespace to exist.
namespace UnityEngine.SocialPlatforms
{
	internal static class Placeholder
	{
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	internal static class Placeholder
	{
	}
}
