// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms
{
    // Control is spelled in full: inside Ragnarok.Forms the name means the namespace Ragnarok.Forms.Control.
    using System;
    using System.Threading;
    using Ragnarok.Forms.Input;

    /// <summary>
    /// Runs code on the UI thread captured by <see cref="Initialize"/>.
    /// </summary>
    public static class FormsUtil
    {
        private static System.Windows.Forms.Control uiControl;
        private static Thread uiThread;

        /// <summary>
        /// Call once on the UI thread at program start.
        /// </summary>
        public static void Initialize()
        {
            uiThread = Thread.CurrentThread;
            uiControl = new System.Windows.Forms.Control();
            var handle = uiControl.Handle; // creates the window handle that Invoke needs
        }

        /// <summary>
        /// True when called off the UI thread (false before Initialize).
        /// </summary>
        public static bool InvokeRequired()
        {
            return uiThread != null && Thread.CurrentThread != uiThread;
        }

        public static void UIProcess(Action action)
        {
            UIProcess(action, false);
        }

        /// <summary>
        /// On the UI thread and not async: runs now; otherwise Invoke (sync) or BeginInvoke (async).
        /// </summary>
        public static void UIProcess(Action action, bool isAsync)
        {
            if (uiControl == null || (!isAsync && !InvokeRequired()))
            {
                action();
            }
            else if (isAsync)
            {
                uiControl.BeginInvoke(action);
            }
            else
            {
                uiControl.Invoke(action);
            }
        }

        /// <summary>
        /// The same through the control's own thread; a disposed control does nothing.
        /// </summary>
        public static void UIProcess(this System.Windows.Forms.Control control, Action action, bool isAsync = false)
        {
            if (control == null || control.IsDisposed)
            {
                return;
            }
            if (!control.IsHandleCreated)
            {
                UIProcess(action, isAsync);
                return;
            }

            Action run = () => { if (!control.IsDisposed) action(); };
            if (isAsync)
            {
                control.BeginInvoke(run);
            }
            else if (control.InvokeRequired)
            {
                control.Invoke(run);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Raises <see cref="CommandManager.RequerySuggested"/> on the UI thread.
        /// </summary>
        public static void InvalidateCommand()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
