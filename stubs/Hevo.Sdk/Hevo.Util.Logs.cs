// Stand-in for the platform SDK, namespace Hevo.Util.Logs. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.Util): logging, exception hooks, process
//   watching and a debouncer. Not the platform's code: only the members the module calls.
using System.Diagnostics;
using System.Windows.Threading;

namespace Hevo.Util.Logs
{
    public class LoggerModel
    {
        public string LogFilePath { get; set; }
        public string LogFileName { get; set; } = "Log.txt";
    }

    public static class LogManager
    {
        public static LoggerModel CurrentLoggerModel { get; } = new LoggerModel();
    }

    public static class Logger
    {
        public static string ProcessPrefix { get; set; } = string.Empty;
    }
}
