/*
 * Starts the kiosk application and keeps a log of every failure. It first attaches exception
 * handlers for the UI thread and for the whole AppDomain, then sets up logging and the Dapper type
 * handlers. Next it fills the shared settings with the service endpoints and the assembly version,
 * and only then opens the home form. Both handlers write the exception's message, source, stack
 * trace and target site to the log.
 */
using System;
using System.Windows.Forms;
using Business.Core;
using KioskWinAppV2.Core;
using KioskWinAppV2.Views;
using Newtonsoft.Json;
using System.Reflection;
using System.Threading;
using Utilities;

namespace KioskWinAppV2
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread to run in a single-threaded apartment for COM-based
        /// features such as dialogs and the clipboard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Uygulama seviyesinde exception handling a��n
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // With CatchException mode set, exceptions on the UI thread come here instead of
            // ending the process. The mode must be set before any control is created.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // This catches exceptions from non-UI threads. It only logs them and cannot stop the
            // process from terminating.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            ULog.ConfigureLogger();
            ULog.Information("Uygulama ba�lat�l�yor...");

            // Dapper TypeHandlers ba�lat�l�yor
            try
            {
                // If this fails, the error is logged and startup goes on.
                DapperConfig.Configure();
                ULog.Information("Dapper TypeHandlers ba�ar�yla yap�land�r�ld�.");
            }
            catch (Exception ex)
            {
                ULog.Error($"Dapper TypeHandlers yap�land�r�l�rken hata: {ex.Message}");
            }

            // The endpoints are set before the form is constructed, so the home form can already
            // read them.
            KioskWinAppV2.Core.GlobalSetting.SocketUrl = "https://socket.kiosk.example";
            KioskWinAppV2.Core.GlobalSetting.EndPointUrl = "https://webapi.kiosk.example/api/";

            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            KioskWinAppV2.Core.GlobalSetting.AppVersion = version;
            Business.Core.AppSettingLocal.ProductVersion = version;

            // Visual styles and text rendering must be set before the first form is
            // created.
            ApplicationConfiguration.Initialize();
            // This call blocks until the home form closes, and then Main returns.
            Application.Run(new HomeKioskForm());
        }

        /// <summary>
        /// UI thread exceptions yakalama
        /// </summary>
        private static void Application_ThreadException(Object sender, ThreadExceptionEventArgs e)
        {
            // A failure while formatting or logging is caught here, so the handler itself never
            // throws.
            try
            {
                var exception = e.Exception;
                string message = $"Thread Exception:\n" +
                               $"Message: {exception.Message}\n" +
                               $"Source: {exception.Source}\n" +
                               $"StackTrace: {exception.StackTrace}\n" +
                               $"Target Site: {exception.TargetSite}";

                ULog.Error(message);
            }
            catch (Exception ex)
            {
                ULog.Error($"Thread Exception Handler Error: {ex.Message}\nStack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Unhandled exceptions yakalama
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject may not be an Exception, since other languages can throw any
                // object. In that case the whole event args are serialized to JSON instead.
                if (e.ExceptionObject is Exception exception)
                {
                    string message = $"Unhandled Exception:\n" +
                                   $"Message: {exception.Message}\n" +
                                   $"Source: {exception.Source}\n" +
                                   $"StackTrace: {exception.StackTrace}\n" +
                                   $"Target Site: {exception.TargetSite}\n" +
                                   $"Is Terminating: {e.IsTerminating}";

                    ULog.Error(message);
                }
                else
                {
                    string errorMessage = $"[UnhandledException] Bilinmeyen hata yakaland�: " +
                                        JsonConvert.SerializeObject(e);
                    ULog.Error(errorMessage);
                }
            }
            catch (Exception ex)
            {
                ULog.Error($"Unhandled Exception Handler Error: {ex.Message}\nStack Trace: {ex.StackTrace}");
            }
        }
    }

    static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
