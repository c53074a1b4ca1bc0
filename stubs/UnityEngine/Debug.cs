// Stand-in for Unity's UnityEngine.Debug: writes to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogException(System.Exception exception)
        {
            System.Console.WriteLine(exception);
        }
    }
}
