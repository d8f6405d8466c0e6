// Stand-in for the RPGSaveSystem package's namespace: src only imports it and calls nothing from it. A namespace from
// another assembly exists only if it holds a type, hence the internal marker.
namespace RPGSaveSystem { internal static class Namespace { } }
