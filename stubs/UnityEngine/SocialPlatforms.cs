// Stand-in of the Unity engine (not Unity's code): the namespace the game names, empty.
namespace UnityEngine.SocialPlatforms
{
}
