// Stand-in for GameFramework's ISoundGroup: a named sound group that can be muted.
namespace GameFramework.Sound
{
    public interface ISoundGroup
    {
        string Name
        {
            get;
        }

        bool Mute
        {
            get;
            set;
        }
    }
}
