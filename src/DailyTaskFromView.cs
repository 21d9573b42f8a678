/*
 * Looks up the daily task form's widgets under a given root by fixed child names: a close button,
 * a group container, an item template and an invite-code area. The constructor stores each one in
 * a public field for the form's logic to use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class DailyTaskFromView
    {
        /// <summary>
        /// Each constant is the exact child name the constructor searches for, so renaming that
        /// object in the prefab means changing the constant as well.
        /// </summary>
        public const string button_Close = "btn_Close";
        public const string transform_Group = "tran_Group";
        public const string prefabTran_ItemTask = "prefab_ItemTask";
        public const string transform_InviteCode = "tran_InviteCode";
        public Button btn_Close;
        public Transform tran_Group;
        public Transform prefab_ItemTask;
        public Transform tran_InviteCode;
        public Transform root;

        public DailyTaskFromView(Transform _root)
        {
            this.root = _root;
            this.btn_Close = UIComponentExpand.FindButton(root, button_Close);
            this.tran_Group = UIComponentExpand.FindTran(root, transform_Group);
            this.prefab_ItemTask = UIComponentExpand.FindTran(root, prefabTran_ItemTask);
            this.tran_InviteCode = UIComponentExpand.FindTran(root, transform_InviteCode);
        }
    }
}
