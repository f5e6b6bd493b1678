using System.Collections.Generic;

namespace PeldaRia.Analytics.Model;

/// <summary>
/// A registered context: data attached to the events named in ApplyForEvents, or to every event
/// when that set is empty. Instances come from the context pool and go back to it when
/// unregistered.
/// </summary>
public class AnalyticContext
{
    public string Name { get; set; }

    public string Version { get; set; }

    public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

    public HashSet<string> ApplyForEvents { get; } = new HashSet<string>();
}
