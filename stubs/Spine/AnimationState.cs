// Stand-in for Spine's AnimationState: keeps the current animation of each track; nothing is played.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Makes the named animation the track's current one.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(new Animation(animationName), loop);
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// The track's current animation, or null.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return m_Tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}
