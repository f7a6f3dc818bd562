// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Message boxes and dialog placement.
    /// </summary>
    public static class DialogUtil
    {
        private static DialogResult ShowBox(string message, string caption, MessageBoxIcon icon)
        {
            var result = DialogResult.None;
            FormsUtil.UIProcess(() =>
            {
                var owner = Form.ActiveForm;
                result = owner != null
                    ? MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, icon)
                    : MessageBox.Show(message, caption, MessageBoxButtons.OK, icon);
            });
            return result;
        }

        public static void ShowError(string message)
        {
            ShowBox(message, "エラー", MessageBoxIcon.Error);
        }

        public static void ShowError(Exception ex, string message)
        {
            ShowError(ex == null ? message : message + Environment.NewLine + Environment.NewLine + ex.Message);
        }

        public static DialogResult Show(string message)
        {
            return ShowBox(message, "情報", MessageBoxIcon.Information);
        }

        /// <summary>
        /// Centres the form on the mouse pointer (manual start position).
        /// </summary>
        public static void SetCenterMouse(Form form)
        {
            var p = Cursor.Position;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(p.X - form.Width / 2, p.Y - form.Height / 2);
        }

        /// <summary>
        /// Centres the form on its Owner, or else on the program's first open form.
        /// </summary>
        public static void SetCenterParent(Form form)
        {
            var parent = form.Owner ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
            if (parent == null)
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                return;
            }
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(
                parent.Left + (parent.Width - form.Width) / 2,
                parent.Top + (parent.Height - form.Height) / 2);
        }

        /// <summary>
        /// Moves the form so that it lies inside the working area of a screen.
        /// </summary>
        public static void AdjustInDisplay(Form form)
        {
            var area = Screen.FromRectangle(form.Bounds).WorkingArea;
            var x = Math.Max(area.Left, Math.Min(form.Left, area.Right - form.Width));
            var y = Math.Max(area.Top, Math.Min(form.Top, area.Bottom - form.Height));
            if (x != form.Left || y != form.Top)
            {
                form.Location = new Point(x, y);
            }
        }
    }
}
