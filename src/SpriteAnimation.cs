/*
 * Frame effect on this object's Image. PlayEffect stops any effect that is running, shows the
 * object and starts a coroutine that sets the sprites Effects/<effect>_0 to _7, one every 0.04
 * seconds. StopEffect halts the coroutine and hides the object. mPlayCoroutine and CurrEffect are
 * shared state that both paths reset.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    /// <summary>
    /// 序列帧特效: plays an effect's frames on the Image of its object. A repeating effect runs
    /// until StopEffect; otherwise the callback runs after the last frame.
    /// </summary>
    public class SpriteAnimation : MonoBehaviour
    {
        private const int FrameCount = 8;
        private const float FrameInterval = 0.04f;

        private Coroutine mPlayCoroutine;

        public EffectEnum CurrEffect { get; private set; }

        public void PlayEffect(EffectEnum effectEnum, Action callBack = null, bool isRepeat = false)
        {
            // StopEffect hides the object, so it is activated again before StartCoroutine, which
            // Unity does not run on an inactive object.
            StopEffect();
            CurrEffect = effectEnum;
            gameObject.SetActive(true);
            mPlayCoroutine = StartCoroutine(Play_IE(effectEnum, callBack, isRepeat));
        }

        public void StopEffect()
        {
            if (mPlayCoroutine != null)
            {
                StopCoroutine(mPlayCoroutine);
                mPlayCoroutine = null;
            }
            CurrEffect = EffectEnum.UNKNOWN;
            gameObject.SetActive(false);
        }

        private IEnumerator Play_IE(EffectEnum effectEnum, Action callBack, bool isRepeat)
        {
            Image image = GetComponent<Image>();
            do
            {
                for (int i = 0; i < FrameCount; i++)
                {
                    // The load is synchronous, so each frame shows before the wait. One round of 8
                    // frames at 0.04 seconds takes about 0.32 seconds.
                    GameEntry.ResLoad.LoadSprite("Effects/" + effectEnum.ToString() + "_" + i, sprite =>
                    {
                        if (image != null)
                        {
                            image.sprite = sprite;
                        }
                    });
                    yield return new WaitForSeconds(FrameInterval);
                }
            }
            while (isRepeat);

            // Reached only when isRepeat is false. The object stays active on its last frame, and
            // the state is cleared before the callback, so the callback may start a new effect.
            mPlayCoroutine = null;
            CurrEffect = EffectEnum.UNKNOWN;
            callBack?.Invoke();
        }
    }
}
