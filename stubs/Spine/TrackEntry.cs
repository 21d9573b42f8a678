// Stand-in for Spine's TrackEntry: the animation set on a track, and whether it loops.
namespace Spine
{
    public class TrackEntry
    {
        public TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation
        {
            get;
            private set;
        }

        public bool Loop
        {
            get;
            set;
        }
    }
}
