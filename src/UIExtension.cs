using UnityGameFramework.Runtime;

namespace ValneVio
{
    public static class UIExtension
    {
        public const string DefaultUIGroupName = "Default";

        /// <summary>
        /// Opens the form UIForms/&lt;id&gt; and returns its serial id.
        /// </summary>
        public static int? OpenUIForm(this UIComponent uiComponent, UIFormId uiFormId, object userData = null)
        {
            return uiComponent.OpenUIForm("UIForms/" + uiFormId.ToString(), DefaultUIGroupName, userData);
        }
    }
}
