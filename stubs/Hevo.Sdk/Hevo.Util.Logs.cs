// Stand-in for the platform SDK, namespace Hevo.Util.Logs: the logger's settings. Not the
// platform's code: only the members the module calls, under the names it calls.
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
