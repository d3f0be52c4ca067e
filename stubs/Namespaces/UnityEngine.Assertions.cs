// Stand-in for the namespace UnityEngine.Assertions, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace UnityEngine.Assertions
{
    internal static class NamespaceStandIn
    {
    }
}
