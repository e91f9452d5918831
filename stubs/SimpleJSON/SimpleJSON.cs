// Stand-in for the SimpleJSON library: src only imports its namespace (InAppLicenseItemInfo.cs) and uses nothing from it.

namespace SimpleJSON
{
    // Marker so the namespace exists.
    internal static class NamespaceMarker
    {
    }
}
