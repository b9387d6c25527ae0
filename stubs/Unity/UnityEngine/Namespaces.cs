// Stand-in for UnityEngine.Networking and UnityEngine.Assertions (Unity engine): imported by src, nothing used.
namespace UnityEngine.Networking
{
}

namespace UnityEngine.Assertions
{
}
