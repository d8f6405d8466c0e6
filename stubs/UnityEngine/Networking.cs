// Stand-in for Unity's UnityEngine.Networking namespace: src only imports it; no web requests are made. A namespace
// from another assembly exists only if it holds a type, hence the internal marker.
namespace UnityEngine.Networking { internal static class Namespace { } }
