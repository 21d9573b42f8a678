// Stand-in for Spine.Unity's SkeletonGraphic: a UI skeleton whose animation state is kept; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private AnimationState m_AnimationState = null;

        public AnimationState AnimationState
        {
            get
            {
                // Made on first use, so each instance has its own.
                if (m_AnimationState == null)
                {
                    m_AnimationState = new AnimationState();
                }

                return m_AnimationState;
            }
        }
    }
}
