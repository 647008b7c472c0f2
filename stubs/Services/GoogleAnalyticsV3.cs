// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3 and its hit builders): nothing is sent;
// each hit is written to the log and kept in Hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>Every hit so far, as "event:Category/Action[/Label]" or "screen:Name".</summary>
    public List<string> Hits { get; } = new List<string>();
    public bool SessionStarted { get; private set; }

    /// <summary>
    /// Only sets SessionStarted and logs, whereas the plugin's StartSession marks the next hit it
    /// sends to Google Analytics as the start of a session.
    /// </summary>
    public void StartSession()
    {
        SessionStarted = true;
        Debug.Log("[Analytics] session started");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        string hit = "event:" + builder.GetEventCategory() + "/" + builder.GetEventAction();
        if (builder.GetEventLabel() != null) hit += "/" + builder.GetEventLabel();
        Record(hit);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Record("screen:" + builder.GetScreenName());
    }

    private void Record(string hit)
    {
        Hits.Add(hit);
        Debug.Log("[Analytics] " + hit);
    }
}

public class EventHitBuilder
{
    private string _Category, _Action, _Label;

    public EventHitBuilder SetEventCategory(string category) { _Category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { _Action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { _Label = label; return this; }
    public string GetEventCategory() { return _Category; }
    public string GetEventAction() { return _Action; }
    public string GetEventLabel() { return _Label; }
}

public class AppViewHitBuilder
{
    private string _ScreenName;

    public AppViewHitBuilder SetScreenName(string screenName) { _ScreenName = screenName; return this; }
    public string GetScreenName() { return _ScreenName; }
}
