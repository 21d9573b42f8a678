/*
 * Game startup. Start puts the framework components in static properties so other code reaches
 * them as GameEntry.Event, GameEntry.UI and so on. It then sets the JSON helper, the default UI
 * group, the three sound groups with their saved mute states, the saved token, the Android
 * callback object and the managers. It opens the launch form last.
 */
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    /// <summary>
    /// 游戏入口。Takes the framework components and sets up what the scene and inspector held, then
    /// opens the launch form.
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        public static EventComponent Event { get; private set; }

        public static UIComponent UI { get; private set; }

        public static SoundComponent Sound { get; private set; }

        public static WebRequestComponent WebRequest { get; private set; }

        public static EntityComponent Entity { get; private set; }

        public static DataTableComponent DataTable { get; private set; }

        public static ResLoadComponent ResLoad { get; private set; }

        private void Start()
        {
            Event = UnityGameFramework.Runtime.GameEntry.GetComponent<EventComponent>();
            UI = UnityGameFramework.Runtime.GameEntry.GetComponent<UIComponent>();
            Sound = UnityGameFramework.Runtime.GameEntry.GetComponent<SoundComponent>();
            WebRequest = UnityGameFramework.Runtime.GameEntry.GetComponent<WebRequestComponent>();
            Entity = UnityGameFramework.Runtime.GameEntry.GetComponent<EntityComponent>();
            DataTable = UnityGameFramework.Runtime.GameEntry.GetComponent<DataTableComponent>();
            ResLoad = UnityGameFramework.Runtime.GameEntry.GetComponent<ResLoadComponent>();

            Utility.Json.SetJsonHelper(new LitJsonHelper());

            UI.UIGroupHelperTypeName = typeof(UGuiGroupHelper).FullName;
            // UIExtension.OpenUIForm puts every form in this group, so the group has to exist
            // before any form opens, the launch form included.
            UI.AddUIGroup(UIExtension.DefaultUIGroupName, 0);

            Sound.AddSoundGroup("Music");
            Sound.AddSoundGroup("Sound");
            Sound.AddSoundGroup("UISound");
            // Mute looks each group up by name, so the groups are added first. The saved switches
            // mean on, so they are negated to get mute, and Sound and UISound share one switch.
            Sound.Mute("Music", !GameUtility.GetMusicSwitch());
            Sound.Mute("Sound", !GameUtility.GetSoundSwitch());
            Sound.Mute("UISound", !GameUtility.GetSoundSwitch());

            // Copies the token kept by GameUtility into Global.UserToken before any manager or
            // form starts.
            Global.UserToken = GameUtility.GetUserToken();

            // The native side answers to this object by name.
            new GameObject("AndroidCallBack").AddComponent<AndroidCallBack>();
            // GameMgr makes its Android objects in its own Start.
            _ = MonoSingleton<GameMgr>.INS;
            // INS finds or creates the WebReqMgr object, and OnInit runs on it here, at startup,
            // ahead of the launch form.
            MonoSingleton<WebReqMgr>.INS.OnInit();

            // UIMgr is also reached through INS, so it is made here if the scene has none.
            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.LaunchForm);
        }
    }
}
