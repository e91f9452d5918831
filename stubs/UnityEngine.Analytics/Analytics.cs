// Stand-in for UnityEngine.Analytics (the engine is not available here): analytics events are
// printed.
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
