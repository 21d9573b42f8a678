/*
 * Finds the main form's five buttons, for sign-in, daily task, player info, settings and entering
 * the game, under the given root when constructed, and keeps them in public fields.
 */
namespace ValneVio
{
    using GameFramework;
    using UnityGameFramework.Runtime;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    public class MainFormView
    {
        /// <summary>
        /// Each name must match a child's name under root.
        /// </summary>
        public const string button_SignIn = "btn_SignIn";

        public const string button_DailyTask = "btn_DailyTask";

        public const string button_PlayerInfo = "btn_PlayerInfo";

        public const string button_Setting = "btn_Setting";

        /// <summary>
        /// EnterGmae is spelled this way in the lookup string and must stay so to match the child.
        /// </summary>
        public const string button_EnterGmae = "btn_EnterGmae";

        public Button btn_SignIn;
        public Button btn_DailyTask;
        public Button btn_PlayerInfo;
        public Button btn_Setting;
        public Button btn_EnterGmae;
        public Transform root;

        public MainFormView(Transform _root)
        {
            // Stored first, because all five lookups go through it.
            root = _root;

            btn_SignIn = root.FindButton(button_SignIn);
            btn_DailyTask = root.FindButton(button_DailyTask);
            btn_PlayerInfo = root.FindButton(button_PlayerInfo);
            btn_Setting = root.FindButton(button_Setting);
            btn_EnterGmae = root.FindButton(button_EnterGmae);

        }
    }
}
