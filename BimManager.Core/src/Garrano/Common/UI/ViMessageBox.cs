/*
 * Static helpers that build a Wnd_ViMessageBox with a single "Ok" button and show it on the WPF UI
 * thread through Dispatcher.Invoke. Every helper catches exceptions and logs them through ViLog
 * instead of throwing. Show, ShowInDebug and ShowWithILOffset open the window without waiting for
 * it. Only ShowDialog blocks until the user closes the window, then copies the window's Result
 * into the static Result that all callers share. ShowInDebug needs an attached debugger, and
 * ShowWithILOffset appends a trace of method names and IL offsets to the message.
 */
using System;
using System.Text;
using System.Windows;
using Garrano.Log.UT;
using Garrano.Resources.Resources;

namespace Garrano.Common.UI
{
    public class ViMessageBox
    {
        /// <summary>
        /// Enables or disables the debug mode for the ViMessageBox. When set to true, debug messages will be displayed.
        /// </summary>
        public static bool EnableShowInDebug { get; set; } = false;

        /// <summary>
        /// The window is created synchronously on the UI thread, so this may be called from any
        /// thread. When Application.Current is null, nothing is shown and nothing is logged.
        /// </summary>
        public static void Show(string message, string title = "Message")
        {
            try
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var msgBox = new Wnd_ViMessageBox
                        (
                            title: title,
                            message: message,
                            icon: null,
                            negativeButtonContent: null,
                            positiveButtonContent: "Ok",
                            orientation: null
                        );
                        msgBox.Show();
                    });
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception");
            }
        }

        /// <summary>
        /// Both conditions must hold, so alwaysShow true still shows nothing without an attached
        /// debugger. Application.Current is not null-checked here, so a null value throws inside
        /// the try and is only logged.
        /// </summary>
        public static void ShowInDebug(string message, bool alwaysShow = false)
        {
            if ((EnableShowInDebug || alwaysShow) && System.Diagnostics.Debugger.IsAttached)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var msgBox = new Wnd_ViMessageBox
                        (
                            title: "Debbug Message",
                            message: message,
                            icon: null,
                            negativeButtonContent: null,
                            positiveButtonContent: "Ok",
                            orientation: null
                        );
                        msgBox.Show();
                    });
                }
                catch (Exception ex)
                {
                    ViLog.AddException(ex, "Exception occurred in ShowInDebug method.");
                }
            }
        }

        /// <summary>
        /// Unlike Show, a missing Application or Dispatcher is logged as an exception rather than
        /// skipped silently.
        /// </summary>
        public static void ShowDialog(string message, string title = "")
        {
            try
            {
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Wnd_ViMessageBox msgBox = new Wnd_ViMessageBox
                        (
                            title: title,
                            message: message,
                            icon: null,
                            negativeButtonContent: null,
                            positiveButtonContent: "Ok",
                            orientation: null
                        );
                        msgBox.ShowDialog();
                        // Invoke waits for the modal window to close, so Result is set before this
                        // method returns. It is "Ok" after the button click, or the window's
                        // initial empty string if the window was closed another way. A later
                        // ShowDialog call overwrites it.
                        ViMessageBox.Result = msgBox.Result;
                    });
                }
                else
                {
                    ViLog.AddException(new Exception("Application.Current or Dispatcher is null"), "Exception");
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception");
            }
        }
        public static string Result { get; set; }
        public static bool BoolResult { get; set; }
        public static void ShowWithILOffset(string message)
        {
            try
            {
                // The trace is captured inside this method, so its first frames are
                // GetStackTraceWithILOffset and ShowWithILOffset, followed by the caller.
                string detailedTrace = GetStackTraceWithILOffset();

                // Update the message to include IL Offset details
                message += $"\nDetailed Trace:\n{detailedTrace}";

                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var msgBox = new Wnd_ViMessageBox
                        (
                            title: "Message",
                            message: message,
                            icon: null,
                            negativeButtonContent: null,
                            positiveButtonContent: "Ok",
                            orientation: null
                        );
                        msgBox.Show();
                    });
                }
            }
            catch (Exception ex)
            {
                ViLog.AddException(ex, "Exception");
            }
        }
        private static string GetStackTraceWithILOffset()
        {
            var stackTrace = new StringBuilder();
            // File information is requested, but each line records only the method name and the IL
            // offset.
            var st = new System.Diagnostics.StackTrace(fNeedFileInfo: true);
            for (int i = 0; i < st.FrameCount; i++)
            {
                var frame = st.GetFrame(i);
                if (frame != null)
                {
                    var method = frame.GetMethod();
                    // When the offset cannot be determined, the frame reports
                    // StackFrame.OFFSET_UNKNOWN (-1), and that value is printed as is.
                    int ilOffset = frame.GetILOffset();
                    stackTrace.AppendLine($"Method: {method?.Name ?? "UnknownMethod"}, IL Offset={ilOffset}");
                }
            }
            return stackTrace.ToString();
        }
    }
}
