// Stand-in for UnityEngine.Analytics, UnityEngine.Rendering and UnityEngine.Assertions (the engine
// is not available here): analytics events are printed, sorting groups keep their settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        AnalyticsDisabled,
    }

    public static class Analytics
    {
        // Prints "[Analytics] name {key=value, ...}" and reports it sent.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null
                ? ""
                : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            Console.WriteLine("[Analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Assertions
{
    // The scripts import this namespace but use nothing from it.
    internal static class AssertionsNamespace
    {
    }
}
