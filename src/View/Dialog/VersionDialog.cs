/*
 * Shows the program's name and version in a fixed-size dialog that opens centred on its parent and
 * closes with Enter or Escape.
 */
using System.Reflection;
using System.Windows.Forms;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// プログラムの名前とバージョンを表示します。
    /// </summary>
    public partial class VersionDialog : Form
    {
        public VersionDialog()
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            // GetEntryAssembly can return null, for example when called from unmanaged code, so
            // the executing assembly's name is used then.
            var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            nameLabel.Text = name.Name;
            versionLabel.Text = "バージョン " + name.Version;
        }
    }
}
