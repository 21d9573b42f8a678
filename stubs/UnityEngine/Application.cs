// Stand-in for UnityEngine.Application: data folder, the game's version, opening URLs.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_Version;

        // The folder PERSISTENT_DATA_PATH names, else one beside the program; read each time.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // From [assembly: AssemblyMetadata("UnityBundleVersion", ...)] on a loaded assembly.
        public static string version
        {
            get
            {
                if (s_Version != null)
                {
                    return s_Version;
                }
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyMetadataAttribute meta in assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
                    {
                        if (meta.Key == "UnityBundleVersion")
                        {
                            s_Version = meta.Value;
                            return s_Version;
                        }
                    }
                }
                return "";
            }
        }

        public static void OpenURL(string url)
        {
            // Unity hands the URL to the system to open; this stub only prints it.
            Console.WriteLine("OpenURL " + url);
        }
    }
}
