// Stand-in for the namespace UnityEngine.UI, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace UnityEngine.UI
{
    internal static class NamespaceStandIn
    {
    }
}
