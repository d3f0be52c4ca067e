// Stand-in for Unity Analytics (UnityEngine.Analytics): an event is printed and accepted.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder text = new StringBuilder("Analytics event: " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                    text.Append(" " + pair.Key + "=" + pair.Value);
            }
            Debug.Log(text.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
