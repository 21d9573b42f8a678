/*
 * Full-screen mask form that, when opened with any non-null userData, also shows the ad-wait panel
 * and spins img_Quan until the form closes.
 */
using UnityEngine;
using DG.Tweening;

namespace ValneVio {
    public class DefaulMaskFormLogic : UGuiForm {
        private Tweener mTweener;
        protected override void OnInit(object userData) {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData) {
            base.OnOpen(userData);
            transform.FindTran("tran_WaitADLoad").gameObject.SetActive(false);
            mTweener = null;
            if (userData != null) { //等待广告
                transform.FindTran("tran_WaitADLoad").gameObject.SetActive(true);

                var img_Quan = transform.FindTran("img_Quan");
                // Rotates 15 degrees every 0.05 seconds, looping forever in incremental steps,
                // which is about 300 degrees per second.
                mTweener = img_Quan.DOLocalRotate(Vector3.forward * 15, 0.05f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);
            }
        }
        protected override void OnClose(bool isShutdown, object userData) {
            base.OnClose(isShutdown, userData);
            // The endless tween is killed here; without this, the rotation would keep running on a
            // closed form.
            if (mTweener != null) {
                mTweener.Kill();
                mTweener = null;
            }
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds) {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
    }
}
