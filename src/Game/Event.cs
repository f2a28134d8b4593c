namespace Game
{
    /// <summary>
    /// An event raised to OnEvent listeners.
    /// </summary>
    public class Event
    {
    }
}
