/*
 * Looks up the gameplay form's widgets under a given root by fixed child names. The widgets are
 * the gold and level texts, the pause button, the countdown slider, the item-cell container and
 * the pause, fail and success panels. It also finds three template transforms for item cells,
 * effect lines and link points. The constructor fills every field once, so code that uses this
 * view reads the fields and never searches the hierarchy again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class GameFormView
    {
        /// <summary>
        /// Each constant is the child name that the constructor passes to the matching Find helper,
        /// so the constant and the prefab's object name must agree.
        /// </summary>
        public const string text_Gold = "txt_Gold";
        public const string button_Pause = "btn_Pause";
        public const string transform_GameInfo = "tran_GameInfo";
        public const string slider_CountDown = "sli_CountDown";
        public const string text_CheckPointLv = "txt_CheckPointLv";
        public const string transform_ItemCellGroup = "tran_ItemCellGroup";
        public const string prefabTran_ItemCell = "prefab_ItemCell";
        public const string transform_Pause = "tran_Pause";
        public const string transform_GameFail = "tran_GameFail";
        public const string transform_GameSuccess = "tran_GameSuccess";
        public const string prefabTran_EffectLine = "prefab_EffectLine";
        public const string prefabTran_EffectLinkPoint = "prefab_EffectLinkPoint";

        
        public Text txt_Gold;
        public Button btn_Pause;
        public Transform tran_GameInfo;
        public Slider sli_CountDown;
        public Text txt_CheckPointLv;
        public Transform tran_ItemCellGroup;
        /// <summary>
        /// This template and the two effect templates are found under root like the other widgets,
        /// so they must live inside this form's own hierarchy.
        /// </summary>
        public Transform prefab_ItemCell;
        public Transform tran_Pause;
        public Transform tran_GameFail;
        public Transform tran_GameSuccess;
        public Transform prefab_EffectLine;
        public Transform prefab_EffectLinkPoint;
        public Transform root;

        /// <summary>
        /// All lookups are made against the given root, and the Find helper chosen for each one
        /// (Text, Button, Slider or Transform) decides which component type the field holds.
        /// </summary>
        public GameFormView(Transform _root)
        {
            this.root = _root;
            this.txt_Gold = UIComponentExpand.FindText(root, text_Gold);
            this.btn_Pause = UIComponentExpand.FindButton(root, button_Pause);
            this.tran_GameInfo = UIComponentExpand.FindTran(root, transform_GameInfo);
            this.sli_CountDown = UIComponentExpand.FindSlider(root, slider_CountDown);
            this.txt_CheckPointLv = UIComponentExpand.FindText(root, text_CheckPointLv);
            this.tran_ItemCellGroup = UIComponentExpand.FindTran(root, transform_ItemCellGroup);
            this.prefab_ItemCell = UIComponentExpand.FindTran(root, prefabTran_ItemCell);
            this.tran_Pause = UIComponentExpand.FindTran(root, transform_Pause);
            this.tran_GameFail = UIComponentExpand.FindTran(root, transform_GameFail);
            this.tran_GameSuccess = UIComponentExpand.FindTran(root, transform_GameSuccess);
            this.prefab_EffectLine = UIComponentExpand.FindTran(root, prefabTran_EffectLine);
            this.prefab_EffectLinkPoint = UIComponentExpand.FindTran(root, prefabTran_EffectLinkPoint);
        }
    }
}
