// Stand-ins for the namespaces UnityEngine.Profiling, UnityEngine.Scripting and UnityEngine.SocialPlatforms (Unity engine,
// not available here): src imports them but uses nothing from them, so each holds only a placeholder type.
namespace UnityEngine.Profiling
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Scripting
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespacePlaceholder
    {
    }
}
