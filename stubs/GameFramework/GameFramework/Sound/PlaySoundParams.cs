// Stand-in for GameFramework's PlaySoundParams: how a sound is played.
namespace GameFramework.Sound
{
    public class PlaySoundParams
    {
        public bool Loop
        {
            get;
            set;
        }
    }
}
