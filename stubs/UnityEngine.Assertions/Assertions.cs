// Stand-in for UnityEngine.Assertions (the engine is not available here).

namespace UnityEngine.Assertions
{
    // The scripts import this namespace but use nothing from it.
    internal static class AssertionsNamespace
    {
    }
}
