/// <summary>
/// Groups read-only access to options, player, network profile and user profile.
/// </summary>
public interface NetworkInterface
{
    IOptions Options { get; }
    IPlayer Player { get; }
    NetworkProfile NetworkProfile { get; }
    UserProfile UserProfile { get; }
}
