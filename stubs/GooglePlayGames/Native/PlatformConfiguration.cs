// Stand-in for the Google Play Games plugin's GooglePlayGames.Native.PInvoke.PlatformConfiguration, named by
// src/GooglePlayGames/IClientImpl.cs only.
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
