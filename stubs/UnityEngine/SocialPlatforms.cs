// Stand-in for the Unity engine's UnityEngine.SocialPlatforms namespace, which the game's social cores import; nothing
// in it is called.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
    }
}
