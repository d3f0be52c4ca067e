// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi and its Events and Multiplayer parts): the names
// the plugin files in src/GooglePlayGames need. They are only named there, so they hold nothing.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }

    public enum ResponseStatus
    {
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
