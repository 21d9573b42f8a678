/*
 * Resolves the settings form's children under the given root at construction: a mask button, music
 * and sound rows each with its own button, and a close button.
 */
namespace ValneVio
{
    using GameFramework;
    using UnityGameFramework.Runtime;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    public class SettingFormView
    {
        public const string button_Mask = "btn_Mask";

        /// <summary>
        /// Each row transform and its button are looked up separately from root, not the button
        /// from its row.
        /// </summary>
        public const string transform_ItemBarMusic = "tran_ItemBarMusic";

        public const string button_Music = "btn_Music";

        public const string transform_ItemBarSound = "tran_ItemBarSound";

        public const string button_Sound = "btn_Sound";

        public const string button_Close = "btn_Close";

        public Button btn_Mask;
        public Transform tran_ItemBarMusic;
        public Button btn_Music;
        public Transform tran_ItemBarSound;
        public Button btn_Sound;
        public Button btn_Close;
        public Transform root;

        public SettingFormView(Transform _root)
        {
            // Set before the lookups, which all start from it.
            root = _root;

            btn_Mask = root.FindButton(button_Mask);
            tran_ItemBarMusic = root.FindTran(transform_ItemBarMusic);
            btn_Music = root.FindButton(button_Music);
            tran_ItemBarSound = root.FindTran(transform_ItemBarSound);
            btn_Sound = root.FindButton(button_Sound);
            btn_Close = root.FindButton(button_Close);

        }
    }
}
