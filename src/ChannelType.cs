/// <summary>
/// Channel choice: SDK is 0 and Default is 1, so a zeroed value means SDK rather than Default.
/// </summary>
public enum ChannelType
{
    SDK,

    Default,
}
