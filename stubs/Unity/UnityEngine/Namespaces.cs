// Stand-in for UnityEngine.Networking and UnityEngine.Assertions (Unity engine): imported by src, nothing used.
namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder
    {
    }
}
