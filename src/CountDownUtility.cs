/*
 * Runs countdowns, one per CountDownEnum key, that drop by one each second on a coroutine. The
 * remaining value is stored in a dictionary and reported to the caller's callback. A key stays in
 * the dictionary until its value reaches zero or below, so GetCountDownTimer can read it while it
 * runs.
 */
namespace ValneVio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CountDownUtility:MonoSingleton<CountDownUtility>
    {

        private Dictionary<CountDownEnum, float> dicCountDowns = new Dictionary<CountDownEnum, float>();

        public void StartCountDown(CountDownEnum countDownEnum, float timer, Action<float> callBack)
        {
            // If a countdown for this key is already running, the new timer and callback are
            // ignored.
            if (dicCountDowns.ContainsKey(countDownEnum))
            {
                return;
            }

            dicCountDowns.Add(countDownEnum, timer);

            callBack?.Invoke(GetCountDownTimer(countDownEnum));

            StartCoroutine(CountDown_IE(countDownEnum, callBack));
        }

        public float GetCountDownTimer(CountDownEnum countDownEnum)
        {
            if (dicCountDowns.ContainsKey(countDownEnum))
            {
                return dicCountDowns[countDownEnum];
            }
            // A key with no running countdown reads as -100.
            return -100;
        }

        IEnumerator CountDown_IE(CountDownEnum countDownEnum, Action<float> callBack)
        {

            // Waits one frame after the first callback. Timer 3 reports 3, then 2, 1, 0 a second
            // apart, and the key is removed a second after 0. Timer 2.5 ends at -0.5.
            yield return null;

            while (GetCountDownTimer(countDownEnum) > 0)
            {

                dicCountDowns[countDownEnum]--;

                callBack?.Invoke(GetCountDownTimer(countDownEnum));

                yield return new WaitForSeconds(1);
            }

            dicCountDowns.Remove(countDownEnum);

        }
    }
}
