/*
 * Connects the form's download button to open the fixed download page in the system browser.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class UpdateVersionForm : MonoBehaviour
    {
        public const string DownloadUrl = "http://game.example:92/download/index.html";

        private void Start()
        {
            Button btn = UIComponentExpand.FindButton(this.transform, "btn_DownLoad");
            // Existing listeners are removed first, so the button ends up with exactly one
            // handler.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                Debug.Log("前往下载新APK");
                Application.OpenURL(DownloadUrl);
            });
        }
    }
}
