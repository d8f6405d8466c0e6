// Stand-in for the SimpleJSON library's namespace: src only imports it and calls nothing from it. A namespace from
// another assembly exists only if it holds a type, hence the internal marker.
namespace SimpleJSON { internal static class Namespace { } }
