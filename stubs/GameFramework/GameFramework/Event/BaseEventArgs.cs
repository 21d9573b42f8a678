// Stand-in for GameFramework's BaseEventArgs: event arguments with an event id.
namespace GameFramework.Event
{
    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
        public abstract int Id
        {
            get;
        }
    }
}
