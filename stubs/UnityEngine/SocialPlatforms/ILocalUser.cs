// Stands in for the namespace UnityEngine.SocialPlatforms (imported by src; nothing from it is used).
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}
