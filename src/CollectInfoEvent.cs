using System.Collections.Generic;

/// <summary>
/// Analytics events named by CollectEventType, sent through the SDK.
/// </summary>
public static class CollectInfoEvent
{
    public static void SendEvent(CollectEventType eventType)
    {
        LorbetraSdkUtil.GetInstance().LogEvent(eventType.ToString());
    }

    /// <summary>
    /// The key/value pair goes as the event's parameter map.
    /// </summary>
    public static void SendEvent(CollectEventType eventType, string key, string value)
    {
        LorbetraSdkUtil.GetInstance().LogEvent(eventType.ToString(), new Dictionary<string, string> { { key, value } });
    }
}
