// Stand-in for Unity's UnityEngine.SystemInfo: this machine's values.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // stable for this machine, like Unity's per-device id
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "UnityPlayer stand-in"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
