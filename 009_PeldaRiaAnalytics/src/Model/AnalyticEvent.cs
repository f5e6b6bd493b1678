using System.Collections.Generic;

namespace PeldaRia.Analytics.Model;

/// <summary>
/// One analytics event as it goes to a publisher: its name, schema version and parameters.
/// Instances come from the event pool and go back to it once published.
/// </summary>
public class AnalyticEvent
{
    public string Name { get; set; }

    public string Version { get; set; }

    public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
}
