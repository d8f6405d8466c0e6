// Stand-in for Odin Serializer's namespace (Sirenix.Serialization): src only imports it and calls nothing from it. A
// namespace from another assembly exists only if it holds a type, hence the internal marker.
namespace Sirenix.Serialization { internal static class Namespace { } }
