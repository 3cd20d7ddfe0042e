using System;
using System.IO;
using Serilog;

namespace Utilities
{
    /// <summary>
    /// Sets up the program's log (Serilog's Log.Logger, which all other code writes through): a
    /// file a day in Logs beside the program.
    /// </summary>
    public static class ULog
    {
        public static void ConfigureLogger()
        {
            Log.CloseAndFlush();
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Information()
                .WriteTo.File(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "log-.txt"), rollingInterval: RollingInterval.Day)
                .CreateLogger();
        }

        public static void Information(string message)
        {
            Log.Information(message);
        }

        public static void Error(string message)
        {
            Log.Error(message);
        }
    }
}
