using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of an event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event is always hidden, and is not shown in quest
        /// user interfaces.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// This event is always shown in quest user interfaces.
        /// </summary>
        Revealed = 2
    }
}
