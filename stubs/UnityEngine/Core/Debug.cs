// Stand-in for Unity's Debug: log lines go to the console and to EngineHost.Log.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(message, "");
        public static void LogWarning(object message) => Write(message, "Warning: ");
        public static void LogError(object message) => Write(message, "Error: ");

        static void Write(object message, string prefix)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            EngineHost.Log.Add(line);
            System.Console.Out.WriteLine(line);
        }
    }
}
