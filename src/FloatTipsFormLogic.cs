/*
 * Shows userData's text as a floating tip. The frame is reset to y 0 and shown, held for one
 * second, then slides up to y 650 and hides itself.
 */
using DG.Tweening;
using UnityEngine;

namespace ValneVio {
    public class FloatTipsFormLogic : UGuiForm {
        protected override void OnInit(object userData) {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData) {
            base.OnOpen(userData);
            var imgFrame = transform.FindTran("imgFrame");
            // userData must be non-null, since its ToString result is the tip text.
            transform.FindText("txt_Content").text = userData.ToString();
            imgFrame.gameObject.SetActive(false);
            // A zero-duration move snaps the frame back to 0 before it is shown, so repeated tips
            // always start from the same height.
            imgFrame.DOLocalMoveY(0, 0).OnComplete(() => {
                imgFrame.gameObject.SetActive(true);
                imgFrame.DOLocalMoveY(650f, 1f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() => {
                    imgFrame.gameObject.SetActive(false);
                });
            });

        }
        protected override void OnClose(bool isShutdown, object userData) {
            base.OnClose(isShutdown, userData);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds) {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
    }
}
