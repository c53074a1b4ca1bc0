/*
 * Declares a parameterless, void delegate type for timer events.
 */
namespace Assets.ms.Models.EveTimer
{
    public delegate void msTimerEvent();
}
