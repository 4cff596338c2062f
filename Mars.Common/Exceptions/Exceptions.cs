/*
 * Start hooks both the AppDomain's unhandled exception event and the Windows Forms thread
 * exception event, and both send the exception to Report, which writes two error lines to the log.
 * Stop removes both handlers; calling Start twice adds them twice, and every exception is then
 * logged twice.
 */
using System;
using System.IO;
using Mars.Common.Logging;

namespace Mars.Common.Exceptions
{
    /// <summary>
    /// A destination folder could not be created.
    /// </summary>
    public class DirectoryCreateException : Exception
    {
        public DirectoryCreateException(string path, Exception inner)
            : base($"Can not create directory: {path}", inner)
        {
        }
    }

    /// <summary>
    /// Logs every exception that no code caught, with the settings files named for the report.
    /// </summary>
    public static class UnhandledExceptionsHandler
    {
        private static string[] configFiles = new string[0];

        public static void Start(string[] files)
        {
            // A null list becomes empty, so the settings line then lists nothing.
            configFiles = files ?? new string[0];
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            System.Windows.Forms.Application.ThreadException += OnThreadException;
        }

        public static void Stop()
        {
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            System.Windows.Forms.Application.ThreadException -= OnThreadException;
        }

        private static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) => Report(e.Exception);

        /// <summary>
        /// ExceptionObject need not be an Exception; "as" then gives null, which formats as an
        /// empty text.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) => Report(e.ExceptionObject as Exception);

        private static void Report(Exception e)
        {
            Log.ErrorFormat("UNHANDLED EXCEPTION: {0}", e);
            Log.ErrorFormat("Settings files: {0}", string.Join(", ", configFiles));
        }
    }
}
