// Stand-in for DOTween's Tweener: a tween of one Vector3 value of a Transform, from its value at start to the end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private Func<Vector3> m_Getter;
        private Action<Vector3> m_Setter;
        private Vector3 m_EndValue;
        private bool m_ShortestAngles;
        private Vector3 m_StartValue;
        private Vector3 m_Change;

        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool shortestAngles)
        {
            this.target = target;
            this.duration = duration;
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_ShortestAngles = shortestAngles;
            active = true;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            m_StartValue = m_Getter();
            m_Change = m_EndValue - m_StartValue;
            if (m_ShortestAngles)
            {
                m_Change = new Vector3(ShortestAngle(m_Change.x), ShortestAngle(m_Change.y), ShortestAngle(m_Change.z));
            }
        }

        internal override void Apply(float fraction, int loop)
        {
            m_Setter(m_StartValue + m_Change * Evaluate(fraction, loop));
        }

        internal override void Increment()
        {
            m_StartValue = m_StartValue + m_Change;
        }

        private static float ShortestAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }

            return angle;
        }
    }
}
