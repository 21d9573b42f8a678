using System.Diagnostics;
using System.Text;
using GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValneVio.Tests
{
    /// <summary>
    /// Keeps every console line of the run: the server's SMS codes and the game's logged exceptions.
    /// </summary>
    internal sealed class ConsoleLines : TextWriter
    {
        private readonly StringBuilder m_Line = new StringBuilder();
        public readonly List<string> Lines = new List<string>();

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (Lines)
            {
                if (value == '\n')
                {
                    Lines.Add(m_Line.ToString());
                    m_Line.Clear();
                }
                else if (value != '\r')
                {
                    m_Line.Append(value);
                }
            }
        }

        public string[] Snapshot()
        {
            lock (Lines)
            {
                return Lines.ToArray();
            }
        }
    }

    /// <summary>
    /// One server stand-in for the whole run on a free loopback port, with HTTP_PROXY pointing at it.
    /// </summary>
    internal static class Server
    {
        public static readonly ConsoleLines Output = new ConsoleLines();
        private static WebApplication s_App;

        public static void EnsureStarted()
        {
            if (s_App != null)
            {
                return;
            }
            Console.SetOut(Output);
            s_App = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            s_App.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("HTTP_PROXY", s_App.Urls.First());
        }

        public static string LastCode(string phone)
        {
            string line = Output.Snapshot().Last(l => l.StartsWith("SMS " + phone + " "));
            return line.Split(' ')[2];
        }

        public static int CodesSent(string phone)
        {
            return Output.Snapshot().Count(l => l.StartsWith("SMS " + phone + " "));
        }
    }

    /// <summary>
    /// The game started as the player starts it, driven with a fixed frame step.
    /// </summary>
    internal sealed class Game : IDisposable
    {
        public const float Step = 0.02f;
        private static int s_PhoneSeed = 0;

        public readonly string DataPath;
        private readonly int m_FirstLine;

        public Game(string dataPath = null)
        {
            Server.EnsureStarted();
            ResetScene();
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "valnevio-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            m_FirstLine = Server.Output.Snapshot().Length;
            new GameObject("GameEntry").AddComponent<GameEntry>();
            Settle();
        }

        /// <summary>
        /// What the scene held before is gone, as after a restart of the program.
        /// </summary>
        public static void ResetScene()
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t != null && t.parent == null)
                {
                    UnityEngine.Object.DestroyImmediate(t.gameObject);
                }
            }
        }

        public static string NewPhone()
        {
            return "139" + (Environment.ProcessId % 10000).ToString("D4") + (++s_PhoneSeed).ToString("D4");
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame(Step);
            }
        }

        public void Seconds(float seconds)
        {
            Frames((int)Math.Ceiling(seconds / Step));
        }

        /// <summary>
        /// Runs frames until no web request is left in flight and its events have been handled; game
        /// time does not run while a request is on the wire.
        /// </summary>
        public void Settle()
        {
            WebRequestComponent web = UnityGameFramework.Runtime.GameEntry.GetComponent<WebRequestComponent>();
            Stopwatch clock = Stopwatch.StartNew();
            int quiet = 0;
            while (quiet < 5)
            {
                if (web.WorkingAgentCount > 0)
                {
                    Assert.True(clock.Elapsed.TotalSeconds < 20, "web request did not finish");
                    Thread.Sleep(1);
                    quiet = 0;
                    continue;
                }
                PlayerLoop.RunFrame(Step);
                quiet++;
            }
        }

        public UIForm[] OpenForms()
        {
            return UnityGameFramework.Runtime.GameEntry.GetComponent<UIComponent>().GetAllLoadedUIForms();
        }

        public bool IsOpen(UIFormId id)
        {
            return OpenForms().Any(f => f.UIFormAssetName == "UIForms/" + id);
        }

        public T Logic<T>() where T : UIFormLogic
        {
            return (T)OpenForms().Last(f => f.Logic is T).Logic;
        }

        /// <summary>
        /// The active object whose path from its form ends with PATH, searched from the last opened
        /// form back, as the player's click does.
        /// </summary>
        public GameObject Find(string path)
        {
            UIForm[] forms = OpenForms();
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                foreach (Transform t in forms[i].GetComponentsInChildren<Transform>(false))
                {
                    string full = t.name;
                    for (Transform p = t.parent; p != null && p != forms[i].transform; p = p.parent)
                    {
                        full = p.name + "/" + full;
                    }
                    if (full == path || full.EndsWith("/" + path))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public bool Shows(string path)
        {
            return Find(path) != null;
        }

        public string Text(string path)
        {
            GameObject go = Find(path);
            Assert.True(go != null, "not shown: " + path);
            return go.GetComponent<Text>().text;
        }

        public void Click(string path, float seconds = 0.3f)
        {
            GameObject go = Find(path);
            Assert.True(go != null, "not shown: " + path);
            EventSystem.Click(go);
            Settle();
            Seconds(seconds);
            Settle();
        }

        public void Type(string path, string text)
        {
            GameObject go = Find(path);
            Assert.True(go != null, "not shown: " + path);
            go.GetComponent<InputField>().text = text;
        }

        /// <summary>
        /// The texts of the float tips shown since the game started.
        /// </summary>
        public List<string> Tips()
        {
            return OpenForms().Where(f => f.UIFormAssetName == "UIForms/FloatTipsForm")
                .Select(f => f.transform.Find("imgFrame/txt_Content").GetComponent<Text>().text).ToList();
        }

        public string[] Playing(string soundGroup)
        {
            return UnityGameFramework.Runtime.GameEntry.GetComponent<SoundComponent>().GetPlayingSounds(soundGroup);
        }

        /// <summary>
        /// Registers a new account through the launch form, which opens the main menu.
        /// </summary>
        public string Register(string password = "pass123")
        {
            string phone = NewPhone();
            Click("btn_Phone");
            Click("tran_PhoneLogin/btn_Register");
            Type("tran_Register/inp_PhoneNumb", phone);
            Type("tran_Register/inp_Pwd", password);
            Click("tran_Register/btn_GetVerifyCode");
            Type("tran_Register/inp_Code", Server.LastCode(phone));
            Click("tran_Register/btn_Confirm");
            Assert.True(IsOpen(UIFormId.MainForm), "registration did not open the main menu");
            return phone;
        }

        /// <summary>
        /// The console lines of this game that tell of an exception the engine caught and logged.
        /// </summary>
        public string[] Exceptions()
        {
            return Server.Output.Snapshot().Skip(m_FirstLine).Where(l => l.StartsWith("Exception: ")).ToArray();
        }

        public void Dispose()
        {
            string[] exceptions = Exceptions();
            ResetScene();
            Assert.True(exceptions.Length == 0, string.Join("\n", exceptions));
        }
    }
}
