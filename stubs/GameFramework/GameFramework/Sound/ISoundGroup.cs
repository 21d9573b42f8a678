// Stand-in for GameFramework's ISoundGroup: a named sound group that can be muted.
namespace GameFramework.Sound
{
    public interface ISoundGroup
    {
        bool Mute
        {
            get;
            set;
        }
    }
}
