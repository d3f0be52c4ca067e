// Stand-in for the namespace Tayx.Graphy, which the scripts name only in `using` lines; the placeholder type makes it exist.
namespace Tayx.Graphy
{
    internal static class NamespaceStandIn
    {
    }
}
