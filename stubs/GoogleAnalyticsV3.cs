// Stand-in for the Google Analytics plug-in's tracker component (GoogleAnalyticsV3). The analytics
// service is not rebuilt and nothing goes over the network: screens and events are queued and printed
// when dispatched; sessions print when started and stopped.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public bool dryRun;

    private List<string> m_hits;

    public void StartSession()
    {
        Debug.Log("[analytics] session start");
    }

    public void StopSession()
    {
        Debug.Log("[analytics] session stop");
    }

    public void LogScreen(string title)
    {
        Queue("[analytics] screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Queue("[analytics] event " + eventCategory + " " + eventAction + " label=" + eventLabel + " value=" + value);
    }

    private void Queue(string hit)
    {
        if (m_hits == null)
        {
            m_hits = new List<string>();
        }
        m_hits.Add(hit);
    }

    /// <summary>
    /// Prints every queued hit in order, one line each, and empties the queue.
    /// </summary>
    public void DispatchHits()
    {
        if (m_hits == null)
        {
            return;
        }
        string[] hits = m_hits.ToArray();
        m_hits.Clear();
        foreach (string hit in hits)
        {
            Debug.Log(hit);
        }
    }
}
