// Stand-in for Unity's UnityEngine.Application: the data folder comes from EVE_DATA
// (default: eve-data under the working folder).
using System;
using System.IO;

namespace UnityEngine
{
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
    }
}

namespace UnityEngine.UI
{
}
