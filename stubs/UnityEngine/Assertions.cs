// Stand-in for the Unity engine's UnityEngine.Assertions.Must namespace: src only imports it.
namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions { }
}
