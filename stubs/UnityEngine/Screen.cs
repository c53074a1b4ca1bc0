// Stand-in for Unity's UnityEngine.Screen: a portrait phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are writable fields here; in Unity they are read-only properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }
}
