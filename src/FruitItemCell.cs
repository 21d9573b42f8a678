/*
 * One fruit tile on the board. OnInit resets its state, loads the plain and selected sprites,
 * places it at its UI position and grows it in after a random delay. A click selects it, lifts it
 * by a small offset, plays the looping selection effect and reports the tile to GameFormLogic;
 * CancelSelectStatus undoes that. Recycle removes the click handler and deactivates the tile,
 * optionally after an explosion effect, so that OnInit can be called again to reuse it.
 */
using DG.Tweening;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;
namespace ValneVio {
    public class FruitItemCell : MonoBehaviour {
        public int Id;
        public int RenderIndex;
        public string FruitName;

        public bool IsSelected;
        /// <summary>
        /// Set by Recycle and cleared by OnInit.
        /// </summary>
        public bool IsEliminate;
        /// <summary>
        /// 当前水果 边框UI位置状态值
        /// </summary>
        public Vector2 CurrItemUI_Vec2;
        /// <summary>
        /// 当前水果 在棋盘Cell的位置状态值
        /// </summary>
        public Vector2Int CurrCellPoint;
        //水果 边框图片UI
        private Image img_Selected;
        //水果 没边框状态
        private Image img_NoSelected;
        /// <summary>
        /// 点击选中水果 特效
        /// </summary>
        private SpriteAnimation EffectSelected;
        /// <summary>
        /// 消除的水果对象 爆炸特效
        /// </summary>
        private SpriteAnimation EffectExplosion;
        /// <summary>
        /// 点击该水果UI对象
        /// </summary>
        private Button btn_Select;

        private RectTransform rootRectTran;

        private GameFormLogic mGameFormLogic;

        #region 系统方法
        /// <summary>
        /// 初始化水果属性信息
        /// </summary>
        public void OnInit(int id, string spriteName, Vector2 point, GameFormLogic gameFormLogic) {
            this.Id = id;
            this.FruitName = spriteName;
            CurrItemUI_Vec2 = point;
            // The board cell is reset to zero here and changes only through SetMapPoint.
            CurrCellPoint = Vector2Int.zero;
            mGameFormLogic = gameFormLogic;

            IsSelected = false;
            IsEliminate = false;

            img_Selected = transform.FindImage("img_Selected");
            img_NoSelected = transform.FindImage("img_NoSelected");
            btn_Select = transform.FindButton("btn_Select");
            rootRectTran = transform.FindRectTran();

            img_NoSelected.gameObject.SetActive(true);
            img_Selected.gameObject.SetActive(false);

            EffectSelected = transform.FindSpriteAnim("img_EffectSelected");
            EffectExplosion = transform.FindSpriteAnim("img_EffectExplosion");
            EffectSelected.StopEffect();
            EffectExplosion.StopEffect();

            // Sprites load by name suffix: -1 for the unselected image and -2 for the selected
            // one. Each is assigned when its load callback runs.
            GameEntry.ResLoad.LoadSprite(FruitName + "-1", sprite => {
                img_NoSelected.sprite = sprite;
            });
            GameEntry.ResLoad.LoadSprite(FruitName + "-2", sprite => {
                img_Selected.sprite = sprite;
            });

            gameObject.name = "ItemCell_" + Id.ToString();
            transform.FindRectTran().localPosition = CurrItemUI_Vec2;
            // Scale is set to zero at once so the tile stays invisible until Display_IE grows it.
            transform.DOScale(Vector3.zero, 0);
            transform.FindRectTran().sizeDelta = new Vector2(146, 149);
            //监听按钮点击事件
            UIEventTrigger.Get(btn_Select.gameObject).CLICK_EVENT += OnClick_Selected;
            //开启显示动画
            gameObject.SetActive(true);
            StartCoroutine(Display_IE());
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 设置当前Cell坐标
        /// </summary>
        /// <param name="point"></param>
        public void SetMapPoint(Vector2Int point) {
            CurrCellPoint = point;
        }

        /// <summary>
        /// 回收
        /// </summary>
        public void Recycle(bool isPlayExplosion = false) {
            //移除点击事件
            UIEventTrigger.Get(btn_Select.gameObject).CLICK_EVENT -= OnClick_Selected;
            // With the click handler removed just above, a recycled tile ignores clicks, and a
            // later OnInit adds exactly one handler again.
            IsEliminate = true;
            // With the explosion, both images are hidden at once, but the position reset and
            // deactivation wait for the effect's completion callback; without it they happen
            // immediately. Position is reset in world space, and OnInit sets the local position
            // again on reuse.
            if (isPlayExplosion) {
                img_NoSelected.gameObject.SetActive(false);
                img_Selected.gameObject.SetActive(false);
                EffectSelected.StopEffect();
                EffectExplosion.PlayEffect(EffectEnum.EXPLOSION, () => {
                    rootRectTran.transform.position = Vector2.zero;
                    gameObject.SetActive(false);
                });
            } else {
                rootRectTran.transform.position = Vector2.zero;
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 取消选中状态
        /// </summary>
        public void CancelSelectStatus() {
            // Slides back from the lifted offset to CurrItemUI_Vec2 over 0.2 seconds and clears
            // the selection visuals.
            transform.DOLocalMove(new Vector2(CurrItemUI_Vec2.x, CurrItemUI_Vec2.y), 0.2f).SetEase(Ease.OutBack);
            IsSelected = false;
            img_NoSelected.gameObject.SetActive(true);
            img_Selected.gameObject.SetActive(false);
            EffectSelected.StopEffect();
        }
        #endregion

        #region 内部逻辑
        /// <summary>
        /// 水果按钮点击事件
        /// </summary>
        private void OnClick_Selected(GameObject btnGo) {
            // Repeat clicks on an already selected tile are ignored until CancelSelectStatus
            // clears IsSelected.
            if (IsSelected) {
                return;
            }

            img_NoSelected.gameObject.SetActive(false);
            img_Selected.gameObject.SetActive(true);
            // The lift moves the tile 10 left and 10 up from its UI position, so (100, 200)
            // becomes (90, 210).
            IsSelected = true;

            //偏移弹动动画
            transform.FindRectTran().DOLocalMove(new Vector2(CurrItemUI_Vec2.x - 10f, CurrItemUI_Vec2.y + 10f), 0.2f).SetEase(Ease.OutBack);
            //开启选中特效动画
            EffectSelected.PlayEffect(EffectEnum.SELECTED_FRUIT, isRepeat: true);
            //回调给对象进行管理
            mGameFormLogic.ResponseSelectedState(this);
            GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_DROP_CELL);
        }

        /// <summary>
        /// 开启显示动画
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator Display_IE() {
            // One random value between 0 and 0.2 serves as both the delay and the grow duration.
            // For example, 0.12 waits 0.12 s, then scales the tile to full size over 0.12 s.
            var timer = Random.Range(0f, 0.2f);
            yield return new WaitForSeconds(timer);
            transform.DOScale(Vector3.one, timer);
        }
        #endregion
    }
}
