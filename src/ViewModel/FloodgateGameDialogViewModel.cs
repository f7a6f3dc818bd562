/*
 * Specializes the CSA game dialog model for Floodgate by overriding its four connection properties
 * so they use Floodgate-specific entries in Settings.
 */
using Ragnarok.ObjectModel;
using Ragnarok;

namespace WhaleWatcher.ViewModel
{
    public class FloodgateGameDialogViewModel : CsaGameDialogViewModel
    {
        public FloodgateGameDialogViewModel(Settings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Each override holds no value of its own. It reads and writes its Settings entry straight
        /// through, and its attribute names that entry as its dependency.
        /// </summary>
        [DependOnProperty(typeof(Settings), nameof(Settings.CD_FloodgateServerAddress))]
        public override string ServerAddress
        {
            get { return this.Settings.CD_FloodgateServerAddress; }
            set { this.Settings.CD_FloodgateServerAddress = value; }
        }

        [DependOnProperty(typeof(Settings), nameof(Settings.CD_FloodgateServerPortString))]
        public override string ServerPortString
        {
            get { return this.Settings.CD_FloodgateServerPortString; }
            set { this.Settings.CD_FloodgateServerPortString = value; }
        }

        [DependOnProperty(typeof(Settings), nameof(Settings.CD_FloodgateLoginName))]
        public override string LoginName
        {
            get { return this.Settings.CD_FloodgateLoginName; }
            set { this.Settings.CD_FloodgateLoginName = value; }
        }

        [DependOnProperty(typeof(Settings), nameof(Settings.CD_FloodgatePassword))]
        public override string Password
        {
            get { return this.Settings.CD_FloodgatePassword; }
            set { this.Settings.CD_FloodgatePassword = value; }
        }
    }
}
