// Stand-in for the namespace UnityStandardAssets.ImageEffects, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace UnityStandardAssets.ImageEffects
{
    internal static class NamespaceStandIn
    {
    }
}
