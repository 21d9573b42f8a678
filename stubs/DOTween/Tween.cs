// Stand-in for DOTween's Tween: timing of a tween (delay, duration, ease, loops, completion), advanced by the TweenManager.
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal Transform target;
        internal float duration;
        internal float delay = 0f;
        internal Ease ease = Ease.Linear;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;

        private float m_DelayElapsed = 0f;
        private int m_CompletedLoops = 0;

        /// <summary>
        /// False once killed (tweens are killed when they complete).
        /// </summary>
        public bool active
        {
            get;
            internal set;
        }

        /// <summary>
        /// True once the delay is over and the tween has started.
        /// </summary>
        public bool playedOnce
        {
            get;
            private set;
        }

        /// <summary>
        /// Seconds played within the current loop.
        /// </summary>
        public float position
        {
            get;
            private set;
        }

        public bool IsComplete()
        {
            return loops != -1 && m_CompletedLoops >= loops;
        }

        public int CompletedLoops()
        {
            return m_CompletedLoops;
        }

        /// <summary>
        /// Stops the tween; with complete, it first jumps to its end and calls OnComplete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }

            active = false;
            if (complete && loops != -1 && !IsComplete())
            {
                if (!playedOnce)
                {
                    playedOnce = true;
                    Startup();
                }

                m_CompletedLoops = loops;
                position = duration;
                Apply(1f, loops - 1);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        internal void Update(float deltaTime)
        {
            if (target == null)
            {
                // The target was destroyed.
                active = false;
                return;
            }

            if (!playedOnce)
            {
                m_DelayElapsed += deltaTime;
                if (m_DelayElapsed < delay)
                {
                    return;
                }

                // The start value is taken when the delay is over.
                deltaTime = m_DelayElapsed - delay;
                playedOnce = true;
                Startup();
            }

            position += deltaTime;
            while (position >= duration)
            {
                m_CompletedLoops++;
                if (loops != -1 && m_CompletedLoops >= loops)
                {
                    position = duration;
                    Apply(1f, m_CompletedLoops - 1);
                    active = false;
                    if (onComplete != null)
                    {
                        onComplete();
                    }

                    return;
                }

                position -= duration;
                if (loopType == LoopType.Incremental)
                {
                    Increment();
                }

                if (duration <= 0f)
                {
                    break;
                }
            }

            Apply(duration > 0f ? position / duration : 1f, m_CompletedLoops);
        }

        /// <summary>
        /// The eased fraction of the change at this fraction of the loop.
        /// </summary>
        internal float Evaluate(float fraction, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                // Going back: the way forward, mirrored.
                fraction = 1f - fraction;
            }

            switch (ease)
            {
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float t = fraction - 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return fraction;
            }
        }

        /// <summary>
        /// Takes the start value from the target.
        /// </summary>
        internal abstract void Startup();

        /// <summary>
        /// Sets the target's value at this fraction of the given loop.
        /// </summary>
        internal abstract void Apply(float fraction, int loop);

        /// <summary>
        /// Moves the start on by one change (Incremental loops).
        /// </summary>
        internal abstract void Increment();
    }
}
