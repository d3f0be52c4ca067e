// The game's own namespaces that only `using` lines name. A namespace exists in C# only with a type
// in it, so each holds an empty placeholder.
namespace Stores
{
	internal static class NamespaceMarker { }
}

namespace Stores.Scores.Services
{
	internal static class NamespaceMarker { }
}

namespace Store
{
	internal static class NamespaceMarker { }
}

namespace RalleroFunctions
{
	internal static class NamespaceMarker { }
}

namespace Actions
{
	internal static class NamespaceMarker { }
}

namespace AutumnUtilities
{
	internal static class NamespaceMarker { }
}

namespace GarmeVik.CardDataBaseStructure
{
	internal static class NamespaceMarker { }
}

namespace ControlStats
{
	internal static class NamespaceMarker { }
}

namespace Audio
{
	internal static class NamespaceMarker { }
}
