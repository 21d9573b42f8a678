// Stand-in for GameFramework's GameEventArgs: the base of the events the EventComponent carries.
namespace GameFramework.Event
{
    public abstract class GameEventArgs : BaseEventArgs
    {
    }
}
