// Stand-in for the Google Analytics v4 plug-in's GoogleAnalyticsV4 component: nothing is sent (no
// network); it keeps the session start and every hit it was given, in order.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public readonly List<object> hits = new List<object>();
    public bool sessionStarted;

    public void StartSession()
    {
        sessionStarted = true;
    }

    public void LogEvent(EventHitBuilder builder)
    {
        hits.Add(builder);
    }

    public void LogItem(ItemHitBuilder builder)
    {
        hits.Add(builder);
    }
}
