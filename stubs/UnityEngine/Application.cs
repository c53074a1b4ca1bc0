// Stand-in for Unity's UnityEngine.Application and RuntimePlatform: the data folder comes from
// EVE_DATA (default: eve-data under the working folder); the platform is a Linux player.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
        MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("EVE_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "eve-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // the version the player settings give the build (the product's folders name Eve 2.0.0)
        public static string version { get { return "2.0.0"; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }

        public static int targetFrameRate
        {
            get { return PlayerLoop.frameRate; }
            set { if (value > 0) PlayerLoop.frameRate = value; }
        }

        // nothing opens here: the address is written out
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // the player ends after the frame
        public static void Quit() { PlayerLoop.quitRequested = true; }
    }
}
