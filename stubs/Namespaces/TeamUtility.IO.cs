// Stand-in for the namespace TeamUtility.IO, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace TeamUtility.IO
{
    internal static class NamespaceStandIn
    {
    }
}
