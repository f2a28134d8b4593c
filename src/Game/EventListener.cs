/*
 * Declares OnEvent, a delegate taking one Event. The @ lets the keyword event serve as the
 * parameter name.
 */
namespace Game
{
    public delegate void OnEvent(Event @event);
}
