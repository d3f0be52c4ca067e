// Stand-in for the namespace TouchControlsKit, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace TouchControlsKit
{
    internal static class NamespaceStandIn
    {
    }
}
