// Stand-in for DOTween's tween manager: a hidden object that advances every live tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenManager : MonoBehaviour
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static TweenManager s_Instance = null;

        /// <summary>
        /// Adds the tween; it starts on the manager's next update. The manager object is made (again) if needed.
        /// </summary>
        internal static void Add(Tween tween)
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("[DOTween]").AddComponent<TweenManager>();
            }

            s_Tweens.Add(tween);
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            // A snapshot: tweens made by callbacks wait for the next update.
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Update(deltaTime);
                }
            }

            s_Tweens.RemoveAll(tween => !tween.active);
        }
    }
}
