/*
 * Looks up the cancel and confirm buttons and the tips text under the given root when constructed,
 * and keeps them in public fields.
 */
namespace ValneVio
{
    using GameFramework;
    using UnityGameFramework.Runtime;
    using UnityEngine;
    using UnityEngine.UI;

    public class PropUpTipsFormView
    {
        /// <summary>
        /// Names must match the child objects in the tips form.
        /// </summary>
        public const string button_Cancel = "btn_Cancel";

        public const string button_Confirm = "btn_Confirm";

        public const string text_TipsContent = "txt_TipsContent";

        public Button btn_Cancel;
        public Button btn_Confirm;
        public Text txt_TipsContent;
        public Transform root;

        public PropUpTipsFormView(Transform _root)
        {
            root = _root;

            btn_Cancel = root.FindButton(button_Cancel);
            btn_Confirm = root.FindButton(button_Confirm);
            txt_TipsContent = root.FindText(text_TipsContent);

        }
    }
}
