using WhaleLibrary.Model;
using Ragnarok.Forms;
using System.Windows.Forms;

namespace WhaleWatcher.AppModes
{
}
